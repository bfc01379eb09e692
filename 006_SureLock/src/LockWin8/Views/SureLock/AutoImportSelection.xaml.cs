/*
 * Code-behind that only loads the panel's XAML layout.
 */
using System.Windows.Controls;

namespace Views
{
    public partial class ListPanel
    {
        public ListPanel()
        {
            InitializeComponent();
        }
    }
}
