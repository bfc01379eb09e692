/*
 * Declares the event-style view of the browser events; ComEventInterface names
 * IWebBrowserEventSink as both its source interface and event provider type. Only four events are
 * exposed, using the SHDocVw delegate types, and gap members hold the slots of the rest.
 */
#pragma warning disable 1591

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), TypeIdentifier("eab22ac0-30c1-11cf-a7eb-0000c05bae0b", "SHDocVw.DWebBrowserEvents2_Event"), ComEventInterface(typeof(IWebBrowserEventSink), typeof(IWebBrowserEventSink))]
public interface IWebBrowserEvents
{
    [SpecialName]
    void _VtblGap1_4();
    event SHDocVw.DWebBrowserEvents2_CommandStateChangeEventHandler CommandStateChange;
    [SpecialName]
    void _VtblGap2_46();
    event SHDocVw.DWebBrowserEvents2_FileDownloadEventHandler FileDownload;
    event SHDocVw.DWebBrowserEvents2_NavigateErrorEventHandler NavigateError;
    [SpecialName]
    void _VtblGap3_8();
    event SHDocVw.DWebBrowserEvents2_NewWindow3EventHandler NewWindow3;
}


#pragma warning restore
