/*
 * Each time the control is shown, moves keyboard focus to the ExportAnalytics box and puts the
 * caret after its text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SureLockWin8.View_UserControl
{
    /// <summary>
    /// Interaction logic for ExportAnalyticsView.xaml
    /// </summary>
    public partial class ExportAnalyticsView : UserControl
    {
        public ExportAnalyticsView()
        {
            InitializeComponent();
            IsVisibleChanged += ExportAnalyticsView_IsVisibleChanged;
        }

        private void ExportAnalyticsView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Visibility == Visibility.Visible)
            {
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(ExportAnalytics), ExportAnalytics);
                // With the text "abc" the caret index becomes 3, so typing appends to the current
                // value.
                ExportAnalytics.CaretIndex = ExportAnalytics.Text.Length;
            }
        }

    }
}
