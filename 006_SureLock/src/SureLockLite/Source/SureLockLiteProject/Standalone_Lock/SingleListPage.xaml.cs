/*
 * Code-behind for a list page that clears its list's selection whenever it changes, so no item
 * stays selected.
 */
using System.Windows.Controls;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for SingleListPage.xaml
    /// </summary>

    public sealed partial class SingleListPage : UserControl
    {
        public SingleListPage()
        {
            InitializeComponent();
        }

        private void lvPinLock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ItemsList.UnselectAll();
        }
    }
}
