/*
 * Shows a list of windows in a popup and forwards left and right clicks on its items as mouse
 * messages to each item's native window handle. On load it passes its own handle to
 * Win32.SetToolWindow, moves itself relative to the window titled Win32.SL_LIST_NAME, and
 * registers window-level mouse handlers, which closing removes again. Each click walks up from the
 * clicked element to its ListBoxItem, takes the WindowItem from its DataContext and sends a
 * down/up message pair. Every native call is wrapped so that a failure never interrupts the popup.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using Utility.Common;
using Utility.Logger;


namespace App.Views
{
    /// <summary>
    /// Interaction logic for WindowSwitcherPopup.xaml
    /// </summary>
    public sealed partial class WindowSwitcherPopup : Window
    {
        /// <summary>
        /// Stored at load so that Window_Closing can detach the same handlers.
        /// </summary>
        private RoutedEventHandler _clickButtonHandler;
        private RoutedEventHandler _clickRightButtonHandler;

        public WindowSwitcherPopup()
        {
            InitializeComponent();
        }


        #region winmsg

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The native handle exists only once the window is loaded, which is why this runs here
            // and not in the constructor.
            Win32.SetToolWindow(new WindowInteropHelper(this).Handle);

            // move to right bottom of SureLock
            FixPosition();

            _clickButtonHandler = new RoutedEventHandler(ListViewItem_MouseLeftButtonDown);
            _clickRightButtonHandler = new RoutedEventHandler(ListViewItem_MouseRightButtonDown);
            // Passing true makes the handler run even when an inner element, such as a list item,
            // has already marked the mouse event handled.
            this.AddHandler(UIElement.MouseLeftButtonDownEvent, _clickButtonHandler, true);
            this.AddHandler(UIElement.MouseRightButtonDownEvent, _clickRightButtonHandler, true);
            Activate();
        }

        private void SendMessageLeftMouseClick(WindowItem clickData)
        {
            try
            {
                // IsWindow skips handles that no longer name a window, so nothing is sent to them.
                if (Win32.IsWindow((IntPtr)clickData.HandleID))
                {
                    // Allow our app to set foreground window
                    Win32.AllowSetForegroundWindow(clickData.ProcessID);
                    // Send message
                    IntPtr result;
                    // The item's own message id is sent with wParam 0 and the mouse message in
                    // lParam, down then up, to form one click; SMTO_ABORTIFHUNG and a 50 ms
                    // timeout keep a hung target from stalling this UI thread, and the result is
                    // ignored.
                    Win32.SendMessageTimeout((IntPtr)clickData.HandleID, clickData.Msg, (IntPtr)0, (IntPtr)Win32.WM_LBUTTONDOWN, Win32.SendMessageTimeoutFlags.SMTO_ABORTIFHUNG, 50, out result);
                    Win32.SendMessageTimeout((IntPtr)clickData.HandleID, clickData.Msg, (IntPtr)0, (IntPtr)Win32.WM_LBUTTONUP, Win32.SendMessageTimeoutFlags.SMTO_ABORTIFHUNG, 50, out result);
                }
            }
            catch (Exception)
            {
                // Just in case it fails to find the process.
                // no matter what, do not interrupt WindowSwitcherPopup
            }
        }

        private void SendMessageRightMouseClick(WindowItem clickData)
        {
            try
            {
                if (Win32.IsWindow((IntPtr)clickData.HandleID))
                {
                    IntPtr result;

                    // Same down/up pattern as the left click, but without
                    // AllowSetForegroundWindow, so the target is granted no foreground permission.
                    Win32.SendMessageTimeout((IntPtr)clickData.HandleID, clickData.Msg, (IntPtr)0, (IntPtr)Win32.WM_RBUTTONDOWN, Win32.SendMessageTimeoutFlags.SMTO_ABORTIFHUNG, 50, out result);                    
                    Win32.SendMessageTimeout((IntPtr)clickData.HandleID, clickData.Msg, (IntPtr)0, (IntPtr)Win32.WM_RBUTTONUP, Win32.SendMessageTimeoutFlags.SMTO_ABORTIFHUNG, 50, out result);
                }
            }
            catch (Exception)
            {
                // Just in case it fails to find the process.
                // no matter what, do not interrupt WindowSwitcherPopup
            }
        }
        
        private static ListBoxItem FindListBoxItem(DependencyObject element)
        {
            // Non-Visual elements, such as text content elements, have no visual parent, so the
            // logical tree is used for them; the result is null if no ListBoxItem is found, and
            // ListViewItem also matches because it derives from ListBoxItem.
            while (element != null && !(element is ListBoxItem))
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            return element as ListBoxItem;
        }

        private void ListViewItem_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            ListBoxItem item = FindListBoxItem(e.OriginalSource as DependencyObject);
            // Clicks outside any item, or on items not bound to a WindowItem, are ignored.
            WindowItem data = item == null ? null : item.DataContext as WindowItem;
            if (data != null)
            {
                SendMessageLeftMouseClick(data);
            }
        }

        private void ListViewItem_MouseRightButtonDown(object sender, RoutedEventArgs e)
        {
            ListBoxItem item = FindListBoxItem(e.OriginalSource as DependencyObject);
            WindowItem data = item == null ? null : item.DataContext as WindowItem;
            if (data != null)
            {
                SendMessageRightMouseClick(data);
            }
        }

        private void FixPosition()
        {
            try
            {
                // Find SureLock Window
                var hWnd = Win32.FindWindow(null, Win32.SL_LIST_NAME);
                if (hWnd != IntPtr.Zero)
                {
                    // HwndSource.FromHwnd resolves only windows of this process; if the found
                    // window is not a PowerAwareWindow here, the cast or null access throws and
                    // the catch leaves Top and Left unchanged.
                    var dock = (PowerAwareWindow)HwndSource.FromHwnd(hWnd).RootVisual;

                    double height = dock.Height;
                    double width_dock = dock.actionButton.ActualWidth;
                    double width_task = dock.mainPanel.ActualWidth;

                    // The popup's bottom edge sits 10 units above a strip of the dock's height at
                    // the bottom of the primary screen.
                    Top = SystemParameters.PrimaryScreenHeight - Height - height - 10;
                    // This reduces to centring the popup at screen width minus the mainPanel width
                    // plus half the actionButton width; for example, screen 1920, mainPanel 800,
                    // actionButton 100 and popup 300 give a centre of 1170 and a Left of 1020.
                    Left = SystemParameters.PrimaryScreenWidth - Width - width_task + Width / 2 + width_dock / 2;
                }
            }
            catch (Exception)
            {
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Detaches the window-level handlers registered in Window_Loaded, so no further clicks
            // are forwarded while the window closes.
            this.RemoveHandler(UIElement.MouseLeftButtonDownEvent, _clickButtonHandler);
            this.RemoveHandler(UIElement.MouseRightButtonDownEvent, _clickRightButtonHandler);
        }
        #endregion
    }
}
