/*
 * Declares the browser interface between IWebBrowser and IWebBrowserControl, exposing only Name
 * after twenty-nine reserved slots.
 */
#pragma warning disable 1591

using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[ComImport, Guid("0002DF05-0000-0000-C000-000000000046"), DefaultMember("Name"), TypeIdentifier]
public interface IWebBrowserBase : IWebBrowser
{
    [SpecialName]
    void _VtblGap1_29();
    /// <summary>
    /// DispId 0 together with DefaultMember makes Name the default member.
    /// </summary>
    [DispId(0)]
    string Name { [return: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall), DispId(0)] get; }
}


#pragma warning restore
