/*
 * Keeps a window centred on the primary screen, recentring it whenever display settings change and
 * unsubscribing from that system event when the window closes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Microsoft.Win32;

namespace App.Views
{
    public sealed partial class CenteredWindow2 : Window
    {
        public CenteredWindow2()
        {
            this.InitializeComponent();
            SystemEvents.DisplaySettingsChanged += OnDisplaySettingsChanged;
            this.CenterOnPrimaryScreen();
        }

        private void CenterOnPrimaryScreen()
        {
            double primaryScreenWidth = SystemParameters.PrimaryScreenWidth;
            double primaryScreenHeight = SystemParameters.PrimaryScreenHeight;
            // With a 1920x1080 screen and an 800x600 window, Left is 560 and Top is 240.
            Left = (primaryScreenWidth - Width) / 2d;
            Top = (primaryScreenHeight - Height) / 2d;
        }

        private void OnDisplaySettingsChanged(object sender, EventArgs e)
        {
            this.CenterOnPrimaryScreen();
        }

        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // SystemEvents is static, so without this removal its event would keep the window and
            // its handler alive.
            SystemEvents.DisplaySettingsChanged -= OnDisplaySettingsChanged;
        }
    }
}
