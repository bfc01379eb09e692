using System.Windows;
using System.Windows.Controls;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for PlaceholderPanel.xaml
    /// </summary>
    public sealed partial class PlaceholderPanel : UserControl
    {
        /// <summary>
        /// Only loads the XAML; layout and bindings are declared there.
        /// </summary>
        public PlaceholderPanel()
        {
            InitializeComponent();
        }
    }
}
