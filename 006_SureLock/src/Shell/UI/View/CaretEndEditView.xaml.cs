/*
 * Does the same focus-and-caret work for EditBox whenever visibility changes while the control is
 * Visible. The handler is an inline lambda, so it stays attached for the control's lifetime.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for CaretEndEditView.xaml
    /// </summary>
    public sealed partial class CaretEndEditView : UserControl
    {
        public CaretEndEditView()
        {
            InitializeComponent();
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler((sender, e) =>
            {
                if (this.Visibility == Visibility.Visible)
                {
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(EditBox), EditBox);
                    // An index equal to the length, such as 5 for "hello", puts the caret after
                    // the last character.
                    EditBox.CaretIndex = EditBox.Text.Length;
                }
            });
        }
    }
}
