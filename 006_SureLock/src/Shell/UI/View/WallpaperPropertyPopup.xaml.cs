/*
 * Shows a small popup next to the window titled "Wallpaper" and closes it as soon as it loses
 * keyboard focus. On Loaded it clears the closed flag, hooks the window's message loop, positions
 * itself, then activates and focuses the slider. The _isClosed flag is shared by the Loaded,
 * Closed and hook handlers, so the hook calls Close only while the window is open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Utility.Common;
using Utility.Logger;


namespace App.Views
{
    /// <summary>
    /// Interaction logic for ToolbarWindow
    /// It just sets the position and displays the window
    /// </summary>
    public sealed partial class ToolbarWindow : System.Windows.Window
    {
        private const int WM_KILLFOCUS = 0x0008;

        /// <summary>
        /// Starts true, so focus-loss messages that arrive before Loaded do not close the window.
        /// </summary>
        private bool _isClosed = true;
        public ToolbarWindow()
        {
            Closed += new EventHandler(this.OnPopupClosed);
            this.InitializeComponent();
        }

        private void OnPopupClosed(object sender, System.EventArgs e)
        {
            _isClosed = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _isClosed = false;

            IntPtr handle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            IntPtr hWnd = handle;
            Win32.SetToolWindow(hWnd);
            System.Windows.Interop.HwndSource src = System.Windows.Interop.HwndSource.FromHwnd(handle);
            // The hook is attached here because the native handle exists by the time Loaded runs.
            src.AddHook(WndProc);

            SetPosition();
            Activate();
            ValueSlider.Focus();
        }

        private void SetPosition()
        {
            try
            {
                IntPtr dialog = IntPtr.Zero;
                dialog = Win32.FindWindow(null, "Wallpaper");
                // If no such window is found, the popup keeps whatever position it already has.
                if (dialog != IntPtr.Zero)
                {
                    PowerAwareWindow page = (PowerAwareWindow)System.Windows.Interop.HwndSource.FromHwnd(dialog).RootVisual;
                    // Stacks the popup above the Wallpaper window: screen height 1080, popup 200
                    // and page 100 give Top 770.
                    Top = System.Windows.SystemParameters.PrimaryScreenHeight - Height - page.ActualHeight - 10;
                    Left = System.Windows.SystemParameters.PrimaryScreenWidth - Width - page.mainPanel.ActualWidth / 4 - 58;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            try
            {
                if (msg == WM_KILLFOCUS && !this._isClosed)
                    this.Close();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            // Returns zero and leaves handled unset, so WPF still processes every message
            // normally.
            IntPtr hWnd = new IntPtr(0);
            return hWnd;
        }
    }

}
