/*
 * Item list control whose list clears any selection as soon as it is made, so no item stays
 * selected.
 */
using System.Windows.Controls;

namespace KioskShell
{
    public sealed partial class ItemListControl : UserControl
    {
        public ItemListControl()
        {
            InitializeComponent();
        } 

        private void OnSelectionChanged(object e, SelectionChangedEventArgs x)
        {
            itemList.UnselectAll();
        }
    }
}
