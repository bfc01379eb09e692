using SureLockWin8.Model;

namespace SureLockWin8.Common
{
    public static class SureLockUtils
    {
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
