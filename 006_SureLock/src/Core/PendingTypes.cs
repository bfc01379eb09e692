// Members that the built files call on classes whose files join the build with later jobs.
// Each class here goes when its file is built.

// The settings menu (App/View/MainWindow/MainWindowViewModel.cs) creates the settings pages, which take it: it comes
// with the settings menu job, after the pages; they only set its TitleText.
public sealed class MainMenuViewModel : ViewModelBase
{
    public string TitleText { get; set; }
}
