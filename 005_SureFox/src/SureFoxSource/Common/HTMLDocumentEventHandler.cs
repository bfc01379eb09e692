/*
 * Adapts a DOM event to a .NET delegate. The COM-visible instance exposes a DispId(0) method as
 * its default member. When that method is invoked, it passes the document window's current event
 * object to HTMLDOMEventHandler.
 */
using mshtml;
using System.Runtime.InteropServices;

namespace SureFox.Code.Common
{
    [ComVisible(true)]
    public class HTMLDocumentEventHandler
    {
        #region Variable Region

        /// <summary>
        /// Must be assigned before Call is invoked. It receives the window's event object for the
        /// event being handled.
        /// </summary>
        public HtmlEventHandler HTMLDOMEventHandler;

        /// <summary>
        /// Represents the current DOM Document.
        /// </summary>
        private DispHTMLDocument Document;

        #endregion Variable Region

        #region Constructors

        public HTMLDocumentEventHandler(DispHTMLDocument doc)
        {
            Document = doc;
        }

        #endregion Constructors

        #region Public Method Region

        /// <summary>
        /// Handle the dom events.
        /// </summary>
        [DispId(0)]
        public void Call()
        {
            // The event is read from parentWindow at call time, so it reflects the event being
            // dispatched at that moment.
            HTMLDOMEventHandler(Document.parentWindow.@event);
        }

        #endregion Public Method Region
    }
}
