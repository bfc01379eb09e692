using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
namespace Views
{
    public sealed class ChoiceListControl : UserControl, IComponentConnector
		{
			internal System.Windows.Controls.ListView ChoiceList;

			private bool contentLoaded;

			public ChoiceListControl()
			{
				InitializeComponent();
			}

            private void OnChoiceListSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
			{
				this.ChoiceList.UnselectAll();
			}

			[DebuggerNonUserCode]
			[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
			public void InitializeComponent()
			{
				if (this.contentLoaded)
				{
					return;
				}
				this.contentLoaded = true;
				System.Uri resourceLocator = new System.Uri(StringTable.rq(-586929163), System.UriKind.Relative);
				Application.LoadComponent(this, resourceLocator);
			}

			[DebuggerNonUserCode]
			[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
			internal System.Delegate ResolveHandler(System.Type delegateType, string handler)
			{
				return Delegate.CreateDelegate(delegateType, this, handler);
			}

			[DebuggerNonUserCode]
			[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
			[EditorBrowsable(EditorBrowsableState.Never)]
			void IComponentConnector.Connect(int connectionId, object target)
			{
				if (connectionId == 1)
				{
                    this.ChoiceList = (System.Windows.Controls.ListView)target;
                    this.ChoiceList.SelectionChanged += this.OnChoiceListSelectionChanged;
					return;
				}
				this.contentLoaded = true;
			}
    }
}
