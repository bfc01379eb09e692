/*
 * Sizes a window to the full primary-screen width and to a height taken from the system work area,
 * and redoes this on load and on every display-settings change. On load it also passes its handle
 * to SetTopWindow.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32;

namespace Views
{
    public partial class TaskbarStrip
    { 
        public TaskbarStrip()
        {
            InitializeComponent();

            SystemEvents.DisplaySettingsChanged += OnDisplaySettingsChanged;
        }

        private void OnDisplaySettingsChanged(object sender, EventArgs e)
        {
            ChangeSize();
        }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ChangeSize();
            nint hwnd = new WindowInteropHelper(this).Handle;
            if (hwnd != IntPtr.Zero)
            {
                Utility.Common.Win32.SetTopWindow(hwnd);               
            }
        }

        private void ChangeSize()
        {
            Utility.Common.Win32.MinimizedMetrics minimizeMatrics = new Utility.Common.Win32.MinimizedMetrics();
            // cbSize must hold the struct's marshalled size before SystemParametersInfo fills the
            // struct.
            minimizeMatrics.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(minimizeMatrics);
            Utility.Common.Win32.SystemParametersInfo(Utility.Common.Win32.SPI.SPI_GETWORKAREA, minimizeMatrics.cbSize, ref minimizeMatrics, 0);
            this.Height = minimizeMatrics.iVertGap;
            this.Width = SystemParameters.PrimaryScreenWidth;
        }

        private void OnCancelMouseDown(object e, MouseButtonEventArgs x)
        {
            this.Close();
            // SystemEvents is static and keeps a reference to each subscriber, so removing the
            // handler stops this window from being kept alive and resized after it closes.
            SystemEvents.DisplaySettingsChanged -= OnDisplaySettingsChanged;
        }
    }
}
