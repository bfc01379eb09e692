using System.Windows;
using System.Windows.Controls;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for StaticListPage.xaml
    /// </summary>
    public sealed partial class StaticListPage : UserControl
    {
        /// <summary>
        /// Only loads its markup; there is no code-side behaviour.
        /// </summary>
        public StaticListPage()
        {
            InitializeComponent();
        }
    }
}
