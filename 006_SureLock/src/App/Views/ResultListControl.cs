/*
 * WPF user control with a result list that never keeps a selection and swallows touch-scroll
 * boundary feedback.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace App.Views
{
    public sealed partial class ResultListControl : UserControl
    {
        public ResultListControl()
        {
            InitializeComponent();
        }

        private void ResultList_SelectionChanged(object e, SelectionChangedEventArgs x)
        {
            ResultList.UnselectAll();
        }

        private void ResultList_ManipulationBoundaryFeedback(object e, ManipulationBoundaryFeedbackEventArgs x)
        {
            // Marking the event handled stops the hosting window from bouncing when a touch pan
            // reaches the end of the list.
            x.Handled = true;
        }
    }
}
