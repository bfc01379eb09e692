/*
 * Declares the document-host UI callback interface as an IUnknown-based COM import, so the native
 * side calls an implementing object through its vtable in member declaration order. Every member
 * has PreserveSig, so the value an implementation returns is passed back as the HRESULT unchanged
 * and no exception is raised for failure codes. Several parameters use structures from
 * Utility.Common.Win32, whose layout must match what the native caller passes.
 */
#pragma warning disable 1591

using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

/// <summary>
/// Member order is the contract here: inserting, removing or reordering a method shifts every later
/// slot and makes calls land on the wrong method.
/// </summary>
[ComImport, Guid("BD3F23C0-D43E-11CF-893B-00AA00BDCE1A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IDocHostUIHandler
{
    [PreserveSig]
    [return: MarshalAs(UnmanagedType.I4)]
    int ShowContextMenu([In, MarshalAs(UnmanagedType.U4)] int p0, [In] ref Utility.Common.Win32.POINT p1, [In] IntPtr p2, [In] IntPtr p3);
    [PreserveSig]
    uint GetHostInfo(ref Utility.Common.Win32.DOCHOSTUIINFO info);
    [PreserveSig]
    uint ShowUI([In] int dwID, [In, MarshalAs(UnmanagedType.Interface)] object pActiveObject, [In, MarshalAs(UnmanagedType.Interface)] object pCommandTarget, [In, MarshalAs(UnmanagedType.Interface)] object pFrame, [In, MarshalAs(UnmanagedType.Interface)] object pDoc);
    [PreserveSig]
    uint HideUI();
    [PreserveSig]
    uint UpdateUI();
    [PreserveSig]
    uint EnableModeless([In] bool fEnable);
    [PreserveSig]
    uint OnDocWindowActivate([In] bool fActivate);
    [PreserveSig]
    uint OnFrameWindowActivate([In] bool fActivate);
    [PreserveSig]
    uint ResizeBorder([In] Utility.Common.Win32.COMRECT rect, [In, MarshalAs(UnmanagedType.Interface)] object doc, [In] bool fFrameWindow);
    [PreserveSig]
    uint TranslateAccelerator([In] ref Message msg, [In] ref Guid group, [In] int nCmdID);
    [PreserveSig]
    uint GetOptionKeyPath([Out, MarshalAs(UnmanagedType.LPArray)] string[] pbstrKey, [In] int dw);
    [PreserveSig]
    uint GetDropTarget([In, MarshalAs(UnmanagedType.Interface)] object pDropTarget, [Out, MarshalAs(UnmanagedType.Interface)] out object ppDropTarget);
    [PreserveSig]
    uint GetExternal([Out, MarshalAs(UnmanagedType.IDispatch)] out object ppDispatch);
    /// <summary>
    /// The output URL is marshalled as an LPWStr, so the managed string assigned here is converted
    /// to a native wide string for the caller.
    /// </summary>
    [PreserveSig]
    uint TranslateUrl([In] int dwTranslate, [MarshalAs(UnmanagedType.LPWStr)] string pchURLIn, [MarshalAs(UnmanagedType.LPWStr)] out string ppchURLOut);
    /// <summary>
    /// ppDORet is an out parameter, so C# requires every implementation to assign it on each return
    /// path, even when no replacement data object exists.
    /// </summary>
    [PreserveSig]
    uint FilterDataObject([In] System.Runtime.InteropServices.ComTypes.IDataObject pDO, out System.Runtime.InteropServices.ComTypes.IDataObject ppDORet);
}
