/*
 * A user control whose constructor does nothing beyond InitializeComponent, which loads its
 * markup-declared layout.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Markup;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;

namespace KioskShell {
    public sealed partial class StatusPanelView : UserControl {

        public StatusPanelView() {
            this.InitializeComponent();
        }
    }
}
