using System;
using System.Windows;
using System.Windows.Interop;

namespace Presentation {
	public sealed partial class LevelPopupWindow : Window {

		public LevelPopupWindow() {
			InitializeComponent();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e) {
			IntPtr handle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
			// Make this a tool window, so it isn't shown in the task bar or ALT-TAB menu.
			Utility.Common.Win32.SetToolWindow(handle);
			HwndSource source = System.Windows.Interop.HwndSource.FromHwnd(handle);
			source.AddHook(WndProc);
			setPosition();
			this.Activate();
			LevelSlider.Focus();
		}

		private void setPosition() {
			try {
				IntPtr cc2Handle = IntPtr.Zero;
				IntPtr cc2 = Utility.Common.Win32.FindWindow(null, ResourceStrings.sg(2063734001));
				if (cc2 != IntPtr.Zero) {
					cc2Handle = cc2;
					var cc2Window = (TaskbarHost)System.Windows.Interop.HwndSource.FromHwnd(cc2Handle).RootVisual;
					Top = System.Windows.SystemParameters.PrimaryScreenHeight - this.Height - cc2Window.Height - 10;
					Left = System.Windows.SystemParameters.PrimaryScreenWidth - this.Width - cc2Window.ghc.ActualWidth / 4 - 58;
				}
			} catch (Exception) {
			}
		}

		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
			if (msg == 8) {
				Close();
			}
			return IntPtr.Zero;
		}

	}
}
