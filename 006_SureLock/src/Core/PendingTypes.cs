// Members that the built files call on classes whose files join the build with later jobs:
// WindowManager is Core/ProductSettings/PowerSettingsHelper.cs (taskbar job), VersionInfo is in
// Plugins/ScreensaverPlugin.cs (screensaver job). Each class here goes when its file is built.

public sealed class WindowManager
{
    public static void LaunchTouchKeyboard(SureLockWin8.Model.RootModel rtSureLockModel)
    {
        Utility.Utils.LaunchKeyboard(rtSureLockModel.ssModel.TouchKeyboard);
    }

    public static void HideTouchKeyboard()
    {
        Utility.Utils.HideKeyboard();
    }
}

public sealed class VersionInfo
{
    public static string GetProductVersion()
    {
        return System.Windows.Forms.Application.ProductVersion;
    }
}

namespace SureLockWin8.SureLockApi
{
    // The ISureLock host (net.pipe://localhost/selriren/surelockapi) is the job of the SureLockAPI host.
    public static class SureLockApiListener
    {
        public static void InitListener()
        {
        }
    }
}
