/*
 * Keeps at most one network configuration window, held in a static field. A second request
 * switches to the open window instead of creating another. The window's Closed event clears the
 * field and the started flag, so the next request builds a fresh window and view model.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Utility.Logger;
using Utility.Common;
using SureLockWin8.ViewModel;
using Views;

public sealed class NetworkSettingsLauncher
{
    private static TaskbarStrip _networkConfigurationWindow;

    public static void ShowSettings(SureLockWin8.Model.RootModel model)
    {
        try
        {
            // A null field means no window is open; it is reset to null only by
            // NetworkConfigurationWindow_Closed.
            if (_networkConfigurationWindow == null)
            {
                _networkConfigurationWindow = new TaskbarStrip();
                _networkConfigurationWindow.Closed += NetworkConfigurationWindow_Closed;
                var networkConfigurationVm = new NetworkSettingsViewModel(model, AppSettings.WifiManager, AppSettings.HardwareManager, _networkConfigurationWindow);
                _networkConfigurationWindow.DataContext = networkConfigurationVm;
                _networkConfigurationWindow.Show();
                
                AppSettings.IsNetworkConfigurationStarted = true;
            }
            else
            {
            // Uses the existing window's handle to bring it to the foreground rather than opening
            // a second window.
            Win32.SwitchToThisWindow(new WindowInteropHelper(_networkConfigurationWindow).Handle, true);
            }

        }
        catch (Exception exc)
        {
            // Failures while creating or switching are logged and not rethrown to the caller.
            Logger.LogException(exc);
        }
    }

    static void NetworkConfigurationWindow_Closed(object sender, EventArgs e)
    {
        if (_networkConfigurationWindow != null)
        {
            AppSettings.IsNetworkConfigurationStarted = false;
            // Unsubscribes before dropping the reference, so the closed window keeps no handler.
            _networkConfigurationWindow.Closed -= NetworkConfigurationWindow_Closed;
            _networkConfigurationWindow = null;
        }
    }
}
