/*
 * Hosts a playlist view whose selection-changed handler immediately unselects everything, so no
 * item ever remains selected.
 */
using System.Windows;
using System.Windows.Automation.Provider;
using System.Windows.Controls;

namespace App.Views
{
    public sealed partial class MediaListControl : UserControl
    {
        public MediaListControl()
        {
            this.InitializeComponent();
        }

        private void OnPlaylistSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.playlistView.UnselectAll();
        }
    }
}
