/*
 * Hosts an options list whose selection is cleared on every change, so items act as single taps.
 * It also swallows the feedback raised when a touch pan reaches the end of the list.
 */
using System.Windows.Controls;

namespace App.Views
{
    public sealed partial class SelectionPanel
    {
        public SelectionPanel()
        {
            InitializeComponent();
        }

        private void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection lets the same item be picked again and raise this event anew.
            OptionsList.UnselectAll();
        }

        private void listView_ManipulationBoundaryFeedback(object sender,
            System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops the window from shifting when a touch pan passes the
            // list's edge.
            e.Handled = true;
        }
    }
}
