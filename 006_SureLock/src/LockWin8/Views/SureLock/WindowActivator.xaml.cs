/*
 * Popup that lists notification-area icons. Clicking an item forwards a left or right click to the
 * icon's owner window: it sends the icon's callback message twice, once with the button-down code
 * and once with the button-up code. On load the popup becomes a tool window, places itself above a
 * taskbar window found by title, registers item click handlers and activates itself.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Utility.Common;

namespace Views
{
    public partial class WindowActivator
    {
        /// <summary>
        /// Mouse message codes sent as lParam of the icon callback message, with the icon id as
        /// wParam.
        /// </summary>
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_RBUTTONUP = 0x0205;

        // class handlers stay registered for the process: registered once, not at every opening of the popup
        private static RoutedEventHandler leftButtonHandler;
        private static RoutedEventHandler rightButtonHandler;

        public WindowActivator()
        {
            InitializeComponent();
        }

        private void SendRightClick(NotifyIconWrapper icon)
        {
            try
            {
                if (Win32.IsWindow((IntPtr)icon.GetWindowHandle()))
                {
                    // Granting the icon's process foreground rights lets a menu it shows in
                    // response come to the front.
                    Win32.AllowSetForegroundWindow((int)icon.GetProcessId());
                    IntPtr result;
                    // SMTO_ABORTIFHUNG with a 50 ms timeout stops a hung owner from blocking this
                    // thread. The result is ignored.
                    Win32.SendMessageTimeout((IntPtr)icon.GetWindowHandle(), icon.GetCallbackMessage(), (IntPtr)icon.GetIconId(), (IntPtr)WM_RBUTTONDOWN, Win32.SendMessageTimeoutFlags.SMTO_ABORTIFHUNG, 50, out result);
                    Win32.SendMessageTimeout((IntPtr)icon.GetWindowHandle(), icon.GetCallbackMessage(), (IntPtr)icon.GetIconId(), (IntPtr)WM_RBUTTONUP, Win32.SendMessageTimeoutFlags.SMTO_ABORTIFHUNG, 50, out result);
                }
            }
            catch (Exception)
            {
            }
        }

        private void SendLeftClick(NotifyIconWrapper icon)
        {
            try
            {
                if (Win32.IsWindow((IntPtr)icon.GetWindowHandle()))
                {
                    IntPtr result;
                    Win32.SendMessageTimeout((IntPtr)icon.GetWindowHandle(), icon.GetCallbackMessage(), (IntPtr)icon.GetIconId(), (IntPtr)WM_LBUTTONDOWN, Win32.SendMessageTimeoutFlags.SMTO_ABORTIFHUNG, 50, out result);
                    Win32.SendMessageTimeout((IntPtr)icon.GetWindowHandle(), icon.GetCallbackMessage(), (IntPtr)icon.GetIconId(), (IntPtr)WM_LBUTTONUP, Win32.SendMessageTimeoutFlags.SMTO_ABORTIFHUNG, 50, out result);
                }
            }
            catch (Exception)
            {
            }
        }

        private void OnItemRightButtonDown(object sender, RoutedEventArgs e)
        {
            // As a class handler, sender is the clicked ListBoxItem. Items whose DataContext is
            // not a NotifyIconWrapper are ignored.
            var icon = (sender as ListBoxItem).DataContext as NotifyIconWrapper;
            if (icon != null)
            {
                SendRightClick(icon);
            }
        }

        private void OnItemLeftButtonDown(object sender, RoutedEventArgs e)
        {
            var icon = (sender as ListBoxItem).DataContext as NotifyIconWrapper;
            if (icon != null)
            {
                SendLeftClick(icon);
            }
        }

        private void PositionNearTaskbar()
        {
            try
            {
                // If no window matches the title from the string table, the popup keeps its XAML
                // position.
                IntPtr handle = Win32.FindWindow(null, StringTable.Get(-586878585));
                if (handle != IntPtr.Zero)
                {
                    // FromHwnd returns null unless the handle belongs to a WPF source in this
                    // process. A null result or another root type throws, and the catch leaves the
                    // position unchanged.
                    var taskbar = (TaskbarWindow)HwndSource.FromHwnd(handle).RootVisual;
                    double taskbarHeight = taskbar.Height;
                    double buttonWidth = taskbar.TrayButton.ActualWidth;
                    double trayWidth = taskbar.TrayPanel.ActualWidth;
                    // Sits 10 units above the taskbar: screen height 768, window height 300 and
                    // taskbar height 40 give Top 418.
                    Top = SystemParameters.PrimaryScreenHeight - Height - taskbarHeight - 10;
                    // Puts the window's center at screen width minus tray width plus half the
                    // button width. For example, 1366, 200, 300 and 40 give Left
                    // 1366-200-300+100+20 = 986.
                    Left = SystemParameters.PrimaryScreenWidth - Width - trayWidth + Width / 2 + buttonWidth / 2;
                }
            }
            catch (Exception)
            {
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Win32.SetToolWindow(new WindowInteropHelper(this).Handle);
            PositionNearTaskbar();
            if (leftButtonHandler == null)
            {
                // The delegates are bound to the first window that loads, and they fire for
                // ListBoxItems in every window of the process.
                leftButtonHandler = OnItemLeftButtonDown;
                rightButtonHandler = OnItemRightButtonDown;
                EventManager.RegisterClassHandler(typeof(ListBoxItem), MouseLeftButtonDownEvent, leftButtonHandler);
                EventManager.RegisterClassHandler(typeof(ListBoxItem), MouseRightButtonDownEvent, rightButtonHandler);
            }
            Activate();
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            RemoveHandler(MouseLeftButtonDownEvent, leftButtonHandler);
            RemoveHandler(MouseRightButtonDownEvent, rightButtonHandler);
        }
    }
}
