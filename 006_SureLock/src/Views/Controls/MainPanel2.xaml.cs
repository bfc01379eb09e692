/*
 * Combines a list with three child panels: a toolbar, a filter and a detail panel. Their layouts
 * are re-applied when display settings change. Selecting an item in one section re-applies only
 * that section's layout. Arrow keys are consumed before the children see them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;

namespace App.Views
{
    public sealed partial class MainPanel2
    {
        public MainPanel2()
        {
            InitializeComponent();
            // The handler is a lambda, so it cannot be unsubscribed by name, and it refreshes all
            // three panels together.
            SystemEvents.DisplaySettingsChanged += (s, e) =>
            {
                ToolbarPanel.ApplyRowHeights();
                FilterPanel.ApplyResponsiveLayout();
                DetailPanel.ApplyRowHeights();
            };
        }

        private void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ItemsList.UnselectAll();
        }

        /// <summary>
        /// Refreshes only the toolbar panel's row heights.
        /// </summary>
        private void ToolbarItem_Selected(object sender, RoutedEventArgs e)
        {
            ToolbarPanel.ApplyRowHeights();
        }

        private void FilterItem_Selected(object sender, RoutedEventArgs e)
        {
            FilterPanel.ApplyResponsiveLayout();
        }

        private void DetailItem_Selected(object sender, RoutedEventArgs e)
        {
            DetailPanel.ApplyRowHeights();
        }

        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handling arrow keys in the preview phase keeps them from reaching child controls, so
            // Key.Down never moves list selection or focus; all other keys pass through.
            switch (e.Key)
            {
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    e.Handled = true;
                    break;
            }
        }
    }
}
