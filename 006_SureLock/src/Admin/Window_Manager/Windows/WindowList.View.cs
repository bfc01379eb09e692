/*
 * Docks a taskbar-like window along the bottom of the primary screen, lists pinned apps and relays
 * a power-setting value from window messages to subscribers. On load it sizes and positions
 * itself, then hooks its own message processing. When the matching message arrives, the value is
 * passed as a double to every handler added through AddBatteryLevelHandler. Clicks on list items
 * are forwarded to the PinnedAppEntry bound to the clicked element, list selection is cleared as
 * soon as it happens, and closing is always cancelled.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Utility.Common;
using static Utility.Common.Win32;
using Utility.Logger;
using Utility.Model;

namespace Views
{
    public sealed partial class TaskbarWindow : Window
    {
        /// <summary>
        /// Multicast delegate of subscribers; it is changed only through the compare-exchange loops
        /// below and invoked from WndProc.
        /// </summary>
        private ContextArgs powerStateChanged;

        public TaskbarWindow()
        {
            this.InitializeComponent();
            this.Loaded += OnLoaded;
        }

        public void AddBatteryLevelHandler(ContextArgs handler)
        {
            // Lock-free add: builds the combined delegate from a snapshot and publishes it only if
            // the field still holds that snapshot; otherwise it retries with the newer value, so
            // concurrent adds are not lost.
            ContextArgs current = this.powerStateChanged;
            ContextArgs previous;
            do
            {
                previous = current;
                ContextArgs value = (ContextArgs)Delegate.Combine(previous, handler);
                current = System.Threading.Interlocked.CompareExchange(ref this.powerStateChanged, value, previous);
            }
            while(current != previous);
        }

        public void RemoveBatteryLevelHandler(ContextArgs handler)
        {
            ContextArgs current = this.powerStateChanged;
            ContextArgs previous;
            do
            {
                previous = current;
                // Same retry scheme as adding; removing a handler that is not subscribed leaves
                // the list unchanged, and removing the last one sets the field to null.
                ContextArgs value = (ContextArgs)Delegate.Remove(previous, handler);
                current = System.Threading.Interlocked.CompareExchange(ref this.powerStateChanged, value, previous);
            }
            while(current != previous);
        }

        public void ActivateWindow()
        {
            Activate();
        }

        public void FitToPrimaryScreen()
        {
            // With a 1920x1080 primary screen and MaxHeight 60, this gives Width 1920, Left 0 and
            // Top 1020, so the window sits flush with the bottom edge.
            Width = SystemParameters.PrimaryScreenWidth;
            Rect workArea = SystemParameters.WorkArea;
            MinWidth = workArea.Width;
            Height = MaxHeight;
            Left = SystemParameters.PrimaryScreenWidth - Width;
            Top = SystemParameters.PrimaryScreenHeight - Height;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.FitToPrimaryScreen();
            // The hook is added here rather than in the constructor because HwndSource needs the
            // window handle, which exists only once the window has loaded.
            System.Windows.Interop.HwndSource.FromHwnd(new System.Windows.Interop.WindowInteropHelper(this).Handle).AddHook(new System.Windows.Interop.HwndSourceHook(this.WndProc));
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // For the one message and wParam pair checked here, lParam is read as a
            // POWERBROADCAST_SETTING and its Data is converted to double; the null-conditional
            // invoke skips the call when nobody has subscribed. Returning zero without setting
            // handled lets WPF keep processing every message.
            if(msg == 536 && wParam.ToInt32() == 32787)
            {
                POWERBROADCAST_SETTING powerSetting = (POWERBROADCAST_SETTING)System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, typeof(POWERBROADCAST_SETTING));
                double value = System.Convert.ToDouble(powerSetting.Data);
                this.powerStateChanged?.Invoke(value);
            }
            return IntPtr.Zero;
        }

        private void OnItemListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.itemListBox.UnselectAll();
        }

        private void OnItemListBoxManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the feedback handled stops the window from shifting when a touch pan reaches
            // the end of the list.
            e.Handled = true;
        }

        private void OnAppLeftClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ((sender as FrameworkElement).DataContext as PinnedAppEntry)?.LeftClick(sender, e);
        }

        private void OnAppRightClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ((sender as FrameworkElement).DataContext as PinnedAppEntry)?.RightClick(sender, e);
        }

        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Always cancels, so this window cannot be closed through the normal close path.
            e.Cancel = true;
        }

        public delegate void ContextArgs(double value);
    }
}
