namespace Views
{
    // the wallpaper size dialog as a window (SettingsViewModel2's size button); it closes when its view model is dismissed
    public partial class WallpaperSizeWindow : DialogWindowBase
    {
        public WallpaperSizeWindow()
        {
            InitializeComponent();
            Loaded += (sender, e) => ((WallpaperSettingsViewModel)DataContext).AddDismissedHandler((o, a) => Close());
        }
    }
}
