/*
 * Declares the dispatch sink through which the browser's events reach managed code, exposing only
 * command-state changes, file downloads, navigation errors and new-window requests. Because the
 * interface is IDispatch-based, calls are matched by DispId, so each DispId must stay as written.
 */
#pragma warning disable 1591

using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

[ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeIdentifier]
public interface IWebBrowserEventSink
{
    /// <summary>
    /// Holds the place of the two members before CommandStateChange; the number after the last
    /// underscore is the count of reserved slots.
    /// </summary>
    [SpecialName]
    void _VtblGap1_2();
    [DispId(105)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void CommandStateChange([In] int command, [In] bool Enable);
    [SpecialName]
    void _VtblGap2_23();
    [DispId(270)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void FileDownload([In] bool ActiveDocument, [In, Out] ref bool Cancel);
    [DispId(271)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void NavigateError([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In, MarshalAs(UnmanagedType.Struct)] ref object URL, [In, MarshalAs(UnmanagedType.Struct)] ref object Frame, [In, MarshalAs(UnmanagedType.Struct)] ref object StatusCode, [In, Out] ref bool Cancel);
    [SpecialName]
    void _VtblGap3_4();
    [DispId(273)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void NewWindow3([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, [In, Out] ref bool Cancel, [In] uint dwFlags, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrlContext, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrl);
}
