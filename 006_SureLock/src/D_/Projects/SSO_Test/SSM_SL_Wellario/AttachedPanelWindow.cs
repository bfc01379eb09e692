/*
 * Shows a brightness popup that places itself just above the window found by title, whose root
 * visual is a TaskbarWindow, and closes itself when it loses focus. OnLoaded clears isClosed and
 * hooks the window procedure. Closing sets isClosed again and runs the view model's Closing
 * command.
 */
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
    public sealed partial class AttachedPanelWindow : Window
	{
		/// <summary>
		/// Starts true so the hook ignores message 8 until OnLoaded runs, and is set again on close
		/// so Close is not called a second time.
		/// </summary>
		private bool isClosed = true;

		public AttachedPanelWindow()
		{
			base.Closed += OnClosed;
			InitializeComponent();
		}

		private void OnClosed(object _, System.EventArgs __)
		{
			this.isClosed = true;
			(DataContext as BrightnessViewModel)?.Closing.Execute(null);
		}

		private void PositionWindow()
		{
			try
			{
				IntPtr intPtr = Utility.Common.Win32.FindWindow(null, StringTable.rq(-586878585));
				if (intPtr != IntPtr.Zero)
				{
					TaskbarWindow panelWindow = (TaskbarWindow)HwndSource.FromHwnd(intPtr).RootVisual;
					// Example: screen height 1080, window height 200 and panel height 40 give Top
					// = 1080 - 200 - 40 - 10 = 830.
					base.Top = SystemParameters.PrimaryScreenHeight - base.Height - panelWindow.Height - 10.0;
					base.Left = SystemParameters.PrimaryScreenWidth - base.Width - panelWindow.TrayPanel.ActualWidth / 4.0 - 15.0;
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
				// Win32 message 8 is WM_KILLFOCUS, so the popup closes as soon as focus moves
				// elsewhere.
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

		private void OnLoaded(object _, RoutedEventArgs __)
		{
			this.isClosed = false;
			IntPtr handle = new WindowInteropHelper(this).Handle;
			Utility.Common.Win32.SetToolWindow(handle);
			HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(this.WndProc));
			this.PositionWindow();
			base.Activate();
			this.InputSlider.Focus();
		}

		private void OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			(DataContext as BrightnessViewModel)?.BrightnessChanged.Execute(null);
		}
    }
}
