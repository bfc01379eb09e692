using RegistrySettings;
using Start_Kiosk.Views.User_Control;
using System.Windows;
using System.Windows.Controls;

namespace StartKiosk
{
    public sealed partial class OptionsPage : UserControl
    {
        public OptionsPage()
        {
            InitializeComponent();

            IsVisibleChanged += OptionsPage_IsVisibleChanged;
        }

        private void OptionsPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                this.UserNameText.Text = SettingsWindow.GetInstance().Credentials.username.Text;
            }
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            if (SettingsWindow.GetCredentials().ClearFieldsCheckBox.IsChecked == true)
            {
                SettingsWindow.GetCredentials().username.Clear();
                SettingsWindow.GetCredentials().password.Clear();
                SettingsWindow.GetCredentials().domainTextBox.Clear();
            }

            SettingsWindow.GetOptions().Visibility = Visibility.Hidden;
            SettingsWindow.GetCredentials().Visibility = Visibility.Visible;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }

        private void StartButton_Click(object sender, RoutedEventArgs e)
        {
            string u = SettingsWindow.GetCredentials().username.Text;
            string p = SettingsWindow.GetCredentials().password.Password;
            string s = SettingsWindow.GetCredentials().domainTextBox.Text;
            bool c = SettingsWindow.GetOptions().OptionCheckBox.IsChecked == true;
            bool f = SettingsWindow.GetOptions().StartOptionCheckBox.IsChecked == true;

            if (!SessionSettings.Apply(u, p, s, c, f))
            {
                CustomDialog.Show(Strings.Get(1064379907), true);
                return;
            }

            var start = new StartWindow(f);

            start.ShowDialog();
        }

        private void OptionCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ApplyOption(false);
        }

        private void OptionCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            ApplyOption(true);
        }

        private void ApplyOption(bool t)
        {
            if (!SessionSettings.TrySetOption(t))
            {
                CustomDialog.Show(Strings.Get(1064379907), true);
            }
        }
    }
}
