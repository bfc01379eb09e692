// Members that the built files call on classes whose files join the build with later jobs.
// Each class here goes when its file is built.

// Import and reset call these two settings pages (SettingsViewModel2 and SleepSettingsViewModel take
// MainMenuViewModel). Only what import/reset does with them.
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
    public SleepSettingsViewModel()
    {
    }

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

// The settings menu (App/View/MainWindow/MainWindowViewModel.cs) creates the settings pages, which take it: it comes
// with the settings menu job, after the pages; they only set its TitleText.
public sealed class MainMenuViewModel : ViewModelBase
{
    public string TitleText { get; set; }
}
