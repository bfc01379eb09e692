/*
 * Limits typing in an attached TextBox to top-row and numpad digits, Backspace, Escape and Return
 * by subscribing to its PreviewKeyDown on attach and unsubscribing on detach. Every other key,
 * including Delete, Tab and arrows, is marked handled and stopped before the box processes it.
 */
using System.Windows.Interactivity;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;


namespace App
{
    public sealed class DigitKeyFilterBehavior : System.Windows.Interactivity.Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewKeyDown += new KeyEventHandler(KeyDown);
        }

        void KeyDown(object sender, KeyEventArgs e)
        {
            // A true result leaves the key unhandled, so it reaches the text box as normal.
            if (IsControllKeys(e.Key))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }

        }
        protected override void OnDetaching()
        {
            base.OnDetaching();
            // A fresh delegate still removes the earlier subscription, since delegates with the
            // same target and method compare equal.
            AssociatedObject.PreviewKeyDown -= new KeyEventHandler(KeyDown);
        }

        /// <summary>
        /// Returns true only for the listed keys and false for everything else.
        /// </summary>
        private bool IsControllKeys(Key control)
        {
            switch (control)
            {
                case Key.Back:
                case Key.Escape:
                case Key.Return:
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
