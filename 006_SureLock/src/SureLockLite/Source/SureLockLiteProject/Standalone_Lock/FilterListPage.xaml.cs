/*
 * Code-behind for a list page whose list never keeps a selected item.
 */
using System.Windows.Controls;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for FilterListPage.xaml
    /// </summary>
    public sealed partial class FilterListPage : UserControl
    {
        #region Constructors
        public FilterListPage()
        {
            InitializeComponent();
        }
        #endregion

        #region Events

        // deselect if something is clicked
        private void lvPackageList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ItemsList.UnselectAll();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A button click also clears any list selection, the same as a selection change.
            ItemsList.UnselectAll();
        }

        #endregion
    }
}
