/*
 * Code-behind for ChoiceListPanel; it loads the markup and stops the choice list from holding a
 * selection.
 */
using System.Windows.Controls;

namespace Views
{
    /// <summary>
    /// Interaction logic for ChoiceListPanel.xaml
    /// </summary>
    public sealed partial class ChoiceListPanel : UserControl
    {
        #region Constructor

        public ChoiceListPanel()
        {
            InitializeComponent();
        }

        #endregion

        #region View Events

        //Deselect the selection
        private void ChoiceList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection on every change means no choice stays highlighted after it is
            // clicked.
            ChoiceList.UnselectAll();
        }

        #endregion

       
    }
}
