/*
 * User control hosting a list view that clears any selection as soon as it is made, so its items
 * never remain selected.
 */
using System.Windows;
using System.Windows.Controls;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for SelectionListPanel.xaml
    /// </summary>
    public sealed partial class SelectionListPanel : UserControl
    {
        public SelectionListPanel()
        {
            InitializeComponent();
        }

        private void ItemListView_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            itemListView.UnselectAll();
        }
    }
}
