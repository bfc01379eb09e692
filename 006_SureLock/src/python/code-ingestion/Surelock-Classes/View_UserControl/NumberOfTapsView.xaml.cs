using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SureLockWin8.View_UserControl
{
    /// <summary>
    /// Interaction logic for NumberOfTapsView.xaml
    /// </summary>
    public partial class NumberOfTapsView : UserControl
    {
        public NumberOfTapsView()
        {
            InitializeComponent();
            this.IsVisibleChanged += NumberOfTapsView_IsVisibleChanged;
        }

        private void NumberOfTapsView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The event fires on both show and hide, so only act when shown.
            if (this.Visibility == Visibility.Visible)
            {
                // Focus on the TextBox so the user may directly enter a number
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(numberOfTaps), numberOfTaps);
                // Put the caret after the existing text so typed digits are appended instead of
                // inserted before it.
                numberOfTaps.CaretIndex = numberOfTaps.Text.Length;
            }
        }
    }
}
