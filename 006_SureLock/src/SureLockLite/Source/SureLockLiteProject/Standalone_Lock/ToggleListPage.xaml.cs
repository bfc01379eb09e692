/*
 * Code-behind for a list page that sizes its grid rows and text to the screen orientation. It also
 * clears the list selection on a selection change or a button click, and it swallows touch
 * boundary feedback. ApplyRowHeights is public and is not called from the constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for ToggleListPage.xaml
    /// </summary>

    public sealed partial class ToggleListPage : UserControl
    {
        public ToggleListPage()
        {
            InitializeComponent();
        }


        public void ApplyRowHeights()
        {
            RowDefinition row2 = new RowDefinition();
            RowDefinition row3 = new RowDefinition();
            RowDefinition row4 = new RowDefinition();

            // Existing rows are cleared first, so calling the method again replaces the layout
            // instead of adding rows.
            LayoutGrid.RowDefinitions.Clear();

            if (AppHelpers.IsLandscapeScreen())
            {
                // In landscape the star heights 83, 9 and 8 add up to 100, which gives 83%, 9% and
                // 8% of the height and 18-point text.
                row2.Height = new GridLength((Double)83, GridUnitType.Star);
                row3.Height = new GridLength((Double)9, GridUnitType.Star);
                row4.Height = new GridLength((Double)8, GridUnitType.Star);

                TitleText.FontSize = SubtitleText.FontSize = StatusText.FontSize = DetailText.FontSize = (Double)18;
            }
            else
            {
                // In portrait the rows split 90%, 5% and 5%, with smaller 13-point text.
                row2.Height = new GridLength((Double)90, GridUnitType.Star);
                row3.Height = new GridLength((Double)5, GridUnitType.Star);
                row4.Height = new GridLength((Double)5, GridUnitType.Star);

                TitleText.FontSize = SubtitleText.FontSize = StatusText.FontSize = DetailText.FontSize = (Double)13;
            }

            // The order of these Add calls sets the row order, with the tall row first.
            LayoutGrid.RowDefinitions.Add(row2);
            LayoutGrid.RowDefinitions.Add(row3);
            LayoutGrid.RowDefinitions.Add(row4);
        }

        private void lvPanel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ItemsList.UnselectAll();
        }

        private void lvPanel_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops the window from bouncing at the end of a touch pan.
            e.Handled = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // A button click clears the selection in the same way.
            ItemsList.UnselectAll();
        }
    }
}
