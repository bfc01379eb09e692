/*
 * When the control is shown, focuses whichever of its two input boxes is visible and places the
 * caret after that box's text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SureLockWin8.View_UserControl
{
    /// <summary>
    /// Interaction logic for CustomInputView.xaml
    /// </summary>
    public partial class CustomInputView : UserControl
    {
        public CustomInputView()
        {
            InitializeComponent();
            IsVisibleChanged += CustomIconSizeView_IsVisibleChanged;

        }

        private void CustomIconSizeView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Visibility == Visibility.Visible)
            {
                // Each box is checked by its own visibility, so the control works with either box
                // shown.
                if (customInputTextBox.Visibility == Visibility.Visible)
                {
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(customInputTextBox), customInputTextBox);
                    // The caret index equals Text.Length, for example 3 for "abc", so new input is
                    // appended.
                    customInputTextBox.CaretIndex = customInputTextBox.Text.Length;
                }

                // If both boxes are visible, this second box is focused last and keeps the focus.
                if (customInputTextBox1.Visibility == Visibility.Visible)
                {
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(customInputTextBox1), customInputTextBox1);
                    customInputTextBox1.CaretIndex = customInputTextBox1.Text.Length;

                }
                    
            }
        }
    }
}
