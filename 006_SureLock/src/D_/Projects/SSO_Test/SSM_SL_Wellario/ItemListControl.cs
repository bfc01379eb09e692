using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
namespace Views
{
    public sealed class ItemListControl : UserControl, IComponentConnector
	{
		internal System.Windows.Controls.ListView ItemList;

		internal Grid RootGrid;

		private bool contentLoaded;

		public ItemListControl()
		{
			InitializeComponent();
		}

        private void OnItemListSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			this.ItemList.UnselectAll();
		}

		private void OnManipulationBoundaryFeedback(object _, ManipulationBoundaryFeedbackEventArgs e)
		{
			e.Handled = true;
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
			System.Uri resourceLocator = new System.Uri(StringTable.rq(-586928399), System.UriKind.Relative);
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
                this.ItemList = (System.Windows.Controls.ListView)target;
                this.ItemList.SelectionChanged += this.OnItemListSelectionChanged;
				this.ItemList.ManipulationBoundaryFeedback += this.OnManipulationBoundaryFeedback;
				return;
			}
			if (connectionId != 2)
			{
				this.contentLoaded = true;
				return;
			}
			this.RootGrid = (Grid)target;
		}
    }
}
