using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using App;
using Utility;
using Message = System.Windows.Forms.Message;
using ComTypes = System.Runtime.InteropServices.ComTypes;
using Win32 = Utility.Common.Win32;

/// <summary>
/// WebBrowser that notifies its ArgumentDialog host when a child window is destroyed. Outside
/// Windows 7 it also installs its own site.
/// </summary>
public sealed class CustomWebBrowser : System.Windows.Forms.WebBrowser
{
    private const int WM_PARENTNOTIFY = 0x0210;
    private const int WM_DESTROY = 0x0002;

    private int siteMode;

    public int GetSiteMode()
    {
        return siteMode;
    }

    public void SetSiteMode(int mode)
    {
        siteMode = mode;
    }

    protected override void WndProc(ref Message m)
    {
        // Only a WParam equal to WM_DESTROY reactivates the host. The host comes from Tag, and
        // nothing happens when Tag is not an ArgumentDialog.
        if (m.Msg == WM_PARENTNOTIFY)
        {
            if (!DesignMode)
            {
                if (m.WParam.ToInt32() == WM_DESTROY)
                {
                    var webHost = Tag as ArgumentDialog;
                    if (webHost != null)
                    {
                        webHost.ActivateWind();
                    }
                }
            }

            DefWndProc(ref m);
        }

        base.WndProc(ref m);
    }

    /// <summary>
    /// On Windows 7 the stock site is kept, so the autocomplete flag added in GetHostInfo does not
    /// apply there.
    /// </summary>
    protected override WebBrowserSiteBase CreateWebBrowserSiteBase()
    {
        if (Utils.IsWindows7())
        {
            return base.CreateWebBrowserSiteBase();
        }

        return new BrowserSiteWrapper(this);
    }

    /// <summary>
    /// With ClassInterfaceType.None, COM sees only the listed interfaces. The site aggregates the
    /// framework's native object as the inner object. It answers IDocHostUIHandler itself and
    /// forwards every member to the inner handler; GetHostInfo also adds a flag.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    protected sealed class BrowserSiteWrapper : WebBrowserSite, IDocHostUIHandler, IDisposable, ICustomQueryInterface
    {
        private const int DOCHOSTUIFLAG_ENABLE_FORMS_AUTOCOMPLETE = 0x4000;

        private IDocHostUIHandler doc;
        private IntPtr pUnkDocMem;
        private IntPtr pUnkAggregatedMem;

        public BrowserSiteWrapper(System.Windows.Forms.WebBrowser h)
            : base(h)
        {
            // The WebBrowser instance that is associated with this WebBrowserSite
            // instance.
            var parent = (CustomWebBrowser)h;

            // Get a CCW for this object, and get a pointer to the IUnknown
            // interface of the CCW.
            pUnkAggregatedMem = Marshal.GetIUnknownForObject(this);

            // Marshal.CreateAggregatedObject always releases the pUnkAggregatedMem -
            // significantly reducing the reference count of the CCW. That means
            // the following call will cause us to lose the object if we don't
            // guarantee that we have an additional reference. We'll release this
            // additional reference below, in the finally block.
            Marshal.AddRef(pUnkAggregatedMem);
            try
            {
                // Create a wrapper for WebBrowser's own implementation of IDocHostUIHandler,
                // aggregating the native object that implements it.
                var documentSiteWrapper = new ComInterfaceProvider(this);
                // This pointer is the inner object's IUnknown. It is held until Dispose releases
                // it.
                pUnkDocMem = Marshal.CreateAggregatedObject(pUnkAggregatedMem, documentSiteWrapper);

                // Get a reference to the WebBrowser's own implementation of
                // IDocHostUIHandler. That's the interface we need to forward to
                // from the wrapper.
                doc = (IDocHostUIHandler)Marshal.GetTypedObjectForIUnknown(pUnkDocMem, typeof(IDocHostUIHandler));
            }
            finally
            {
                // Release the reference we spoke of above.
                Marshal.Release(pUnkAggregatedMem);
            }
        }

        void IDisposable.Dispose()
        {
            // Before this object is released (i.e. we lose the second reference to
            // the CCW), the aggregated object will still try to delegate to it.
            // We need to make sure we release all references to the aggregated
            // object before our reference to the CCW vanishes. That's why we
            // handle this in the Dispose method, which is called before the last
            // reference to the CCW is released.
            base.Dispose();
            // Clearing doc first means a late forwarded call fails with NullReferenceException
            // instead of reaching a released object. Zeroing each pointer after release makes a
            // second Dispose a no-op.
            doc = null;

            if (pUnkDocMem != IntPtr.Zero)
            {
                Marshal.Release(pUnkDocMem);
                pUnkDocMem = IntPtr.Zero;
            }

            if (pUnkAggregatedMem != IntPtr.Zero)
            {
                Marshal.Release(pUnkAggregatedMem);
                pUnkAggregatedMem = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Ignore mode keeps GetComInterfaceForObject from calling back into this method, which
        /// would recurse. Every other IID falls through to normal handling.
        /// </summary>
        public CustomQueryInterfaceResult GetInterface(ref Guid iid, out IntPtr ppv)
        {
            if (iid == typeof(IDocHostUIHandler).GUID)
            {
                // Give out a CCW for this object as an IDocHostUIHandler.
                ppv = Marshal.GetComInterfaceForObject(this, typeof(IDocHostUIHandler), CustomQueryInterfaceMode.Ignore);
                return CustomQueryInterfaceResult.Handled;
            }

            ppv = IntPtr.Zero;
            return CustomQueryInterfaceResult.NotHandled;
        }

        public uint EnableModeless(bool fEnable) { return doc.EnableModeless(fEnable); }
        public uint FilterDataObject(ComTypes.IDataObject pDO, out ComTypes.IDataObject ppDORet) { return doc.FilterDataObject(pDO, out ppDORet); }
        public uint GetDropTarget([In, MarshalAs(UnmanagedType.Interface)] object pDropTarget, [MarshalAs(UnmanagedType.Interface)] out object ppDropTarget) { return doc.GetDropTarget(pDropTarget, out ppDropTarget); }

        public uint GetExternal([MarshalAs(UnmanagedType.IDispatch)] out object ppDispatch)
        {
            return doc.GetExternal(out ppDispatch);
        }

        public uint GetHostInfo(ref Win32.DOCHOSTUIINFO pInfo)
        {
            // The flag is OR-ed in, so flags set by the inner handler are kept. The inner result
            // code is returned unchanged.
            uint hr = doc.GetHostInfo(ref pInfo);

            pInfo.dwFlags |= DOCHOSTUIFLAG_ENABLE_FORMS_AUTOCOMPLETE; // enable forms autocomplete on the document
            return hr;
        }

        public uint GetOptionKeyPath([Out, MarshalAs(UnmanagedType.LPArray)] string[] pbstrKey, int dw)
        {
            return doc.GetOptionKeyPath(pbstrKey, dw);
        }

        public uint HideUI() { return doc.HideUI(); }
        public uint OnDocWindowActivate(bool fActivate) { return doc.OnDocWindowActivate(fActivate); }

        public uint OnFrameWindowActivate(bool fActivate)
        {
            return doc.OnFrameWindowActivate(fActivate);
        }

        public uint ResizeBorder(Win32.COMRECT prcBorder, [MarshalAs(UnmanagedType.Interface)] object pUIWindow, bool fRameWindow) { return doc.ResizeBorder(prcBorder, pUIWindow, fRameWindow); }
        int IDocHostUIHandler.ShowContextMenu(int dwID, ref Win32.POINT pt, IntPtr pcmdtReserved, IntPtr pdispReserved) { return doc.ShowContextMenu(dwID, ref pt, pcmdtReserved, pdispReserved); }
        /// <summary>
        /// The parameter named doc shadows the field, hence this.doc.
        /// </summary>
        public uint ShowUI(int dwID, [MarshalAs(UnmanagedType.Interface)] object activeObject, [MarshalAs(UnmanagedType.Interface)] object commandTarget, [MarshalAs(UnmanagedType.Interface)] object frame, [MarshalAs(UnmanagedType.Interface)] object doc) { return this.doc.ShowUI(dwID, activeObject, commandTarget, frame, doc); }
        public uint TranslateAccelerator(ref Message lpmsg, ref Guid pguidCmdGroup, int nCmdID) { return doc.TranslateAccelerator(ref lpmsg, ref pguidCmdGroup, nCmdID); }
        public uint TranslateUrl(int dwTranslate, [MarshalAs(UnmanagedType.LPWStr)] string strURLIn, [MarshalAs(UnmanagedType.LPWStr)] out string pstrURLOut) { return doc.TranslateUrl(dwTranslate, strURLIn, out pstrURLOut); }
        public uint UpdateUI() { return doc.UpdateUI(); }
    }
}
