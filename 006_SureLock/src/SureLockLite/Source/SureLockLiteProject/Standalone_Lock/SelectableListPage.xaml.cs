/*
 * Code-behind for a list page that clears any selection in its list and suppresses touch boundary
 * feedback from it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for SelectableListPage.xaml
    /// </summary>
    public sealed partial class SelectableListPage : UserControl
    {
        #region Constructors
        public SelectableListPage()
        {
            InitializeComponent();
        }
        #endregion

        #region Events

        private void MyMenu_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ItemsList.UnselectAll();
        }
        #endregion

        private void MyMenu_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops the window from bouncing when a touch pan reaches
            // the end of the list.
            e.Handled = true;
        }
    }
}
