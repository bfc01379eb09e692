using System.Diagnostics.CodeAnalysis;
using System.Windows.Markup;
using System.CodeDom.Compiler;
using System.Windows.Controls;
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace KioskShell {
    public sealed class ItemListView : UserControl, IComponentConnector {
        internal ListView ItemList;
        internal dje_z88JJHBT8YBFVBM7MQNW9YLWARRACJPL7NEAM4LL4_ejd HeaderPanel;
        internal dje_z9RFZCWEAPLUEWMV4W97NH4XU95L3H3FYT3A9X4HX_ejd FooterPanel;
        internal dje_zCJB5LG795J98TQ27G7ZUUXW2DDZ8DVMAYJTAYVCEAHL2QT2_ejd DetailPanel;
        internal dje_zTM9ZBY4VB454E4FFQQRJR8SQ9U58EN7N3E5GGUHK_ejd SidePanel;
        internal dje_zWSVKK798W9E5ZK9GSRCW43LXYQYCR2TFWZ_ejd OverlayPanel;
        private bool contentLoaded;

        public ItemListView() {
            this.InitializeComponent();
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(this.OnDisplaySettingsChanged);
        }

        private void OnDisplaySettingsChanged(object sender, System.EventArgs args) {
            this.HeaderPanel.frm();
            this.FooterPanel.fsd();
        }

        private void OnItemListSelectionChanged(object sender, SelectionChangedEventArgs args) {
            this.ItemList.UnselectAll();
        }

        private void OnHeaderItemSelected(object sender, RoutedEventArgs args) {
            this.HeaderPanel.frm();
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e) {
            switch (e.Key) {
                case System.Windows.Input.Key.Left:
                case System.Windows.Input.Key.Up:
                case System.Windows.Input.Key.Right:
                case System.Windows.Input.Key.Down:
                    e.Handled = true;
                    break;
            }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (this.contentLoaded) {
                return;
            }
            this.contentLoaded = true;
            System.Uri resourceLocater = new System.Uri((string)ResourceKeys.rl(2096584915), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal Delegate CreateHandlerDelegate(Type delegateType, string handler) {
            return Delegate.CreateDelegate(delegateType, this, handler);
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        void IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId) {
                case 1:
                    ((ItemListView)target).PreviewKeyDown += new KeyEventHandler(this.OnPreviewKeyDown);
                    break;
                case 2:
                    this.ItemList = (ListView)target;
                    this.ItemList.SelectionChanged += new SelectionChangedEventHandler(this.OnItemListSelectionChanged);
                    break;
                case 3:
                    ((ListViewItem)target).Selected += new RoutedEventHandler(this.OnHeaderItemSelected);
                    break;
                case 4:
                    ((ListViewItem)target).Selected += delegate (object sender, RoutedEventArgs args) {
                        this.FooterPanel.fsd();
                    };
                    break;
                case 5:
                    this.HeaderPanel = (dje_z88JJHBT8YBFVBM7MQNW9YLWARRACJPL7NEAM4LL4_ejd)target;
                    break;
                case 6:
                    this.FooterPanel = (dje_z9RFZCWEAPLUEWMV4W97NH4XU95L3H3FYT3A9X4HX_ejd)target;
                    break;
                case 7:
                    this.DetailPanel = (dje_zCJB5LG795J98TQ27G7ZUUXW2DDZ8DVMAYJTAYVCEAHL2QT2_ejd)target;
                    break;
                case 8:
                    this.SidePanel = (dje_zTM9ZBY4VB454E4FFQQRJR8SQ9U58EN7N3E5GGUHK_ejd)target;
                    break;
                case 9:
                    this.OverlayPanel = (dje_zWSVKK798W9E5ZK9GSRCW43LXYQYCR2TFWZ_ejd)target;
                    break;
                default:
                    this.contentLoaded = true;
                    break;
            }
        }
    }
}
