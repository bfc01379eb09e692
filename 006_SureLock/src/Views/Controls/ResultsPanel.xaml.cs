/*
 * Hosts a list whose selection is cleared after each change, so items act as single taps.
 */
using System.Windows.Controls;

namespace App.Views
{
    public sealed partial class ResultsPanel
    {
        public ResultsPanel()
        {
            InitializeComponent();
        }

        private void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ItemsList.UnselectAll();
        }
    }
}
