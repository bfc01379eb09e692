using System.Runtime.InteropServices;

// SHDocVw (Microsoft Internet Controls) members SureFox calls; the others are vtable gaps in IWebBrowserControl.
[ComImport, Guid("EAB22AC1-30C1-11CF-A7EB-0000C05BAE0B")]
public interface IWebBrowser
{
}

namespace SHDocVw
{
    /// <summary>
    /// The IE control's IWebBrowser2 with its DWebBrowserEvents2 events.
    /// </summary>
    [ComImport, Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E")]
    public interface WebBrowser : IWebBrowserControl, IWebBrowserEvents
    {
    }

    public enum OLECMDID
    {
        OLECMDID_OPTICAL_ZOOM = 63
    }

    public enum OLECMDEXECOPT
    {
        OLECMDEXECOPT_DONTPROMPTUSER = 2
    }
}
