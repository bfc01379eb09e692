/*
 * Backs the administrator settings screen. Settings rows are exposed as RelayCommands that either
 * flip a value on rootModel.ssModel through a property setter or build a sub-dialog view model,
 * show it and set ParentEnabled to false. Most sub-dialogs report back through the shared
 * OnDialogClosed, which hides every panel, re-enables the list and detaches itself from the
 * dialogs it tracks. The timeout, analytics, single-app, screensaver and password dialogs use
 * their own callbacks instead. The Set*OptionState methods pair each row's enable flag with
 * background and text colour strings, and the taskbar checkbox drives the wifi row, focus tracking
 * and the summary texts. The two-argument constructor runs Initialize and subscribes to display
 * changes; Done writes the working values back, saves the model to file, restores the main menu
 * title, raises closed and unsubscribes.
 */
using Microsoft.Win32;
using SureLockWin8.Model;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Utility;
using Utility.Common;
using Utility.Enum;
using Utility.Model;
using SureLockWin8.ViewModel;
using Views;

/// <summary>
/// Builds on ViewModelBase, which supplies rootModel, OnPropertyChanged and the SetProperty helper
/// used throughout, and implements IViewModel.
/// </summary>
public sealed class SettingsViewModel2 : ViewModelBase, IViewModel
{
	/// <summary>
	/// Delegate chains for the notifications this class raises. They are changed only through the
	/// Add/Remove methods below and are null when empty, which is why each raise checks for null
	/// before invoking.
	/// </summary>
	private EventHandler<System.EventArgs> closedHandlers;

	private EventHandler<System.EventArgs> confirmedHandlers;

	private ViewModelBase.RootModelHandler modelChangedHandlers;

	private ViewModelBase.RootModelHandler modelSyncHandlers;

	/// <summary>
	/// The ssModel captured at construction. IconSize reads and writes through this reference
	/// rather than through base.rootModel.ssModel.
	/// </summary>
	private SureLockSettingsModel settingsModel;

	/// <summary>
	/// Main menu title captured before Initialize replaces it; RaiseClosed puts it back.
	/// </summary>
	private string previousTitle;

	/// <summary>
	/// Null under the one-argument constructor. Initialize and RaiseClosed skip the title change in
	/// that case, and the value is passed unchanged to the analytics, timeout and volume dialogs.
	/// </summary>
	private MainMenuViewModel mainMenu;

	private SleepSettingsViewModel sleepSettingsViewModel;

	private SingleAppModeViewModel singleAppModeViewModel;

	public bool singleAppShown;

	private bool analyticsEnabled;

	private bool volumeEnabled;

	private bool brightnessEnabled;

	public WallpaperDialogViewModel wallpaperDialogPanel;

	public WallpaperDialogViewModel2 customDialogPanel;

	public WallpaperSettingsViewModel wallpaperSizePanel;

	public SettingsDialogViewModel customLoadingPanel;

	private RelayCommand wallpaperSizeCommand;

	private RelayCommand loadingScreenMessageCommand;

	public IconSizeViewModel2 iconSizePanel;

	private RelayCommand iconSizeListCommand;

	public FontSettingsDialogViewModel configureFontPanel;

	public AnalyticsSettingsViewModel sureLockAnalyticsPanel;

	private RelayCommand configureFontListCommand;

	private bool changePasswordShown;

	private bool volumeSettingsShown;

	private bool customInputShown;

	private RelayCommand wallpaperCommand;

	private RelayCommand customViewCommand;

	private string taskbarTextColor;

	private string analyticsSummaryText;

	private string taskbarBackgroundColor;

	private RelayCommand changePasswordCommand;

	private RelayCommand analyticsCommand;

	private RelayCommand timeoutSettingsCommand;

	private RelayCommand requirePasswordCommand;

	private RelayCommand taskbarCommand;

	private RelayCommand wideIconsCommand;

	private RelayCommand wifiCenterCommand;

	private RelayCommand autoHideCommand;

	private RelayCommand showTooltipCommand;

	private RelayCommand smallIconsCommand;

	private RelayCommand taskbarColorCommand;

	private RelayCommand shutdownCommand;

	private RelayCommand rebootCommand;

	private RelayCommand notificationsCommand;

	private RelayCommand logoffCommand;

	private RelayCommand watchdogCommand;

	private RelayCommand iconRelocationCommand;

	private double settingsListHeight;

	private RelayCommand fontCommand;

	private RelayCommand volumeCommand;

	private RelayCommand diagnosticLogCommand;

	private RelayCommand doubleClickCommand;

	/// <summary>
	/// Working copy of the watchdog toggle. Unlike most checkboxes here it is not written to
	/// ssModel on each change; SaveAndClose copies it into WatchDogService.
	/// </summary>
	private bool watchDogEnabled;

	private bool wifiEnabled;

	private string wifiBackgroundColor;

	private string wifiTextColor;

	private RelayCommand brightnessControlCommand;

	private bool taskbarEnabled;

	private bool touchKeyboardShown;

	private RelayCommand focusTrackingCommand;

	private ChangePasswordViewModel changePasswordModel;

	private VolumeSettingsViewModel volumeSettingsModel;

	private bool wallpaperDialogShown;

	private bool customDialogShown;

	private bool wallpaperSizeShown;

	private RelayCommand sizeCommand;

	private RelayCommand singleAppModeCommand;

	private RelayCommand doneCommand;

	private RelayCommand okCommand;

	public TapCountDialogViewModel numberOfTapsPanel;

	private RelayCommand numberOfTapsCommand;

	private bool screensaverEnabled;

	private string screensaverBackground;

	private string screensaverSummary;

	private RelayCommand screensaverCommand;

	private ScreensaverSettingsViewModel screensaverModel;

	private bool screensaverShown;

	private ColorPickerViewModel taskbarColorModel;

	private TouchKeyboardViewModel touchKeyboardModel;

	private MouseSchemeViewModel mouseSettingsModel;

	private RelayCommand touchKeyboardCommand;

	private RelayCommand mouseCommand;

	private string brightnessControlSummary = string.Empty;

	/// <summary>
	/// These option colours start as the disabled grey, so the volume, analytics and brightness
	/// rows look unavailable until Initialize runs the Set*OptionState methods.
	/// </summary>
	private string volumeTextColor = "#848484";

	private string analyticsTextColor = "#848484";

	private string volumeBackgroundColor = "#848484";

	private string analyticsBackgroundColor = "#848484";

	private string brightnessBackgroundColor = "#848484";

	private string brightnessTextColor = "#848484";

	/// <summary>
	/// Analytics panel starts collapsed; ShowAnalytics shows it and OnAnalyticsCompleted collapses
	/// it again.
	/// </summary>
	public Visibility analyticsShown = Visibility.Collapsed;

	/// <summary>
	/// The list starts interactive. Opening a dialog clears this flag, and the close callbacks set
	/// it back.
	/// </summary>
	public bool parentIsEnabled = true;

	/// <summary>
	/// Starts Hidden rather than Collapsed, and OnMessageBoxClosed restores Hidden.
	/// </summary>
	private Visibility messageBoxVisibility = Visibility.Hidden;

	private Visibility timeoutSettingsVisibility = Visibility.Hidden;

	private Visibility iconSizeVisibility = Visibility.Collapsed;

	private Visibility configureFontVisibility = Visibility.Collapsed;

	private Visibility numberOfTapsVisibility = Visibility.Collapsed;

	private Visibility taskbarColorVisibility = Visibility.Collapsed;

	private Visibility mouseSettingsVisibility = Visibility.Collapsed;

	/// <summary>
	/// Lighter constructor with no main menu, no Initialize call and no display-settings
	/// subscription. Option colours therefore keep their field defaults, except the analytics row,
	/// which the watchDogCheckBox setter updates.
	/// </summary>
	public SettingsViewModel2(RootModel e)
	{
		// rootModel has to be assigned before ssModel is read from it on the next line.
		base.rootModel = e;
		settingsModel = base.rootModel.ssModel;
		// Assigning through the property rather than the field also applies the analytics row
		// state for the saved watchdog value.
		watchDogCheckBox = base.rootModel.ssModel.WatchDogService;
	}

	public SettingsViewModel2(RootModel e, MainMenuViewModel x)
	{
		// Title is captured before Initialize overwrites it with the settings title.
		previousTitle = x.TitleText;
		mainMenu = x;
		base.rootModel = e;
		settingsModel = base.rootModel.ssModel;
		watchDogCheckBox = base.rootModel.ssModel.WatchDogService;
		Initialize();
		// SystemEvents events are static, so this subscription keeps the instance reachable until
		// it is removed. SaveAndClose is the only place in this class that removes it.
		SystemEvents.DisplaySettingsChanged += OnDisplaySettingsChanged;
	}

	/// <summary>
	/// Lock-free subscribe. It reads the current chain and builds a combined copy. CompareExchange
	/// publishes the copy only if the field still holds the chain that was read. If another thread
	/// swapped it in the meantime, the loop retries from the newer chain. Delegate.Combine treats a
	/// null chain as empty, so the first handler becomes the whole chain.
	/// </summary>
	public void AddClosedHandler(EventHandler<System.EventArgs> e)
	{
		EventHandler<System.EventArgs> eventHandler = closedHandlers;
		EventHandler<System.EventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<System.EventArgs> value = (EventHandler<System.EventArgs>)System.Delegate.Combine(eventHandler2, e);
			// CompareExchange returns whatever the field held before the attempt. The swap took
			// effect only if that is the same object as eventHandler2, which the loop condition
			// checks by reference through the object cast.
			eventHandler = System.Threading.Interlocked.CompareExchange(ref closedHandlers, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Same retry loop using Delegate.Remove. Removing a handler that is not in the chain leaves it
	/// unchanged, and removing the last one leaves the field null.
	/// </summary>
	public void RemoveClosedHandler(EventHandler<System.EventArgs> e)
	{
		EventHandler<System.EventArgs> eventHandler = closedHandlers;
		EventHandler<System.EventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<System.EventArgs> value = (EventHandler<System.EventArgs>)System.Delegate.Remove(eventHandler2, e);
			eventHandler = System.Threading.Interlocked.CompareExchange(ref closedHandlers, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Same compare-and-swap pattern for confirmedHandlers, which the OK command raises through
	/// RaiseConfirmed.
	/// </summary>
	public void AddConfirmedHandler(EventHandler<System.EventArgs> e)
	{
		EventHandler<System.EventArgs> eventHandler = confirmedHandlers;
		EventHandler<System.EventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<System.EventArgs> value = (EventHandler<System.EventArgs>)System.Delegate.Combine(eventHandler2, e);
			eventHandler = System.Threading.Interlocked.CompareExchange(ref confirmedHandlers, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Mirror of AddConfirmedHandler using Delegate.Remove.
	/// </summary>
	public void RemoveConfirmedHandler(EventHandler<System.EventArgs> e)
	{
		EventHandler<System.EventArgs> eventHandler = confirmedHandlers;
		EventHandler<System.EventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<System.EventArgs> value = (EventHandler<System.EventArgs>)System.Delegate.Remove(eventHandler2, e);
			eventHandler = System.Threading.Interlocked.CompareExchange(ref confirmedHandlers, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Same pattern for the handlers NotifyModelChanged runs first. The wallpaper and custom dialog
	/// setters register their reload methods here.
	/// </summary>
	public void AddModelChangedHandler(ViewModelBase.RootModelHandler e)
	{
		ViewModelBase.RootModelHandler handler = modelChangedHandlers;
		ViewModelBase.RootModelHandler handler2;
		do
		{
			handler2 = handler;
			ViewModelBase.RootModelHandler value = (ViewModelBase.RootModelHandler)System.Delegate.Combine(handler2, e);
			handler = System.Threading.Interlocked.CompareExchange(ref modelChangedHandlers, value, handler2);
		}
		while (handler != handler2);
	}

	/// <summary>
	/// Mirror of AddModelChangedHandler using Delegate.Remove.
	/// </summary>
	public void RemoveModelChangedHandler(ViewModelBase.RootModelHandler e)
	{
		ViewModelBase.RootModelHandler handler = modelChangedHandlers;
		ViewModelBase.RootModelHandler handler2;
		do
		{
			handler2 = handler;
			ViewModelBase.RootModelHandler value = (ViewModelBase.RootModelHandler)System.Delegate.Remove(handler2, e);
			handler = System.Threading.Interlocked.CompareExchange(ref modelChangedHandlers, value, handler2);
		}
		while (handler != handler2);
	}

	/// <summary>
	/// Same pattern for the handlers NotifyModelChanged runs after the model-changed ones.
	/// wallpaperSizeViewModel registers its LoadModel here.
	/// </summary>
	public void AddModelSyncHandler(ViewModelBase.RootModelHandler e)
	{
		ViewModelBase.RootModelHandler handler = modelSyncHandlers;
		ViewModelBase.RootModelHandler handler2;
		do
		{
			handler2 = handler;
			ViewModelBase.RootModelHandler value = (ViewModelBase.RootModelHandler)System.Delegate.Combine(handler2, e);
			handler = System.Threading.Interlocked.CompareExchange(ref modelSyncHandlers, value, handler2);
		}
		while (handler != handler2);
	}

	/// <summary>
	/// Mirror of AddModelSyncHandler using Delegate.Remove.
	/// </summary>
	public void RemoveModelSyncHandler(ViewModelBase.RootModelHandler e)
	{
		ViewModelBase.RootModelHandler handler = modelSyncHandlers;
		ViewModelBase.RootModelHandler handler2;
		do
		{
			handler2 = handler;
			ViewModelBase.RootModelHandler value = (ViewModelBase.RootModelHandler)System.Delegate.Remove(handler2, e);
			handler = System.Threading.Interlocked.CompareExchange(ref modelSyncHandlers, value, handler2);
		}
		while (handler != handler2);
	}

	/// <summary>
	/// SystemEvents raises this when display settings change, for example resolution or
	/// orientation. The list is resized from the new primary screen size.
	/// </summary>
	private void OnDisplaySettingsChanged(object e, System.EventArgs x)
	{
		UpdateSettingsListSize();
	}

	/// <summary>
	/// Brings each row's availability, colours and summary in line with the device and the saved
	/// settings, then sizes the list. RefreshTaskbarOptions writes the saved EnableTaskbar back
	/// through CheckBoxState, so calling Initialize also shows or closes the taskbar window and
	/// sets the wifi row.
	/// </summary>
	public void Initialize()
	{
		SetVolumeOptionState();
		SetBrightnessOptionState();
		RefreshTaskbarOptions();
		SetAnalyticsOptionState(watchDogCheckBox);
		UpdateSettingsListSize();
		// Screensaver settings are offered only while PreventSuspend is false. The same test runs
		// again when the timeout dialog finishes.
		SetScreensaverOptionState(!base.rootModel.ssModel.TimeoutSettingsModel.PreventSuspend);
		// Skipped under the one-argument constructor, where mainMenu is null.
		if (mainMenu != null)
		{
			mainMenu.TitleText = "AdminSettingsView";
		}
	}

	public string BrightnessControlSummary
	{
		get
		{
			return brightnessControlSummary;
		}
		set
		{
			brightnessControlSummary = value;
			OnPropertyChanged("BrightnessControlSummary");
		}
	}

	/// <summary>
	/// Scales the list height by a fixed ratio: 650 of 768 in landscape and 1200 of 1366 in
	/// portrait. For example, a landscape screen 1080 units high gives 1080 × 650 / 768 ≈ 914.06,
	/// and a portrait screen 1920 units high gives 1920 × 1200 / 1366 ≈ 1686.68.
	/// </summary>
	private void UpdateSettingsListSize()
	{
		double primaryScreenHeight = SystemParameters.PrimaryScreenHeight;
		if (AppHelpers.IsLandscapeScreen())
		{
			SettingsListHeight = primaryScreenHeight * 650.0 / 768.0;
		}
		else
		{
			SettingsListHeight = primaryScreenHeight * 1200.0 / 1366.0;
		}
		// SettingsListWidth has no backing field. Announcing it makes bindings re-read 0.99 of the
		// current width, while the height announces itself through its own setter.
		OnPropertyChanged("SettingsListWidth");
	}

	/// <summary>
	/// The taskbar row itself is always marked available; only its checkbox follows the saved
	/// EnableTaskbar.
	/// </summary>
	public void RefreshTaskbarOptions()
	{
		SetTaskbarOptionState(true);
		RefreshTaskbarCheckBox();
	}

	/// <summary>
	/// Writes the model value back through CheckBoxState so the setter's side effects run: the wifi
	/// row state, showing or closing the taskbar window, and the dependent notifications.
	/// </summary>
	private void RefreshTaskbarCheckBox()
	{
		CheckBoxState = base.rootModel.ssModel.EnableTaskbar;
	}

	/// <summary>
	/// Each Set*OptionState method follows one pattern: an enable flag plus background and text
	/// colours. Available rows get #4332B8 and #be1a33; unavailable rows get #848484 for both.
	/// </summary>
	public void SetTaskbarOptionState(bool e)
	{
		if (e)
		{
			taskbarEnable = true;
			taskbarOptionBackgroundColor = "#4332B8";
			taskbarOptionTextColor = "#be1a33";
		}
		else
		{
			taskbarEnable = false;
			taskbarOptionBackgroundColor = "#848484";
			taskbarOptionTextColor = "#848484";
		}
	}

	/// <summary>
	/// Volume availability follows ComInterfaceFactory.IsSupported(). Initialize is the caller in
	/// this class, so the row keeps this state until Initialize runs again.
	/// </summary>
	public void SetVolumeOptionState()
	{
		if (ComInterfaceFactory.IsSupported())
		{
			volumeSettingsEnable = true;
			volumeSettingsBackgroundColor = "#4332B8";
			volumeSettingsTextColor = "#be1a33";
		}
		else
		{
			volumeSettingsEnable = false;
			volumeSettingsBackgroundColor = "#848484";
			volumeSettingsTextColor = "#848484";
		}
	}

	/// <summary>
	/// The enable flag is taken from Utils.IsBrightnessSupported first, and it then selects the
	/// colours and the summary. Unsupported devices get the BrightnessControlNotAvailable text
	/// instead of the enable/disable text.
	/// </summary>
	public void SetBrightnessOptionState()
	{
		brightnessSettingsEnable = Utils.IsBrightnessSupported();
		if (brightnessSettingsEnable)
		{
			brightnessSettingsBackgroundColor = "#4332B8";
			brightnessSettingsTextColor = "#be1a33";
			BrightnessControlSummary = "EnableDisableBrightnessControlText";
		}
		else
		{
			brightnessSettingsBackgroundColor = "#848484";
			brightnessSettingsTextColor = "#848484";
			BrightnessControlSummary = "BrightnessControlNotAvailable";
		}
	}

	/// <summary>
	/// Called only from the CheckBoxState setter, so the wifi row is marked available exactly when
	/// the taskbar is enabled.
	/// </summary>
	public void SetWifiOptionState(bool e)
	{
		if (e)
		{
			wifiOptionEnable = true;
			wifiOptionBackgroundColor = "#4332B8";
			wifiOptionTextColor = "#be1a33";
		}
		else
		{
			wifiOptionEnable = false;
			wifiOptionBackgroundColor = "#848484";
			wifiOptionTextColor = "#848484";
		}
	}

	/// <summary>
	/// Driven by the watchdog toggle. Initialize and the watchDogCheckBox setter pass its value, so
	/// analytics is marked available only while the watchdog is on, and the summary text switches
	/// with it.
	/// </summary>
	public void SetAnalyticsOptionState(bool e)
	{
		if (e)
		{
			analyticsEnable = true;
			analyticsOptionBackgroundColor = "#4332B8";
			analyticsOptionTextColor = "#be1a33";
			analyticsSummary = "AnalyticsSummaryText";
		}
		else
		{
			analyticsEnable = false;
			analyticsOptionBackgroundColor = "#848484";
			analyticsOptionTextColor = "#848484";
			analyticsSummary = "AnalyticsSummaryTextDesaturate";
		}
	}

	/// <summary>
	/// Swaps in a new RootModel and hands it on. Model-changed handlers, such as the wallpaper and
	/// custom dialog reloads, run before model-sync handlers, such as the wallpaper size reload.
	/// </summary>
	public void NotifyModelChanged(RootModel e)
	{
		base.rootModel = e;
		if (modelChangedHandlers != null)
		{
			modelChangedHandlers(e);
		}
		if (modelSyncHandlers != null)
		{
			modelSyncHandlers(e);
		}
	}

	/// <summary>
	/// Assigning attaches a finished callback to the new dialog. The callback re-enables the list,
	/// collapses the panel and re-evaluates the screensaver row, so a PreventSuspend change made in
	/// the dialog is reflected there. The value must be non-null, because the setter calls
	/// AddFinished on it.
	/// </summary>
	public SleepSettingsViewModel timeoutSettingsViewModel
	{
		get
		{
			return sleepSettingsViewModel;
		}
		set
		{
			sleepSettingsViewModel = value;
			sleepSettingsViewModel.AddFinished(delegate
			{
				ParentEnabled = true;
				TimeoutSettingsVisible = Visibility.Collapsed;
				SetScreensaverOptionState(!base.rootModel.ssModel.TimeoutSettingsModel.PreventSuspend);
			});
			OnPropertyChanged("timeoutSettingsViewModel");
		}
	}

	/// <summary>
	/// Requires a non-null value. OnSingleAppModeDone only hides the panel; ParentEnabled is never
	/// cleared for this dialog.
	/// </summary>
	public SingleAppModeViewModel singleAppViewModel
	{
		get
		{
			return singleAppModeViewModel;
		}
		set
		{
			singleAppModeViewModel = value;
			singleAppModeViewModel.AddDoneHandler(OnSingleAppModeDone);
			OnPropertyChanged("singleAppViewModel");
		}
	}

	/// <summary>
	/// Only the enable flag, background and summary change here; this row has no separate text
	/// colour.
	/// </summary>
	private void SetScreensaverOptionState(bool e)
	{
		if (e)
		{
			ScreensaverSettingsEnabled = true;
			ScreensaverSettingsBackground = "#4332B8";
			ScreensaverSettingsSummary = "Screensaver enable/disable";
		}
		else
		{
			ScreensaverSettingsEnabled = false;
			ScreensaverSettingsBackground = "#848484";
			ScreensaverSettingsSummary = "Screensaver disabled since screen blanking is off";
		}
	}

	/// <summary>
	/// Done callback from the single-app dialog; hides its panel.
	/// </summary>
	private void OnSingleAppModeDone(object e, System.EventArgs x)
	{
		SingleAppModeVisible = false;
	}

	public bool SingleAppModeVisible
	{
		get
		{
			return singleAppShown;
		}
		set
		{
			singleAppShown = value;
			OnPropertyChanged("SingleAppModeVisible");
		}
	}

	/// <summary>
	/// This and the following colour and enable properties are plain notify-on-set wrappers. Their
	/// only writers in this class are the Set*OptionState methods.
	/// </summary>
	public string volumeSettingsTextColor
	{
		get
		{
			return volumeTextColor;
		}
		set
		{
			volumeTextColor = value;
			OnPropertyChanged("volumeSettingsTextColor");
		}
	}

	public string analyticsOptionTextColor
	{
		get
		{
			return analyticsTextColor;
		}
		set
		{
			analyticsTextColor = value;
			OnPropertyChanged("analyticsOptionTextColor");
		}
	}

	public string volumeSettingsBackgroundColor
	{
		get
		{
			return volumeBackgroundColor;
		}
		set
		{
			volumeBackgroundColor = value;
			OnPropertyChanged("volumeSettingsBackgroundColor");
		}
	}

	public string analyticsOptionBackgroundColor
	{
		get
		{
			return analyticsBackgroundColor;
		}
		set
		{
			analyticsBackgroundColor = value;
			OnPropertyChanged("analyticsOptionBackgroundColor");
		}
	}

	public bool analyticsEnable
	{
		get
		{
			return analyticsEnabled;
		}
		set
		{
			analyticsEnabled = value;
			OnPropertyChanged("analyticsEnable");
		}
	}

	public bool volumeSettingsEnable
	{
		get
		{
			return volumeEnabled;
		}
		set
		{
			volumeEnabled = value;
			OnPropertyChanged("volumeSettingsEnable");
		}
	}

	public bool brightnessSettingsEnable
	{
		get
		{
			return brightnessEnabled;
		}
		set
		{
			brightnessEnabled = value;
			OnPropertyChanged("brightnessSettingsEnable");
		}
	}

	public string brightnessSettingsBackgroundColor
	{
		get
		{
			return brightnessBackgroundColor;
		}
		set
		{
			brightnessBackgroundColor = value;
			OnPropertyChanged("brightnessSettingsBackgroundColor");
		}
	}

	public string brightnessSettingsTextColor
	{
		get
		{
			return brightnessTextColor;
		}
		set
		{
			brightnessTextColor = value;
			OnPropertyChanged("brightnessSettingsTextColor");
		}
	}

	/// <summary>
	/// Uses a Visibility value rather than a bool, unlike the single-app and password panels.
	/// </summary>
	public Visibility SureLockAnalyticsVisible
	{
		get
		{
			return analyticsShown;
		}
		set
		{
			analyticsShown = value;
			OnPropertyChanged("SureLockAnalyticsVisible");
		}
	}

	/// <summary>
	/// Subscribes the shared OnDialogClosed and registers LoadModel so NotifyModelChanged reloads
	/// the dialog from a new root model. DetachDialogHandlers removes the close subscription
	/// through RemoveClosed.
	/// </summary>
	public WallpaperDialogViewModel wallpaperDialogViewModel
	{
		get
		{
			return wallpaperDialogPanel;
		}
		set
		{
			wallpaperDialogPanel = value;
			wallpaperDialogPanel.AddClosed(OnDialogClosed);
			AddModelChangedHandler(wallpaperDialogPanel.LoadModel);
			OnPropertyChanged("wallpaperDialogViewModel");
		}
	}

	/// <summary>
	/// Same wiring as the wallpaper dialog, but NotifyModelChanged reaches this dialog through its
	/// Reload method.
	/// </summary>
	public WallpaperDialogViewModel2 customDialogViewModel
	{
		get
		{
			return customDialogPanel;
		}
		set
		{
			customDialogPanel = value;
			customDialogPanel.AddClosed(OnDialogClosed);
			AddModelChangedHandler(customDialogPanel.Reload);
			OnPropertyChanged("customDialogViewModel");
		}
	}

	/// <summary>
	/// Registered on the sync list, so its LoadModel runs after every model-changed handler. Its
	/// close arrives through the dismissed event.
	/// </summary>
	public WallpaperSettingsViewModel wallpaperSizeViewModel
	{
		get
		{
			return wallpaperSizePanel;
		}
		set
		{
			wallpaperSizePanel = value;
			wallpaperSizePanel.AddDismissedHandler(OnDialogClosed);
			AddModelSyncHandler(wallpaperSizePanel.LoadModel);
			OnPropertyChanged("wallpaperSizeViewModel");
		}
	}

	/// <summary>
	/// This setter subscribes nothing; ShowLoadingScreenMessage attaches OnDialogClosed to Closed
	/// before assigning.
	/// </summary>
	public SettingsDialogViewModel customLoadingMessageModel
	{
		get
		{
			return customLoadingPanel;
		}
		set
		{
			customLoadingPanel = value;
			OnPropertyChanged("customLoadingMessageModel");
		}
	}

	/// <summary>
	/// Each command is created on first read and cached, so bindings get the same instance every
	/// time. The other command properties below follow this pattern.
	/// </summary>
	public ICommand ListView_WallpaperSize
	{
		get
		{
			if (wallpaperSizeCommand == null)
			{
				wallpaperSizeCommand = new RelayCommand(delegate
				{
					ShowWallpaperSize();
				});
			}
			return wallpaperSizeCommand;
		}
	}

	/// <summary>
	/// The list is disabled before the licence check. In the unlicensed branch it stays disabled
	/// until the message box closes, and OnMessageBoxClosed, which the messageBoxViewModel getter
	/// attaches, re-enables it.
	/// </summary>
	private void ShowWallpaperSize()
	{
		ParentEnabled = false;
		if (base.rootModel.isLicensed)
		{
			WallpaperSettingsViewModel wallpaperSizeViewModel = new WallpaperSettingsViewModel(base.rootModel);
			this.wallpaperSizeViewModel = wallpaperSizeViewModel;
			WallpaperSizeVisible = true;
		}
		else
		{
			MessageBoxVisible = Visibility.Visible;
		}
	}

	public ICommand ListView_LoadingScreenMessage
	{
		get
		{
			if (loadingScreenMessageCommand == null)
			{
				loadingScreenMessageCommand = new RelayCommand(delegate
				{
					ShowLoadingScreenMessage();
				});
			}
			return loadingScreenMessageCommand;
		}
	}

	/// <summary>
	/// Licence-gated like ShowWallpaperSize. The dialog is created with the LoadingScreenMessage
	/// key and ViewType.LoadingMessage, and CustomInputVisible shows its panel until OnDialogClosed
	/// clears it.
	/// </summary>
	private void ShowLoadingScreenMessage()
	{
		ParentEnabled = false;
		if (base.rootModel.isLicensed)
		{
			SettingsDialogViewModel loadingMessageModel = new SettingsDialogViewModel(base.rootModel, "LoadingScreenMessage", ViewType.LoadingMessage);
			loadingMessageModel.Closed += OnDialogClosed;
			customLoadingMessageModel = loadingMessageModel;
			CustomInputVisible = true;
		}
		else
		{
			MessageBoxVisible = Visibility.Visible;
		}
	}

	/// <summary>
	/// Uses the plain Closed event, which DetachDialogHandlers later removes with -=.
	/// </summary>
	public IconSizeViewModel2 iconSizeViewModel
	{
		get
		{
			return iconSizePanel;
		}
		set
		{
			iconSizePanel = value;
			iconSizePanel.Closed += OnDialogClosed;
			OnPropertyChanged("iconSizeViewModel");
		}
	}

	public ICommand IconSizeList
	{
		get
		{
			if (iconSizeListCommand == null)
			{
				iconSizeListCommand = new RelayCommand(delegate
				{
					ShowIconSize();
				});
			}
			return iconSizeListCommand;
		}
	}

	/// <summary>
	/// No licence check. A new dialog view model is built from the current rootModel on every
	/// click.
	/// </summary>
	private void ShowIconSize()
	{
		IconSizeViewModel2 iconSizeViewModel = new IconSizeViewModel2(base.rootModel);
		this.iconSizeViewModel = iconSizeViewModel;
		IconSizeVisible = Visibility.Visible;
		ParentEnabled = false;
	}

	/// <summary>
	/// The font dialog reports through AddApplied, so applying a font is also what closes the panel
	/// here.
	/// </summary>
	public FontSettingsDialogViewModel configureFontViewModel
	{
		get
		{
			return configureFontPanel;
		}
		set
		{
			configureFontPanel = value;
			configureFontPanel.AddApplied(OnDialogClosed);
			OnPropertyChanged("configureFontViewModel");
		}
	}

	/// <summary>
	/// Completion only collapses the panel. ParentEnabled is left alone, as ShowAnalytics never
	/// clears it.
	/// </summary>
	public AnalyticsSettingsViewModel sureLockAnalyticsViewModel
	{
		get
		{
			return sureLockAnalyticsPanel;
		}
		set
		{
			sureLockAnalyticsPanel = value;
			sureLockAnalyticsPanel.AddCompleted(OnAnalyticsCompleted);
			OnPropertyChanged("sureLockAnalyticsViewModel");
		}
	}

	private void OnAnalyticsCompleted(object e, System.EventArgs x)
	{
		SureLockAnalyticsVisible = Visibility.Collapsed;
	}

	public ICommand ConfigureFontList
	{
		get
		{
			if (configureFontListCommand == null)
			{
				configureFontListCommand = new RelayCommand(delegate
				{
					ShowConfigureFont();
				});
			}
			return configureFontListCommand;
		}
	}

	/// <summary>
	/// Reached from both ConfigureFontList and ListView_Font. The touch keyboard launched here is
	/// hidden again by OnDialogClosed.
	/// </summary>
	private void ShowConfigureFont()
	{
		FontSettingsDialogViewModel fontSettingsViewModel = new FontSettingsDialogViewModel(base.rootModel);
		configureFontViewModel = fontSettingsViewModel;
		ConfigureFontViewVisible = Visibility.Visible;
		ParentEnabled = false;
		WindowManager.LaunchTouchKeyboard(base.rootModel);
	}

	/// <summary>
	/// False while a sub-dialog is open. The Show* methods clear it; OnDialogClosed,
	/// OnChangePasswordSaved, OnMessageBoxClosed and the timeout finished callback set it back.
	/// </summary>
	public bool ParentEnabled
	{
		get
		{
			return parentIsEnabled;
		}
		set
		{
			parentIsEnabled = value;
			OnPropertyChanged("ParentEnabled");
		}
	}

	public bool ChangePasswordVisible
	{
		get
		{
			return changePasswordShown;
		}
		set
		{
			changePasswordShown = value;
			OnPropertyChanged("ChangePasswordVisible");
		}
	}

	public bool VolumeSettingsVisible
	{
		get
		{
			return volumeSettingsShown;
		}
		set
		{
			volumeSettingsShown = value;
			OnPropertyChanged("VolumeSettingsVisible");
		}
	}

	public bool CustomInputVisible
	{
		get
		{
			return customInputShown;
		}
		set
		{
			customInputShown = value;
			OnPropertyChanged("CustomInputVisible");
		}
	}

	public ICommand ListView_Wallpaper
	{
		get
		{
			if (wallpaperCommand == null)
			{
				wallpaperCommand = new RelayCommand(delegate
				{
					ShowWallpaperDialog();
				});
			}
			return wallpaperCommand;
		}
	}

	public ICommand ListView_CustomView
	{
		get
		{
			if (customViewCommand == null)
			{
				customViewCommand = new RelayCommand(delegate
				{
					ShowCustomDialog();
				});
			}
			return customViewCommand;
		}
	}

	/// <summary>
	/// Licence-gated. When licensed, it shows the wallpaper dialog and launches the touch keyboard,
	/// which OnDialogClosed hides again.
	/// </summary>
	private void ShowWallpaperDialog()
	{
		ParentEnabled = false;
		if (base.rootModel.isLicensed)
		{
			WallpaperDialogViewModel wallpaperDialogViewModel = new WallpaperDialogViewModel(base.rootModel);
			this.wallpaperDialogViewModel = wallpaperDialogViewModel;
			WallpaperDialogVisible = true;
			WindowManager.LaunchTouchKeyboard(base.rootModel);
		}
		else
		{
			MessageBoxVisible = Visibility.Visible;
		}
	}

	/// <summary>
	/// Same steps as ShowWallpaperDialog without the licence check.
	/// </summary>
	private void ShowCustomDialog()
	{
		ParentEnabled = false;
		WallpaperDialogViewModel2 customDialogViewModel = new WallpaperDialogViewModel2(base.rootModel);
		this.customDialogViewModel = customDialogViewModel;
		CustomDialogVisible = true;
		WindowManager.LaunchTouchKeyboard(base.rootModel);
	}

	public string taskbarOptionTextColor
	{
		get
		{
			return taskbarTextColor;
		}
		set
		{
			taskbarTextColor = value;
			OnPropertyChanged("taskbarOptionTextColor");
		}
	}

	public string analyticsSummary
	{
		get
		{
			return analyticsSummaryText;
		}
		set
		{
			analyticsSummaryText = value;
			OnPropertyChanged("analyticsSummary");
		}
	}

	public string taskbarOptionBackgroundColor
	{
		get
		{
			return taskbarBackgroundColor;
		}
		set
		{
			taskbarBackgroundColor = value;
			OnPropertyChanged("taskbarOptionBackgroundColor");
		}
	}

	public ICommand Listview_ChangePassword
	{
		get
		{
			if (changePasswordCommand == null)
			{
				changePasswordCommand = new RelayCommand(delegate
				{
					ShowChangePassword();
				});
			}
			return changePasswordCommand;
		}
	}

	/// <summary>
	/// Licence-gated like the wallpaper dialog. On save, OnChangePasswordSaved hides the panel and
	/// re-enables the list.
	/// </summary>
	private void ShowChangePassword()
	{
		ParentEnabled = false;
		if (base.rootModel.isLicensed)
		{
			ChangePasswordViewModel changePasswordViewModel = new ChangePasswordViewModel(base.rootModel);
			this.changePasswordViewModel = changePasswordViewModel;
			ChangePasswordVisible = true;
			WindowManager.LaunchTouchKeyboard(base.rootModel);
		}
		else
		{
			MessageBoxVisible = Visibility.Visible;
		}
	}

	public ICommand Listview_SureLockAnalytics
	{
		get
		{
			if (analyticsCommand == null)
			{
				analyticsCommand = new RelayCommand(delegate
				{
					ShowAnalytics();
				});
			}
			return analyticsCommand;
		}
	}

	/// <summary>
	/// Passes mainMenu on unchanged, including null under the one-argument constructor; the list
	/// stays enabled while analytics is open.
	/// </summary>
	private void ShowAnalytics()
	{
		sureLockAnalyticsViewModel = new AnalyticsSettingsViewModel(base.rootModel, mainMenu);
		SureLockAnalyticsVisible = Visibility.Visible;
	}

	public ICommand ListView_TimeOutSettings
	{
		get
		{
			if (timeoutSettingsCommand == null)
			{
				timeoutSettingsCommand = new RelayCommand(delegate
				{
					ShowTimeoutSettings();
				});
			}
			return timeoutSettingsCommand;
		}
	}

	/// <summary>
	/// The finished callback attached by the timeoutSettingsViewModel setter closes this panel and
	/// re-enables the list.
	/// </summary>
	private void ShowTimeoutSettings()
	{
		SleepSettingsViewModel timeoutSettingsViewModel = new SleepSettingsViewModel(base.rootModel, mainMenu);
		this.timeoutSettingsViewModel = timeoutSettingsViewModel;
		TimeoutSettingsVisible = Visibility.Visible;
		ParentEnabled = false;
	}

	public ICommand ListView_RequirePassword
	{
		get
		{
			if (requirePasswordCommand == null)
			{
				requirePasswordCommand = new RelayCommand(delegate
				{
					ToggleRequirePassword();
				});
			}
			return requirePasswordCommand;
		}
	}

	/// <summary>
	/// Toggles like this write straight into ssModel through the property. Nothing reaches disk
	/// until Done runs SaveAndClose.
	/// </summary>
	private void ToggleRequirePassword()
	{
		RequirePasswordOnWakeUp = !RequirePasswordOnWakeUp;
	}

	public ICommand ListView_Taskbar
	{
		get
		{
			if (taskbarCommand == null)
			{
				taskbarCommand = new RelayCommand(delegate
				{
					ToggleTaskbar();
				});
			}
			return taskbarCommand;
		}
	}

	/// <summary>
	/// Routes through the CheckBoxState setter, so switching the taskbar also shows or closes the
	/// taskbar window and refreshes the wifi, focus-tracking and summary rows.
	/// </summary>
	private void ToggleTaskbar()
	{
		if (CheckBoxState)
		{
			CheckBoxState = false;
		}
		else
		{
			CheckBoxState = true;
		}
	}

	public ICommand ListView_WideIcons
	{
		get
		{
			if (wideIconsCommand == null)
			{
				wideIconsCommand = new RelayCommand(delegate
				{
					ToggleWideIcons();
				});
			}
			return wideIconsCommand;
		}
	}

	private void ToggleWideIcons()
	{
		UseWideIcons = !UseWideIcons;
	}

	public ICommand ListView_WiFiCenter
	{
		get
		{
			if (wifiCenterCommand == null)
			{
				wifiCenterCommand = new RelayCommand(delegate
				{
					ToggleWifiCenter();
				});
			}
			return wifiCenterCommand;
		}
	}

	/// <summary>
	/// Writes WifiSettingsModel.WifiCenter. Whether the row can be used is tracked separately by
	/// wifiOptionEnable.
	/// </summary>
	private void ToggleWifiCenter()
	{
		if (WifiCheckBoxState)
		{
			WifiCheckBoxState = false;
		}
		else
		{
			WifiCheckBoxState = true;
		}
	}

	public ICommand ListView_AutoHide
	{
		get
		{
			if (autoHideCommand == null)
			{
				autoHideCommand = new RelayCommand(delegate
				{
					ToggleAutoHide();
				});
			}
			return autoHideCommand;
		}
	}

	private void ToggleAutoHide()
	{
		AutoHideTaskbar = !AutoHideTaskbar;
	}

	public ICommand ListView_ShowTooltip
	{
		get
		{
			if (showTooltipCommand == null)
			{
				showTooltipCommand = new RelayCommand(delegate
				{
					ToggleShowTooltip();
				});
			}
			return showTooltipCommand;
		}
	}

	private void ToggleShowTooltip()
	{
		ShowTooltip = !ShowTooltip;
	}

	public ICommand ListView_Smallicons
	{
		get
		{
			if (smallIconsCommand == null)
			{
				smallIconsCommand = new RelayCommand(delegate
				{
					ToggleSmallIcons();
				});
			}
			return smallIconsCommand;
		}
	}

	private void ToggleSmallIcons()
	{
		UseSmallIcons = !UseSmallIcons;
	}

	public ICommand ListView_TaskbarColor
	{
		get
		{
			if (taskbarColorCommand == null)
			{
				taskbarColorCommand = new RelayCommand(delegate
				{
					ShowTaskbarColor();
				});
			}
			return taskbarColorCommand;
		}
	}

	/// <summary>
	/// No licence check. The colour picker's completion arrives through AddCompletedHandler and
	/// goes to OnDialogClosed.
	/// </summary>
	private void ShowTaskbarColor()
	{
		ColorPickerViewModel taskbarColorViewModel = new ColorPickerViewModel(base.rootModel);
		TaskbarColorViewModel = taskbarColorViewModel;
		TaskbarColorVisible = Visibility.Visible;
		ParentEnabled = false;
	}

	/// <summary>
	/// Keeps no local copy: get and set go straight to ssModel.Shutdown. After the write,
	/// WindowManager is asked to hide the apps panel, and then the change is announced.
	/// </summary>
	public bool ShutdownCheckBoxState
	{
		get
		{
			return base.rootModel.ssModel.Shutdown;
		}
		set
		{
			base.rootModel.ssModel.Shutdown = value;
			WindowManager.HideAppsPanelAsync(base.rootModel);
			OnPropertyChanged("ShutdownCheckBoxState");
		}
	}

	public ICommand Shutdown_ListClick
	{
		get
		{
			if (shutdownCommand == null)
			{
				shutdownCommand = new RelayCommand(delegate
				{
					ToggleShutdown();
				});
			}
			return shutdownCommand;
		}
	}

	private void ToggleShutdown()
	{
		ShutdownCheckBoxState = !ShutdownCheckBoxState;
	}

	/// <summary>
	/// Same write-through pattern as ShutdownCheckBoxState, for ssModel.Logoff.
	/// </summary>
	public bool LogoffCheckBoxState
	{
		get
		{
			return base.rootModel.ssModel.Logoff;
		}
		set
		{
			base.rootModel.ssModel.Logoff = value;
			WindowManager.HideAppsPanelAsync(base.rootModel);
			OnPropertyChanged("LogoffCheckBoxState");
		}
	}

	/// <summary>
	/// Same write-through pattern, for ssModel.Notifications.
	/// </summary>
	public bool NotificationsCheckBoxState
	{
		get
		{
			return base.rootModel.ssModel.Notifications;
		}
		set
		{
			base.rootModel.ssModel.Notifications = value;
			WindowManager.HideAppsPanelAsync(base.rootModel);
			OnPropertyChanged("NotificationsCheckBoxState");
		}
	}

	/// <summary>
	/// Same write-through pattern, for ssModel.Reboot.
	/// </summary>
	public bool RebootCheckBoxState
	{
		get
		{
			return base.rootModel.ssModel.Reboot;
		}
		set
		{
			base.rootModel.ssModel.Reboot = value;
			WindowManager.HideAppsPanelAsync(base.rootModel);
			OnPropertyChanged("RebootCheckBoxState");
		}
	}

	public ICommand Reboot_ListClick
	{
		get
		{
			if (rebootCommand == null)
			{
				rebootCommand = new RelayCommand(delegate
				{
					ToggleReboot();
				});
			}
			return rebootCommand;
		}
	}

	private void ToggleReboot()
	{
		RebootCheckBoxState = !RebootCheckBoxState;
	}

	public ICommand Notifications_ListClick
	{
		get
		{
			if (notificationsCommand == null)
			{
				notificationsCommand = new RelayCommand(delegate
				{
					ToggleNotifications();
				});
			}
			return notificationsCommand;
		}
	}

	private void ToggleNotifications()
	{
		NotificationsCheckBoxState = !NotificationsCheckBoxState;
	}

	public ICommand Logoff_ListClick
	{
		get
		{
			if (logoffCommand == null)
			{
				logoffCommand = new RelayCommand(delegate
				{
					ToggleLogoff();
				});
			}
			return logoffCommand;
		}
	}

	private void ToggleLogoff()
	{
		LogoffCheckBoxState = !LogoffCheckBoxState;
	}

	public ICommand ListView_Watchdog
	{
		get
		{
			if (watchdogCommand == null)
			{
				watchdogCommand = new RelayCommand(delegate
				{
					ToggleWatchDog();
				});
			}
			return watchdogCommand;
		}
	}

	public ICommand ListView_IconRelocation
	{
		get
		{
			if (iconRelocationCommand == null)
			{
				iconRelocationCommand = new RelayCommand(delegate
				{
					ToggleIconRelocation();
				});
			}
			return iconRelocationCommand;
		}
	}

	/// <summary>
	/// Recomputed on every read as 99% of the primary screen width, so a 1920-wide screen gives
	/// 1900.8.
	/// </summary>
	public double SettingsListWidth => 0.99 * SystemParameters.PrimaryScreenWidth;

	public double SettingsListHeight
	{
		get
		{
			return settingsListHeight;
		}
		set
		{
			settingsListHeight = value;
			OnPropertyChanged("SettingsListHeight");
		}
	}

	public ICommand ListView_Font
	{
		get
		{
			if (fontCommand == null)
			{
				fontCommand = new RelayCommand(delegate
				{
					ShowConfigureFont();
				});
			}
			return fontCommand;
		}
	}

	public ICommand ListView_Volume
	{
		get
		{
			if (volumeCommand == null)
			{
				volumeCommand = new RelayCommand(delegate
				{
					ShowVolumeSettings();
				});
			}
			return volumeCommand;
		}
	}

	public ICommand ListView_DiagnosticLog
	{
		get
		{
			if (diagnosticLogCommand == null)
			{
				diagnosticLogCommand = new RelayCommand(delegate
				{
					ToggleDiagnosticLog();
				});
			}
			return diagnosticLogCommand;
		}
	}

	/// <summary>
	/// Flips ssModel.EnableDiagnosticLog through its property; it is saved to file only by Done.
	/// </summary>
	private void ToggleDiagnosticLog()
	{
		diagnosticLogCheckBox = !diagnosticLogCheckBox;
	}

	public ICommand ListView_DoubleClick
	{
		get
		{
			if (doubleClickCommand == null)
			{
				doubleClickCommand = new RelayCommand(delegate
				{
					ToggleDoubleClick();
				});
			}
			return doubleClickCommand;
		}
	}

	/// <summary>
	/// Flips ssModel.EnableDoubleClick through its property; it is saved only by Done.
	/// </summary>
	private void ToggleDoubleClick()
	{
		doubleClickCheckBox = !doubleClickCheckBox;
	}

	/// <summary>
	/// No licence check. The volume dialog signals through StateChanged, which the setter routes to
	/// OnDialogClosed; row availability comes from volumeSettingsEnable.
	/// </summary>
	private void ShowVolumeSettings()
	{
		ParentEnabled = false;
		VolumeSettingsViewModel volumeSettingsViewModel = new VolumeSettingsViewModel(base.rootModel, mainMenu);
		this.VolumeSettingsViewModel = volumeSettingsViewModel;
		VolumeSettingsVisible = true;
	}

	/// <summary>
	/// Flips only the working copy and the analytics row state; ssModel.WatchDogService changes
	/// when SaveAndClose runs.
	/// </summary>
	private void ToggleWatchDog()
	{
		watchDogCheckBox = !watchDogCheckBox;
	}

	private void ToggleIconRelocation()
	{
		iconRelocationCheckBox = !iconRelocationCheckBox;
	}

	/// <summary>
	/// Every assignment re-derives the analytics row, so turning the watchdog on makes analytics
	/// available and turning it off greys the row out.
	/// </summary>
	public bool watchDogCheckBox
	{
		get
		{
			return watchDogEnabled;
		}
		set
		{
			watchDogEnabled = value;
			SetAnalyticsOptionState(value);
			OnPropertyChanged("watchDogCheckBox");
		}
	}

	/// <summary>
	/// Passing ssModel.IconRelocation by ref requires it to be a field; the base SetProperty stores
	/// the value and raises the change under this property's name.
	/// </summary>
	public bool iconRelocationCheckBox
	{
		get
		{
			return base.rootModel.ssModel.IconRelocation;
		}
		set
		{
			base.SetProperty("iconRelocationCheckBox", ref base.rootModel.ssModel.IconRelocation, value);
		}
	}

	public bool diagnosticLogCheckBox
	{
		get
		{
			return base.rootModel.ssModel.EnableDiagnosticLog;
		}
		set
		{
			base.rootModel.ssModel.EnableDiagnosticLog = value;
			OnPropertyChanged("diagnosticLogCheckBox");
		}
	}

	public bool doubleClickCheckBox
	{
		get
		{
			return base.rootModel.ssModel.EnableDoubleClick;
		}
		set
		{
			base.rootModel.ssModel.EnableDoubleClick = value;
			OnPropertyChanged("doubleClickCheckBox");
		}
	}

	public bool RequirePasswordOnWakeUp
	{
		get
		{
			return base.rootModel.ssModel.RequirePasswordonWakeUp;
		}
		set
		{
			base.rootModel.ssModel.RequirePasswordonWakeUp = value;
			OnPropertyChanged("RequirePasswordOnWakeUp");
		}
	}

	/// <summary>
	/// ssModel is written first because the dependent getters announced below (FocusTrackingEnable,
	/// its colours and the summaries) all read CheckBoxState, which reads ssModel.EnableTaskbar.
	/// </summary>
	public bool CheckBoxState
	{
		get
		{
			return base.rootModel.ssModel.EnableTaskbar;
		}
		set
		{
			base.rootModel.ssModel.EnableTaskbar = value;
			// The wifi row's availability and colours follow the taskbar value.
			SetWifiOptionState(value);
			ApplyTaskbarEnabled(value);
			OnPropertyChanged("CheckBoxState");
			// Focus tracking depends on both the taskbar and the touch keyboard type, so its four
			// dependent properties are re-announced.
			RaiseFocusTrackingChanged();
			RaiseTaskbarSummariesChanged();
		}
	}

	public bool wifiOptionEnable
	{
		get
		{
			return wifiEnabled;
		}
		set
		{
			wifiEnabled = value;
			OnPropertyChanged("wifiOptionEnable");
		}
	}

	public string wifiOptionBackgroundColor
	{
		get
		{
			return wifiBackgroundColor;
		}
		set
		{
			wifiBackgroundColor = value;
			OnPropertyChanged("wifiOptionBackgroundColor");
		}
	}

	public string wifiOptionTextColor
	{
		get
		{
			return wifiTextColor;
		}
		set
		{
			wifiTextColor = value;
			OnPropertyChanged("wifiOptionTextColor");
		}
	}

	public bool WifiCheckBoxState
	{
		get
		{
			return base.rootModel.ssModel.WifiSettingsModel.WifiCenter;
		}
		set
		{
			base.rootModel.ssModel.WifiSettingsModel.WifiCenter = value;
			WindowManager.HideAppsPanelAsync(base.rootModel);
			OnPropertyChanged("WifiCheckBoxState");
		}
	}

	public bool BrightnessCheckBoxState
	{
		get
		{
			return base.rootModel.ssModel.BrightnessControl;
		}
		set
		{
			base.rootModel.ssModel.BrightnessControl = value;
			WindowManager.HideAppsPanelAsync(base.rootModel);
			OnPropertyChanged("BrightnessCheckBoxState");
		}
	}

	public ICommand ListView_BrightnessControl
	{
		get
		{
			if (brightnessControlCommand == null)
			{
				brightnessControlCommand = new RelayCommand(delegate
				{
					ToggleBrightnessControl();
				});
			}
			return brightnessControlCommand;
		}
	}

	private void ToggleBrightnessControl()
	{
		BrightnessCheckBoxState = !BrightnessCheckBoxState;
	}

	/// <summary>
	/// Unlike the shutdown-style setters, this setter and the tooltip and icon setters ask
	/// WindowManager to show the apps panel after writing.
	/// </summary>
	public bool AutoHideTaskbar
	{
		get
		{
			return base.rootModel.ssModel.AutoHide;
		}
		set
		{
			base.rootModel.ssModel.AutoHide = value;
			WindowManager.ShowAppsPanelAsync(base.rootModel);
			OnPropertyChanged("AutoHideTaskbar");
		}
	}

	public bool ShowTooltip
	{
		get
		{
			return base.rootModel.ssModel.ShowTooltip;
		}
		set
		{
			base.rootModel.ssModel.ShowTooltip = value;
			WindowManager.ShowAppsPanelAsync(base.rootModel);
			OnPropertyChanged("ShowTooltip");
		}
	}

	public bool UseSmallIcons
	{
		get
		{
			return base.rootModel.ssModel.UseSmallIcons;
		}
		set
		{
			base.rootModel.ssModel.UseSmallIcons = value;
			WindowManager.ShowAppsPanelAsync(base.rootModel);
			OnPropertyChanged("UseSmallIcons");
		}
	}

	public bool UseWideIcons
	{
		get
		{
			return base.rootModel.ssModel.UseWideIcons;
		}
		set
		{
			base.rootModel.ssModel.UseWideIcons = value;
			WindowManager.ShowAppsPanelAsync(base.rootModel);
			OnPropertyChanged("UseWideIcons");
		}
	}

	public bool taskbarEnable
	{
		get
		{
			return taskbarEnabled;
		}
		set
		{
			taskbarEnabled = value;
			OnPropertyChanged("taskbarEnable");
		}
	}

	/// <summary>
	/// MethodImplOptions.Synchronized takes a lock on this instance for the whole call, so
	/// concurrent callers issue their window requests one at a time.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void ApplyTaskbarEnabled(bool e)
	{
		if (e)
		{
			// When enabling, the root window is requested before the apps panel; when disabling, a
			// single CloseWindowAsync call is made.
			WindowManager.ShowRootWindowAsync(base.rootModel, false);
			WindowManager.ShowAppsPanelAsync(base.rootModel);
		}
		else
		{
			WindowManager.CloseWindowAsync();
		}
	}

	public Visibility MessageBoxVisible
	{
		get
		{
			return messageBoxVisibility;
		}
		set
		{
			messageBoxVisibility = value;
			OnPropertyChanged("MessageBoxVisible");
		}
	}

	public bool ConfigureTouchKeyboardVisible
	{
		get
		{
			return touchKeyboardShown;
		}
		set
		{
			touchKeyboardShown = value;
			OnPropertyChanged("ConfigureTouchKeyboardVisible");
		}
	}

	/// <summary>
	/// Announces the computed focus-tracking properties. They have no backing fields, so bindings
	/// re-read them only when this runs from the CheckBoxState setter or OnDialogClosed.
	/// </summary>
	private void RaiseFocusTrackingChanged()
	{
		OnPropertyChanged("EnableFocusTrackingSummary");
		OnPropertyChanged("FocusTrackingTextColor");
		OnPropertyChanged("FocusTrackingBackgroundColor");
		OnPropertyChanged("FocusTrackingEnable");
	}

	/// <summary>
	/// True only when the taskbar is enabled and TouchKeyboard is None. With the taskbar on and any
	/// other keyboard type it is false, and with the taskbar off it is false regardless of the
	/// keyboard.
	/// </summary>
	public bool FocusTrackingEnable
	{
		get
		{
			if (CheckBoxState)
			{
				return base.rootModel.ssModel.TouchKeyboard == TouchKeyboardType.None;
			}
			return false;
		}
	}

	/// <summary>
	/// Follows FocusTrackingEnable with the same colour pair the Set*OptionState methods use.
	/// </summary>
	public string FocusTrackingBackgroundColor => FocusTrackingEnable ? "#4332B8" : "#848484";

	public string FocusTrackingTextColor => FocusTrackingEnable ? "#be1a33" : "#848484";

	/// <summary>
	/// Three outcomes: FeatureDisableText with the taskbar off, KeyboardDisableText with the
	/// taskbar on and no touch keyboard, and KeyboardEnableText with the taskbar on and any touch
	/// keyboard type.
	/// </summary>
	public string EnableFocusTrackingSummary
	{
		get
		{
			if (CheckBoxState)
			{
				return (base.rootModel.ssModel.TouchKeyboard == TouchKeyboardType.None) ? "KeyboardDisableText" : "KeyboardEnableText";
			}
			return "FeatureDisableText";
		}
	}

	public ICommand FocusTracking_ListClick
	{
		get
		{
			if (focusTrackingCommand == null)
			{
				focusTrackingCommand = new RelayCommand(delegate
				{
					ToggleFocusTracking();
				});
			}
			return focusTrackingCommand;
		}
	}

	private void ToggleFocusTracking()
	{
		FocusTrackingCheckBoxState = !FocusTrackingCheckBoxState;
	}

	/// <summary>
	/// Write-through to ssModel.FocusTracking, then the apps panel is hidden and the change
	/// announced.
	/// </summary>
	public bool FocusTrackingCheckBoxState
	{
		get
		{
			return base.rootModel.ssModel.FocusTracking;
		}
		set
		{
			base.rootModel.ssModel.FocusTracking = value;
			WindowManager.HideAppsPanelAsync(base.rootModel);
			OnPropertyChanged("FocusTrackingCheckBoxState");
		}
	}

	public Visibility TimeoutSettingsVisible
	{
		get
		{
			return timeoutSettingsVisibility;
		}
		set
		{
			timeoutSettingsVisibility = value;
			OnPropertyChanged("TimeoutSettingsVisible");
		}
	}

	/// <summary>
	/// A new MessageBoxViewModel is built on every read, each with OnMessageBoxClosed attached and
	/// the same fixed message and title.
	/// </summary>
	public MessageBoxViewModel messageBoxViewModel
	{
		get
		{
			MessageBoxViewModel viewModel = new MessageBoxViewModel();
			viewModel.AddClosedHandler(OnMessageBoxClosed);
			viewModel.Message = "PasswordChangeSucess";
			viewModel.Title = "Sucess";
			return viewModel;
		}
	}

	/// <summary>
	/// Restores Hidden, the field's starting value, and re-enables the list that the licence-gated
	/// Show* methods disabled.
	/// </summary>
	private void OnMessageBoxClosed(object e, System.EventArgs x)
	{
		MessageBoxVisible = Visibility.Hidden;
		ParentEnabled = true;
	}

	/// <summary>
	/// Requires a non-null value; AddSaved routes the dialog's save to OnChangePasswordSaved.
	/// </summary>
	public ChangePasswordViewModel changePasswordViewModel
	{
		get
		{
			return changePasswordModel;
		}
		set
		{
			changePasswordModel = value;
			changePasswordModel.AddSaved(OnChangePasswordSaved);
			OnPropertyChanged("changePasswordViewModel");
		}
	}

	/// <summary>
	/// Any StateChanged event from the volume dialog closes every panel through OnDialogClosed.
	/// </summary>
	public VolumeSettingsViewModel VolumeSettingsViewModel
	{
		get
		{
			return volumeSettingsModel;
		}
		set
		{
			volumeSettingsModel = value;
			volumeSettingsModel.StateChanged += OnDialogClosed;
			OnPropertyChanged("VolumeSettingsViewModel");
		}
	}

	/// <summary>
	/// Closes the password panel and re-enables the list; the other panels are left as they are.
	/// </summary>
	private void OnChangePasswordSaved(object e, System.EventArgs x)
	{
		ChangePasswordVisible = false;
		ParentEnabled = true;
	}

	/// <summary>
	/// Announces only on an actual change, so OnDialogClosed resetting all three wallpaper flags
	/// raises nothing for panels that were not open.
	/// </summary>
	public bool WallpaperDialogVisible
	{
		get
		{
			return wallpaperDialogShown;
		}
		set
		{
			if (wallpaperDialogShown != value)
			{
				wallpaperDialogShown = value;
				OnPropertyChanged("WallpaperDialogVisible");
			}
		}
	}

	public bool CustomDialogVisible
	{
		get
		{
			return customDialogShown;
		}
		set
		{
			if (customDialogShown != value)
			{
				customDialogShown = value;
				OnPropertyChanged("CustomDialogVisible");
			}
		}
	}

	public bool WallpaperSizeVisible
	{
		get
		{
			return wallpaperSizeShown;
		}
		set
		{
			if (wallpaperSizeShown != value)
			{
				wallpaperSizeShown = value;
				OnPropertyChanged("WallpaperSizeVisible");
			}
		}
	}

	public Visibility IconSizeVisible
	{
		get
		{
			return iconSizeVisibility;
		}
		set
		{
			iconSizeVisibility = value;
			OnPropertyChanged("IconSizeVisible");
		}
	}

	public Visibility ConfigureFontViewVisible
	{
		get
		{
			return configureFontVisibility;
		}
		set
		{
			configureFontVisibility = value;
			OnPropertyChanged("ConfigureFontViewVisible");
		}
	}

	/// <summary>
	/// Unsubscribes OnDialogClosed from each of the nine dialog view models still held in fields,
	/// skipping those never opened. The fields keep old instances after closing, so without this a
	/// later close event from one of them would run OnDialogClosed again.
	/// </summary>
	private void DetachDialogHandlers()
	{
		if (mouseSettingsViewModel != null)
		{
			mouseSettingsViewModel.Closed -= OnDialogClosed;
		}
		if (touchKeyboardViewModel != null)
		{
			touchKeyboardViewModel.RemoveClosedHandler(OnDialogClosed);
		}
		if (TaskbarColorViewModel != null)
		{
			TaskbarColorViewModel.RemoveCompletedHandler(OnDialogClosed);
		}
		if (numberOfTapsViewModel != null)
		{
			numberOfTapsViewModel.RemoveSaved(OnDialogClosed);
		}
		if (configureFontViewModel != null)
		{
			configureFontViewModel.RemoveApplied(OnDialogClosed);
		}
		if (iconSizeViewModel != null)
		{
			iconSizeViewModel.Closed -= OnDialogClosed;
		}
		if (wallpaperSizeViewModel != null)
		{
			wallpaperSizeViewModel.RemoveDismissedHandler(OnDialogClosed);
		}
		if (wallpaperDialogViewModel != null)
		{
			wallpaperDialogViewModel.RemoveClosed(OnDialogClosed);
		}
		if (customDialogViewModel != null)
		{
			customDialogViewModel.RemoveClosed(OnDialogClosed);
		}
	}

	/// <summary>
	/// Shared close handler. Whichever dialog raised it, every panel flag is reset, and flags for
	/// panels already hidden stay as they were. Focus tracking is re-announced so a TouchKeyboard
	/// change made in the touch keyboard dialog shows up. Handlers are detached last, after the
	/// screen state is restored.
	/// </summary>
	private void OnDialogClosed(object e, System.EventArgs x)
	{
		ParentEnabled = true;
		WallpaperDialogVisible = false;
		CustomDialogVisible = false;
		WallpaperSizeVisible = false;
		VolumeSettingsVisible = false;
		CustomInputVisible = false;
		ConfigureTouchKeyboardVisible = false;
		IconSizeVisible = Visibility.Collapsed;
		ConfigureFontViewVisible = Visibility.Collapsed;
		NumberOfTapsVisible = Visibility.Collapsed;
		MouseSettingsVisible = Visibility.Collapsed;
		TaskbarColorVisible = Visibility.Collapsed;
		RaiseFocusTrackingChanged();
		// Hides the touch keyboard that several Show* methods launch.
		WindowManager.HideTouchKeyboard();
		DetachDialogHandlers();
	}

	public ICommand sizeButton
	{
		get
		{
			if (sizeCommand == null)
			{
				sizeCommand = new RelayCommand(delegate
				{
					ShowWallpaperSizeWindow();
				});
			}
			return sizeCommand;
		}
	}

	/// <summary>
	/// Opens a separate modal window rather than the in-page panel used by ShowWallpaperSize.
	/// ShowDialog blocks this call until the window closes, and the view model is neither kept nor
	/// subscribed.
	/// </summary>
	private void ShowWallpaperSizeWindow()
	{
		WallpaperSettingsViewModel dataContext = new WallpaperSettingsViewModel(base.rootModel);
		WallpaperSizeWindow window = new WallpaperSizeWindow
		{
			DataContext = dataContext
		};
		window.ShowDialog();
	}

	public ICommand ListView_SingleAppMode
	{
		get
		{
			if (singleAppModeCommand == null)
			{
				singleAppModeCommand = new RelayCommand(delegate
				{
					ShowSingleAppMode();
				});
			}
			return singleAppModeCommand;
		}
	}

	/// <summary>
	/// SingleAppMode is copied into rootModel.singleAppModel before the new view model is
	/// constructed from rootModel.
	/// </summary>
	public void ShowSingleAppMode()
	{
		base.rootModel.singleAppModel.SingleAppMode = SingleAppMode;
		singleAppViewModel = new SingleAppModeViewModel(base.rootModel);
		SingleAppModeVisible = true;
	}

	public ICommand Done
	{
		get
		{
			if (doneCommand == null)
			{
				doneCommand = new RelayCommand(delegate
				{
					SaveAndClose();
				});
			}
			return doneCommand;
		}
	}

	/// <summary>
	/// Restores the title saved by the two-argument constructor, then raises closed with null event
	/// args. Saving and removing the display subscription are left to SaveAndClose.
	/// </summary>
	public void RaiseClosed()
	{
		if (mainMenu != null)
		{
			mainMenu.TitleText = previousTitle;
		}
		if (closedHandlers != null)
		{
			closedHandlers(this, null);
		}
	}

	/// <summary>
	/// Runs in a fixed order: push the working values into ssModel, write the model to file, notify
	/// listeners, then drop the SystemEvents subscription. CheckBoxState reads
	/// ssModel.EnableTaskbar, so the first assignment writes back the value already there; the
	/// watchdog line is what moves the toggle into the model.
	/// </summary>
	private void SaveAndClose()
	{
		base.rootModel.ssModel.EnableTaskbar = CheckBoxState;
		base.rootModel.ssModel.WatchDogService = watchDogCheckBox;
		AppHelpers.SaveModelToFile(base.rootModel, string.Empty, false);
		RaiseClosed();
		SystemEvents.DisplaySettingsChanged -= OnDisplaySettingsChanged;
	}

	/// <summary>
	/// Exposed as text for binding. The getter formats settingsModel.IconSize, and the setter
	/// converts with Misc.StringToInt and stores the result through SetProperty, which needs
	/// IconSize to be a field for the ref.
	/// </summary>
	public string IconSize
	{
		get
		{
			return settingsModel.IconSize.ToString();
		}
		set
		{
			base.SetProperty("IconSize", ref settingsModel.IconSize, Misc.StringToInt(value));
		}
	}

	public ICommand OKCommand
	{
		get
		{
			if (okCommand == null)
			{
				okCommand = new RelayCommand(delegate
				{
					RaiseConfirmed();
				});
			}
			return okCommand;
		}
	}

	/// <summary>
	/// The OK command only raises confirmed; it neither saves nor closes anything here.
	/// </summary>
	private void RaiseConfirmed()
	{
		if (confirmedHandlers != null)
		{
			confirmedHandlers(this, null);
		}
	}

	/// <summary>
	/// The tap-count dialog reports through AddSaved, so saving is what closes its panel via
	/// OnDialogClosed.
	/// </summary>
	public TapCountDialogViewModel numberOfTapsViewModel
	{
		get
		{
			return numberOfTapsPanel;
		}
		set
		{
			numberOfTapsPanel = value;
			numberOfTapsPanel.AddSaved(OnDialogClosed);
			OnPropertyChanged("numberOfTapsViewModel");
		}
	}

	public ICommand Listview_NumberOfTaps
	{
		get
		{
			if (numberOfTapsCommand == null)
			{
				numberOfTapsCommand = new RelayCommand(delegate
				{
					ShowNumberOfTaps();
				});
			}
			return numberOfTapsCommand;
		}
	}

	public Visibility NumberOfTapsVisible
	{
		get
		{
			return numberOfTapsVisibility;
		}
		set
		{
			numberOfTapsVisibility = value;
			OnPropertyChanged("NumberOfTapsVisible");
		}
	}

	/// <summary>
	/// Unlike the other licence-gated dialogs, the list is disabled only in the licensed branch, so
	/// the unlicensed message box appears over an enabled list.
	/// </summary>
	private void ShowNumberOfTaps()
	{
		if (base.rootModel.isLicensed)
		{
			TapCountDialogViewModel numberOfTapsViewModel = new TapCountDialogViewModel(base.rootModel);
			this.numberOfTapsViewModel = numberOfTapsViewModel;
			NumberOfTapsVisible = Visibility.Visible;
			ParentEnabled = false;
			WindowManager.LaunchTouchKeyboard(base.rootModel);
		}
		else
		{
			MessageBoxVisible = Visibility.Visible;
		}
	}

	public bool ScreensaverSettingsEnabled
	{
		get
		{
			return screensaverEnabled;
		}
		set
		{
			screensaverEnabled = value;
			OnPropertyChanged("ScreensaverSettingsEnabled");
		}
	}

	public string ScreensaverSettingsBackground
	{
		get
		{
			return screensaverBackground;
		}
		set
		{
			screensaverBackground = value;
			OnPropertyChanged("ScreensaverSettingsBackground");
		}
	}

	public string ScreensaverSettingsSummary
	{
		get
		{
			return screensaverSummary;
		}
		set
		{
			screensaverSummary = value;
			OnPropertyChanged("ScreensaverSettingsSummary");
		}
	}

	public ICommand ListView_ScreensaverSettings
	{
		get
		{
			if (screensaverCommand == null)
			{
				screensaverCommand = new RelayCommand(delegate
				{
					ShowScreensaverSettings();
				});
			}
			return screensaverCommand;
		}
	}

	/// <summary>
	/// The close callback is an anonymous delegate that only hides the panel. ParentEnabled is
	/// untouched, matching ShowScreensaverSettings, which never disables the list.
	/// </summary>
	public ScreensaverSettingsViewModel screensaverSettingsViewModel
	{
		get
		{
			return screensaverModel;
		}
		set
		{
			screensaverModel = value;
			screensaverModel.Closed += delegate
			{
				ScreenSaverSettingsVisibility = false;
			};
			OnPropertyChanged("screensaverSettingsViewModel");
		}
	}

	/// <summary>
	/// No licence check and no ParentEnabled change; the screensaver row's availability comes from
	/// SetScreensaverOptionState.
	/// </summary>
	private void ShowScreensaverSettings()
	{
		ScreensaverSettingsViewModel screensaverSettingsViewModel = new ScreensaverSettingsViewModel(base.rootModel);
		this.screensaverSettingsViewModel = screensaverSettingsViewModel;
		ScreenSaverSettingsVisibility = true;
	}

	public bool ScreenSaverSettingsVisibility
	{
		get
		{
			return screensaverShown;
		}
		set
		{
			screensaverShown = value;
			OnPropertyChanged("ScreenSaverSettingsVisibility");
		}
	}

	/// <summary>
	/// AddCompletedHandler here pairs with RemoveCompletedHandler in DetachDialogHandlers.
	/// </summary>
	public ColorPickerViewModel TaskbarColorViewModel
	{
		get
		{
			return taskbarColorModel;
		}
		set
		{
			taskbarColorModel = value;
			taskbarColorModel.AddCompletedHandler(OnDialogClosed);
			OnPropertyChanged("TaskbarColorViewModel");
		}
	}

	/// <summary>
	/// AddClosedHandler here pairs with RemoveClosedHandler in DetachDialogHandlers.
	/// </summary>
	public TouchKeyboardViewModel touchKeyboardViewModel
	{
		get
		{
			return touchKeyboardModel;
		}
		set
		{
			touchKeyboardModel = value;
			touchKeyboardModel.AddClosedHandler(OnDialogClosed);
			OnPropertyChanged("touchKeyboardViewModel");
		}
	}

	/// <summary>
	/// Closed += here pairs with the -= in DetachDialogHandlers.
	/// </summary>
	public MouseSchemeViewModel mouseSettingsViewModel
	{
		get
		{
			return mouseSettingsModel;
		}
		set
		{
			mouseSettingsModel = value;
			mouseSettingsModel.Closed += OnDialogClosed;
			OnPropertyChanged("mouseSettingsViewModel");
		}
	}

	public Visibility TaskbarColorVisible
	{
		get
		{
			return taskbarColorVisibility;
		}
		set
		{
			taskbarColorVisibility = value;
			OnPropertyChanged("TaskbarColorVisible");
		}
	}

	public Visibility MouseSettingsVisible
	{
		get
		{
			return mouseSettingsVisibility;
		}
		set
		{
			mouseSettingsVisibility = value;
			OnPropertyChanged("MouseSettingsVisible");
		}
	}

	public ICommand ListView_TouchKeyboard
	{
		get
		{
			if (touchKeyboardCommand == null)
			{
				touchKeyboardCommand = new RelayCommand(delegate
				{
					ShowTouchKeyboardSettings();
				});
			}
			return touchKeyboardCommand;
		}
	}

	/// <summary>
	/// After this dialog closes, OnDialogClosed re-announces focus tracking, so a changed
	/// TouchKeyboard type updates that row.
	/// </summary>
	private void ShowTouchKeyboardSettings()
	{
		TouchKeyboardViewModel touchKeyboardViewModel = new TouchKeyboardViewModel(base.rootModel);
		this.touchKeyboardViewModel = touchKeyboardViewModel;
		ConfigureTouchKeyboardVisible = true;
		ConfigureTouchKeyboardVisible = true;
		ParentEnabled = false;
	}

	public ICommand ListView_Mouse
	{
		get
		{
			if (mouseCommand == null)
			{
				mouseCommand = new RelayCommand(delegate
				{
					ShowMouseSettings();
				});
			}
			return mouseCommand;
		}
	}

	/// <summary>
	/// The mouse dialog's Closed event goes to OnDialogClosed, which collapses MouseSettingsVisible
	/// and re-enables the list.
	/// </summary>
	private void ShowMouseSettings()
	{
		MouseSchemeViewModel mouseSettingsViewModel = new MouseSchemeViewModel(base.rootModel);
		this.mouseSettingsViewModel = mouseSettingsViewModel;
		MouseSettingsVisible = Visibility.Visible;
		ParentEnabled = false;
	}

	/// <summary>
	/// Each summary from here on returns its own text while the taskbar is enabled and the shared
	/// FeatureDisableText while it is off. None has a backing field, so bindings refresh only when
	/// a change is announced, as RaiseTaskbarSummariesChanged does.
	/// </summary>
	public string NetworkSettingSummary
	{
		get
		{
			if (CheckBoxState)
			{
				return "CommentWiFiCenterEnable";
			}
			return "FeatureDisableText";
		}
	}

	public string UseSmallTaskBarSummary
	{
		get
		{
			if (CheckBoxState)
			{
				return "CommentForUseSmallIcons";
			}
			return "FeatureDisableText";
		}
	}

	public string AutoHideTaskBarSummary
	{
		get
		{
			if (CheckBoxState)
			{
				return "CommentForAutoHide";
			}
			return "FeatureDisableText";
		}
	}

	public string ShowToolTipSummary
	{
		get
		{
			if (CheckBoxState)
			{
				return "CommentForShowTooltip";
			}
			return "FeatureDisableText";
		}
	}

	public string ShutdownSummary
	{
		get
		{
			if (CheckBoxState)
			{
				return "CommentShutDownEnable";
			}
			return "FeatureDisableText";
		}
	}

	public string LogOffSummary
	{
		get
		{
			if (CheckBoxState)
			{
				return "CommentLogoffEnable";
			}
			return "FeatureDisableText";
		}
	}

	public string RebootSummary
	{
		get
		{
			if (CheckBoxState)
			{
				return "CommentRebootEnable";
			}
			return "FeatureDisableText";
		}
	}

	public string NotificationSummary
	{
		get
		{
			if (CheckBoxState)
			{
				return "CommentNotificationsEnable";
			}
			return "FeatureDisableText";
		}
	}

	public string ConfigureTouchKeyboardSummary
	{
		get
		{
			if (CheckBoxState)
			{
				return "CommentConfigureKeyboardEnable";
			}
			return "FeatureDisableText";
		}
	}

	public string ConfigureTaskBarSummary
	{
		get
		{
			if (CheckBoxState)
			{
				return "ConfigureTaskbarBackButtonText";
			}
			return "FeatureDisableText";
		}
	}

	/// <summary>
	/// Called from the CheckBoxState setter after ssModel is written, so each getter announced here
	/// already reads the new taskbar value; FocusTrackingEnable is announced here as well.
	/// </summary>
	private void RaiseTaskbarSummariesChanged()
	{
		OnPropertyChanged("NetworkSettingSummary");
		OnPropertyChanged("UseSmallTaskBarSummary");
		OnPropertyChanged("AutoHideTaskBarSummary");
		OnPropertyChanged("ShowToolTipSummary");
		OnPropertyChanged("ShutdownSummary");
		OnPropertyChanged("LogOffSummary");
		OnPropertyChanged("RebootSummary");
		OnPropertyChanged("NotificationSummary");
		OnPropertyChanged("ConfigureTaskBarSummary");
		OnPropertyChanged("FocusTrackingEnable");
	}
}
