/*
 * Focuses the font-size box with its caret at the end whenever the control is shown, and keeps
 * MainMenuList from holding a selection.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SureLockWin8.View_UserControl
{
    /// <summary>
    /// Interaction logic for ConfigureFontView.xaml
    /// </summary>
    public partial class ConfigureFontView : UserControl
    {
        public ConfigureFontView()
        {
            InitializeComponent();
            IsVisibleChanged += ConfigureFontView_IsVisibleChanged;
        }

        private void ConfigureFontView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Visibility == Visibility.Visible)
            {
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(FontSizeTextBox), FontSizeTextBox);
                // The caret goes after the existing text, so typing appends instead of inserting
                // at the start.
                FontSizeTextBox.CaretIndex = FontSizeTextBox.Text.Length;
            }
        }

        private void MainMenuList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection at once lets the same entry be chosen again.
            MainMenuList.UnselectAll();
        }
    }
}
