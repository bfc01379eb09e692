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
    public sealed class InputFocusView : UserControl, IComponentConnector {
        internal TextBox InputBox;
        private bool contentLoaded;

        public InputFocusView() {
            this.InitializeComponent();
            this.IsVisibleChanged += delegate (object sender, DependencyPropertyChangedEventArgs args) {
                if (this.Visibility == Visibility.Visible) {
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this.InputBox), this.InputBox);
                    this.InputBox.CaretIndex = this.InputBox.Text.Length;
                }
            };
        }

        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        public void InitializeComponent() {
            if (this.contentLoaded) {
                return;
            }
            this.contentLoaded = true;
            System.Uri resourceLocater = new System.Uri((string)ResourceKeys.rl(2096570709), System.UriKind.Relative);
            System.Windows.Application.LoadComponent((object)this, resourceLocater);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        void IComponentConnector.Connect(int connectionId, object target) {
            if (connectionId == 1) {
                this.InputBox = (TextBox)target;
            } else {
                this.contentLoaded = true;
            }
        }
    }
}
