/*
 * Hosts a list that clears its selection on every change and blocks touch boundary feedback. Each
 * time the panel becomes visible with a laid-out list, it sets a bottom margin equal to the
 * taskbar height.
 */
using System.Windows;
using System.Windows.Controls;
using Utility;

namespace App.Views
{
    public sealed partial class ListPanel
    {
        public ListPanel()
        {
            InitializeComponent();
            IsVisibleChanged += (s, e) =>
                             {
                                 // An ActualHeight of zero means the list has not been laid out
                                 // yet, so the margin is left unchanged.
                                 if (IsVisible &&
                                     ItemsList.ActualHeight != 0)
                                 {
                                     // Only the bottom side is set, so, for example, a 40-unit
                                     // taskbar gives a margin of (0, 0, 0, 40).
                                     Margin = new Thickness(0, 0, 0, Utils.GetTaskbarHeight());
                                 }
                             };
        }

        private void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection lets the same item be picked again.
            ItemsList.UnselectAll();
        }

        private void listView_ManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
