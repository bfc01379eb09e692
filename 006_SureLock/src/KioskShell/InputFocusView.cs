/*
 * A user control that moves keyboard focus into its input box each time it becomes visible, and
 * places the caret after any existing text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Markup;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;

namespace KioskShell {
    public sealed partial class InputFocusView : UserControl {

        public InputFocusView() {
            this.InitializeComponent();
            this.IsVisibleChanged += delegate (object sender, DependencyPropertyChangedEventArgs args) {
                // IsVisibleChanged also fires when the control is hidden, so this check limits the
                // focusing to the shown case.
                if (this.Visibility == Visibility.Visible) {
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this.InputBox), this.InputBox);
                    // Setting CaretIndex to Text.Length puts the caret at the end, for example 5
                    // for "hello", so typing appends.
                    this.InputBox.CaretIndex = this.InputBox.Text.Length;
                }
            };
        }
    }
}
