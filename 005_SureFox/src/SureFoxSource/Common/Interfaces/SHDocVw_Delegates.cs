/*
 * Declares delegate types for four DWebBrowserEvents2 events. Each is marked with TypeIdentifier
 * so it is treated as equivalent to the interop type with the same scope and name. The parameter
 * attributes mirror the COM signatures: a ref bool Cancel lets a handler stop the action, and
 * IDispatch or VARIANT arguments arrive as object.
 */
using System.Runtime.InteropServices;

namespace SHDocVw
{
    [TypeIdentifier("eab22ac0-30c1-11cf-a7eb-0000c05bae0b", "SHDocVw.DWebBrowserEvents2_CommandStateChangeEventHandler")]
    public delegate void DWebBrowserEvents2_CommandStateChangeEventHandler([In] int Command, [In] bool Enable);

    [TypeIdentifier("eab22ac0-30c1-11cf-a7eb-0000c05bae0b", "SHDocVw.DWebBrowserEvents2_FileDownloadEventHandler")]
    public delegate void DWebBrowserEvents2_FileDownloadEventHandler([In] bool ActiveDocument, [In, Out] ref bool Cancel);

    [TypeIdentifier("eab22ac0-30c1-11cf-a7eb-0000c05bae0b", "SHDocVw.DWebBrowserEvents2_NavigateErrorEventHandler")]
    public delegate void DWebBrowserEvents2_NavigateErrorEventHandler([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In, MarshalAs(UnmanagedType.Struct)] ref object URL, [In, MarshalAs(UnmanagedType.Struct)] ref object Frame, [In, MarshalAs(UnmanagedType.Struct)] ref object StatusCode, [In, Out] ref bool Cancel);

    /// <summary>
    /// ppDisp is in and out, so a handler can supply the object that receives the new window.
    /// bstrUrl is the target and bstrUrlContext the page that requested it.
    /// </summary>
    [TypeIdentifier("eab22ac0-30c1-11cf-a7eb-0000c05bae0b", "SHDocVw.DWebBrowserEvents2_NewWindow3EventHandler")]
    public delegate void DWebBrowserEvents2_NewWindow3EventHandler([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, [In, Out] ref bool Cancel, [In] uint dwFlags, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrlContext, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrl);
}
