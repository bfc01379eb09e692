/*
 * Starts the app only when launched with exactly two arguments, a window handle and a mode. If a
 * settings file exists, it checks the device license, loads the browser settings and sets the
 * browser registry value. In mode "0" it then opens the IE view as a dialog with the parsed
 * handle. The app shuts down whatever path it takes, and a global dispatcher handler logs any
 * unhandled exceptions.
 */
using System;
using System.Windows;
using System.IO;
using System.Reflection;
using SureFox.Code.Logger;
using System.Diagnostics;
using SureFox.Code;
using Utility;
using Utility.Model;
namespace SureFox
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            Logger.LogMessage("++OnStartup");
            // Any other argument count skips all work and goes straight to shutdown.
            if (e.Args != null && e.Args.Length == 2)
            {

                string hwnd = e.Args[0];
                string mode = e.Args[1];
                if (File.Exists(SureFox.Code.Settings.SettingsPath))
                {
                    DeviceLicense license = new DeviceLicense();
                    // The license result goes both to Settings and to the view.
                    bool isValidDevice = license.IsValid();
                    SureFox.Code.Settings settings = new SureFox.Code.Settings(isValidDevice);
                    BrowserSettingsModel browserSettings = settings.GetBrowserSettings();
                    bool useLegacyJs = false;
                    // With no browser settings, useLegacyJs stays false.
                    if (browserSettings != null)
                    {
                        useLegacyJs = browserSettings.UseLegacyJS;
                    }
                    Utils.SetBrowserRegistry(useLegacyJs, "SureFox.exe");

                    if (mode == "0")
                    {
                        int hWndNum = -1;
                        // Text like "123" yields 123 and opens the view; text like "abc" fails to
                        // parse and nothing is shown.
                        if (!string.IsNullOrWhiteSpace(hwnd) && int.TryParse(hwnd, out hWndNum))
                        {
                            Logger.LogMessage("Going to launch SureFox IE Window");
                            View.SureFoxIEView foxView = new View.SureFoxIEView(hWndNum, isValidDevice);
                            // ShowDialog blocks until the window closes, so the shutdown below
                            // runs only after that.
                            foxView.ShowDialog();
                        }
                    }
                }
                else
                {
                    Logger.LogMessage("Settings file doesn't exist.");
                    MessageBox.Show("Settings file doesn't exist.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            Logger.LogMessage("--OnStartup");
            Application.Current.Shutdown();
            base.OnStartup(e);
        }

        [STAThread]
        static void Main()
        {
            App app = new App();
            // Application.Current refers to the app just constructed, so the handler is attached
            // before Run.
            System.Windows.Application.Current.Dispatcher.UnhandledException += Dispatcher_UnhandledException;
            app.Run();
        }
        static void Dispatcher_UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // The handler only logs and leaves e.Handled unset.
            Logger.LogMessage("GLOBAL EXCEPTION: " + e.Exception.Message);
            Logger.LogMessage("STACK TRACE: " + e.Exception.StackTrace);
        }
    }
}
