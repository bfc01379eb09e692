using System.Windows;
using System.Windows.Controls;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Markup;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;

namespace KioskShell {
    public sealed class ButtonPanelView : UserControl, IComponentConnector {
        internal Button ActionButton;
        private bool contentLoaded;

        public ButtonPanelView() {
            this.InitializeComponent();
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (this.contentLoaded) {
                return;
            }
            this.contentLoaded = true;
            System.Uri resourceLocater = new System.Uri((string)ResourceKeys.rl(2096586232), System.UriKind.Relative);
            System.Windows.Application.LoadComponent((object)this, resourceLocater);
        }

        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target) {
            if (connectionId == 1) {
                this.ActionButton = (Button)target;
            } else {
                this.contentLoaded = true;
            }
        }
    }
}
