/*
 * Shows the network settings window as a single instance. The first call builds the view and its
 * view model from the given model and from wifiManager and mbnManager on MainWindowViewModel.
 * Later calls bring the open window to the front instead. The static field holds the open window.
 * The Closed handler clears that field and resets MainWindowViewModel.NetworkSettings, so the next
 * call creates a new window.
 */
using SureLockWin8.Model;
using SureLockWin8.View;
using SureLockWin8.ViewModel;
using System;
using System.Windows.Interop;
using Utility;
using Utility.Common;
using Utility.Logger;

namespace SureLockWin8.Utils
{
    public class NetworkSettingsUtils
    {
        /// <summary>
        /// Non-null only while a window opened here is still open. It decides between creating a
        /// window and reactivating one.
        /// </summary>
        private static NetworkSettingsView networkSettingsView;

        public static void ShowNetworkSettings(RootModel baseModel)
        {
            try
            {
                if (networkSettingsView == null)
                {
                    networkSettingsView = new NetworkSettingsView();
                    // Subscribed before Show, so closing the window clears the field and the flag.
                    networkSettingsView.Closed += NetworkSettingsView_Closed;
                    NetworkSettingsViewModel networkSettingsViewModel = new NetworkSettingsViewModel(baseModel, MainWindowViewModel.wifiManager, MainWindowViewModel.mbnManager, networkSettingsView);
                    networkSettingsView.DataContext = networkSettingsViewModel;
                    networkSettingsView.Show();
                    MainWindowViewModel.NetworkSettings = true;
                }
                else
                {
                    // An existing window is brought forward through its native handle rather than
                    // opening a second one.
                    IntPtr targetHwnd = new WindowInteropHelper(networkSettingsView).Handle;
                    Win32.SwitchToThisWindow(targetHwnd, true);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        private static void NetworkSettingsView_Closed(object sender, EventArgs e)
        {
            if (networkSettingsView != null)
            {
                MainWindowViewModel.NetworkSettings = false;
                // The handler is removed before the reference is dropped, and the null check above
                // makes a repeated Closed call do nothing.
                networkSettingsView.Closed -= NetworkSettingsView_Closed;
                networkSettingsView = null;
            }
        }
    }
}
