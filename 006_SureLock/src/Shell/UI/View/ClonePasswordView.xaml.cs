/*
 * Moves logical focus to InputBox within its focus scope whenever visibility changes while the
 * control is set to Visible, so the field is ready for typing when shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for FocusTextView.xaml
    /// </summary>
    public sealed partial class FocusTextView : UserControl
    {
        public FocusTextView()
        {
            InitializeComponent();
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(FocusTextView_IsVisibleChanged);
        }

        private void FocusTextView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.Visibility == Visibility.Visible)
            {
                // Only focus changes here; the caret stays wherever it was.
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(InputBox), InputBox);
            }

        }

    }
}
