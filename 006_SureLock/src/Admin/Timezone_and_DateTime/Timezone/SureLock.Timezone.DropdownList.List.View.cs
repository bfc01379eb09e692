/*
 * Hosts a list whose selection-changed handler clears every selection at once, so items never stay
 * highlighted.
 */
using System.Windows.Automation.Provider;
using System.Windows.Controls;

namespace App.Views
{
    public sealed partial class DropdownListView : UserControl
    {
        public DropdownListView()
        {
            this.InitializeComponent();
        }

        private void OnItemListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.itemList.UnselectAll();
        }
    }
}
