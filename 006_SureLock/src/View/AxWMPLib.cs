using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WMPLib;

// The Windows Media Player ActiveX control hosted in Windows Forms (what aximp makes of wmp.dll): only the members
// SureLock calls.
namespace AxWMPLib
{
    public delegate void _WMPOCXEvents_KeyDownEventHandler(object sender, _WMPOCXEvents_KeyDownEvent e);

    public delegate void _WMPOCXEvents_MouseDownEventHandler(object sender, _WMPOCXEvents_MouseDownEvent e);

    public delegate void _WMPOCXEvents_MouseMoveEventHandler(object sender, _WMPOCXEvents_MouseMoveEvent e);

    public class _WMPOCXEvents_KeyDownEvent
    {
        public short nKeyCode;
    }

    public class _WMPOCXEvents_MouseDownEvent
    {
        public int fX;
        public int fY;
    }

    public class _WMPOCXEvents_MouseMoveEvent
    {
        public int fX;
        public int fY;
    }

    [Clsid("{6bf52a52-394a-11d3-b153-00c04f79faa6}")]
    public class AxWindowsMediaPlayer : AxHost
    {
        private IWMPPlayer4 ocx;
        private ConnectionPointCookie cookie;

        public AxWindowsMediaPlayer() : base("6bf52a52-394a-11d3-b153-00c04f79faa6")
        {
        }

        public event _WMPOCXEvents_KeyDownEventHandler KeyDownEvent;

        public event _WMPOCXEvents_MouseDownEventHandler MouseDownEvent;

        public event _WMPOCXEvents_MouseMoveEventHandler MouseMoveEvent;

        private IWMPPlayer4 Player
        {
            get
            {
                if (ocx == null)
                    CreateControl();
                return ocx;
            }
        }

        public IWMPSettings settings { get { return Player.settings; } }

        public IWMPControls Ctlcontrols { get { return Player.controls; } }

        public IWMPPlaylist currentPlaylist { get { return Player.currentPlaylist; } }

        public string URL { get { return Player.URL; } set { Player.URL = value; } }

        public string uiMode { get { return Player.uiMode; } set { Player.uiMode = value; } }

        public bool stretchToFit { get { return Player.stretchToFit; } set { Player.stretchToFit = value; } }

        public bool enableContextMenu { get { return Player.enableContextMenu; } set { Player.enableContextMenu = value; } }

        public IWMPMedia newMedia(string bstrURL)
        {
            return Player.newMedia(bstrURL);
        }

        public void close()
        {
            Player.close();
        }

        protected override void AttachInterfaces()
        {
            ocx = (IWMPPlayer4)GetOcx();
        }

        protected override void CreateSink()
        {
            try
            {
                cookie = new ConnectionPointCookie(ocx, new EventSink(this), typeof(_WMPOCXEvents));
            }
            catch (Exception)
            {
                cookie = null;
            }
        }

        protected override void DetachSink()
        {
            if (cookie != null)
                cookie.Disconnect();
            cookie = null;
        }

        [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
        public class EventSink : _WMPOCXEvents
        {
            private readonly AxWindowsMediaPlayer parent;

            public EventSink(AxWindowsMediaPlayer parent)
            {
                this.parent = parent;
            }

            public void KeyDown(short nKeyCode, short nShiftState)
            {
                parent.KeyDownEvent?.Invoke(parent, new _WMPOCXEvents_KeyDownEvent { nKeyCode = nKeyCode });
            }

            public void MouseDown(short nButton, short nShiftState, int fX, int fY)
            {
                parent.MouseDownEvent?.Invoke(parent, new _WMPOCXEvents_MouseDownEvent { fX = fX, fY = fY });
            }

            public void MouseMove(short nButton, short nShiftState, int fX, int fY)
            {
                parent.MouseMoveEvent?.Invoke(parent, new _WMPOCXEvents_MouseMoveEvent { fX = fX, fY = fY });
            }
        }
    }
}
