/*
 * Restricts the keys a DateTimeUpDown accepts by handling PreviewKeyDown, which runs before the
 * control processes the key. Backspace, digits from the top row or the keypad, and the four arrow
 * keys pass through; every other key is marked handled and swallowed.
 */
using System.Windows;

using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using Xceed.Wpf.Toolkit;

namespace App.Views
{
    public sealed class DateTimeUpDownKeyBehavior : Behavior<DateTimeUpDown>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // Subscribing here and unsubscribing in OnDetaching ties the key filter to exactly the
            // time the behavior is attached.
            AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if(IsDigitKey(e.Key) || IsArrowKey(e.Key))
            {
                e.Handled = false;
                return;
            }

            // This also blocks keys such as Tab, Delete, Enter and letters.
            e.Handled = true;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
        }

        private bool IsArrowKey(Key key)
        {
            switch(key)
            {
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    return true;
                default:
                    return false;
            }
        }

        private bool IsDigitKey(Key key)
        {
            // Backspace is counted with the digits so that entered digits can still be erased.
            if(key == Key.Back) return true;
            switch(key)
            {
                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                    return true;
            }

            switch(key)
            {
                case Key.NumPad0:
                case Key.NumPad1:
                case Key.NumPad2:
                case Key.NumPad3:
                case Key.NumPad4:
                case Key.NumPad5:
                case Key.NumPad6:
                case Key.NumPad7:
                case Key.NumPad8:
                case Key.NumPad9:
                    return true;
            }

            return false;
        }
    }
}
