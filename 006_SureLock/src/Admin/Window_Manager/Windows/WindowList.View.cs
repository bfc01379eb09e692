using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Utility.Common;
using Utility.Common.Win32;
using Utility.Linq;
using Utility.Logger;
using Utility.Model;
using Utility.UserManager;

namespace App.Views
{
    public sealed partial class PowerAwareWindow : Window
    {
        private PowerAwareWindow.PowerStateChangedHandler powerStateChanged;

        public PowerAwareWindow()
        {
            this.InitializeComponent();
            this.Loaded += OnLoaded;
        }

        public void AddPowerStateHandler(PowerAwareWindow.PowerStateChangedHandler handler)
        {
            PowerStateChangedHandler current = this.powerStateChanged;
            PowerStateChangedHandler previous;
            do
            {
                previous = current;
                PowerStateChangedHandler value = (PowerStateChangedHandler)Delegate.Combine(previous, handler);
                current = global::System.Threading.Interlocked.CompareExchange(ref this.powerStateChanged, value, previous);
            }
            while(current != previous);
        }

        public void RemovePowerStateHandler(PowerAwareWindow.PowerStateChangedHandler handler)
        {
            PowerStateChangedHandler current = this.powerStateChanged;
            PowerStateChangedHandler previous;
            do
            {
                previous = current;
                PowerStateChangedHandler value = (PowerStateChangedHandler)Delegate.Remove(previous, handler);
                current = global::System.Threading.Interlocked.CompareExchange(ref this.powerStateChanged, value, previous);
            }
            while(current != previous);
        }

        public void FitToPrimaryScreen()
        {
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
            global::System.Windows.Interop.HwndSource.FromHwnd(new global::System.Windows.Interop.WindowInteropHelper(this).Handle).AddHook(new global::System.Windows.Interop.HwndSourceHook(this.WndProc));
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if(msg == 536 && wParam.ToInt32() == 32787)
            {
                POWERBROADCAST_SETTING powerSetting = (POWERBROADCAST_SETTING)global::System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, typeof(POWERBROADCAST_SETTING));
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
            e.Handled = true;
        }

        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }

        public delegate void PowerStateChangedHandler(double value);
    }
}
