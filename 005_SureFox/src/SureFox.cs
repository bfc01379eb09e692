/*
 * Passes the document window's current event object to a callback whenever COM invokes this
 * object's default member.
 */
using System.Runtime.InteropServices;
using mshtml;

[ComVisible(true)]
public sealed class WindowEventSink
{
    public HtmlEventHandler Callback;

    private DispHTMLDocument document;

    public WindowEventSink(DispHTMLDocument document)
    {
        this.document = document;
    }

    /// <summary>
    /// DispId 0 makes this method the default member.
    /// </summary>
    [DispId(0)]
    public void DispatchWindowEvent()
    {
        // Callback must be assigned before the first dispatch.
        this.Callback(this.document.parentWindow.@event);
    }
}
