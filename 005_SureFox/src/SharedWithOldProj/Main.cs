/*
 * Runs a WPF launcher that takes two command-line arguments, an index and a mode, and shuts itself
 * down once startup handling finishes. When a file beside the executable exists, it reads an
 * indicator from EnvironmentProbe, loads browser settings with it, and applies the legacy-JS flag
 * to the registry. It then opens LauncherWindow modally only for mode "BROWSER" with an integer
 * index. Dispatcher exceptions are written to the log.
 */
namespace App.Browser {
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Reflection;

    public sealed class LauncherApp : System.Windows.Application {


        /// <summary>
        /// Built from the executing assembly's directory, so the file is looked up beside the
        /// executable whatever the working directory. Its existence gates all launch work in
        /// OnStartup.
        /// </summary>
        public static string SettingsFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\sflog.txt";

        /// <summary>
        /// Start up event with parameters.
        /// e.Args.Length Meaning
        /// 2             {index} {mode}
        /// </summary>
        /// <param name="e">Start up event arguments</param>
        protected override void OnStartup(StartupEventArgs e) {
            Logger.LogDebugMessage(" OnStartup +++++++++++++++++++++++++++++++++++++++++++");
            if (e.Args != null) {
                // Any argument count other than two skips straight to shutdown with no message.
                if (e.Args.Length == 2) {
                    string scrollIndex = e.Args[0];
                    bool inAngular = false;
                    Utility.Model.BrowserSettingsModel browserSettingsModel;
                    bool useLegacyJS;
                    if (File.Exists(SettingsFilePath)) {
                        EnvironmentProbe browserInformationFile = new EnvironmentProbe();
                        // The same indicator is passed both to the settings loader and to the
                        // window.
                        inAngular = browserInformationFile.GetAngularIndicator();
                        BrowserSettingsLoader angularJSSettingSaver = new BrowserSettingsLoader(inAngular);
                        browserSettingsModel = angularJSSettingSaver.GetBrowserSettings();

                        // Stays false when the loader returns no settings model.
                        useLegacyJS = false;
                        if (browserSettingsModel != null) {
                            useLegacyJS = browserSettingsModel.UseLegacyJS;
                        }

                        Utility.Utils.SetBrowserRegistry(useLegacyJS, "REGISTRY_VALUE_PLACEHOLDER");
                        if (e.Args[1] == "BROWSER") {
                            int prevLockedSuite = -1;
                            if (!string.IsNullOrWhiteSpace(scrollIndex)) {
                                // Example: arguments "3 BROWSER" give prevLockedSuite 3 and open
                                // the window, while "abc BROWSER" fails to parse and nothing is
                                // shown.
                                if (Int32.TryParse(scrollIndex, out prevLockedSuite)) {
                                    Logger.LogDebugMessage("prevLockedSuite = ");
                                    LauncherWindow launcher = new LauncherWindow(prevLockedSuite, inAngular);
                                    // ShowDialog blocks until the window closes, so the shutdown
                                    // below runs only afterwards.
                                    launcher.ShowDialog();
                                }
                            }
                        }
                    }
                    else {
                        Logger.LogDebugMessage("Settings file was not found");
                        MessageBox.Show("Settings file was not found", "Launcher", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
            Logger.LogDebugMessage("Shutting down Launcher");
            // Reached on every path, so the process ends after the dialog closes or at once when
            // the arguments or file don't qualify.
            Application.Current.Shutdown();
            base.OnStartup(e);
        }

        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.STAThreadAttribute()]
        private static void Main() {
            LauncherApp app = new LauncherApp();
            // Subscribed before Run so that exceptions raised on the UI dispatcher during startup
            // are logged too.
            Application.Current.Dispatcher.UnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(Current_DispatcherUnhandledException);
            app.Run();
        }

        static void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e) {
            Logger.LogDebugMessage("Exception: " + e.Exception.Message);
            Logger.LogDebugMessage("StackTrace: " + e.Exception.StackTrace);
        }

    }

}
