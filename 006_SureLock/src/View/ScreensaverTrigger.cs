using System;
using System.Windows.Threading;
using SureLockWin8.Model;
using Utility.Model;

namespace SureLockWin8.View
{
    /// <summary>
    /// Opens the screensaver window when the user has been idle for the screensaver timeout.
    /// </summary>
    public static class ScreensaverTrigger
    {
        public static bool ShouldStart(ScreensaverSettingsModel settings, TimeSpan idle, bool isShowing)
        {
            return settings.EnableScreenSaver && !isShowing && idle.TotalSeconds >= settings.ScreensaverTimeout
                && (settings.UseSystemWallpaper || settings.ScreensaverMedia.screensaverMediaModel.Count > 0);
        }

        public static void Start()
        {
            if (Running.timer != null)
                return;
            Running.timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            Running.timer.Tick += (sender, e) =>
            {
                ScreensaverSettingsModel settings = SureLockApi.SureLockApiListener.RunningModel().ssModel.ScreensaverSettingsModel;
                if (ShouldStart(settings, IdleTime.GetIdleTime(), Running.window != null))
                {
                    Running.window = new ScreensaverWindow(settings);
                    Running.window.Closed += (s, a) => Running.window = null;
                    Running.window.Show();
                }
            };
            Running.timer.Start();
        }

        // The timer and the open window (kept apart so that the timing decision loads without WPF).
        private static class Running
        {
            public static DispatcherTimer timer;
            public static ScreensaverWindow window;
        }
    }
}
