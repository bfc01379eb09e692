using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Logger;
using Utility.Model;

namespace KioskShell
{
    /// <summary>
    /// The home screen: tiles of the allowed applications and websites, and the shell events of KioskShell.MainWindow.
    /// </summary>
    public sealed class ShellViewModel : ViewModelBase
    {
        private RootModelHandler mainWindowCallback;
        private Action<bool> customViewChanged;
        private IntPtr shellHandle;

        public ShellViewModel(RootModel model)
        {
            rootModel = model;
            HomeScreenItems = new ObservableCollection<object>(GetVisibleApps().Cast<object>().Concat(GetVisibleWebsites()));
            model.Refreshed += (sender, e) => mainWindowCallback?.Invoke(rootModel);
        }

        public RootModel bll { get { return rootModel; } }

        public ObservableCollection<object> HomeScreenItems { get; private set; }

        public string Wallpaper { get { return rootModel.ssModel.Wallpaper; } }

        // WallpaperSize's names are those of System.Windows.Media.Stretch.
        public string WallpaperStretch { get { return rootModel.ssModel.wallSize.ToString(); } }

        private ApplicationSettingsModel[] GetVisibleApps()
        {
            var apps = rootModel.allowedAppsModel.allowedapps.Take(GetAllowedAppCount());
            return apps.Where(app => !app.HideIconOnHomeScreen).ToArray();
        }

        // The order that SureFox's "SureFox.exe <index> 0" counts in (Settings.GetAllowedWebsites(true)).
        private WebsiteSettingsModel[] GetVisibleWebsites()
        {
            var sites = rootModel.allowedWebsitesModel.allowedWebsites.Take(GetAllowedWebsiteCount());
            return sites.Where(site => !site.HideURL).ToArray();
        }

        public void SetShellHandle(IntPtr handle)
        {
            shellHandle = handle;
        }

        public void MainWindowCallbackCall(RootModelHandler handler)
        {
            mainWindowCallback = handler;
        }

        public void hasCustomViewStateChanged(Action<bool> handler) { customViewChanged += handler; }

        public void removeCustomViewStateChange(Action<bool> handler) { customViewChanged -= handler; }

        public void OnMainWindowLoaded()
        {
            UpdateAppOnFirstStart();
            startLockDown(true);
            SureLockWin8.View.ScreensaverTrigger.Start();
            AnalyticsSchedule.Start();
            AutoImportSchedule.Start();
            TimeoutTrigger.Start();
            // the blocked key combinations go to the filter driver again (Exit cleared them), as the page's Done sends them
            if (rootModel.keyboardFiltering.enableKeyboardFiltering) new KeyboardSettingsViewModel(rootModel).SaveKeyboardSettings();
        }

        /// <summary>
        /// A key (scan code) pressed with a modifier: the allowed application of the saved keyboard shortcut that it is
        /// (without a licence, of the first two), or null.
        /// </summary>
        public ApplicationSettingsModel GetShortcutApplication(int scanCode, Utility.Enum.KeyboardModifiers modifier)
        {
            KeyboardShortcutModel shortcut = rootModel.keyboardFiltering.Shortcuts.KeyboardShortcuts.Take(rootModel.isLicensed ? int.MaxValue : 2)
                .FirstOrDefault(s => s.ScanCode == scanCode && s.KeyboardModifier == modifier);
            return shortcut == null ? null : rootModel.allowedAppsModel.allowedapps.ElementAtOrDefault(shortcut.Application);
        }

        public void LaunchPageNavigation(object sender, EventArgs e)
        {
            OnPropertyChanged("HomeScreenItems");
        }

        private static bool startupAppsStarted;

        /// <summary>
        /// Starts the applications marked "launch at startup", on SureLock's first start only (not at each rebuild).
        /// </summary>
        public void UpdateAppOnFirstStart()
        {
            if (startupAppsStarted) return;
            startupAppsStarted = true;
            foreach (ApplicationSettingsModel app in GetVisibleApps().Where(app => app.LaunchAtStarup))
            {
                StartApplication(app);
            }
        }

        public void startLockDown(bool start)
        {
            if (start && !rootModel.ssModel.EnableTaskbar)
            {
                DisplayManager.HideTaskbar();
            }
            else if (start)
            {
                WindowManager.ShowRootWindowAsync(rootModel, true);
                WindowManager.ShowAppsPanelAsync(rootModel);
            }
            Watchdog.WatchdogInstance.StartWatchdog();
        }

        /// <summary>
        /// A tile (or the custom home page) asks for an application or a website.
        /// </summary>
        public void LaunchAppsFromWebPage(object item)
        {
            var app = item as ApplicationSettingsModel;
            // the custom home page counts in all the allowed apps: without a licence only the first ones run
            if (app != null && rootModel.allowedAppsModel.allowedapps.IndexOf(app) < GetAllowedAppCount())
            {
                if (string.IsNullOrEmpty(app.Password))
                {
                    StartApplication(app);
                }
                else
                {
                    AskPassword(MD5.DecryptString(app.Password, ApplicationConstants.MINIMIZE_PasswordKey), () => StartApplication(app));
                }
                return;
            }
            var site = item as WebsiteSettingsModel;
            int index = Array.IndexOf(GetVisibleWebsites(), site);
            if (site != null && index >= 0)
            {
                AnalyticsExporter.RecordLaunch(rootModel, site.Name, site.URL);
                StartProcess(Path.Combine(ExeFolder(), SureLockConstants.SUREFOX_EXE), index + " 0", null);
            }
        }

        private static string ExeFolder()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        private void StartApplication(ApplicationSettingsModel app)
        {
            AnalyticsExporter.RecordLaunch(rootModel, app.Label, app.ExePath);
            StartProcess(app.ExePath, app.Parameter, app.WorkingDirectory, app.RunAsAdmin);
        }

        private static void StartProcess(string path, string arguments, string workingDirectory, bool runAsAdmin = false)
        {
            try
            {
                var info = new ProcessStartInfo(path, arguments ?? string.Empty) { UseShellExecute = true };
                if (!string.IsNullOrWhiteSpace(workingDirectory)) info.WorkingDirectory = workingDirectory;
                if (runAsAdmin) info.Verb = "runas";
                Process.Start(info);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Asks a password in Views.PasswordWindow3 (ApplicationPasswordViewModel); OK or Enter with the right password runs onSuccess.
        /// </summary>
        private void AskPassword(string password, Action onSuccess)
        {
            var viewModel = new SureLockWin8.ViewModel.ApplicationPasswordViewModel(rootModel);
            var window = new Views.PasswordWindow3 { DataContext = viewModel };
            viewModel.OnOKClick += given =>
            {
                if ((given ?? string.Empty) == password) onSuccess(); else Toast.ShowToast(StringTable.rq(-586906979));
            };
            viewModel.RequestClose += (sender, e) => window.Close();
            ShowPasswordWindow(window, viewModel.OK, viewModel.Cancel);
        }

        /// <summary>
        /// N taps: the admin password (PasswordViewModel2 in Views.PasswordWindow3), then the settings.
        /// </summary>
        public void enterSetting()
        {
            var viewModel = new PasswordViewModel2(rootModel);
            var window = new Views.PasswordWindow3 { DataContext = viewModel };
            viewModel.AddCompleted((sender, e) => OnAdminPasswordChecked());
            // five quick taps on the key open the passcode reset (App.Views.LockWindow), which closes when it is done
            viewModel.AddDismissed((sender, e) => viewModel.Window.Close());
            ShowPasswordWindow(window, viewModel.OK, viewModel.Cancel);
        }

        // Shows a password prompt whose Enter and Escape run its view model's OK and Cancel.
        private static void ShowPasswordWindow(Views.PasswordWindow3 window, ICommand ok, ICommand cancel)
        {
            window.PasswordInput.KeyDown += (sender, e) =>
            {
                if (e.Key == Key.Enter) ok.Execute(null);
                else if (e.Key == Key.Escape) cancel.Execute(null);
            };
            window.Show();
            window.Activate();
            window.PasswordInput.Focus();
        }

        // PasswordViewModel2 marks a right password with licenseCheckBypassed and a wrong one with purchaseFlowActive.
        private void OnAdminPasswordChecked()
        {
            if (licenseCheckBypassed)
            {
                Logger.LogMessage("ShellViewModel - admin password given");
                OpenSettings?.Invoke(this, EventArgs.Empty);
            }
            else if (purchaseFlowActive)
            {
                Toast.ShowToast(StringTable.rq(-586906979));
            }
            licenseCheckBypassed = purchaseFlowActive = false;
        }

        /// <summary>
        /// Raised when the admin password was given: KioskShell.MainWindow opens the settings window.
        /// </summary>
        public static event EventHandler OpenSettings;

        /// <summary>
        /// Tiles moved on the home screen: the new order is saved when icon relocation is on.
        /// </summary>
        public void denyKeyBoardShortCuts(int from, int to)
        {
            if (!rootModel.ssModel.IconRelocation || from == to || from < 0 || to < 0 || to >= HomeScreenItems.Count) return;
            HomeScreenItems.Move(from, to);
            for (int i = 0; i < HomeScreenItems.Count; i++)
            {
                if (HomeScreenItems[i] is ApplicationSettingsModel) ((ApplicationSettingsModel)HomeScreenItems[i]).Position = i;
                else ((WebsiteSettingsModel)HomeScreenItems[i]).Position = i;
            }
            AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
        }

        public void showMainWindow()
        {
            Window window = Application.Current.MainWindow;
            window.Show();
            window.Activate();
        }

        // SureFox (WM_COPYDATA 42) was tapped N times: the admin password, as for N taps on the home screen.
        public void launcherPageNotification(object sender, EventArgs e)
        {
            enterSetting();
        }

        // WM_COPYDATA 43, sent when SureFox starts: without a network the network settings window opens (when the
        // Wi-Fi center is allowed); show opens it in any case.
        public void launchNetwork(bool show)
        {
            if (rootModel.ssModel.WifiSettingsModel.WifiCenter && (show || !NetworkInterface.GetIsNetworkAvailable()))
            {
                NetworkSettingsLauncher.ShowSettings(rootModel);
            }
        }

        // Shell hook HSHELL_WINDOWCREATED: the Task Manager is closed.
        public void applicationStarted(IntPtr hwnd)
        {
            uint processId;
            Win32.GetWindowThreadProcessId(hwnd, out processId);
            try
            {
                Process process = Process.GetProcessById((int)processId);
                if (process.ProcessName.Equals("Taskmgr", StringComparison.InvariantCultureIgnoreCase))
                {
                    process.Kill();
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        // HSHELL_WINDOWDESTROYED: an application closed, the home screen comes back.
        public void suspendInputLockProcess(IntPtr hwnd)
        {
            if (Application.Current.MainWindow.IsVisible)
            {
                Application.Current.MainWindow.Activate();
            }
        }

        // HSHELL_RUDEAPPACTIVATED: nothing to do for an allowed application.
        public void resumeInputLockProcess(IntPtr hwnd)
        {
        }

        // APPCOMMAND volume up / down / mute: SureLock as the shell sets the master volume itself, within the settings' limits.
        public void minimizeMainWindow() { DisplayBrightness.SetBrightnessPercent(StepVolume(DisplayBrightness.GetBrightnessPercent(), VolumeStep)); }

        public void restoreMainWindow() { DisplayBrightness.SetBrightnessPercent(StepVolume(DisplayBrightness.GetBrightnessPercent(), -VolumeStep)); }

        public void rotateMainWindow()
        {
            if (rootModel.ssModel.VolumeSettingsModel.MuteButton) DisplayBrightness.ToggleDimming();
        }

        // Windows' own step for a volume key, in percent.
        private const int VolumeStep = 2;

        internal int StepVolume(int current, int step)
        {
            VolumeSettingsModel limits = rootModel.ssModel.VolumeSettingsModel;
            return Math.Max(limits.MinVolumeLevel, Math.Min(limits.MaxVolumeLevel, current + step));
        }

        // A USB volume arrived (drive mask).
        public void newDeviceAttached(int mask)
        {
            Logger.LogMessage(string.Format("ShellViewModel - USB volume arrived, mask {0}", mask));
        }

        // The network returned: the custom home page (a URL) is loaded again.
        public void updateNetworkStatus(object sender, NetworkAvailabilityEventArgs e)
        {
            Logger.LogMessage("ShellViewModel - network available: " + e.IsAvailable);
            if (e.IsAvailable && customViewChanged != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { customViewChanged(false); customViewChanged(true); }));
            }
        }
    }
}
