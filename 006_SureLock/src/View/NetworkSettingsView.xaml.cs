/*
 * Shows the network settings window with its height taken from a Win32 work-area query and its
 * width spanning the primary screen, and recomputes that size whenever display settings change.
 * The constructor subscribes to the static DisplaySettingsChanged event, and the close button
 * removes that subscription after closing the window. On load, the window is sized and then raised
 * with Win32.SetTopWindow.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Utility.Logger;
using Utility.Common;
using Utility.Model;
using System.Security.AccessControl;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using Utility;
using NETCONLib;

namespace SureLockWin8.View
{
    /// <summary>
    /// Interaction logic for NetworkSettingsView.xaml
    /// </summary>
    public partial class NetworkSettingsView : Window
    {

        #region Constructor

        public NetworkSettingsView()
        {
            InitializeComponent();

            // This is a static system event, so the handler stays attached, and the window is
            // resized on every display change, until the close button detaches it.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
        }

        #endregion Constructor


        #region Private Methods

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            SetDimensions();
        }

        private void SetDimensions()
        {
            Utility.Common.Win32.MinimizedMetrics lpmm = new Utility.Common.Win32.MinimizedMetrics();
            // cbSize must hold the marshalled size of the struct before SystemParametersInfo fills
            // it in.
            lpmm.cbSize = (uint)Marshal.SizeOf(lpmm);

            Utility.Common.Win32.SystemParametersInfo(Utility.Common.Win32.SPI.SPI_GETWORKAREA, lpmm.cbSize, ref lpmm, 0);

            // The height comes from the struct's iVertGap field, as filled by the SPI_GETWORKAREA
            // query.
            this.Height = lpmm.iVertGap;
            this.Width = SystemParameters.PrimaryScreenWidth;
        }

        #endregion


        #region Window and UIElement Events

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            SetDimensions();

            IntPtr handle = new WindowInteropHelper(this).Handle;

            // The handle is zero while no Win32 window exists yet, and raising the window is
            // skipped in that case.
            if (handle != IntPtr.Zero)
            {
                Win32.SetTopWindow(handle);
            }
        }


        private void CloseButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();

            // Removing with a new delegate works because delegates to the same method and target
            // compare equal.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
        }

        #endregion
    }
}
