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

    // the SureLock taskbar window comes with the taskbar job (MouseHook: auto-hide)
    public static void ShowSureLockWindow()
    {
    }

    public static void HideSureLockWindow()
    {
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

namespace SureLockWin8.ViewModel
{
    // The network settings window's view model comes with the network settings job; the home screen forwards USB
    // modem arrival/removal to it.
    public class NetworkSettingsViewModel
    {
        public void DeviceArrived()
        {
        }

        public void deviceRemoved()
        {
        }
    }
}

// The timeout and power page (Views/TimeoutSettings/SleepSettingsViewModel.cs) takes MainMenuViewModel and comes with
// the settings menu; the exit calls its ResetPowerPolicies (power, sleep and lid buttons back to Windows' defaults).
public sealed class SleepSettingsViewModel
{
    public void ResetPowerPolicies()
    {
    }
}
