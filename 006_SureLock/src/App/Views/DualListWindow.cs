/*
 * WPF window holding two lists where selecting an item in either list clears that list's selection
 * at once, so neither keeps a selected item; it also drops its border and title bar once loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace App.Views
{
    public sealed partial class DualListWindow : CenteredWindowBase
    {
        public DualListWindow()
        {
            InitializeComponent();
            Loaded += delegate(object e, RoutedEventArgs x)
            {
                // This runs in the Loaded handler, so the window style changes only after the
                // window has been shown.
                WindowStyle = WindowStyle.None;
            };
        }

        private void LeftList_SelectionChanged(object e, SelectionChangedEventArgs x)
        {
            LeftList.UnselectAll();
        }

        private void RightList_SelectionChanged(object e, SelectionChangedEventArgs x)
        {
            RightList.UnselectAll();
        }
    }
}
