using System.Windows.Controls;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for ConfirmationPage.xaml
    /// </summary>
    public sealed partial class ConfirmationPage : UserControl
    {
        /// <summary>
        /// Only loads its markup; there is no code-side behaviour.
        /// </summary>
        public ConfirmationPage()
        {
            InitializeComponent();
        }
    }
}
