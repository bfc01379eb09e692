// Members that the built files call on classes whose files join the build with later jobs:
// WindowManager is Core/ProductSettings/PowerSettingsHelper.cs (taskbar job). Each class here goes when its
// file is built.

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

    // The taskbar job applies the taskbar's visibilities and colour here.
    public static void HideAppsPanelAsync(SureLockWin8.Model.RootModel pRootModel)
    {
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


// Import and reset call these three settings pages (SettingsViewModel2 and SleepSettingsViewModel take
// MainMenuViewModel; KeyboardSettingsViewModel comes with the peripherals job). Only what import/reset does with them.
public sealed class SettingsViewModel2 : ViewModelBase
{
    public SettingsViewModel2(SureLockWin8.Model.RootModel e)
    {
        rootModel = e;
    }

    public bool CheckBoxState
    {
        get { return rootModel.ssModel.EnableTaskbar; }
        set { rootModel.ssModel.EnableTaskbar = value; }
    }
}

public sealed class SleepSettingsViewModel : ViewModelBase
{
    public SleepSettingsViewModel(SureLockWin8.Model.RootModel model)
    {
        rootModel = model;
    }

    public void UpdateSystemRequiredState()
    {
    }

    public void ResetPowerPolicies()
    {
    }
}

public sealed class KeyboardSettingsViewModel : ViewModelBase
{
    public KeyboardSettingsViewModel(SureLockWin8.Model.RootModel _settings)
    {
        rootModel = _settings;
    }

    // The real one also applies the keyboard filter driver; this saves the settings file as it does.
    public void SaveKeyboardSettings()
    {
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
    }
}
