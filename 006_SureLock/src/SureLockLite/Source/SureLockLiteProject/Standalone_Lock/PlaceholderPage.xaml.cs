using System.Windows.Controls;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for PlaceholderPage.xaml
    /// </summary>
    public sealed partial class PlaceholderPage : UserControl
    {
        /// <summary>
        /// Only loads its markup; there is no code-side behaviour.
        /// </summary>
        public PlaceholderPage()
        {
            InitializeComponent();
        }
    }
}
