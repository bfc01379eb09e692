using Utility;
using Utility.Common;
using Utility.Logger;
using System;
using System.Windows;
using System.Windows.Interop;

namespace Views
{
    /// <summary>
    /// Interaction logic for the overlay window
    /// </summary>
    public sealed partial class OverlayWindow : Window
    {
        #region Fields

        /// <summary>
        /// Message sent to a window right before it loses the keyboard focus
        /// </summary>
        private const int WM_KILLFOCUS = 0x0008;

        /// <summary>
        /// Indicates whether the window is not shown, i.e. not loaded yet or already closed
        /// </summary>
        private bool openPromptFlag = true;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public OverlayWindow()
        {
            Closed += PasswordBox_Closed;
            InitializeComponent();
        }

        #endregion Constructors

        /// <summary>
        /// Set the flag on window closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PasswordBox_Closed(object sender, EventArgs e)
        {
            openPromptFlag = true;
        }

        /// <summary>
        /// Positions the window at the right edge of the screen, above the main window
        /// </summary>
        private void CalculateTopAndLeft()
        {
            try
            {
                var handle = Win32.FindWindow(null, StringTable.rq(-586878585));
                if (handle != IntPtr.Zero)
                {
                    var window = (TaskbarWindow)HwndSource.FromHwnd(handle).RootVisual;
                    Top = SystemParameters.PrimaryScreenHeight - Height - window.Height - 10;

                    Left = SystemParameters.PrimaryScreenWidth - Width - window.TrayPanel.ActualWidth / 4 - 58;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Listens to WM_KILLFOCUS to close the window when it loses the focus
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        private IntPtr WindowProc(
            IntPtr hWnd,
            int msg,
            IntPtr wParam,
            IntPtr lParam,
            ref bool handled)
        {
            try
            {
                if (WM_KILLFOCUS == msg && !openPromptFlag)
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
            return IntPtr.Zero;
        }

        #region Event Handlers

        /// <summary>
        /// Code to execute when the window is loaded
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            openPromptFlag = false;
            var hWnd = new WindowInteropHelper(this).Handle;
            var wndHandle = hWnd;

            Win32.SetToolWindow(wndHandle);

            var source = HwndSource.FromHwnd(hWnd);
            source.AddHook(WindowProc);

            CalculateTopAndLeft();
            Activate(); //bring the window to the foreground
            ValueSlider.Focus();
        }

        #endregion Event Handlers
    }
}
