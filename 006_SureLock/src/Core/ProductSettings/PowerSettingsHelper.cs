/*
 * Finds, creates, updates and closes the SureLock taskbar window, locating it by its title
 * ApplicationConstants.SSWINDOWNAME with FindWindow. Every method ending in Async queues its work
 * on the WPF dispatcher and returns at once, because the window and its TaskbarViewModel must be
 * touched on the thread that owns them. ShowRootWindowAsync builds the window and wires its view
 * model to shell and battery events, and CloseWindowAsync unwires and destroys it. Most other
 * methods fetch the window through FindAppsWindow and call into its view model.
 */
using System;
using System.Windows;
using System.Windows.Interop;

using SureLockWin8.Model;

using Utility.Common;
using Utility.Logger;

using Views;

#region WindowManager class
/// <summary>
/// Helper class to manage the SureLock windows.
/// </summary>
public sealed class WindowManager
{
    #region Methods

    /// <summary>
    /// Show the SureLock window when it is hidden.
    /// </summary>
    public static void ShowSureLockWindow()
    {
        var hWndTarget = Win32.FindWindow(null, ApplicationConstants.SSWINDOWNAME);
        if (hWndTarget != IntPtr.Zero)
        {
            // Visibility is checked first, so the frequent calls from mouse moves do nothing when
            // the window is already shown. ShowWindowAsync posts the change without waiting on the
            // window's thread.
            if (!Win32.IsWindowVisible(hWndTarget))
            {
                Win32.ShowWindowAsync(hWndTarget, (Win32.ShowWindowCommands)ApplicationConstants.SW_SHOW);
            }
        }
    }

    /// <summary>
    /// Hide the SureLock window.
    /// </summary>
    public static void HideSureLockWindow()
    {
        var hWndTarget = Win32.FindWindow(null, ApplicationConstants.SSWINDOWNAME);
        if (hWndTarget != IntPtr.Zero)
        {
            // Only a visible window is hidden, matching the check in ShowSureLockWindow.
            if (Win32.IsWindowVisible(hWndTarget))
            {
                Win32.ShowWindowAsync(hWndTarget, (Win32.ShowWindowCommands)ApplicationConstants.SW_HIDE);
            }
        }
    }

    /// <summary>
    /// Creates and shows the SureLock window
    /// </summary>
    /// <param name="pRootModel"></param>
    /// <param name="flag"></param>
    public static void ShowRootWindowAsync(RootModel pRootModel, bool flag)
    {
        RootModel m_RootModel = pRootModel;
        Logger.LogMessage("PowerSettingsHelper::ModuleSettingsChanged() :  function is called");

        // The body runs later on the dispatcher, so the closing log line of this method is written
        // before the window exists.
        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
        {
            try
            {
                // Work proceeds only when the shell window titled ApplicationConstants.APP_NAME
                // exists and no SureLock window does, so a second call while the window is open
                // creates nothing.
                IntPtr appWindowHandle = Win32.FindWindow(null, ApplicationConstants.APP_NAME);
                if (appWindowHandle != IntPtr.Zero)
                {
                    if (!IsSureLockRunning())
                    {
                        TaskbarViewModel lViewModel = new TaskbarViewModel(m_RootModel, flag);
                        // HwndSource.FromHwnd returns null for a handle with no HwndSource in this
                        // process. That, or a failed cast, ends in the catch below, and nothing is
                        // created.
                        KioskShell.MainWindow appsWindow = (KioskShell.MainWindow)HwndSource.FromHwnd(appWindowHandle).RootVisual;

                        // The new view model's handlers are subscribed to the shell window's three
                        // events before the taskbar window is shown.
                        appsWindow.AddShellEventOneHandler(new KioskShell.MainWindow.ShellEventOneHandler(lViewModel.OnWindowCreated));
                        appsWindow.AddShellEventTwoHandler(new KioskShell.MainWindow.ShellEventTwoHandler(lViewModel.OnTaskbarWindowChanged));
                        appsWindow.AddShellEventCustomHandler(new KioskShell.MainWindow.ShellEventCustomHandler(lViewModel.OnForegroundChanged));

                        TaskbarWindow lView = new TaskbarWindow();
                        lView.DataContext = lViewModel;
                        lView.Show();

                        // The window just shown is looked up again by title. The tool-window
                        // style, battery handler and power notification are set only if it is
                        // found.
                        IntPtr ssWindowHandle = Win32.FindWindow(null, ApplicationConstants.SSWINDOWNAME);
                        if (ssWindowHandle != IntPtr.Zero)
                        {
                            Win32.SetToolWindow(ssWindowHandle);
                            lView.AddBatteryLevelHandler(new TaskbarWindow.ContextArgs(lViewModel.UpdateBatteryLevel));
                            // Registers the window for changes to the battery-percentage-remaining
                            // power setting; flag 0 marks the handle as a window handle.
                            Win32.RegisterPowerSettingNotification(ssWindowHandle, ref ApplicationConstants.GUID_BATTERY_PERCENTAGE_REMAINING, 0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utility.Logger.Logger.LogException(e);
            }
        }));

        Logger.LogMessage("PowerSettingsHelper::ModuleSettingsChanged() :  shutdown of current app and start of new app finished");
    }

    /// <summary>
    /// Refresh the visible SureLock window.
    /// </summary>
    public static void RefreshMainWindow()
    {
        Logger.LogMessage("PowerSettingsHelper::ModuleSettingsChanged() :  function is called");

        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
        {
            try
            {
                // Acts only when the SureLock window exists. Any exception from the lookup or from
                // the view model call is dropped without logging.
                if (IsSureLockRunning())
                {
                    Window window = HwndSource.FromHwnd(Win32.FindWindow(null, ApplicationConstants.SSWINDOWNAME)).RootVisual as Window;
                    if (window != null && window.DataContext != null)
                    {
                        (window.DataContext as TaskbarViewModel).StartVolumeIconLoad();
                    }
                }
            }
            catch (Exception)
            {
            }
        }));
    }

    public static void LaunchTouchKeyboard(RootModel rtSureLockModel)
    {
        // Passes the TouchKeyboard setting from ssModel to the keyboard launcher.
        Utility.Utils.LaunchKeyboard(rtSureLockModel.ssModel.TouchKeyboard);
    }

    public static void HideTouchKeyboard()
    {
        Utility.Utils.HideKeyboard();
    }

    public static void CloseWindowAsync()
    {
        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
        {
            try
            {
                Logger.LogMessage("PowerSettingsHelper:DestroySureLockWindow : function is called");

                TaskbarWindow baseView = FindAppsWindow();
                if (baseView != null)
                {
                    // The raw handle is looked up for DestroyWindow. This body runs on the
                    // dispatcher thread that created the window, and DestroyWindow only works from
                    // the creating thread.
                    var hWndTarget = Win32.FindWindow(null, ApplicationConstants.SSWINDOWNAME);
                    TaskbarViewModel viewModel = (TaskbarViewModel)baseView.DataContext;

                    // A new delegate for the same view model method equals the one added in
                    // ShowRootWindowAsync, so this removal detaches it. The handler is removed
                    // before the window is destroyed and the view model disposed, and the vertical
                    // gap is reset last.
                    baseView.RemoveBatteryLevelHandler(new TaskbarWindow.ContextArgs(viewModel.UpdateBatteryLevel));
                    Win32.DestroyWindow(hWndTarget);
                    viewModel.Dispose();
                    ResizeToScreenHeight();
                }

                Logger.LogMessage("WindowManager::CloseWindowAsync : surelock window closed");
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }));
    }

    public static void ExecuteAppsActionAsync()
    {
        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
        {
            try
            {
                Logger.LogMessage("WindowManager::ExecuteAppsActionAsync : update of date and time starts");

                // Refreshes the date and time held by the taskbar view model; nothing happens if
                // the window is absent.
                TaskbarWindow baseView = FindAppsWindow();
                if (baseView != null)
                {
                    ((TaskbarViewModel)baseView.DataContext).UpdateDateTime();
                }

                Logger.LogMessage("WindowManager::ExecuteAppsActionAsync : update of date and time ended");
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }));
    }

    public static void ResizeToScreenHeight()
    {
        // Passes the full primary-screen height in pixels, for example 1080 on a 1920x1080 primary
        // display.
        AppHelpers.SetMinimizedVerticalGap(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height);
    }

    public static bool IsSureLockRunning()
    {
        Logger.LogMessage("WindowManager::IsSureLockRunning : function is called");
        // FindWindow searches the top-level windows of every process by title, so any window with
        // this title counts, not only one made by this process.
        var ssWindowHandle = Win32.FindWindow(null, ApplicationConstants.SSWINDOWNAME);
        Logger.LogMessage("WindowManager::IsSureLockRunning : search for surelock window finished");

        return ssWindowHandle != IntPtr.Zero;
    }

    public static void ShowAppsPanelAsync(RootModel pRootModel)
    {
        RootModel lRootModel = pRootModel;

        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
        {
            Logger.LogMessage("WindowManager::ShowAppsPanelAsync : taskbar layout update starts");

            // The view model takes the new model's taskbar layout before the window is activated.
            TaskbarWindow lView = FindAppsWindow();
            if (lView != null)
            {
                (lView.DataContext as TaskbarViewModel).ApplyTaskbarLayout(lRootModel);
                lView.ActivateWindow();
            }

            Logger.LogMessage("WindowManager::ShowAppsPanelAsync : taskbar layout update ended");
        }));
    }

    public static void HideAppsPanelAsync(RootModel pRootModel)
    {
        RootModel lRootModel = pRootModel;

        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
        {
            // Applies the model's visibility settings and taskbar color to the view model; the
            // window itself stays open.
            TaskbarWindow lView = FindAppsWindow();
            if (lView != null)
            {
                var lViewModel = lView.DataContext as TaskbarViewModel;

                lViewModel.ApplySettingVisibilities(lRootModel);
                lViewModel.ApplyTaskbarColor(lRootModel);
                Logger.LogMessage("WindowManager::HideAppsPanelAsync : visibilities and color of taskbar applied");
            }
        }));
    }

    /// <summary>
    /// Update the configuration settings
    /// </summary>
    /// <param name="pRootModel"></param>
    public static void UpdateRootAsync(RootModel pRootModel)
    {
        RootModel lRootModel = pRootModel;
        Logger.LogMessage("WindowManager::UpdateRootAsync : function is called");

        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
        {
            // Reloads the settings into the existing view model rather than rebuilding the window.
            TaskbarWindow lView = FindAppsWindow();
            if (lView != null)
            {
                (lView.DataContext as TaskbarViewModel).ReloadSettings(lRootModel);
                Logger.LogMessage("PowerSettingsHelper::UpdateConfigurationModuleSettings :  refresh ApplicationsBar");
            }
        }));

        Logger.LogMessage("WindowManager::UpdateRootAsync : update of settings is queued");
    }

    public static void HideAppsPanelStateAsync()
    {
        Logger.LogMessage("WindowManager::HideAppsPanelStateAsync : function is called");

        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
        {
            // Only the view model's AppsVisibility is set to Hidden; ShowAppsPanelStateAsync sets
            // it back to Visible.
            TaskbarWindow lView = FindAppsWindow();
            if (lView != null)
            {
                (lView.DataContext as TaskbarViewModel).AppsVisibility = Visibility.Hidden;
                Logger.LogMessage("WindowManager::HideAppsPanelStateAsync : applications are hidden");
            }
        }));

        Logger.LogMessage("WindowManager::HideAppsPanelStateAsync : hiding of applications is queued");
    }

    public static void ShowAppsPanelStateAsync()
    {
        Logger.LogMessage("WindowManager::ShowAppsPanelStateAsync : function is called");

        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
        {
            TaskbarWindow lView = FindAppsWindow();
            if (lView != null)
            {
                (lView.DataContext as TaskbarViewModel).AppsVisibility = Visibility.Visible;
            }
        }));

        Logger.LogMessage("WindowManager::ShowAppsPanelStateAsync : showing of applications is queued");
    }

    public static void ActivateAppsWindowAsync()
    {
        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
        {
            // Brings the existing taskbar window forward through its ActivateWindow method;
            // nothing happens if the window is absent.
            TaskbarWindow lView = FindAppsWindow();
            if (lView != null)
            {
                lView.ActivateWindow();
            }
        }));
    }

    /// <summary>
    /// Runs on the caller's thread, so the methods above call it from the dispatcher before
    /// touching the returned window. It returns null when no window has the title, when the handle
    /// has no HwndSource here, or when the root is not a TaskbarWindow; the last two cases are
    /// logged.
    /// </summary>
    public static TaskbarWindow FindAppsWindow()
    {
        TaskbarWindow baseView = null;
        var ssWindowHandle = Win32.FindWindow(null, ApplicationConstants.SSWINDOWNAME);
        if (ssWindowHandle != IntPtr.Zero)
        {
            try
            {
                baseView = (TaskbarWindow)HwndSource.FromHwnd(ssWindowHandle).RootVisual;
            }
            catch (Exception e)
            {
                Utility.Logger.Logger.LogException(e);
            }
        }
        return baseView;
    }

    public static TaskbarViewModel GetNullAppsModel()
    {
        // Always returns null.
        return null;
    }

    #endregion
}

#endregion
