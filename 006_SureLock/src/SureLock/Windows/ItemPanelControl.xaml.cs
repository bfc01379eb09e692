/*
 * Item panel control whose list clears any selection as soon as it is made, so no item stays
 * selected.
 */
using System.Windows.Controls;

namespace KioskShell
{
    public sealed partial class ItemPanelControl : ControlBase
    {
        public ItemPanelControl()
        {
            InitializeComponent();
        }

        private void OnSelectionChanged(object e, SelectionChangedEventArgs x)
        {
            panelList.UnselectAll();
        }
    }
}
