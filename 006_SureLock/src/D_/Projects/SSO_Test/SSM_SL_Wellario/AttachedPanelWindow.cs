using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
namespace Views
{
    public sealed class AttachedPanelWindow : Window, IComponentConnector
	{
		internal Slider InputSlider;

		private bool contentLoaded;

		private bool isClosed = true;

		public AttachedPanelWindow()
		{
			base.Closed += OnClosed;
			InitializeComponent();
		}

		private void OnClosed(object _, System.EventArgs __)
		{
			this.isClosed = true;
		}

		private void PositionWindow()
		{
			try
			{
				IntPtr intPtr = Utility.Common.Win32.FindWindow(null, StringTable.rq(-586878585));
				if (intPtr != IntPtr.Zero)
				{
					dje_z7HMFW5EFFDDKCBZ5STBE6ZFK3KENAXHG9VPXY7TN_ejd panelWindow = (dje_z7HMFW5EFFDDKCBZ5STBE6ZFK3KENAXHG9VPXY7TN_ejd)HwndSource.FromHwnd(intPtr).RootVisual;
					base.Top = SystemParameters.PrimaryScreenHeight - base.Height - panelWindow.Height - 10.0;
					base.Left = SystemParameters.PrimaryScreenWidth - base.Width - panelWindow.fsy.ActualWidth / 4.0 - 15.0;
				}
			}
			catch (System.Exception ex)
			{
				Utility.Logger.Logger.LogException(ex);
			}
		}

		private IntPtr WndProc(IntPtr _, int msg, IntPtr __, IntPtr ___, ref bool ____)
		{
			try
			{
				if (msg == 8 && !this.isClosed)
				{
					base.Close();
				}
			}
			catch (System.Exception ex)
			{
				Utility.Logger.Logger.LogException(ex);
			}
			return IntPtr.Zero;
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
			System.Uri resourceLocator = new System.Uri(StringTable.rq(-586886367), System.UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			if (connectionId == 1)
			{
				((AttachedPanelWindow)target).Loaded += delegate(object _, RoutedEventArgs __)
				{
					this.isClosed = false;
					IntPtr handle = new WindowInteropHelper(this).Handle;
					Utility.Common.Win32.SetToolWindow(handle);
					HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(this.WndProc));
					this.PositionWindow();
					base.Activate();
					this.InputSlider.Focus();
				};
				return;
			}
			if (connectionId != 2)
			{
				this.contentLoaded = true;
				return;
			}
			this.InputSlider = (Slider)target;
		}
    }
}
