/*
 * Declares a file-download delegate whose ref Cancel flag carries the handler's value back to the
 * caller, equivalent to the named SHDocVw handler.
 */
#pragma warning disable 1591

using System.Runtime.InteropServices;

[TypeIdentifier("eab22ac0-30c1-11cf-a7eb-0000c05bae0b", "SHDocVw.DWebBrowserEvents2_FileDownloadEventHandler")]
public delegate void FileDownloadHandler([In] bool ActiveDocument, [In, Out] ref bool Cancel);


#pragma warning restore
