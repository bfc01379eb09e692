using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SureLockWin8.View_UserControl
{
    /// <summary>
    /// Interaction logic for WifiPasswordView.xaml
    /// </summary>
    public partial class WifiPasswordView: UserControl
    {
        public WifiPasswordView()
        {
            InitializeComponent();
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(WifiPasswordView_IsVisibleChanged);
        }
        void WifiPasswordView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.Visibility == System.Windows.Visibility.Visible)
            {
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(txtPassword), txtPassword);
            }
        }

        // PasswordBox.Password cannot be bound
        void txtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((PasswordDialogViewModel)DataContext).Password = txtPassword.Password;
        }
    }
}
