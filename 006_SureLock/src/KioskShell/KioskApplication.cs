using System;
using System.Windows;
using Utility.Logger;
using Microsoft.Win32;
using Utility.Common;
using SureLockWin8.Model;
using Utility;
using System.Linq;
using System.IO;
using System.Windows.Interop;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

namespace KioskShell {
    public sealed partial class KioskApplication : Application {
        private RootModel rootModel;
        private string settingsPath;
        public static SessionMonitor SharedSession = null;
        private bool contentLoaded;

        public KioskApplication() {
            Logger.LogMessage(ResourceKeys.rl(2096602021));
            if (IsCustomShellSet()) {
                ShellStart.UseExeFolder();
            }

            settingsPath = AppHelpers.ResolveSettingsPath(string.Empty);
            string result = string.Empty;
            try {
                if (!string.IsNullOrEmpty(settingsPath) && File.Exists(settingsPath))
                    result = File.ReadAllText(settingsPath);

                if (!string.IsNullOrEmpty(result)) {
                    rootModel = SettingsLoader.LoadSettings(settingsPath);
                } else {
                    rootModel = new RootModel(true);
                }
            } catch (Exception ex) {
                Logger.LogMessage(ResourceKeys.rl(2096601940) + ex.StackTrace);
                rootModel = new RootModel(true);
            }
            Logger.LogMessage(ResourceKeys.rl(2096601930));
            this.Startup += this.HandleStartup;
        }

        private void ApplyTaskbarSetting() {
            if (this.rootModel.ssModel.EnableTaskbar) return;
            DisplayManager.HideTaskbar();
        }

        public static bool IsCustomShellSet() {
            object value = null;
            bool isSet = false;
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ResourceKeys.rl(2096601973), true)) {
                if (key != null) {
                    value = key.GetValue(ResourceKeys.rl(2096601877));
                    if (value != null) {
                        if (value.ToString().Equals(ResourceKeys.rl(2096601856))) isSet = true;
                    }
                    key.Close();
                }
            }
            return isSet;
        }

        private void StoreDisplaySettings() {
            Microsoft.Win32.RegistryKey key = null;
            SessionPolicy displaySettings = null;
            try {
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ResourceKeys.rl(2096601864), true);
                if (key != null) {
                    displaySettings = SessionHandler.StartPolicy();
                    if (displaySettings != null) {
                        key.SetValue(ResourceKeys.rl(2096601896), displaySettings.ResetBroken(), RegistryValueKind.DWord);
                        key.SetValue(ResourceKeys.rl(2096601818), displaySettings.SingleSessionPerUser(), RegistryValueKind.DWord);
                    }
                    key.Close();
                }
            } catch (Exception ex) {
                Logger.LogException(ex);
            }
        }

        private void HandleStartup(object sender, StartupEventArgs args) {
            try {
                string logMsg = ResourceKeys.rl(2096601796);
                Logger.LogMessage(logMsg);
                if (args.Args.Count() == 0) {
                    MessageBox.Show(ResourceKeys.rl(2096601706), ResourceKeys.rl(2096601633), MessageBoxButton.OK, MessageBoxImage.Hand);
                    Logger.LogMessage(ResourceKeys.rl(2096601552));
                    Current.Shutdown();
                } else if (args.Args[0].Equals(ResourceKeys.rl(2096601855))) {
                    if (SharedSession == null) {
                        SharedSession = new SessionMonitor();
                        SharedSession.Start();
                    }
                    this.ApplyTaskbarSetting();
                    this.StoreDisplaySettings();
                    this.SessionEnding += new SessionEndingCancelEventHandler(delegate (object sessionSender, SessionEndingCancelEventArgs sessionArgs) {
                        if (sessionArgs.ReasonSessionEnding == ReasonSessionEnding.Shutdown || sessionArgs.ReasonSessionEnding == ReasonSessionEnding.Logoff) {
                            SessionHandler.GiveTaskbarBack();
                        }
                    });

                    Current.Dispatcher.UnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(this.HandleDispatcherUnhandledException);

                    new ActivationService(this.rootModel).CheckStoredLicense();
                    var viewModel = new ShellViewModel(this.rootModel);

                    var mainWindow = new MainWindow { DataContext = viewModel };
                    IntPtr hwnd = new WindowInteropHelper(mainWindow).EnsureHandle();
                    mainWindow.OnWindowHandleReady(hwnd);
                    viewModel.SetShellHandle(hwnd);
                    mainWindow.Show();
                    AppHelpers.RegisterDriveMenuEntries();
                    Utils.SetBrowserRegistry(false, ResourceKeys.rl(2096601835));
                } else if (args.Args[0].Equals(ResourceKeys.rl(2096601758)) && args.Args.Length == 2) {
                    string msg = args.Args[1];
                    string retMsg = PasscodeVerbs.GetPasscode(this.rootModel, msg);
                    Win32.AttachConsole(-1);
                    Console.WriteLine(retMsg);
                    this.Shutdown(0);
                } else if (args.Args[0].Equals(ResourceKeys.rl(2096601740)) && args.Args.Length == 3) {
                    string msg = args.Args[1];
                    string msg1 = args.Args[2];
                    string retMsg = PasscodeVerbs.ResetPassword(rootModel, msg, msg1);
                    AppHelpers.SaveModelToFile(this.rootModel, string.Empty, false);
                    Win32.AttachConsole(-1);
                    Console.WriteLine(retMsg);
                    this.Shutdown(0);
                } else if (args.Args[0].Equals(ResourceKeys.rl(2096601760))) {
                    using (var registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ResourceKeys.rl(2096601973), true)) {
                        if (registryKey != null) {
                            object passcode = registryKey.GetValue(ResourceKeys.rl(2096601689));
                            object usrName = registryKey.GetValue(ResourceKeys.rl(2096601714));
                            object pcName = registryKey.GetValue(ResourceKeys.rl(2096601721));
                            registryKey.Close();
                            if (passcode != null && passcode.ToString() != string.Empty && usrName != null && pcName != null) {
                                ActivationService temp = new ActivationService(this.rootModel);
                                temp.Deactivate(passcode.ToString(), usrName.ToString(), pcName.ToString(), true);
                            }
                        }
                    }
                    this.Shutdown(0);
                }
                Logger.LogMessage(ResourceKeys.rl(2096601552));
            } catch (Exception ex) {
                Logger.LogMessage(ResourceKeys.rl(2096601940) + ex.StackTrace);
                Logger.LogMessage(ResourceKeys.rl(2096601940) + ex.Message);
                rootModel = new RootModel(true);
            }
        }

        private void HandleSessionEnding(object sender, SessionEndingCancelEventArgs args) {
            if (args.ReasonSessionEnding == ReasonSessionEnding.Shutdown || args.ReasonSessionEnding == ReasonSessionEnding.Logoff) {
                SessionHandler.GiveTaskbarBack();
            }
        }

        private void HandleDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs args) {
            Logger.LogMessage(ResourceKeys.rl(2096601547) + args.Exception.Message);
            Logger.LogMessage(ResourceKeys.rl(2096601568) + args.Exception.StackTrace);
        }

        [STAThread]
        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public static void Main() {
            KioskApplication temp = new KioskApplication();
            temp.InitializeComponent();
            int exitCode = temp.Run();
        }
    }
}
