/*
 * WPF user control with a menu list that clears its selection whenever the selection changes, so
 * no item stays selected.
 */
using System.Windows.Controls;

namespace App.Views
{
    public sealed partial class MenuListControl : UserControl
    {
        public MenuListControl()
        {
            InitializeComponent();
        }

        private void MenuList_SelectionChanged(object e, SelectionChangedEventArgs x)
        {
            MenuList.UnselectAll();
        }
    }
}
