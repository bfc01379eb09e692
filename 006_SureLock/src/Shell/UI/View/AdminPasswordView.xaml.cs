/*
 * Gives NameBox logical focus within its focus scope whenever the control's visibility changes
 * while it is set to Visible, and moves the caret to the end of any existing text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for CaretEndTextView.xaml
    /// </summary>
    public sealed partial class CaretEndTextView : UserControl
    {
        public CaretEndTextView()
        {
            InitializeComponent();
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(CaretEndTextView_IsVisibleChanged);

        }

        private void CaretEndTextView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.Visibility == Visibility.Visible)
            {
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(NameBox), NameBox);
                // The caret index equals the text length, so "abc" gives index 3 and typing
                // appends instead of inserting at the start.
                NameBox.CaretIndex = NameBox.Text.Length;
            }
        }
    }
}
