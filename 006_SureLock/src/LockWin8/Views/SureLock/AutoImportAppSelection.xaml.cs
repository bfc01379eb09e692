/*
 * Code-behind for a panel whose source list never keeps a selection and whose touch panning gives
 * no boundary feedback.
 */
using System.Windows.Controls;
using Microsoft.Win32;

namespace Views
{
    public partial class DashboardPanel
    {
        public DashboardPanel()
        {
            InitializeComponent();
        }

        private void OnManipulationBoundaryFeedback(object s, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing inside the change event leaves no item selected after a click.
            SourceList.UnselectAll();
        }
    }
}
