/*
 * Displays a view model's notifications in a tool window that fades out through the CloseAnimation
 * storyboard and then closes. Closing starts from the view model's RequestClose event, from the
 * window losing focus, or from a display change. All of these go through CloseWindow, and the
 * storyboard's completion handler performs the actual Close. A window-procedure hook installed
 * during construction catches the Win32 messages.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using SureLockWin8.ViewModel;
using Utility.Common;

namespace SureLockWin8.View
{
    public partial class NotificationView : Window
    {
        #region Constructor

        public NotificationView(NotificationViewModel viewModel)
        {
            // DataContext is set before InitializeComponent so that bindings resolve against the
            // view model while the XAML loads.
            this.DataContext = viewModel;
            viewModel.RequestClose += ViewModel_RequestClose;

            InitializeComponent();

            InitView();
        }

        #endregion


        #region ViewModel_RequestClose

        void ViewModel_RequestClose(object sender, EventArgs e)
        {
            CloseWindow();

        }

        #endregion

        #region Private Methods

        private void InitView()
        {
            HookWindowEvents();
        }

        /// <summary>
        /// EnsureHandle creates the Win32 window before it is shown, so the tool-window style and
        /// the message hook are in place from the first display.
        /// </summary>
        private void HookWindowEvents()
        {
            // Get this window's handle
            IntPtr hwnd = new WindowInteropHelper(this).EnsureHandle();

            // Sets the window to be a tool window (won't show up in alt+tab dialog)
            Win32.SetToolWindow(hwnd);

            // Hook window messages
            HwndSource.FromHwnd(hwnd).AddHook(WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 0x0008:   // WM_KILLFOCUS
                case 0x007E:   // WM_DISPLAYCHANGE
                    CloseWindow();
                    break;
            }

            // Returning zero without setting handled lets WPF still process every message,
            // including the two that trigger closing.
            return IntPtr.Zero;
        }


        private void CloseWindow()
        {
            Storyboard sb = this.Resources["CloseAnimation"] as Storyboard;
            // Without a CloseAnimation resource nothing happens here, and the window stays open.
            if (sb != null)
            {
                sb.Begin();
            }
        }


        #endregion


        #region ControlEvents

        private void CloseAnimationCompleted(object sender, EventArgs e)
        {
            // BeginInvoke queues Close to run on the dispatcher after this Completed handler has
            // returned.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Close();
            }));
        }

        private void NotificationsListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clears each selection as soon as it is made, so items are never shown as selected.
            notificationsList.UnselectAll();
        }

        #endregion

    }
}
