using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace SureLockWin8.View_UserControl
{
    /// <summary>
    /// Interaction logic for CustomIconSizeView.xaml
    /// </summary>
    public partial class CustomIconSizeView : UserControl
    {
        public CustomIconSizeView()
        {
            InitializeComponent();
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(CustomIconSizeView_IsVisibleChanged);
        }

        void CustomIconSizeView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.Visibility == System.Windows.Visibility.Visible)
            {
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(customIconSizeTextBox), customIconSizeTextBox);
            }
        }
    }


}
