/*
 * A popup window that lists tray icons and forwards clicks to each icon's owning program. On load
 * it becomes a tool window, positions itself from the shell window's layout, and registers mouse
 * handlers. A press on a list item finds its TrayItem and sends a button-down then a button-up
 * message through the icon's callback message. Right clicks first allow that process to take the
 * foreground. The handlers are removed when the window closes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Utility.Common;
namespace KioskShell
{
    public sealed partial class TrayPopupWindow : System.Windows.Window
    {
        /// <summary>
        /// Mouse message codes, sent as the lParam of the icon's callback message, with the icon id
        /// as wParam.
        /// </summary>
        private const int WM_LBUTTONDOWN = 0x0201;

        private const int WM_LBUTTONUP = 0x0202;

        private const int WM_RBUTTONDOWN = 0x0204;

        private const int WM_RBUTTONUP = 0x0205;

        private RoutedEventHandler leftClickHandler;

        private RoutedEventHandler rightClickHandler;

        public TrayPopupWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object e, RoutedEventArgs x)
        {
            Win32.SetToolWindow(new WindowInteropHelper(this).Handle);
            MoveWindow();
            leftClickHandler = new RoutedEventHandler(OnLeftMouseDown);
            rightClickHandler = delegate(object sender, RoutedEventArgs args)
            {
                TrayItem item = ItemFromSource(args.OriginalSource);
                if (item != null)
                {
                    IconClicked(item);
                }
            };
            // Passing true makes the handlers run even after a child such as the ListBox has
            // marked the event handled.
            this.AddHandler(UIElement.MouseLeftButtonDownEvent, leftClickHandler, true);
            this.AddHandler(UIElement.MouseRightButtonDownEvent, rightClickHandler, true);
            this.Activate();
        }

        private void IconClicked(TrayItem model)
        {
            try
            {
                // Skips items whose owning window no longer exists; any exception is swallowed.
                if (Win32.IsWindow((IntPtr)model.GetWindowHandle()))
                {
                    Win32.AllowSetForegroundWindow((int)model.GetProcessId());
                    IntPtr result;
                    // Each send waits at most 50 ms and aborts if the target hangs, so a frozen
                    // owner cannot stall this window.
                    Win32.SendMessageTimeout((IntPtr)model.GetWindowHandle(), model.GetCallbackMessage(), (IntPtr)model.GetIconId(), (IntPtr)WM_RBUTTONDOWN, Win32.SendMessageTimeoutFlags.SMTO_ABORTIFHUNG, 50u, out result);
                    Win32.SendMessageTimeout((IntPtr)model.GetWindowHandle(), model.GetCallbackMessage(), (IntPtr)model.GetIconId(), (IntPtr)WM_RBUTTONUP, Win32.SendMessageTimeoutFlags.SMTO_ABORTIFHUNG, 50u, out result);
                }
            }
            catch (Exception)
            {
            }
        }

        private void IconLeftClicked(TrayItem model)
        {
            try
            {
                if (Win32.IsWindow((IntPtr)model.GetWindowHandle()))
                {
                    IntPtr result;
                    Win32.SendMessageTimeout((IntPtr)model.GetWindowHandle(), model.GetCallbackMessage(), (IntPtr)model.GetIconId(), (IntPtr)WM_LBUTTONDOWN, Win32.SendMessageTimeoutFlags.SMTO_ABORTIFHUNG, 50u, out result);
                    Win32.SendMessageTimeout((IntPtr)model.GetWindowHandle(), model.GetCallbackMessage(), (IntPtr)model.GetIconId(), (IntPtr)WM_LBUTTONUP, Win32.SendMessageTimeoutFlags.SMTO_ABORTIFHUNG, 50u, out result);
                }
            }
            catch (Exception)
            {
            }
        }

        private void OnLeftMouseDown(object e, RoutedEventArgs x)
        {
            TrayItem item = ItemFromSource(x.OriginalSource);
            if (item != null)
            {
                IconLeftClicked(item);
            }
        }

        private static TrayItem ItemFromSource(object source)
        {
            DependencyObject element = source as DependencyObject;
            // Climbs from the clicked element to its ListBoxItem; a click outside any item yields
            // null and is ignored.
            ListBoxItem container = element == null ? null : ItemsControl.ContainerFromElement(null, element) as ListBoxItem;
            return container == null ? null : container.DataContext as TrayItem;
        }

        private void MoveWindow()
        {
            try
            {
                // If the shell window is not found or any step throws, the window keeps its XAML
                // position.
                IntPtr handle = Win32.FindWindow(null, ResourceKeys.GetString(2096597411));
                if (handle != IntPtr.Zero)
                {
                    ShellRoot shell = (ShellRoot)HwndSource.FromHwnd(handle).RootVisual;
                    double shellHeight = shell.Height;
                    double trayWidth = shell.notificationArea.ActualWidth;
                    double clockWidth = shell.clockArea.ActualWidth;
                    // Example: screen height 1080, window 300, shell 40 gives Top = 1080 − 300 −
                    // 40 − 10 = 730.
                    Top = SystemParameters.PrimaryScreenHeight - this.Height - shellHeight - 10d;
                    // Example: screen width 1920, window 300, clock 100, tray 200 gives Left =
                    // 1920 − 300 − 100 + 150 + 100 = 1770.
                    Left = SystemParameters.PrimaryScreenWidth - this.Width - clockWidth + this.Width / 2d + trayWidth / 2d;
                }
            }
            catch (Exception)
            {
            }
        }

        private void Window_Closing(object e, CancelEventArgs x)
        {
            this.RemoveHandler(UIElement.MouseLeftButtonDownEvent, leftClickHandler);
            this.RemoveHandler(UIElement.MouseRightButtonDownEvent, rightClickHandler);
        }
    }

}
