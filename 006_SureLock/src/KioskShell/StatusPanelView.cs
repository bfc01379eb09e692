using System.Windows;
using System.Windows.Controls;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Markup;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;

namespace KioskShell {
    public sealed class StatusPanelView : UserControl, IComponentConnector {
        internal System.Windows.Controls.Grid RootGrid;
        internal System.Windows.Controls.TextBlock StatusText;
        internal System.Windows.Controls.Button FirstButton;
        internal System.Windows.Controls.Button SecondButton;
        private bool contentLoaded;

        public StatusPanelView() {
            this.InitializeComponent();
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (this.contentLoaded) {
                return;
            }
            this.contentLoaded = true;
            System.Uri resourceLocater = new System.Uri((string)ResourceKeys.rl(2096571940), System.UriKind.Relative);
            System.Windows.Application.LoadComponent((object)this, resourceLocater);
        }

        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        void IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId) {
                case 1:
                    this.RootGrid = (System.Windows.Controls.Grid)target;
                    break;
                case 2:
                    this.StatusText = (TextBlock)target;
                    break;
                case 3:
                    this.FirstButton = (Button)target;
                    break;
                case 4:
                    this.SecondButton = (Button)target;
                    break;
                default:
                    this.contentLoaded = true;
                    break;
            }
        }
    }
}
