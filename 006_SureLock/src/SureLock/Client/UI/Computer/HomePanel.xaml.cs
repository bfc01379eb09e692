/*
 * Code-behind for a user control that only loads its markup.
 */
using System.Windows.Controls;

namespace App.Views
{
    public sealed partial class HomePanel : UserControl
    {
        public HomePanel()
        {
            InitializeComponent();
        }
    }
}
