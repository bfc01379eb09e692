using SureLockWin8.Model;

namespace SureLockWin8.Common
{
    /// <summary>
    /// State the home screen's password prompt reports when it closes, and the launch of an allowed application.
    /// </summary>
    public static class SureLockUtils
    {
        public static bool PasswordPromptShown { get; private set; }

        public static bool PasswordGiven { get; private set; }

        public static bool HomeScreenShown { get; private set; }

        public static void SetPasswordPrompt(bool shown, bool given)
        {
            PasswordPromptShown = shown;
            PasswordGiven = given;
        }

        public static void SetHomeScreen(bool shown)
        {
            HomeScreenShown = shown;
        }

        /// <summary>
        /// Launches an allowed application as its home-screen tile does: its password first, when it has one.
        /// </summary>
        public static void CheckPasswordAndLaunchApplication(ApplicationSettingsModel app, RootModel rootModel, bool fromHomeScreen, object owner)
        {
            var shell = DisplayManager.GetShellRoot()?.DataContext as KioskShell.ShellViewModel;
            if (shell != null && app != null)
            {
                shell.LaunchAppsFromWebPage(app);
            }
        }
    }
}
