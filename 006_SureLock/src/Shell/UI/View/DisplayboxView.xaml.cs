using System.Windows.Controls;
using System.Windows;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for DisplayboxView.xaml
    /// </summary>
    public sealed partial class DisplayboxView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the view has no other code-behind logic.
        /// </summary>
        public DisplayboxView()
        {
            InitializeComponent();
        }
    }
}
