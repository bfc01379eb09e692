/*
 * Keeps a kiosk shell window sized to the work area and routes Windows messages and system events
 * into a replaceable ShellViewModel. OnWindowHandleReady registers the window for shell-hook
 * messages, hooks WndProc, takes the view model from DataContext and subscribes its methods
 * through the lock-free Add/Remove pairs. WndProc and the network and display handlers then call
 * whichever delegates are stored in the private fields. When a new RootModel arrives,
 * MainAppScreenActionHandler unsubscribes the old view model, builds a new one on the dispatcher
 * and subscribes it again. The window also hosts an optional web page overlay, counts taps to open
 * settings, and launches apps from a global keyboard shortcut.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32;
using SureLockWin8.Model;
using SureLockWin8.SureLockApi;
using SureLockWin8.ViewModel;
using Utility.Common;
using Utility.Logger;
using Process = System.Diagnostics.Process;
using WebBrowser = System.Windows.Forms.WebBrowser;

namespace KioskShell;

public sealed partial class MainWindow : Window
{
	/// <summary>
	/// Delegate types for the shell callbacks; the field each one is stored in, and the message
	/// that fires it, are decided in WndProc rather than by the type name.
	/// </summary>
	public delegate void ShellEventOneHandler(IntPtr p0);

	public delegate void ShellEventTwelveAHandler();

	private delegate void ReadyHandler();

	public delegate void ShellEventTwoHandler(IntPtr p0);

	public delegate void ShellEventTwelveBHandler();

	public delegate void ShellEventTwelveCHandler();

	public delegate void HwndHandler(IntPtr p0);

	public delegate void VolumeMaskHandler(int p0);

	public delegate void ShellEventCustomHandler(IntPtr p0);
	/// <summary>
	/// Number of taps in the current burst; setTapCount resets it to 1 after a pause and to 0 once
	/// settings open.
	/// </summary>
	int tapCount;
	/// <summary>
	/// Time of the previous tap, which setTapCount compares against; it starts at construction
	/// time.
	/// </summary>
	private DateTime dtLastTap;
	/// <summary>
	/// Message id returned by RegisterWindowMessage("SHELLHOOK"); WndProc compares incoming
	/// messages with it to recognise shell notifications.
	/// </summary>
	uint shellHookMsg;
	/// <summary>
	/// Processes named Launcher found by the latest CloseExistingInstance call.
	/// </summary>
	Process[] ps;
	/// <summary>
	/// Null until OnWindowHandleReady reads DataContext, and replaced whenever
	/// MainAppScreenActionHandler rebuilds the view model; most handlers check it for null first.
	/// </summary>
	private ShellViewModel viewModel = null;

	/// <summary>
	/// Multicast delegate fields, each written only through its matching Add/Remove method and
	/// invoked from WndProc, the Loaded handler or the network handler.
	/// </summary>
	private VolumeMaskHandler hd_action;
	private ShellEventOneHandler sh_opened;
	private ShellEventTwoHandler sh_activated;
	private ShellEventCustomHandler sh_orientationChanged;
	private ShellEventTwelveBHandler sh_termshutdown;
	private ShellEventTwelveCHandler sh_suspend;
	private ShellEventTwelveAHandler sh_resume;
	private EventHandler sm_loaded;
	private EventHandler deviceChanged;
	private NetworkAvailabilityChangedEventHandler listenerNetwork;

	/// <summary>
	/// Constructor failures are logged and swallowed, so the window can exist with some
	/// subscriptions missing.
	/// </summary>
	public MainWindow()
	{
		dtLastTap = DateTime.Now;
		try
		{
			InitializeComponent();
			// This must be registered before any message arrives, because WndProc matches shell
			// notifications against this value.
			shellHookMsg = Win32.RegisterWindowMessage("SHELLHOOK");
			Logger.LogMessage("SureLock v2.34.0.0 is initializing");
			Logger.LogMessage("SureLockMainWindow - framework ctor called");
			this.Loaded += MainFrameworkWindow_Loaded;
			setSize();
			SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
			NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;
			ShellViewModel.OpenSettings += ShowSettingsWindow;
		}
		catch (Exception ex)
		{
			Logger.LogException(ex);
		}
	}

	/// <summary>
	/// Lock-free subscribe: it reads the field, builds a combined delegate, and publishes it only
	/// if the field still holds the value it read; otherwise it retries. A concurrent Add or Remove
	/// therefore cannot be lost. Combining with a null field simply yields the hook.
	/// </summary>
	public void AddVolumeMaskHandler(VolumeMaskHandler hook)
	{
		VolumeMaskHandler oldValue;
		VolumeMaskHandler newValue;
		do
		{
			oldValue = hd_action;
			newValue = (VolumeMaskHandler)Delegate.Combine(oldValue, hook);
		} while (!ReferenceEquals(Interlocked.CompareExchange(ref hd_action, newValue, oldValue), oldValue));
	}

	/// <summary>
	/// Same compare-and-swap loop as the Add form. Delegate.Remove returns the list unchanged when
	/// the hook is absent, so removing twice is harmless.
	/// </summary>
	public void RemoveVolumeMaskHandler(VolumeMaskHandler hook)
	{
		VolumeMaskHandler oldValue;
		VolumeMaskHandler newValue;
		do
		{
			oldValue = hd_action;
			newValue = (VolumeMaskHandler)Delegate.Remove(oldValue, hook);
		} while (!ReferenceEquals(Interlocked.CompareExchange(ref hd_action, newValue, oldValue), oldValue));
	}

	public void AddShellEventOneHandler(ShellEventOneHandler eventSH)
	{
		ShellEventOneHandler oldValue;
		ShellEventOneHandler newValue;
		do
		{
			oldValue = sh_opened;
			newValue = (ShellEventOneHandler)Delegate.Combine(oldValue, eventSH);
		} while (!ReferenceEquals(Interlocked.CompareExchange(ref sh_opened, newValue, oldValue), oldValue));
	}

	public void RemoveShellEventOneHandler(ShellEventOneHandler eventSH)
	{
		ShellEventOneHandler oldValue;
		ShellEventOneHandler newValue;
		do
		{
			oldValue = sh_opened;
			newValue = (ShellEventOneHandler)Delegate.Remove(oldValue, eventSH);
		} while (!ReferenceEquals(Interlocked.CompareExchange(ref sh_opened, newValue, oldValue), oldValue));
	}

	public void AddShellEventTwoHandler(ShellEventTwoHandler eventSh)
	{
		ShellEventTwoHandler oldValue;
		ShellEventTwoHandler newValue;
		do
		{
			oldValue = sh_activated;
			newValue = (ShellEventTwoHandler)Delegate.Combine(oldValue, eventSh);
		} while (!ReferenceEquals(Interlocked.CompareExchange(ref sh_activated, newValue, oldValue), oldValue));
	}

	public void RemoveShellEventTwoHandler(ShellEventTwoHandler eventSh)
	{
		ShellEventTwoHandler oldValue;
		ShellEventTwoHandler newValue;
		do
		{
			oldValue = sh_activated;
			newValue = (ShellEventTwoHandler)Delegate.Remove(oldValue, eventSh);
		} while (!ReferenceEquals(Interlocked.CompareExchange(ref sh_activated, newValue, oldValue), oldValue));
	}

	public void AddShellEventCustomHandler(ShellEventCustomHandler eventSh)
	{
		ShellEventCustomHandler oldValue;
		ShellEventCustomHandler newValue;
		do
		{
			oldValue = sh_orientationChanged;
			newValue = (ShellEventCustomHandler)Delegate.Combine(oldValue, eventSh);
		} while (!ReferenceEquals(Interlocked.CompareExchange(ref sh_orientationChanged, newValue, oldValue), oldValue));
	}

	public void RemoveShellEventCustomHandler(ShellEventCustomHandler eventSh)
	{
		ShellEventCustomHandler oldValue;
		ShellEventCustomHandler newValue;
		do
		{
			oldValue = sh_orientationChanged;
			newValue = (ShellEventCustomHandler)Delegate.Remove(oldValue, eventSh);
		} while (!ReferenceEquals(Interlocked.CompareExchange(ref sh_orientationChanged, newValue, oldValue), oldValue));
	}

	/// <summary>
	/// The type names cross over here: this method takes a ShellEventTwelveBHandler and stores it
	/// in sh_termshutdown, which WndProc fires for app command 655360.
	/// </summary>
	public void AddShellEventTwelveAHandler(ShellEventTwelveBHandler eventSH)
	{
		ShellEventTwelveBHandler oldValue;
		ShellEventTwelveBHandler newValue;
		do
		{
			oldValue = sh_termshutdown;
			newValue = (ShellEventTwelveBHandler)Delegate.Combine(oldValue, eventSH);
		} while (!ReferenceEquals(Interlocked.CompareExchange(ref sh_termshutdown, newValue, oldValue), oldValue));
	}

	public void RemoveShellEventTwelveAHandler(ShellEventTwelveBHandler eventSH)
	{
		ShellEventTwelveBHandler oldValue;
		ShellEventTwelveBHandler newValue;
		do
		{
			oldValue = sh_termshutdown;
			newValue = (ShellEventTwelveBHandler)Delegate.Remove(oldValue, eventSH);
		} while (!ReferenceEquals(Interlocked.CompareExchange(ref sh_termshutdown, newValue, oldValue), oldValue));
	}

	/// <summary>
	/// Stores into sh_suspend, which WndProc fires for app command 589824.
	/// </summary>
	public void AddShellEventTwelveBHandler(ShellEventTwelveCHandler eventSH)
	{
		ShellEventTwelveCHandler oldValue;
		ShellEventTwelveCHandler newValue;
		do
		{
			oldValue = sh_suspend;
			newValue = (ShellEventTwelveCHandler)Delegate.Combine(oldValue, eventSH);
		} while (!ReferenceEquals(Interlocked.CompareExchange(ref sh_suspend, newValue, oldValue), oldValue));
	}

	public void RemoveShellEventTwelveBHandler(ShellEventTwelveCHandler eventSH)
	{
		ShellEventTwelveCHandler oldValue;
		ShellEventTwelveCHandler newValue;
		do
		{
			oldValue = sh_suspend;
			newValue = (ShellEventTwelveCHandler)Delegate.Remove(oldValue, eventSH);
		} while (!ReferenceEquals(Interlocked.CompareExchange(ref sh_suspend, newValue, oldValue), oldValue));
	}

	/// <summary>
	/// Stores into sh_resume, which WndProc fires for app command 524288.
	/// </summary>
	public void AddShellEventTwelveCHandler(ShellEventTwelveAHandler eventSH)
	{
		ShellEventTwelveAHandler oldValue;
		ShellEventTwelveAHandler newValue;
		do
		{
			oldValue = sh_resume;
			newValue = (ShellEventTwelveAHandler)Delegate.Combine(oldValue, eventSH);
		} while (!ReferenceEquals(Interlocked.CompareExchange(ref sh_resume, newValue, oldValue), oldValue));
	}

	public void RemoveShellEventTwelveCHandler(ShellEventTwelveAHandler eventSH)
	{
		ShellEventTwelveAHandler oldValue;
		ShellEventTwelveAHandler newValue;
		do
		{
			oldValue = sh_resume;
			newValue = (ShellEventTwelveAHandler)Delegate.Remove(oldValue, eventSH);
		} while (!ReferenceEquals(Interlocked.CompareExchange(ref sh_resume, newValue, oldValue), oldValue));
	}

	/// <summary>
	/// Handlers in sm_loaded run once from the Loaded handler with this window as sender and null
	/// args.
	/// </summary>
	public void AddInitializedHandler(EventHandler eventSh)
	{
		EventHandler oldValue;
		EventHandler newValue;
		do
		{
			oldValue = sm_loaded;
			newValue = (EventHandler)Delegate.Combine(oldValue, eventSh);
		} while (!ReferenceEquals(Interlocked.CompareExchange(ref sm_loaded, newValue, oldValue), oldValue));
	}

	public void RemoveInitializedHandler(EventHandler eventSh)
	{
		EventHandler oldValue;
		EventHandler newValue;
		do
		{
			oldValue = sm_loaded;
			newValue = (EventHandler)Delegate.Remove(oldValue, eventSh);
		} while (!ReferenceEquals(Interlocked.CompareExchange(ref sm_loaded, newValue, oldValue), oldValue));
	}

	/// <summary>
	/// Handlers in deviceChanged run from WndProc when a copy-data message carries dwData 42.
	/// </summary>
	public void AddShellRequestedHandler(EventHandler eventSh)
	{
		EventHandler oldValue;
		EventHandler newValue;
		do
		{
			oldValue = deviceChanged;
			newValue = (EventHandler)Delegate.Combine(oldValue, eventSh);
		} while (!ReferenceEquals(Interlocked.CompareExchange(ref deviceChanged, newValue, oldValue), oldValue));
	}

	public void RemoveShellRequestedHandler(EventHandler eventSh)
	{
		EventHandler oldValue;
		EventHandler newValue;
		do
		{
			oldValue = deviceChanged;
			newValue = (EventHandler)Delegate.Remove(oldValue, eventSh);
		} while (!ReferenceEquals(Interlocked.CompareExchange(ref deviceChanged, newValue, oldValue), oldValue));
	}

	/// <summary>
	/// Handlers in listenerNetwork are re-raised by NetworkChange_NetworkAvailabilityChanged with
	/// this window as the sender.
	/// </summary>
	public void AddNetworkChangedHandler(NetworkAvailabilityChangedEventHandler nIp)
	{
		NetworkAvailabilityChangedEventHandler oldValue;
		NetworkAvailabilityChangedEventHandler newValue;
		do
		{
			oldValue = listenerNetwork;
			newValue = (NetworkAvailabilityChangedEventHandler)Delegate.Combine(oldValue, nIp);
		} while (!ReferenceEquals(Interlocked.CompareExchange(ref listenerNetwork, newValue, oldValue), oldValue));
	}

	public void RemoveNetworkChangedHandler(NetworkAvailabilityChangedEventHandler nIp)
	{
		NetworkAvailabilityChangedEventHandler oldValue;
		NetworkAvailabilityChangedEventHandler newValue;
		do
		{
			oldValue = listenerNetwork;
			newValue = (NetworkAvailabilityChangedEventHandler)Delegate.Remove(oldValue, nIp);
		} while (!ReferenceEquals(Interlocked.CompareExchange(ref listenerNetwork, newValue, oldValue), oldValue));
	}

	//Custom Webview
	private WebBrowser getCustomWebPageView()
	{
		WebBrowser wv = null;
		try
		{
			// The browser is set up without a context menu and with script errors suppressed. Page
			// script can call LaunchApp through the EventSource set as ObjectForScripting. On
			// failure the result is null, or a partly set up browser.
			wv = new WebBrowser();
			wv.IsWebBrowserContextMenuEnabled = false;
			wv.ScriptErrorsSuppressed = true;
			EventSource wvEvent = new EventSource();
			wvEvent.AddHandler(LaunchApp);
			wv.ObjectForScripting = wvEvent;
		}
		catch (Exception ex)
		{
			Logger.LogException(ex);
		}

		return wv;
	}

	/// <summary>
	/// Called from page script with a 1-based position and a list selector: source 0 reads allowed
	/// apps and source 1 reads allowed websites. For example, pos 3 with source 0 launches
	/// allowedapps[2]. A position of 0 or less, an index past the list end, or any other source
	/// value does nothing.
	/// </summary>
	private void LaunchApp(int pos, int source)
	{
		int pos2 = pos - 1;
		if (pos2 >= 0)
		{
			object testModel = null;
			var model = viewModel.bll;
			switch (source)
			{
				case 0:
					if (pos2 < model.allowedAppsModel.allowedapps.Count)
						testModel = model.allowedAppsModel.allowedapps[pos2];
					break;
				case 1:
					if (pos2 < model.allowedWebsitesModel.allowedWebsites.Count)
						testModel = model.allowedWebsitesModel.allowedWebsites[pos2];
					break;
			}
			if (testModel != null)
				viewModel.LaunchAppsFromWebPage(testModel);
		}
	}

	/// <summary>
	/// Fires on a thread-pool thread, not the UI thread, and forwards the event only when someone
	/// is subscribed.
	/// </summary>
	void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
	{
		if (listenerNetwork != null) {
			listenerNetwork(this, e);
		}
	}

	/// <summary>
	/// The work area excludes the taskbar, so the window fills the rest of the primary screen.
	/// MinWidth is set as well so the window cannot be narrowed below that width.
	/// </summary>
	private void setSize()
	{
		MinWidth = SystemParameters.WorkArea.Width;
		this.Width = SystemParameters.WorkArea.Width;
		this.Height = SystemParameters.WorkArea.Height;
	}

	/// <summary>
	/// Runs when the resolution or orientation changes; the window is then resized to the new work
	/// area.
	/// </summary>
	void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
	{
		DisplayManager.CheckForOSGoingToShutsownOrBeingLogOff();
		setSize();
	}

	/// <summary>
	/// Must run before Loaded does its view-model work, since the Loaded handler skips the hooks
	/// and the overlay while viewModel is null. The window handle must already belong to an
	/// HwndSource.
	/// </summary>
	public void OnWindowHandleReady(IntPtr handle)
	{
		Logger.LogMessage("SureLockMainWindow - Enter OnSourceInstall");
		HwndSource src = HwndSource.FromHwnd(handle);
		bool result;
		// Registering as a shell hook window is what makes Windows send the SHELLHOOK messages
		// that WndProc matches. The result is only logged.
		string registerSuccessfull = "SureLockMainWindow - Register Window = " + (result = Win32.RegisterShellHookWindow(handle));
		Logger.LogMessage(registerSuccessfull);
		Logger.LogMessage("SureLockMainWindow - Source Install Called");
		src.AddHook(new HwndSourceHook(WndProc));
		// The DataContext must already be a ShellViewModel here; the following calls use viewModel
		// without a null check.
		viewModel = DataContext as ShellViewModel;
		viewModel.MainWindowCallbackCall(MainAppScreenActionHandler);
		AttachFrameworkEventListeners();
		Logger.LogMessage("SureLockMainWindow - Exit OnSourceInstall");
	}

	/// <summary>
	/// With isVisible true and a non-blank CustomView URL, adds a hosted browser to overlayGrid and
	/// navigates it. For an unlicensed model it also adds a watermark popup. Any other call closes
	/// every popup in overlayGrid and empties it. A true call adds to the overlay without clearing
	/// it first.
	/// </summary>
	private void ShowCustomPage(bool isVisible)
	{
		try
		{
			RootModel model = viewModel.bll;
			if (isVisible && !string.IsNullOrWhiteSpace(model.ssModel.CustomView))
			{
				WebBrowser cfrmBrowserInstance = getCustomWebPageView();
				System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();
				host.Child = cfrmBrowserInstance;
				// The WinForms host is added before navigation, so the browser already sits in the
				// visual tree when the page loads.
				overlayGrid.Children.Add(host);
				cfrmBrowserInstance.Navigate(model.ssModel.CustomView);
				if (!model.isLicensed)
				{
					Image img = new Image();
					img.Width = 300;
					img.HorizontalAlignment = HorizontalAlignment.Right;
					img.VerticalAlignment = VerticalAlignment.Top;
					img.Opacity = 0.35;
					var image = new System.Windows.Media.Imaging.BitmapImage();
					string imagePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), @"Resources\Air Watch Logo.png");
					if (System.IO.File.Exists(imagePath)) // a blank watermark while the image is not shipped
					{
						image.BeginInit();
						image.UriSource = new Uri(imagePath, UriKind.RelativeOrAbsolute);
						image.EndInit();
						img.Source = image;
					}
					System.Windows.Controls.Grid container = new System.Windows.Controls.Grid();
					container.Width = 500;
					container.Height = 230;
					container.Children.Add(img);
					container.Margin = new Thickness(0, 0, 25, 0);
					System.Windows.Controls.Primitives.Popup popup = new System.Windows.Controls.Primitives.Popup();
					popup.AllowsTransparency = true;
					popup.Visibility = System.Windows.Visibility.Visible;
					popup.IsOpen = true;
					popup.PlacementTarget = overlayGrid;
					popup.HorizontalAlignment = HorizontalAlignment.Stretch;
					// Both offsets are taken from the primary screen width, relative to
					// overlayGrid with Bottom placement.
					popup.VerticalOffset = System.Windows.SystemParameters.PrimaryScreenWidth;
					popup.HorizontalOffset = System.Windows.SystemParameters.PrimaryScreenWidth;
					popup.Child = container;
					popup.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
					overlayGrid.Children.Add(popup);
				}
			}
			else
			{
				// A Popup has its own window, so it stays visible unless closed; clearing Children
				// alone would not hide it.
				foreach (var popup in overlayGrid.Children.OfType<System.Windows.Controls.Primitives.Popup>())
					popup.IsOpen = false;
				overlayGrid.Children.Clear();
			}
		}
		catch (Exception ex)
		{
			Logger.LogException(ex);
		}
	}

	/// <summary>
	/// Runs once when the window first loads. Errors are logged with their stack trace only, and
	/// the steps after the failing one are skipped.
	/// </summary>
	private void MainFrameworkWindow_Loaded(object sender, RoutedEventArgs ea)
	{
		try
		{
			string mainWindowLoadedMsg = "SureLockMainWindow - MainWindow_Loaded";
			Logger.LogMessage(mainWindowLoadedMsg);
			Utility.Utils.DisableWPFTabletSupport();
			// Subscribers get null event args.
			if (sm_loaded != null)
			{
				sm_loaded(this, null);
			}
			// Runs after sm_loaded subscribers, so a Launcher process present at that point is
			// killed before the hooks are installed.
			CloseExistingInstance();
			// The overlay and both input hooks need a view model, so they are skipped when
			// OnWindowHandleReady has not yet run.
			if (viewModel != null)
			{
				ShowCustomPage(true);
				viewModel.OnMainWindowLoaded();
				MouseHook.InstallMouseHook(viewModel.bll);
				LowLevelKeyboardHook.AddRawKeyHandler(OnShortcutKey);
				LowLevelKeyboardHook.InstallHook();
			}
			// Starts outside the null check, so the API listener starts even without a view model.
			SureLockApiListener.InitListener();
		}
		catch (Exception ex)
		{
			Logger.LogMessage("MainAppWindow - Exception in MainWindow_Loaded Stack trace " + ex.StackTrace);
		}
	}

	// A saved keyboard shortcut pressed (WM_KEYDOWN / WM_SYSKEYDOWN): its application starts as a tile tap starts it,
	// on the UI thread, and the key is swallowed.
	private IntPtr OnShortcutKey(int nCode, int wParam, ref LowLevelKeyboardHook.KeyboardHookStruct key)
	{
		if (wParam != 256 && wParam != 260) return IntPtr.Zero;
		// Only one modifier is recorded, checked in the order Alt, Control, Shift. A negative
		// GetAsyncKeyState means the key is down, so Ctrl+Alt+key is looked up as Alt.
		var modifier = Win32.GetAsyncKeyState(0x12) < 0 ? Utility.Enum.KeyboardModifiers.Alt : Win32.GetAsyncKeyState(0x11) < 0 ? Utility.Enum.KeyboardModifiers.Control
			: Win32.GetAsyncKeyState(0x10) < 0 ? Utility.Enum.KeyboardModifiers.Shift : Utility.Enum.KeyboardModifiers.None;
		ApplicationSettingsModel app = viewModel.GetShortcutApplication(key.ScanCode, modifier);
		// Returning zero lets keys without a saved shortcut pass on to other applications.
		if (app == null) return IntPtr.Zero;
		// The hook callback runs outside normal dispatcher processing, so the launch is queued to
		// the UI thread instead of being run here.
		Dispatcher.BeginInvoke(new Action(() => viewModel.LaunchAppsFromWebPage(app)));
		return (IntPtr)1;
	}

	/// <summary>
	/// Kills only the first process named Launcher, if any, then posts message 16 to a top-level
	/// window found by that class name.
	/// </summary>
	public void CloseExistingInstance()
	{
		Logger.LogMessage("SureLockMainWindow - Looking for process - Launcher.exe");
		ps = Process.GetProcessesByName("Launcher");
		if (ps.Count() > 0)
		{
			ps[0].Kill();
			Logger.LogMessage("SureLockMainWindow - Process - Launcher.exe is found and killed");
		}
		IntPtr topLevelWindowHandle = Win32.FindWindow("Console Window for Launcher", null);
		if (topLevelWindowHandle != IntPtr.Zero)
		{
			Win32.PostMessage(topLevelWindowHandle, 16u, IntPtr.Zero, IntPtr.Zero);
		}
		Logger.LogMessage("SureLockMainWindow - Exit InitClientHost call");
	}

	/// <summary>
	/// Every subscription made here has a matching removal in removeFrameworkReferences. A new
	/// subscription must be added to both, or a replaced view model keeps receiving events.
	/// </summary>
	private void AttachFrameworkEventListeners()
	{
		Logger.LogMessage("SureLockMainWindow - Enter AttachFrameworkEventListeners");
		this.AddInitializedHandler(viewModel.LaunchPageNavigation);
		this.AddShellEventTwelveAHandler(viewModel.minimizeMainWindow);
		this.AddShellRequestedHandler(viewModel.launcherPageNotification);
		this.AddShellEventTwelveBHandler(viewModel.restoreMainWindow);
		this.AddShellEventTwelveCHandler(viewModel.rotateMainWindow);
		this.AddShellEventOneHandler(viewModel.applicationStarted);
		this.AddShellEventTwoHandler(viewModel.suspendInputLockProcess);
		this.AddShellEventCustomHandler(viewModel.resumeInputLockProcess);
		this.menuPanel.AddActionHandler(viewModel.LaunchAppsFromWebPage);
		this.menuPanel.AddItemMovedHandler(viewModel.denyKeyBoardShortCuts);
		this.AddVolumeMaskHandler(viewModel.newDeviceAttached);
		this.AddNetworkChangedHandler(viewModel.updateNetworkStatus);
		// Registers showCustomView so the view model can show or hide the web overlay.
		viewModel.hasCustomViewStateChanged(showCustomView);
		Logger.LogMessage("SureLockMainWindow - Exit AttachFrameworkEventListeners");
	}

	private void showCustomView(bool visibility)
	{
		ShowCustomPage(visibility);
	}

	// viewModel - removes the referncess of framework
	private void removeFrameworkReferences()
	{
		// Runs before a new view model replaces the current one, so each delegate list and
		// menuPanel drops the old instance's methods.
		Logger.LogMessage("SureLockMainWindow - Enter removeViewModelEventListners");
		this.RemoveInitializedHandler(viewModel.LaunchPageNavigation);
		this.RemoveShellEventTwelveAHandler(viewModel.minimizeMainWindow);
		this.RemoveShellRequestedHandler(viewModel.launcherPageNotification);
		this.RemoveShellEventTwelveBHandler(viewModel.restoreMainWindow);
		this.RemoveShellEventTwelveCHandler(viewModel.rotateMainWindow);
		this.RemoveShellEventOneHandler(viewModel.applicationStarted);
		this.RemoveShellEventTwoHandler(viewModel.suspendInputLockProcess);
		this.RemoveShellEventCustomHandler(viewModel.resumeInputLockProcess);
		this.menuPanel.RemoveActionHandler(viewModel.LaunchAppsFromWebPage);
		this.menuPanel.RemoveItemMovedHandler(viewModel.denyKeyBoardShortCuts);
		this.RemoveVolumeMaskHandler(viewModel.newDeviceAttached);
		this.RemoveNetworkChangedHandler(viewModel.updateNetworkStatus);
		viewModel.removeCustomViewStateChange(showCustomView);
		viewModel.MainWindowCallbackCall(null); // the replaced view model no longer answers its RootModel's Refreshed
		Logger.LogMessage("SureLockMainWindow - Exit removeViewModelEventListners");
	}

	/// <summary>
	/// Message hook added in OnWindowHandleReady. It always returns zero and never sets handled, so
	/// every message also goes on to normal WPF processing.
	/// </summary>
	private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
	{

		switch (msg)
		{
			// Message 74 carries a COPYDATASTRUCT in lParam. Its dwData selects the action: 42
			// raises deviceChanged, 43 calls launchNetwork(false) on the current DataContext, and
			// 44 calls showMainWindow. Any other value is ignored.
			case 74:
				Win32.COPYDATASTRUCT1 cds = (Win32.COPYDATASTRUCT1)Marshal.PtrToStructure(lParam, typeof(Win32.COPYDATASTRUCT1));
				if (cds.dwData == (IntPtr)42)
				{
					if (deviceChanged != null)
					{
						deviceChanged(this, null);
					}
				}
				else if (cds.dwData == (IntPtr)43)
				{
					ShellViewModel vm = this.DataContext as ShellViewModel;
					if (vm != null)
					{
						vm.launchNetwork(false);
					}
				}
				else if (cds.dwData == (IntPtr)44 && viewModel != null)
				{
					viewModel.showMainWindow();
				}
				break;

			// For message 528, the low part of wParam is compared with WM_LBUTTONDOWN, so clicks
			// reported this way count as taps toward opening settings.
			case 528:
				var mativateState = (Win32.MouseMessages)wParam.ToInt32();
				if (mativateState == Win32.MouseMessages.WM_LBUTTONDOWN)
				{
					setTapCount();
				}
				break;
			// Message 537 carries a device event code in wParam; only 32768 and 32772 are acted
			// on.
			case 537:
				switch (wParam.ToInt32())
				{
					case 32768:
						{
							// The int at byte offset 4 of the broadcast header is 2 only for the
							// volume layout. Only then is the struct read as DEV_BROADCAST_VOLUME
							// and its unit mask passed to hd_action.
							if (Marshal.ReadInt32(lParam, 4) == 2)
							{
								Win32.DEV_BROADCAST_VOLUME dbv = (Win32.DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(lParam,
										typeof(Win32.DEV_BROADCAST_VOLUME));
								if (this.hd_action != null)
								{
									this.hd_action((int)dbv.dbcv_unitmask);
								}
							}
							// Runs for every 32768 event, volume or not, and tells an open network
							// settings window that a device arrived.
							deviceRemovalOrNetwork();
							break;
						}
					case 32772:
						{
							deviceRemoval();
							break;
						}
				}
				break;
		}

		// Checked after the switch above, because this id is assigned at run time and cannot be a
		// case label.
		if (msg == shellHookMsg)
		{
			// wParam gives the shell event and lParam usually the window handle. The delegate
			// called follows the code and not its field name: a created window calls sh_opened, a
			// destroyed one sh_activated, and a rude activation sh_orientationChanged.
			switch ((Win32.ShellEvents)(int)wParam)
			{

				case Win32.ShellEvents.HSHELL_WINDOWCREATED:
					{
						if (this.sh_opened != null)
						{
							this.sh_opened(lParam);
						}
						break;
					}
				case Win32.ShellEvents.HSHELL_WINDOWDESTROYED:
					{
						if (this.sh_activated != null)
						{
							this.sh_activated(lParam);
						}
						break;
					}
				case Win32.ShellEvents.HSHELL_RUDEAPPACTIVATED:
					{
						if (this.sh_orientationChanged != null)
						{
							this.sh_orientationChanged(lParam);
						}
						break;
					}
				// For app commands, lParam selects which of sh_resume, sh_termshutdown or
				// sh_suspend runs. Exceptions from the last two are discarded so they cannot
				// escape the message hook.
				case Win32.ShellEvents.HSHELL_APPCOMMAND:
					{
						switch (lParam.ToInt32())
						{
							case 524288:
								{
									if (this.sh_resume != null)
									{
										this.sh_resume();
									}
									break;
								}
							case 655360:
								{
									if (this.sh_termshutdown != null)
									{
										try
										{
											this.sh_termshutdown();
										}
										catch (Exception) { }
									}
									break;
								}
							case 589824:
								{
									if (sh_suspend != null)
									{
										try
										{
											this.sh_suspend();
										}
										catch (Exception) { }
									}
									break;
								}
						}
						break;
					}
			}
		}

		return IntPtr.Zero;
	}
	private void catchTapsToEnterSettings(object sender, MouseButtonEventArgs e)
	{
		setTapCount();
	}

	/// <summary>
	/// Counts taps that follow each other within 666 ms. With NumberOfTaps 5 and taps 300 ms apart,
	/// the fifth tap opens settings, while a gap over 666 ms restarts the count at 1. Nothing is
	/// counted in single-app mode or before a view model exists.
	/// </summary>
	private void setTapCount()
	{
		if (viewModel != null && !viewModel.SingleAppMode)
		{
			DateTime tapTime = DateTime.Now;
			if ((tapTime - dtLastTap).TotalMilliseconds < 666)
			{
				tapCount++;
			}
			else
			{
				tapCount = 1;
			}
			dtLastTap = tapTime;
			// Uses equality, so extra taps that land before the queued reset runs push the count
			// past the target and cannot trigger again.
			if (tapCount == viewModel.bll.ssModel.NumberOfTaps)
			{
				Logger.LogMessage("Setting Page ....Tapped..");
				// Queued so settings open after the current input event finishes; the count is
				// reset only once enterSetting has run.
				Dispatcher.BeginInvoke(new Action(() =>
				{
					viewModel.enterSetting();
					Logger.LogMessage("Launcher process is killed");
					tapCount = 0;
				}), new object[0]);
			}
		}
	}

	// The admin password was given: the settings window on the running settings, one at a time; its Done refreshes the home screen.
	private void ShowSettingsWindow(object sender, EventArgs e)
	{
		if (AppHelpers.WindowExists<SureLockWin8.View.SureLockSettingsView>(null))
		{
			AppHelpers.ActivateExistingWindow();
			return;
		}
		// The settings window edits the current RootModel through its own MainMenuViewModel.
		var menu = new MainMenuViewModel(viewModel.bll);
		// When settings finish, the edited model goes through MainAppScreenActionHandler, which
		// rebuilds the home screen from it.
		menu.AddFinishedHandler((s, x) => MainAppScreenActionHandler(menu.rootModel));
		new SureLockWin8.View.SureLockSettingsView { DataContext = menu }.Show();
	}

	/// <summary>
	/// Also registered as the view model's main-window callback, so a RootModel passed in from
	/// settings or from the view model replaces the whole shell state.
	/// </summary>
	public void MainAppScreenActionHandler(RootModel dataInstance)
	{
		Logger.LogMessage("SureLockMainWindow - Enter MainAppScreenActionHandler");
		// Unsubscribes the old view model synchronously, before the rebuild is queued, so no event
		// reaches it in between.
		removeFrameworkReferences();

		// The rebuild goes through the application dispatcher and therefore runs on the UI thread,
		// whatever thread called this handler.
		Application.Current.Dispatcher.BeginInvoke(new Action(() =>
		{
			Logger.LogMessage("SureLockMainWindow - Enter MainAppScreenActionHandler.Dispatcher");
			Watchdog.WatchdogInstance.StartWatchdog();
			SettingsLoader.PropagateIconSettings(ref dataInstance);
			viewModel = new ShellViewModel(dataInstance);
			viewModel.MainWindowCallbackCall(MainAppScreenActionHandler);
			MouseHook.InstallMouseHook(dataInstance);
			AttachFrameworkEventListeners();
			DataContext = viewModel;
			// Hiding first empties overlayGrid, so showing again builds the overlay from the new
			// model without leaving the old browser or watermark behind.
			ShowCustomPage(false);
			ShowCustomPage(true);
			viewModel.UpdateAppOnFirstStart();
			viewModel.startLockDown(true);
		}));
		Logger.LogMessage("SureLockMainWindow - Exit MainAppScreenActionHandler");
	}

	/// <summary>
	/// Cancels every close request, so the window stays open until the process ends.
	/// </summary>
	void SureLockMainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
	{
		e.Cancel = true;
	}

	/// <summary>
	/// Marking the event handled stops the window from shifting when a touch pan reaches its edge.
	/// </summary>
	void SureLockMainWindow_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
	{
		e.Handled = true;
	}

	/// <summary>
	/// Looks for the first open window whose DataContext is a NetworkSettingsViewModel and tells it
	/// a device arrived. With no such window nothing happens, and exceptions are logged.
	/// </summary>
	private void deviceRemovalOrNetwork()
	{
		try
		{
			if (System.Windows.Application.Current != null && System.Windows.Application.Current.Windows.Count > 0)
			{
				Window window = System.Windows.Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.DataContext is NetworkSettingsViewModel);
				if (window != null)
				{
					NetworkSettingsViewModel networkViewModel = window.DataContext as NetworkSettingsViewModel;
					if (networkViewModel != null)
					{
						networkViewModel.DeviceArrived();
					}
				}
			}
		}
		catch(Exception ex)
		{
			Logger.LogException(ex);
		}
	}

	/// <summary>
	/// Same search as deviceRemovalOrNetwork, but it calls deviceRemoved for event 32772.
	/// </summary>
	private void deviceRemoval()
	{
		try
		{
			if (System.Windows.Application.Current != null && System.Windows.Application.Current.Windows.Count > 0)
			{
				Window window = System.Windows.Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.DataContext is NetworkSettingsViewModel);
				if (window != null)
				{
					NetworkSettingsViewModel networkViewModel = window.DataContext as NetworkSettingsViewModel;
					if (networkViewModel != null)
					{
						networkViewModel.deviceRemoved();
					}
				}
			}
		}
		catch (Exception ex)
		{
			Logger.LogException(ex);
		}
	}
}
