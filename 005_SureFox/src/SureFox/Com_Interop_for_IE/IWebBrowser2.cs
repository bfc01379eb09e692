/*
 * Declares the browser control interface as a COM import derived from IWebBrowserBase, listing
 * only the members the program uses: stopping, the Application and LocationURL properties, Name,
 * ExecWB and the RegisterAsBrowser flag. Gap members reserve the slots of unlisted methods so each
 * declared member keeps its native vtable position.
 */
#pragma warning disable 1591

using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

[ComImport, Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E"), DefaultMember("Name"), TypeIdentifier]
public interface IWebBrowserControl : IWebBrowserBase
{
    /// <summary>
    /// Seven slots precede Stop in this interface; changing the count shifts Stop and every member
    /// after it.
    /// </summary>
    [SpecialName]
    void _VtblGap1_7();
    [DispId(106)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Stop();
    [DispId(200)]
    object Application { [return: MarshalAs(UnmanagedType.IDispatch)][MethodImpl(MethodImplOptions.InternalCall), DispId(200)] get; }
    [SpecialName]
    void _VtblGap2_14();
    [DispId(211)]
    string LocationURL { [return: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall), DispId(211)] get; }
    [SpecialName]
    void _VtblGap3_5();
    /// <summary>
    /// Redeclares Name with DispId 0, matching DefaultMember, so it serves as the default member.
    /// </summary>
    [DispId(0)]
    string Name { [return: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall), DispId(0)] get; }
    [SpecialName]
    void _VtblGap4_17();
    [DispId(502)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void ExecWB([In] SHDocVw.OLECMDID cmdID, [In] SHDocVw.OLECMDEXECOPT cmdexecopt, [MarshalAs(UnmanagedType.Struct), In, Optional] ref object pvaIn, [MarshalAs(UnmanagedType.Struct), In, Out, Optional] ref object pvaOut);
    [SpecialName]
    void _VtblGap5_6();
    /// <summary>
    /// Both accessors map to DispId 552, so reading and writing address the same property.
    /// </summary>
    [DispId(552)]
    bool RegisterAsBrowser {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(552)]
        get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(552)]
        [param: In]
            set;
    }
}


#pragma warning restore
