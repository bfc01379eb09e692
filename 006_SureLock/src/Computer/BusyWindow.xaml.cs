/*
 * Shows a small window that switches between a busy text and an idle text, places itself near the
 * top-left corner, and marks itself as a tool window once it has loaded.
 */
using System.Windows;

namespace App.Views
{
    public sealed partial class BusyWindow : Window
    {
        public BusyWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Exactly one of the two texts is visible after each call, and the hidden one is
        /// collapsed, so it takes no layout space.
        /// </summary>
        public void SetBusy(bool state)
        {

            if (state == true)
            {
                BusyText.Visibility = Visibility.Visible;
                IdleText.Visibility = Visibility.Collapsed;
            }
            else
            {
                BusyText.Visibility = Visibility.Collapsed;
                IdleText.Visibility = Visibility.Visible;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Left = 30;
            Top = 30;
            // The native handle is read in the Loaded handler, after the window has been created.
            Utility.Common.Win32.SetToolWindow(new System.Windows.Interop.WindowInteropHelper(this).Handle);
        }
    }
}
