using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
namespace Views
{
    public sealed class StatusPanelControl : UserControl, IComponentConnector
	{
		internal Grid ContentGrid;

		internal TextBlock StatusText;

		private bool contentLoaded;

		public StatusPanelControl()
		{
			InitializeComponent();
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
			System.Uri resourceLocator = new System.Uri(StringTable.rq(-586930971), System.UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			if (connectionId == 1)
			{
				this.ContentGrid = (Grid)target;
				return;
			}
			if (connectionId == 2)
			{
				this.StatusText = (TextBlock)target;
				return;
			}
			this.contentLoaded = true;
		}
    }
}
