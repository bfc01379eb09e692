/*
 * Focuses the old-password box each time the control is shown, and copies the three PasswordBox
 * values into its ChangePasswordViewModel, which is read afresh from DataContext on every change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace SureLockWin8.View_UserControl
{
    /// <summary>
    /// Interaction logic for ChangePasswordView.xaml
    /// </summary>
    public partial class ChangePasswordView : UserControl
    {
        public ChangePasswordView()
        {
            InitializeComponent();
            IsVisibleChanged += ChangePasswordView_IsVisibleChanged;
        }

        private void ChangePasswordView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // IsVisibleChanged also fires when the control is hidden, so this check moves focus
            // only when it is shown.
            if (Visibility == Visibility.Visible)
            {
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(oldPassword), oldPassword);
            }
        }

        // a PasswordBox's password cannot be bound: the view hands the three to its view model
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as ChangePasswordViewModel;
            if (viewModel != null)
            {
                // All three values are copied whichever box changed, so the view model holds the
                // current set of all three.
                viewModel.OldPassword = oldPassword.Password;
                viewModel.NewPassword = newPassword.Password;
                viewModel.ConfirmationPassword = confirmation.Password;
            }
        }
    }
}
