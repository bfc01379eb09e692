// Members that the built files call on classes whose files join the build with later jobs.
// Each class here goes when its file is built.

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

// Import and reset call this settings page (KeyboardSettingsViewModel comes with the peripherals job). Only what
// import/reset does with it.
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

// The settings menu (App/View/MainWindow/MainWindowViewModel.cs) creates the settings pages, which take it: it comes
// with the settings menu job, after the pages; they only set its TitleText.
public sealed class MainMenuViewModel : ViewModelBase
{
    public string TitleText { get; set; }
}
