/*
 * Code-behind for LayoutListPanel; it loads the markup and stops the item list from holding a
 * selection.
 */
using System.Windows;
using System.Windows.Controls;

namespace Views
{
    /// <summary>
    /// Interaction logic for LayoutListPanel.xaml
    /// </summary>
    public sealed partial class LayoutListPanel : UserControl
    {
        #region Constructor

        public LayoutListPanel()
        {
            InitializeComponent();
        }
        #endregion

        #region View Events

        //Deselect the selection
        private void ItemList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection on every change means no layout item stays highlighted after
            // it is clicked.
            ItemList.UnselectAll();
        }
        #endregion
    }
}
