/*
 * Panel with a three-row grid of proportional heights and a list that never keeps a selection.
 * ApplyResponsiveLayout rebuilds the rows and text sizes for a landscape or a portrait screen and
 * can be called repeatedly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for ResultListPanel.xaml
    /// </summary>
    public sealed partial class ResultListPanel : UserControl
    {
        public ResultListPanel()
        {
            InitializeComponent();
        }

        public void ApplyResponsiveLayout() {
            RowDefinition dataRow = new RowDefinition();
            RowDefinition typeRow = new RowDefinition();
            RowDefinition nameRow = new RowDefinition();
            // Clearing first means repeated calls replace the rows instead of adding to them, and
            // fresh RowDefinition objects are built on every call.
            rootGrid.RowDefinitions.Clear();

            if (AppHelpers.IsLandscapeScreen()) {
                // Star heights are ratios: 83:9:8 in landscape, so a grid 1000 units tall gives
                // rows of 830, 90 and 80.
                dataRow.Height = new GridLength(83, GridUnitType.Star);
                typeRow.Height = new GridLength(9, GridUnitType.Star);
                nameRow.Height = new GridLength(8, GridUnitType.Star);

                headerTextBlock.FontSize = subtitleTextBlock.FontSize = valueTextBlock.FontSize = footerTextBlock.FontSize = 18;
            } else {
                // Portrait gives the first row more room, 90:5:5, and uses smaller text.
                dataRow.Height = new GridLength(90, GridUnitType.Star);
                typeRow.Height = new GridLength(5, GridUnitType.Star);
                nameRow.Height = new GridLength(5, GridUnitType.Star);

                headerTextBlock.FontSize = subtitleTextBlock.FontSize = valueTextBlock.FontSize = footerTextBlock.FontSize = 13;
            }

            rootGrid.RowDefinitions.Add(dataRow);
            rootGrid.RowDefinitions.Add(typeRow);
            rootGrid.RowDefinitions.Add(nameRow);
        }

        private void ItemListView_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Clears any selection as soon as it is made, so items act as display-only; the nested
            // SelectionChanged this raises finds nothing left to unselect.
            itemListView.UnselectAll();
        }

        private void ItemListView_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e) {
            // Marking the boundary feedback handled stops the window from being nudged when a
            // touch pan reaches the end of the list.
            e.Handled = true;
        }

        private void ClearSelectionButton_Click(object sender, RoutedEventArgs e) {
            // Same clearing as the selection handler, on demand from the button.
            itemListView.UnselectAll();
        }
    }
}
