/*
 * Keeps a draggable search window centered on screen and re-centers it when display settings
 * change. Each time it becomes visible, it focuses the query box with the caret after the existing
 * text. The subscription to the static display event is removed in the handler that takes
 * CancelEventArgs.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace App.Views
{
    public sealed partial class SearchWindow : CenteredWindowBase
    {
        public SearchWindow()
        {
            InitializeComponent();
            // SystemEvents is static, so this subscription keeps the window referenced until it is
            // removed.
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            IsVisibleChanged += (s, e) =>
            {
                if (Visibility == Visibility.Visible)
                {
                    QueryBox.Focus();
                    // Setting the caret to the text length lets typing continue the earlier query
                    // instead of inserting at its start.
                    QueryBox.CaretIndex = QueryBox.Text.Length;
                }
            };
            CenterOnScreen();
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, System.EventArgs e)
        {
            CenterOnScreen();
        }

        private void View_MouseLeftDown(object s, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Left-button presses only start a drag.
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                DragMove();
            }
        }

        private void Window_Unloaded(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }
    }
}
