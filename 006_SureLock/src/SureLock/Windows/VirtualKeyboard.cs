/*
 * A centered window that re-centers itself each time the display settings change. It subscribes to
 * the static SystemEvents event when it is constructed.
 */
using System;
using System.ComponentModel;
using Microsoft.Win32;

namespace KioskShell
{
    public sealed partial class DisplaySettingsWatcher : App.Views.CenteredWindowBase
    {
        public DisplaySettingsWatcher()
        {
            InitializeComponent();
            SystemEvents.DisplaySettingsChanged += OnDisplaySettingsChanged;
        }

        private void OnDisplaySettingsChanged(object e, EventArgs x)
        {
            CenterOnScreen();
        }      

        private void VirtualKeyboardWindow_Closing(object e, CancelEventArgs x)
        {
            // Unsubscribing matters because the static event would otherwise keep this window
            // reachable and keep calling it.
            SystemEvents.DisplaySettingsChanged -= OnDisplaySettingsChanged;
        }
    }
}
