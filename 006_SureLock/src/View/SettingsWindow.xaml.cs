namespace Views
{
    // edits the hotspot's SSID and password (HotspotSettingsViewModel)
    public partial class SettingsWindow
    {
        public SettingsWindow()
        {
            InitializeComponent();
        }
    }
}
