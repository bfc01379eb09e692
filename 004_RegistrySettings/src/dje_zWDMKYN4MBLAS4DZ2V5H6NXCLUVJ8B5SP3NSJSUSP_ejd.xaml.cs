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
                this.UserNameText.Text = Navigator.GetMainWindow().LoginPage.UserNameBox.Text;
            }
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            if (Navigator.GetLoginPage().ClearFieldsCheckBox.IsChecked == true)
            {
                Navigator.GetLoginPage().UserNameBox.Clear();
                Navigator.GetLoginPage().PasswordBox.Clear();
                Navigator.GetLoginPage().ServerBox.Clear();
            }

            Navigator.GetOptionsPage().Visibility = Visibility.Hidden;
            Navigator.GetLoginPage().Visibility = Visibility.Visible;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }

        private void StartButton_Click(object sender, RoutedEventArgs e)
        {
            string u = Navigator.GetLoginPage().UserNameBox.Text;
            string p = Navigator.GetLoginPage().PasswordBox.Password;
            string s = Navigator.GetLoginPage().DomainBox.Text;
            bool c = Navigator.GetOptionsPage().OptionCheckBox.IsChecked == true;
            bool f = Navigator.GetOptionsPage().StartOptionCheckBox.IsChecked == true;

            SessionSettings.Apply(u, p, s, c, f);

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
                MessageWindow.Show(Strings.Get(1064379907), true);
            }
        }
    }
}
