/*
 * Extends the WinForms WebBrowser in two ways. When a child window is destroyed, it closes the
 * view that owns the browser. On systems other than Windows 7, it hosts the control through a
 * custom site that turns on form autocomplete. WndProc watches for WM_PARENTNOTIFY carrying
 * WM_DESTROY and calls CloseBrowser on the SureFoxIEView held in Tag. CreateWebBrowserSiteBase
 * chooses the site. The custom site aggregates a CalnevanBrowserCustomQuery to reach the stock
 * site's IDocHostUIHandler as a COM object, and forwards each handler call to it, changing only
 * the flags returned by GetHostInfo.
 */
using mshtml;
using SureFox.View;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Utility.Common;
using Utility.Logger;

namespace SureFox.Code
{
    /// <summary>
    /// Represents SureFox's own internet browser.
    /// </summary>
    public class CalnevanBrowser : WebBrowser
    {
        /// <summary>
        /// A control receives WM_PARENTNOTIFY when one of its child windows is created or
        /// destroyed, and WParam says which of these happened.
        /// </summary>
        private const int WM_PARENTNOTIFY = 0x0210;
        private const int WM_DESTROY = 0x0002;

        public int LastZoomValue { get; set; }
        protected override void WndProc(ref Message m)
        {
            int msg = m.Msg;

            if (msg == WM_PARENTNOTIFY)
            {
                // The view is closed only at run time, not in the designer, and only when WParam
                // equals WM_DESTROY. Any other parent notification just falls through.
                if (!DesignMode)
                {
                    if (m.WParam.ToInt32() == WM_DESTROY)
                    {
                        // Tag must hold the SureFoxIEView that owns this browser. Any other value,
                        // or null, makes the as-cast yield null, and nothing is closed.
                        SureFoxIEView currentWindow = Tag as SureFoxIEView;
                        if (currentWindow != null)
                        {
                            currentWindow.CloseBrowser();
                        }
                    }
                }
                // For parent-notify messages DefWndProc runs here and base.WndProc still runs
                // afterwards. Every other message goes only to base.WndProc.
                DefWndProc(ref m);
            }

            // now pass it to the base.WndProc
            base.WndProc(ref m);
        }

        /// <summary>
        /// Chooses the site object the control uses to talk to its COM host: the stock site on
        /// Windows 7, the custom autocomplete site otherwise.
        /// </summary>
        protected override WebBrowserSiteBase CreateWebBrowserSiteBase()
        {
            if (Utility.Utils.IsWindows7())
            {
                return base.CreateWebBrowserSiteBase();
            }
            return new CalnevanBrowserSite(this);
        }

        /// <summary>
        /// No class interface is generated, so COM clients reach this site only through the
        /// interfaces it implements or that GetInterface hands out.
        /// </summary>
        [ClassInterface(ClassInterfaceType.None)]
        protected class CalnevanBrowserSite : WebBrowserSite, IDocHostUIHandler, IDisposable, ICustomQueryInterface
        {
            /// <summary>
            /// This bit is OR-ed into the host info flags so that forms in the page offer
            /// autocomplete.
            /// </summary>
            private const int DOCHOSTUIFLAG_ENABLE_FORMS_AUTOCOMPLETE = 0x4000;

            /// <summary>
            /// The stock handler, obtained through the aggregate built in the constructor. Every
            /// IDocHostUIHandler call is passed to it, and only GetHostInfo alters the result.
            /// </summary>
            private IDocHostUIHandler baseIDocHostUIHandler;
            /// <summary>
            /// The inner IUnknown of the aggregated CalnevanBrowserCustomQuery, released in
            /// Dispose.
            /// </summary>
            private IntPtr unkInnerAggregated;

            /// <summary>
            /// This site's own IUnknown, used as the outer object of the aggregate.
            /// </summary>
            private IntPtr iUnknownObj;

            public CalnevanBrowserSite(WebBrowser host)
                : base(host)
            {
                // The cast throws InvalidCastException if host is not a CalnevanBrowser.
                CalnevanBrowser wb = (CalnevanBrowser)host;
                // GetIUnknownForObject returns a pointer that already holds a reference, and
                // AddRef adds a second. The finally block drops one, so one reference stays in
                // iUnknownObj until Dispose.
                iUnknownObj = Marshal.GetIUnknownForObject(this);
                Marshal.AddRef(iUnknownObj);
                try
                {
                    CalnevanBrowserCustomQuery calnevanBrowserCustomQuery = new CalnevanBrowserCustomQuery(this);
                    // The query object becomes an inner object with this site as its outer object,
                    // so QueryInterface on the inner pointer is answered by the query object's
                    // GetInterface. The handler obtained on the next line therefore comes from the
                    // base site's interface list, not from this class's forwarding methods.
                    unkInnerAggregated = Marshal.CreateAggregatedObject(iUnknownObj, calnevanBrowserCustomQuery);
                    baseIDocHostUIHandler = (IDocHostUIHandler)Marshal.GetTypedObjectForIUnknown(unkInnerAggregated, typeof(IDocHostUIHandler));
                }
                finally
                {
                    // Drops the extra AddRef taken above, even if aggregation throws.
                    Marshal.Release(iUnknownObj);
                }
            }

            /// <summary>
            /// Runs the inherited public Dispose first. It then releases the aggregate's inner
            /// IUnknown and this site's IUnknown once each, zeroing the fields so that a second
            /// call releases nothing.
            /// </summary>
            void IDisposable.Dispose()
            {
                Dispose();
                baseIDocHostUIHandler = null;
                if (unkInnerAggregated != IntPtr.Zero)
                {
                    Marshal.Release(unkInnerAggregated);
                    unkInnerAggregated = IntPtr.Zero;
                }
                if (iUnknownObj != IntPtr.Zero)
                {
                    Marshal.Release(iUnknownObj);
                    iUnknownObj = IntPtr.Zero;
                }
            }

            /// <summary>
            /// This is the site's own QueryInterface hook. For IDocHostUIHandler it returns this
            /// class's forwarding implementation, using Ignore so the lookup does not re-enter this
            /// method. NotHandled lets the runtime do its default lookup for every other IID.
            /// </summary>
            public CustomQueryInterfaceResult GetInterface(ref Guid iid, out IntPtr ppv)
            {
                if (iid == typeof(IDocHostUIHandler).GUID)
                {
                    ppv = Marshal.GetComInterfaceForObject(this, typeof(IDocHostUIHandler), CustomQueryInterfaceMode.Ignore);
                }
                else
                {
                    ppv = IntPtr.Zero;
                    return CustomQueryInterfaceResult.NotHandled;
                }

                return CustomQueryInterfaceResult.Handled;
            }

            int IDocHostUIHandler.ShowContextMenu(int dwID, ref Win32.POINT pt, IntPtr pcmdtReserved, IntPtr pdispReserved)
            {
                return baseIDocHostUIHandler.ShowContextMenu(dwID, ref pt, pcmdtReserved, pdispReserved);
            }
            /// <summary>
            /// The base handler fills info first. The autocomplete bit is then OR-ed in, keeping
            /// all other flags and the base result code.
            /// </summary>
            public uint GetHostInfo(ref Win32.DOCHOSTUIINFO info)
            {
                uint hresult = baseIDocHostUIHandler.GetHostInfo(ref info);
                info.dwFlags |= DOCHOSTUIFLAG_ENABLE_FORMS_AUTOCOMPLETE;
                return hresult;
            }

            /// <summary>
            /// This and each remaining member pass their arguments and out values unchanged to the
            /// base handler.
            /// </summary>
            public uint ShowUI(int dwID, [MarshalAs(UnmanagedType.Interface)] object activeObject, [MarshalAs(UnmanagedType.Interface)] object commandTarget, [MarshalAs(UnmanagedType.Interface)] object frame, [MarshalAs(UnmanagedType.Interface)] object doc)
            {
                return baseIDocHostUIHandler.ShowUI(dwID, activeObject, commandTarget, frame, doc);
            }
            public uint HideUI()
            {
                return baseIDocHostUIHandler.HideUI();
            }
            public uint UpdateUI()
            {
                return baseIDocHostUIHandler.UpdateUI();
            }
            public uint EnableModeless(bool fEnable)
            {
                return baseIDocHostUIHandler.EnableModeless(fEnable);
            }
            public uint OnDocWindowActivate(bool fActivate)
            {
                return baseIDocHostUIHandler.OnDocWindowActivate(fActivate);
            }
            public uint OnFrameWindowActivate(bool fActivate)
            {
                return baseIDocHostUIHandler.OnFrameWindowActivate(fActivate);
            }
            public uint ResizeBorder(Win32.COMRECT rect, [MarshalAs(UnmanagedType.Interface)] object doc, bool fFrameWindow)
            {
                return baseIDocHostUIHandler.ResizeBorder(rect, doc, fFrameWindow);
            }
            public uint TranslateAccelerator(ref Message msg, ref Guid group, int nCmdID)
            {
                return baseIDocHostUIHandler.TranslateAccelerator(ref msg, ref group, nCmdID);
            }
            public uint GetOptionKeyPath([Out, MarshalAs(UnmanagedType.LPArray)] string[] pbstrKey, int dw)
            {
                return baseIDocHostUIHandler.GetOptionKeyPath(pbstrKey, dw);
            }
            public uint GetDropTarget([In, MarshalAs(UnmanagedType.Interface)] object pDropTarget, [MarshalAs(UnmanagedType.Interface)] out object ppDropTarget)
            {
                return baseIDocHostUIHandler.GetDropTarget(pDropTarget, out ppDropTarget);
            }
            public uint GetExternal([MarshalAs(UnmanagedType.IDispatch)] out object ppDispatch)
            {
                return baseIDocHostUIHandler.GetExternal(out ppDispatch);
            }
            public uint TranslateUrl(int dwTranslate, [MarshalAs(UnmanagedType.LPWStr)] string strURLIn, [MarshalAs(UnmanagedType.LPWStr)] out string pstrURLOut)
            {
                return baseIDocHostUIHandler.TranslateUrl(dwTranslate, strURLIn, out pstrURLOut);
            }
            public uint FilterDataObject(System.Runtime.InteropServices.ComTypes.IDataObject pDO, out System.Runtime.InteropServices.ComTypes.IDataObject ppDORet)
            {
                return baseIDocHostUIHandler.FilterDataObject(pDO, out ppDORet);
            }
        }
    }
}
