using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SureLockWin8.Properties;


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
            if (Visibility == Visibility.Visible)
            {
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(oldPassword), oldPassword);
            }
        }
    }
}
