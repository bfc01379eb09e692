using RegistrySettings;
using System.Windows;

namespace StartKiosk
{
    /// <summary>
    /// Asks before starting the kiosk (and restarting Windows when reboot is set), as Start Kiosk.exe Start [Reboot] does.
    /// </summary>
    public partial class StartWindow : Window
    {
        private readonly bool reboot;

        public StartWindow(bool reboot)
        {
            InitializeComponent();
            this.reboot = reboot;
            if (reboot)
            {
                MessageText.Text = "Start the kiosk and restart Windows now?";
            }
        }

        private void StartButton_Click(object sender, RoutedEventArgs e)
        {
            StartupOptions.Start(reboot);
            Close();
        }
    }
}
