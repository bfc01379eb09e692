/*
 * A small modal message window for the settings UI. Each static Show method builds a new dialog,
 * makes the SettingsWindow instance its owner, fills in its text and blocks on ShowDialog until
 * the user closes it. The window has no standard frame behaviour of its own, so it closes through
 * its button and drags itself on a left-button press.
 */
using RegistrySettings;
using Start_Kiosk.Views.User_Control;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Start_Kiosk.Views.User_Control
{
    /// <summary>
    /// Interaction logic for CustomDialog.xaml
    /// </summary>
    public partial class CustomDialog : Window
    {
        public CustomDialog()
        {
            InitializeComponent();
        }

        public static void ShowCustomDialog()
        {
            CustomDialog customDialog = new CustomDialog();
            // Setting the owner ties the dialog to the settings window, so it stays above that
            // window and ShowDialog disables it until the dialog closes.
            customDialog.Owner = SettingsWindow.GetInstance();
            customDialog.ShowDialog();
        }

        public static void Show(String message)
        {
            CustomDialog customDialog = new CustomDialog();
            customDialog.Owner = SettingsWindow.GetInstance();
            customDialog.ErrorMessageTextBlock.Text = message;
            customDialog.ShowDialog();
        }

        public static void Show(String message, Boolean isError)
        {
            CustomDialog customDialog = new CustomDialog();
            customDialog.Owner = SettingsWindow.GetInstance();
            // With isError false the message goes into the two runs behind an "Error: " label;
            // with true it replaces the whole text block.
            if(!isError)
            {
                customDialog.ErrorRun.Text = "Error: ";
                customDialog.ErrorMessageRun.Text = message;
            }
            else
            {
                customDialog.ErrorMessageTextBlock.Text = message;
            }
            customDialog.ShowDialog();
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be down, so other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }
    }
}
