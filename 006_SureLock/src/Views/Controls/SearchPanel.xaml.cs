/*
 * Hosts a query box and a results list. Each time the panel becomes visible, the query box
 * receives logical focus with the caret placed after its text. Result selections are cleared after
 * each change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace App.Views
{
    public sealed partial class SearchPanel
    {
        public SearchPanel()
        {
            InitializeComponent();
            IsVisibleChanged += (s, e) =>
            {
                if (Visibility == Visibility.Visible)
                {
                    // This sets logical focus within the box's focus scope, which keyboard focus
                    // follows when that scope is active.
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(QueryBox), QueryBox);
                    QueryBox.CaretIndex = QueryBox.Text.Length;
                }
            };
        }

        private void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ResultsList.UnselectAll();
        }
    }
}
