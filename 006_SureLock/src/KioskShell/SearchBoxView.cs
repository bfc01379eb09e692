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
    public sealed class SearchBoxView : UserControl, IComponentConnector {
        internal TextBox SearchBox;
        private bool contentLoaded;

        public SearchBoxView() {
            this.InitializeComponent();
            this.IsVisibleChanged += delegate (object sender, DependencyPropertyChangedEventArgs args) {
                if (this.Visibility == Visibility.Visible) {
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this.SearchBox), this.SearchBox);
                    this.SearchBox.CaretIndex = this.SearchBox.Text.Length;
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
            Uri resourceLocator = new Uri((string)ResourceKeys.rl(2096585539), UriKind.Relative);
            Application.LoadComponent((object)this, resourceLocator);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        void IComponentConnector.Connect(int connectionId, object target) {
            if (connectionId == 1) {
                this.SearchBox = (TextBox)target;
            } else {
                this.contentLoaded = true;
            }
        }
    }
}
