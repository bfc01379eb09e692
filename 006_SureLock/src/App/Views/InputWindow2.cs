/*
 * WPF window that, once loaded, focuses its text input and puts the caret after any existing text
 * so typing appends to it.
 */
using System.Windows;

namespace App.Views
{
    public sealed partial class InputWindow2 : CenteredWindowBase
    {
        public InputWindow2()
        {
            InitializeComponent();
            Loaded += delegate(object e, RoutedEventArgs x)
            {
                UserInput.Focus();
                UserInput.CaretIndex = UserInput.Text.Length;
            };
        }
    }
}
