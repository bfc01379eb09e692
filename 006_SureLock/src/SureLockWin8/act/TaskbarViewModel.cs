using Microsoft.Win32;
using SureLockWin8.Common;
using SureLockWin8.Model;
using Utility;
using Utility.Common;
using Utility.Enum;
using Utility.Logger;
using Views;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

#pragma warning disable CS0219
#pragma warning disable IDE1006
#pragma warning disable IDE0044

/// <summary>
/// View model behind the taskbar: clock, network and battery state, pinned and running apps, and
/// the tray, volume, brightness and notification popups.
/// </summary>
public sealed class TaskbarViewModel : ViewModelBase
{
    /// <summary>
    /// ClockThread and isClockRunning are static and shared by every instance.
    /// </summary>
    public static Thread ClockThread;

    WindowActivator trayWindow;

    OverlayWindow volumeWindow;

    AttachedPanelWindow brightnessWindow;

    static TrayIconsViewModel trayIconsViewModel;

    /// <summary>
    /// Handle of the most recently initialized popup, shared by all instances. Zero until the first
    /// popup opens.
    /// </summary>
    static IntPtr popupWindowHandle;

    public static bool isClockRunning;

    static string keyboardProcessName;

    System.Windows.Visibility wifiConnectedVisibility;

    Utility.Common.RelayCommand closePopupCommand;

    string taskbarBackground;

    ImageSource volumeIcon;

    ImageSource brightnessIcon;

    System.Windows.Visibility appsVisibility;

    Utility.Common.RelayCommand notificationClick;

    Utility.Common.RelayCommand taskbarClick;

    Utility.Common.RelayCommand volumeClick;

    Utility.Common.RelayCommand brightnessClick;

    Utility.Common.RelayCommand trayClick;

    Utility.Common.RelayCommand wifiCenterClick;

    Utility.Common.RelayCommand rebootClick;

    Utility.Common.RelayCommand shutdownClick;

    Utility.Common.RelayCommand logoffClick;

    System.Windows.Visibility dateVisibility;

    double windowHeight;

    double batteryHeight;

    string batteryPercentageLabel;

    double iconDimension;

    double notificationDimension;

    double volumeDimension;

    NotificationViewModel notificationViewModel;

    System.Windows.Point batteryLevel;

    string time;

    string date;

    string level1;

    string level2;

    string level3;

    string level4;

    string level5;

    object selectedApplication;

    System.Windows.Visibility lanConnectedVisibility = System.Windows.Visibility.Collapsed;

    System.Windows.Visibility lanDisconnectedVisibility = System.Windows.Visibility.Collapsed;

    System.Windows.Visibility wifiDisconnectedVisibility = System.Windows.Visibility.Collapsed;

    ObservableCollection<object> taskbarApplications = new ObservableCollection<object>();

    System.Windows.Visibility chargeIconVisibility = System.Windows.Visibility.Collapsed;

    /// <summary>
    /// restoreTaskbar picks the initial AppsVisibility: true shows pinned apps, false hides them.
    /// </summary>
    public TaskbarViewModel(RootModel model, bool restoreTaskbar = true)
    {
        rootModel = model;
        Initialize(restoreTaskbar);
    }

    static TaskbarViewModel()
    {
        popupWindowHandle = IntPtr.Zero;
        isClockRunning = false;
        // Worked out once per process and shared by all instances.
        keyboardProcessName = StringTable.Get(-586900791).Replace(StringTable.Get(-586874931), string.Empty);
    }

    public System.Windows.Visibility WifiConnectedVisibility
    {
        get
        {
            return wifiConnectedVisibility;
        }
        set
        {
            wifiConnectedVisibility = value;
            OnPropertyChanged(StringTable.Get(-586921241));
        }
    }

    public System.Windows.Visibility LanConnectedVisibility
    {
        get
        {
            return lanConnectedVisibility;
        }
        set
        {
            lanConnectedVisibility = value;
            OnPropertyChanged(StringTable.Get(-586921719));
        }
    }

    public System.Windows.Visibility LanDisconnectedVisibility
    {
        get
        {
            return lanDisconnectedVisibility;
        }
        set
        {
            lanDisconnectedVisibility = value;
            OnPropertyChanged(StringTable.Get(-586921686));
        }
    }

    public System.Windows.Visibility WifiDisconnectedVisibilty
    {
        get
        {
            return wifiDisconnectedVisibility;
        }
        set
        {
            wifiDisconnectedVisibility = value;
            OnPropertyChanged(StringTable.Get(-586921654));
        }
    }

    /// <summary>
    /// Each command is created on first access and then reused.
    /// </summary>
    public System.Windows.Input.ICommand ClosePopupCommand
    {
        get
        {
            if (closePopupCommand == null)
            {
                closePopupCommand = new Utility.Common.RelayCommand(ClosePopup);
            }
            return closePopupCommand;
        }
    }

    public void UpdateBatteryLevel(double battLevel)
    {
        SetBatteryLevel(battLevel);
    }

    public void StartVolumeIconLoad()
    {
        Thread volThread = new Thread(LoadVolumeIcon);
        volThread.Start();
    }

    /// <summary>
    /// Reloads the brightness icon only when the path differs from the current image's source. If
    /// the comparison throws, it reloads. A missing file keeps the current icon.
    /// </summary>
    public void UpdateBrightnessIcon()
    {
        BitmapImage brightnessImg = null;
        string img = StringTable.Get(-586921622);

        bool load = true;

        if (BrightnessIcon != null)
        {
            brightnessImg = BrightnessIcon as BitmapImage;
            if (brightnessImg != null)
                try
                {
                    load = !brightnessImg.UriSource.OriginalString.Equals(img);
                }
                catch (Exception) { }
        }

        if (load && File.Exists(img))
        {
            BrightnessIcon = new BitmapImage(new Uri(img, UriKind.RelativeOrAbsolute));
        }
    }

    /// <summary>
    /// Sets the bar sizes for small or large icons and reserves the taskbar height at the bottom of
    /// the screen. Does nothing when the taskbar is disabled.
    /// </summary>
    public void ApplyTaskbarLayout(RootModel model)
    {
        rootModel = model;
        if (rootModel.ssModel.EnableTaskbar)
        {
            if (rootModel.ssModel.UseSmallIcons)
            {
                DateVisiblility = System.Windows.Visibility.Collapsed;
                WindowHeight = 30;
                BatteryHeight = 15;
                IconDimension = 25;
                VolumeDimension = 20;
                NotificationDimension = 14;
            }
            else
            {
                DateVisiblility = System.Windows.Visibility.Visible;
                WindowHeight = 50;
                BatteryHeight = 20;
                IconDimension = 40;
                VolumeDimension = 30;
                NotificationDimension = 30;
            }

            // Screen.Bounds is in physical pixels while WindowHeight is in WPF units, hence the
            // scale. Example: a 1080-pixel-high screen with large icons (50) and scale 1.25 gives
            // 1080 - 62.5 = 1017.5.
            double setTop = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            // With AutoHide the gap sits at the full screen height, so no space is reserved.
            if (!rootModel.ssModel.AutoHide)
            {
                double screenHeightRatio = AppHelpers.GetDpiScale();
                setTop = setTop - (WindowHeight * screenHeightRatio);
            }
            AppHelpers.SetMinimizedVerticalGap(setTop);
        }
    }

    /// <summary>
    /// After rootModel is replaced, properties that read it directly have no setter to announce the
    /// change. Their notifications are raised here before pinned apps are refreshed.
    /// </summary>
    public void ApplySettingVisibilities(RootModel model)
    {
        rootModel = model;
        OnPropertyChanged(StringTable.Get(-586921564));
        OnPropertyChanged(StringTable.Get(-586921521));
        OnPropertyChanged(StringTable.Get(-586921509));
        OnPropertyChanged(StringTable.Get(-586921501));
        OnPropertyChanged(StringTable.Get(-586921982));
        OnPropertyChanged(StringTable.Get(-586921945));
        OnPropertyChanged(StringTable.Get(-586921912));
        OnPropertyChanged(StringTable.Get(-586921884));
        UpdatePinnedApps();
    }

    public void ReloadSettings(RootModel model)
    {
        rootModel = model;
        RefreshTaskbarApps();
    }

    /// <summary>
    /// Formats with the current culture's short patterns. Falls back to fixed formats when a
    /// pattern is blank or formatting throws. Also called from the clock thread.
    /// </summary>
    public void UpdateDateTime()
    {
        Logger.LogMessage(StringTable.Get(-586921849));
        try
        {
            string dateFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            string timeFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;

            if (!string.IsNullOrWhiteSpace(timeFormat))
            {
                Logger.LogMessage(StringTable.Get(-586921839) + timeFormat);
                Time = DateTime.Now.ToString(timeFormat);
            }
            else
            {
                Logger.LogMessage(StringTable.Get(-586921806));
                Time = DateTime.Now.ToString(StringTable.Get(-586891046));
            }

            if (!string.IsNullOrWhiteSpace(dateFormat))
            {
                Logger.LogMessage(StringTable.Get(-586921737) + dateFormat);
                Date = DateTime.Now.ToString(dateFormat);
            }
            else
            {
                Logger.LogMessage(StringTable.Get(-586920168));
                Date = DateTime.Now.ToString(StringTable.Get(-586920101)); //default value
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
            Date = DateTime.Now.ToString(StringTable.Get(-586920101)); //default value
            Time = DateTime.Now.ToString(StringTable.Get(-586891046));     //default value
        }
        finally
        {
            Logger.LogMessage(StringTable.Get(-586920088));
        }
    }

    public void UpdateChargeIcon(bool isCharge)
    {
        if (isCharge)
            ChargeIconVisibility = System.Windows.Visibility.Visible;
        else
            ChargeIconVisibility = System.Windows.Visibility.Collapsed;
    }

    /// <summary>
    /// A null model or a blank color keeps the current background.
    /// </summary>
    public void ApplyTaskbarColor(RootModel model)
    {
        if (model != null && !string.IsNullOrWhiteSpace(model.ssModel.TaskbarColor))
        {
            TaskbarBackground = model.ssModel.TaskbarColor;
        }
    }

    /// <summary>
    /// Prefers the WLAN connection's signal quality, then the hardware manager's percent, else 0.
    /// Does nothing when there is no WLAN manager.
    /// </summary>
    private void RefreshWifiSignal()
    {
        if (AppSettings.WifiManager != null)
        {
            if (AppSettings.WifiManager.IsConnected())
            {
                var signalQuality = AppSettings.WifiManager.GetCurrentConnection().wlanAssociationAttributes.wlanSignalQuality;
                SetSignalQuality(signalQuality);
            }
            else if (AppSettings.HardwareManager.IsConnected())
            {
                SetSignalQuality(AppSettings.HardwareManager.GetSignalPercent());
            }
            else
            {
                SetSignalQuality(0);
            }
        }
    }

    private void UpdateNetworkState()
    {
        // Only Ethernet and Wi-Fi adapters that are up and have sent IPv4 bytes count. An adapter
        // that is up but has sent nothing is treated as absent.
        var nics = NetworkInterface.GetAllNetworkInterfaces()
                                   .Where(n => (n.NetworkInterfaceType == NetworkInterfaceType.Ethernet || n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211) && n.OperationalStatus == OperationalStatus.Up && n.GetIPv4Statistics()
                                                                                                                                                                                                                        .BytesSent > 0 &&
                                               n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.NetworkInterfaceType != NetworkInterfaceType.Tunnel);

        // With several matches, the first in GetAllNetworkInterfaces order decides which icon set
        // is shown.
        var currentInterface = nics.FirstOrDefault();

        // With no usable adapter, only the Wi-Fi disconnected icon shows, as the single offline
        // sign.
        if (currentInterface == null)
        {
            WifiConnectedVisibility = System.Windows.Visibility.Hidden;
            LanConnectedVisibility = System.Windows.Visibility.Hidden;
            WifiDisconnectedVisibilty = System.Windows.Visibility.Visible;
            LanDisconnectedVisibility = System.Windows.Visibility.Hidden;
            return;
        }

        // All four flags are set together, so for an Ethernet or Wi-Fi adapter exactly one icon is
        // Visible.
        Utils.CheckInternetConnection(connected =>
                                      {
                                          LanConnectedVisibility = connected && currentInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                                          WifiConnectedVisibility = (connected && currentInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden);

                                          LanDisconnectedVisibility = (!connected && currentInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden);
                                          WifiDisconnectedVisibilty = (!connected && currentInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden);
                                      });
    }

    /// <summary>
    /// Maps a 0-100 quality to 0-5 bars: 1-19 is 1, 20-39 is 2, 40-59 is 3, 60-79 is 4, 80-100 is
    /// 5, and 0 is 0. For example, 55 gives 3. Negative values or values above 100 leave the bars
    /// unchanged.
    /// </summary>
    private void SetSignalQuality(int Quality)
    {
        if (Quality > 0 && Quality < 20)
        {
            SetSignalLevel(1);
        }
        else if (Quality >= 20 && Quality < 40)

            SetSignalLevel(2);

        else if (Quality >= 40 && Quality < 60)

            SetSignalLevel(3);

        else if (Quality >= 60 && Quality < 80)

            SetSignalLevel(4);

        else if (Quality >= 80 && Quality <= 100)
        {
            SetSignalLevel(5);
        }

        if (Quality == 0)
        {
            SetSignalLevel(0);
        }
    }

    /// <summary>
    /// Body of ClockThread. Refreshes Time and Date, then waits for the next whole minute, for as
    /// long as the static isClockRunning flag stays true.
    /// </summary>
    void ClockLoop(object data)
    {
        // isClockRunning is only checked after each sleep, so clearing it stops the loop within at
        // most 60 seconds, not at once.
        while (isClockRunning)
        {
            int SleepDuration = 60;
            DateTime CurrentDateTime = DateTime.Now;
            // Sleeps until the next minute boundary, not a flat minute, so the shown time changes
            // close to when the minute does. At 10:15:45 this gives (60 - 45) * 1000 = 15000 ms.
            SleepDuration = SleepDuration - CurrentDateTime.Second;
            SleepDuration = SleepDuration * 1000;
            UpdateDateTime();
            Thread.Sleep(SleepDuration);
        }
    }

    /// <summary>
    /// Level n sets the first n bar properties to one table string and the rest to the other.
    /// Values outside 0-5 change nothing.
    /// </summary>
    private void SetSignalLevel(int setLevel)
    {
        switch (setLevel)
        {
            case 0:
            Level1 = StringTable.Get(-586920078);
            Level2 = StringTable.Get(-586920078);
            Level3 = StringTable.Get(-586920078);
            Level4 = StringTable.Get(-586920078);
            Level5 = StringTable.Get(-586920078);
            break;
            case 1:
            Level1 = StringTable.Get(-586920064);
            Level2 = StringTable.Get(-586920078);
            Level3 = StringTable.Get(-586920078);
            Level4 = StringTable.Get(-586920078);
            Level5 = StringTable.Get(-586920078);
            break;
            case 2:
            Level1 = StringTable.Get(-586920064);
            Level2 = StringTable.Get(-586920064);
            Level3 = StringTable.Get(-586920078);
            Level4 = StringTable.Get(-586920078);
            Level5 = StringTable.Get(-586920078);
            break;
            case 3:
            Level1 = StringTable.Get(-586920064);
            Level2 = StringTable.Get(-586920064);
            Level3 = StringTable.Get(-586920064);
            Level4 = StringTable.Get(-586920078);
            Level5 = StringTable.Get(-586920078);
            break;
            case 4:
            Level1 = StringTable.Get(-586920064);
            Level2 = StringTable.Get(-586920064);
            Level3 = StringTable.Get(-586920064);
            Level4 = StringTable.Get(-586920064);
            Level5 = StringTable.Get(-586920078);
            break;
            case 5:
            Level1 = StringTable.Get(-586920064);
            Level2 = StringTable.Get(-586920064);
            Level3 = StringTable.Get(-586920064);
            Level4 = StringTable.Get(-586920064);
            Level5 = StringTable.Get(-586920064);
            break;
        }
    }

    /// <summary>
    /// Called by EnumWindows once per top-level window. Always returns true so enumeration
    /// continues past skipped or failing windows.
    /// </summary>
    private bool EnumWindowCallback(IntPtr hWnd, IntPtr lParam)
    {
        var text = Utils.GetWindowTitle(hWnd);
        if (Win32.IsWindowVisible(hWnd) &&
        !string.IsNullOrWhiteSpace(text) &&
        !ApplicationConstants.WhiteListWindows.Any(win => text.Equals(win)) &&
        IsTopLevelAppWindow(hWnd))
        {
            // Reading another process's main module can throw, for example on access denied or
            // when the process has exited. Such a window is left out.
            try
            {
                var processDetails = CreatePinnedAppEntry(hWnd, text.ToString());

                var procName = processDetails.GetTaskbarId().ToLower();
                var procPath = processDetails.ExePath.ToLower();
                // The blacklist is matched on the module name, ignoring case.
                if (ApplicationConstants.BlackListApps.Any(black => procName.Equals(black, StringComparison.InvariantCultureIgnoreCase)))
                {
                    return true;
                }

                TaskbarApplications.Add(processDetails);
            }
            catch (Exception)
            {
            }
        }

        return true;
    }

    /// <summary>
    /// Builds a running-window entry for hWnd from its owning process. Throws if the process cannot
    /// be opened or has gone; the caller swallows that.
    /// </summary>
    private PinnedAppEntry CreatePinnedAppEntry(IntPtr hWnd, string text)
    {
        uint pid          = 0;
        var  ProcessModel = new PinnedAppEntry();
        ProcessModel.SetWindowHandle(hWnd);

        // Tooltip text is kept only when ShowTooltip is on; otherwise Title is null.
        ProcessModel.Title = rootModel.ssModel.ShowTooltip ? text : null;
        Win32.GetWindowThreadProcessId(hWnd, out pid);
        var pathToExe = Process.GetProcessById((int)pid).MainModule.FileName;

        ProcessModel.SetTaskbarId(Process.GetProcessById((int)pid).MainModule.ModuleName);

        ProcessModel.ExePath = pathToExe;

        // Links the window to its pinned settings entry when the exe path matches one, ignoring
        // case. Null otherwise.
        var _getSettings = GetPinnedSettings(ProcessModel.ExePath);

        ProcessModel.SetAppSettings(_getSettings);
        ProcessModel.SetRootModel(rootModel);

        return ProcessModel;
    }

    /// <summary>
    /// Adds or removes pinned allowed apps to match AppsVisibility. Does nothing in single-app mode
    /// or when AppsVisibility is Collapsed.
    /// </summary>
    private void UpdatePinnedApps()
    {
        if (!rootModel.singleAppModel.SingleAppMode)
        {
            switch (AppsVisibility)
            {
            case System.Windows.Visibility.Visible:
            if (rootModel != null)
            {
                if (rootModel.allowedAppsModel != null)
                {
                    if (rootModel.allowedAppsModel.allowedapps != null && rootModel.allowedAppsModel.allowedapps.Count != 0 && rootModel.allowedAppsModel.allowedapps.Any(model => model.PinToTaskbar))
                    {
                        // Without a license only the first two entries of the allowed list are
                        // examined, pinned or not. With 5 allowed apps this gives 2 unlicensed and
                        // 5 licensed. With 1 app it gives 1.
                        int limit = rootModel.isLicensed || rootModel.allowedAppsModel.allowedapps.Count <= 2 ? rootModel.allowedAppsModel.allowedapps.Count : 2;
                        for (int i = 0; i < limit; i++)
                        {
                            var item = rootModel.allowedAppsModel.allowedapps[i];
                            // IsPinRunning is worked out for every examined entry from the
                            // running-window entries already in the collection. EnumWindowCallback
                            // must therefore have filled the collection first.
                            item.IsPinRunning = IsAppRunning(item);

                            if (item.PinToTaskbar)
                            {
                                // The reference check comes first, then a field-by-field check, so
                                // neither the same object nor an equal copy is added twice.
                                if (!TaskbarApplications.Contains(item))
                                {
                                    if (!IsAlreadyInTaskbar(item))
                                    {
                                        TaskbarApplications.Add(item);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            break;
            case System.Windows.Visibility.Hidden:
            // Walks backwards so removing an item does not shift the ones still to be visited.
            // Only pinned settings entries are removed; running-window entries stay.
            for (int i = TaskbarApplications.Count - 1; i >= 0; i--)
            {
                var item = TaskbarApplications[i];
                if (item is ApplicationSettingsModel)
                {
                    TaskbarApplications.Remove(item);
                }
            }
            break;
            }
        }
    }

    private void Initialize(bool restoreTaskbar)
    {
        // Network callbacks are registered before the first reads, so a change during setup still
        // reaches a handler.
        Init_HandleNetworkState();
        RefreshWifiSignal();
        InitializeNetworkAddressChangeListener();
        InitPowerModeListener();
        UpdateNetworkState();
        // Seeds the signal level from the hardware manager. Because this runs after
        // RefreshWifiSignal, the level shown after construction comes from this call.
        Network_PropertyChanged(this, null);
        ApplyTaskbarLayout(rootModel);
        InitRNTPThreadRunState();
        StartVolumeIconLoad();
        UpdateBrightnessIcon();
        Init_MainListener();
        // Running windows are listed before AppsVisibility is set, because that setter runs
        // UpdatePinnedApps, which needs the running entries to mark pinned apps as running.
        Win32.EnumWindows(EnumWindowCallback, IntPtr.Zero);
        AppsVisibility = restoreTaskbar ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        // Unlike ApplyTaskbarColor, this assigns the color even when it is null or blank.
        TaskbarBackground = rootModel.ssModel.TaskbarColor;
    }

    /// <summary>
    /// Reads the current power line state first, so the charge icon is right before any event
    /// arrives.
    /// </summary>
    private void InitPowerModeListener()
    {
        UpdateChargeIcon(System.Windows.Forms.SystemInformation.PowerStatus.PowerLineStatus == System.Windows.Forms.PowerLineStatus.Online);
        Microsoft.Win32.SystemEvents.PowerModeChanged += OnPowerModeChanged;
    }

    /// <summary>
    /// Broadcasts and registers the change handler only when a TrayIconHost instance exists.
    /// Otherwise tray changes do not refresh notifications.
    /// </summary>
    private void Init_MainListener()
    {
        if (TrayIconHost.Instance != null)
        {
            TrayIconHost.Instance.BroadcastWindowMessage();
            TrayIconHost.Instance.AddChangeHandler(new TrayIconHost.ChangeHandler(Init_MethodInvoker));
        }
    }

    private void Init_MethodInvoker()
    {
        RefreshNotifications(false);
    }

    /// <summary>
    /// isServerRefresh is true only when the call comes from the view model's Refreshed event.
    /// Skipping Refresh then keeps a refresh started by the view model from being sent back to it.
    /// </summary>
    private void RefreshNotifications(bool isServerRefresh)
    {
        OnPropertyChanged(StringTable.Get(-586920044));
        OnPropertyChanged(StringTable.Get(-586920006));
        OnPropertyChanged(StringTable.Get(-586919998));
        OnPropertyChanged(StringTable.Get(-586912404));
        if (!isServerRefresh)
        {
            if (NotificationViewModel != null)
                NotificationViewModel.Refresh();
        }
    }

    /// <summary>
    /// Errors are logged so construction continues without these callbacks. A hardware disconnect
    /// sets the bars to 0.
    /// </summary>
    private void Init_HandleNetworkState()
    {
        try
        {
            if (AppSettings.WifiManager != null)
                AppSettings.WifiManager.AddNotificationCallback(new WlanClient.WlanNotificationCallback(OnWlanNotification));
            AppSettings.HardwareManager.AddConnectedHandler(new EventHandler<EventArgs>(Network_PropertyChanged));
            AppSettings.HardwareManager.AddDisconnectedHandler(new EventHandler<EventArgs>((sender, e) =>
            {
                SetSignalQuality(0);
            }));
        }
        catch (Exception ex)
        {
            Logger.LogMessage(StringTable.Get(-586882168) + ex.Message);
            Logger.LogMessage(StringTable.Get(-586882168) + ex.StackTrace);
        }
    }

    private void InitializeNetworkAddressChangeListener()
    {
        try
        {
            NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(OnNetworkAddressChanged);
        }
        catch (Exception ex)
        {
            Logger.LogMessage(StringTable.Get(-586882168) + ex.Message);
            Logger.LogMessage(StringTable.Get(-586882168) + ex.StackTrace);
        }
    }

    public void OnNetworkAddressChanged(object sender, EventArgs e)
    {
        UpdateNetworkState();
    }

    private void Network_PropertyChanged(object sender, EventArgs e)
    {
        if (AppSettings.HardwareManager.IsConnected())
        {
            SetSignalQuality(AppSettings.HardwareManager.GetSignalPercent());
        }
        else
        {
            SetSignalQuality(0);
        }
        return;
    }

    /// <summary>
    /// Synchronized locks on this instance, so overlapping WLAN callbacks refresh one at a time.
    /// Scan-complete notifications are skipped; every other code triggers a refresh.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    private void OnWlanNotification(ref WlanClient.WlanNotificationData notificationState, IntPtr context)
    {
        if (notificationState.GetNotificationCode() != WlanClient.WlanNotificationCode.wlan_notification_acm_scan_complete)
        {
            RefreshWifiSignal();
        }
    }

    /// <summary>
    /// isClockRunning is static, so this stops the clock loop of every instance.
    /// </summary>
    protected override void DisposeResources()
    {
        isClockRunning = false;
        if (AppSettings.WifiManager != null)
            AppSettings.WifiManager.RemoveNotificationCallback(new WlanClient.WlanNotificationCallback(OnWlanNotification));
        NetworkChange.NetworkAddressChanged -= new NetworkAddressChangedEventHandler(OnNetworkAddressChanged);
    }

    /// <summary>
    /// Order matters: clearing and re-listing windows before UpdatePinnedApps lets IsPinRunning
    /// reflect the windows open right now. On failure the error is logged and the list stays as far
    /// as it got.
    /// </summary>
    private void RefreshTaskbarApps()
    {
        try
        {
            TaskbarApplications.Clear();
            Win32.EnumWindows(EnumWindowCallback, IntPtr.Zero);
            UpdatePinnedApps();
        }
        catch (Exception ex)
        {
            Logger.LogMessage(StringTable.Get(-586882168) + ex.StackTrace);
        }
    }

    /// <summary>
    /// Other popups are closed even when WifiCenter is off.
    /// </summary>
    private void OpenWifiCenter()
    {
        CloseNotification();
        if (rootModel.ssModel.WifiSettingsModel.WifiCenter)
        {
            NetworkSettingsLauncher.ShowSettings(rootModel);
        }
    }

    /// <summary>
    /// Toggles the tray popup: the first call shows it, the next closes it. Volume and brightness
    /// popups are closed first so only one popup shows at a time.
    /// </summary>
    private void OpenTrayWindow()
    {
        CloseVolumeWindow();
        CloseBrightness();
        // The tray view model is static, so it is created once and reused by every
        // TaskbarViewModel instance and every opening.
        if (trayIconsViewModel == null)
        {
            trayIconsViewModel = new TrayIconsViewModel(rootModel);
        }
        trayIconsViewModel.RemoveClosedIcons();
        if (trayWindow == null)
        {
            trayWindow = new WindowActivator();
            trayWindow.SourceInitialized += OnPopupSourceInitialized;
            trayWindow.DataContext = trayIconsViewModel;
            trayWindow.Show();
            return;
        }
        CloseTrayWindow();
    }

    /// <summary>
    /// The HWND exists only once SourceInitialized fires, so the handle is captured here. All three
    /// popup kinds share one static handle, and the latest one opened wins.
    /// </summary>
    private void OnPopupSourceInitialized(object sender, EventArgs e)
    {
        try
        {
            System.Windows.Window popupWindow = null;
            if (sender is WindowActivator)
            {
                popupWindow = sender as WindowActivator;
            }
            else if (sender is AttachedPanelWindow)
            {
                popupWindow = sender as AttachedPanelWindow;
            }
            else if (sender is OverlayWindow)
            {
                popupWindow = sender as OverlayWindow;
            }
            if (popupWindow != null)
            {
                popupWindowHandle = new System.Windows.Interop.WindowInteropHelper(popupWindow).Handle;
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    private void CloseNotification()
    {
        try
        {
            CloseTrayWindow();
            CloseVolumeWindow();
            CloseBrightness();
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    /// <summary>
    /// Restores an already running keyboard process found by exact, case-sensitive name; otherwise
    /// launches one. Other popups close first.
    /// </summary>
    private void ShowTouchKeyboard()
    {
        CloseNotification();
        var keyboardProcess = Process.GetProcesses().Where(process => process.ProcessName == keyboardProcessName).FirstOrDefault();
        if (keyboardProcess == null)
        {
            WindowManager.LaunchTouchKeyboard(rootModel);
            return;
        }
        Win32.ShowWindowAsync(keyboardProcess.MainWindowHandle, Win32.ShowWindowCommands.Restore);
    }

    /// <summary>
    /// Notifications is TrayIconHost's static list, so clearing it affects every view that shows
    /// it.
    /// </summary>
    private void ClearNotifications()
    {
        Notifications.Clear();
        RefreshNotifications(false);
    }

    /// <summary>
    /// A non-null NotificationViewModel means the window is open. The second call dismisses it and
    /// clears the field, so the next call opens a new one.
    /// </summary>
    private void ToggleNotificationWindow()
    {
        CloseNotification();
        if (NotificationViewModel == null)
        {
            NotificationViewModel = new NotificationViewModel(rootModel);
            NotificationViewModel.AddRefreshed(new EventHandler<EventArgs>(OnNotificationsRefreshed));
            PopupWindow notificationWindow = new PopupWindow(NotificationViewModel);
            // Closing the notification window clears all notifications.
            notificationWindow.Closing += OnNotificationWindowClosing;
            notificationWindow.Show();
            return;
        }
        NotificationViewModel.RaiseDismissed();
        NotificationViewModel = null;
    }

    private void SwitchToVolumeWindow()
    {
        CloseTrayWindow();
        CloseBrightness();
        // Runs ShowVolumeWindow on a new thread, which hands the window work back to the UI
        // thread.
        new Thread(ShowVolumeWindow).Start();
    }

    private void CloseTrayWindow()
    {
        try
        {
            if (trayWindow != null)
            {
                // Close comes before the handler is removed. Clearing the field lets the next
                // toggle build a fresh window.
                trayWindow.Close();
                trayWindow.SourceInitialized -= OnPopupSourceInitialized;
                trayWindow = null;
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    private void CloseBrightness()
    {
        if (brightnessWindow != null)
        {
            brightnessWindow.Close();
            brightnessWindow.SourceInitialized -= OnPopupSourceInitialized;
            brightnessWindow = null;
        }
    }

    private void CloseVolumeWindow()
    {
        if (volumeWindow != null)
        {
            volumeWindow.Close();
            volumeWindow.SourceInitialized -= OnPopupSourceInitialized;
            volumeWindow = null;
        }
    }

    /// <summary>
    /// Toggles the brightness popup. The tray and volume popups close even when BrightnessControl
    /// is off and nothing opens.
    /// </summary>
    private void CreateBrightnessWindow()
    {
        CloseTrayWindow();
        CloseVolumeWindow();
        if (rootModel.ssModel.BrightnessControl)
        {
            try
            {
                if (brightnessWindow == null)
                {
                    brightnessWindow = new AttachedPanelWindow();
                    brightnessWindow.SourceInitialized += OnPopupSourceInitialized;
                    BrightnessViewModel brightnessViewModel = new BrightnessViewModel();
                    brightnessWindow.DataContext = brightnessViewModel;
                    brightnessWindow.Show();
                }
                else
                {
                    CloseBrightness();
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
    }

    /// <summary>
    /// battLevel is a percentage. The label is formatted before scaling so it shows the percent.
    /// The point's Y is the empty fraction: 75 gives Y = 0.25.
    /// </summary>
    private void SetBatteryLevel(double battLevel)
    {
        try
        {
            BatteryPercentageLabel = string.Format(StringTable.Get(-586919956), battLevel);
            battLevel = battLevel / 100;
            BatteryLevel = new System.Windows.Point(0, 1 - battLevel);
        }
        catch (Exception ex)
        {
            Logger.LogMessage(StringTable.Get(-586882168) + ex.StackTrace);
        }
    }

    /// <summary>
    /// Suspend and resume events are ignored; only StatusChange re-reads the power line state.
    /// </summary>
    private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
    {
        if (e.Mode == PowerModes.StatusChange)
        {
            UpdateChargeIcon(System.Windows.Forms.SystemInformation.PowerStatus.PowerLineStatus == System.Windows.Forms.PowerLineStatus.Online);
        }
    }

    private void InitRNTPThreadRunState()
    {
        // A background thread, so a loop that is still sleeping never keeps the process alive on
        // exit. Each instance starts its own loop and overwrites the static ClockThread reference.
        ClockThread = new Thread(ClockLoop)
        {
            IsBackground = true
        };
        // Set before Start, so the loop never tests the flag while it is still false and exits at
        // once.
        isClockRunning = true;
        ClockThread.Start();
    }

    /// <summary>
    /// Case-insensitive exe-path match against running-window entries only.
    /// </summary>
    private bool IsAppRunning(ApplicationSettingsModel AppModel)
    {
        return TaskbarApplications.OfType<PinnedAppEntry>().Cast<PinnedAppEntry>().Any(model => model.ExePath.Equals(AppModel.ExePath, StringComparison.InvariantCultureIgnoreCase));
    }

    /// <summary>
    /// Field-by-field match with exact, case-sensitive strings. This catches a different instance
    /// that holds the same values.
    /// </summary>
    private bool IsAlreadyInTaskbar(ApplicationSettingsModel AppModel)
    {
        return TaskbarApplications.OfType<ApplicationSettingsModel>().Cast<ApplicationSettingsModel>().Any(model =>
                                                                                                          model.IsIdleTimeoutApp == AppModel.IsIdleTimeoutApp &&
                                                                                                          model.RunAsAdmin == AppModel.RunAsAdmin &&
                                                                                                          model.HideIconOnHomeScreen == AppModel.HideIconOnHomeScreen &&
                                                                                                          model.LaunchAtStarup == AppModel.LaunchAtStarup &&
                                                                                                          model.PinToTaskbar == AppModel.PinToTaskbar &&
                                                                                                          model.Label == AppModel.Label &&
                                                                                                          model.Parameter == AppModel.Parameter &&
                                                                                                          model.WorkingDirectory == AppModel.WorkingDirectory &&
                                                                                                          model.ExePath == AppModel.ExePath &&
                                                                                                          model.IconPath == AppModel.IconPath &&
                                                                                                          model.Position == AppModel.Position);
    }

    /// <summary>
    /// Null for a blank path or when no pinned entry has that exe path.
    /// </summary>
    private ApplicationSettingsModel GetPinnedSettings(string appexepath)
    {
        ApplicationSettingsModel setting = null;
        if (!string.IsNullOrWhiteSpace(appexepath))
        {
            setting = rootModel.allowedAppsModel.allowedapps.Where(model => model.PinToTaskbar && model.ExePath.Equals(appexepath, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
        }
        return setting;
    }

    /// <summary>
    /// Starts at the root owner and follows last-active popups until it reaches a visible one or
    /// the chain ends. The window counts only when it is that end window and its class is not in
    /// ExcludeWindowClasses.
    /// </summary>
    private bool IsTopLevelAppWindow(IntPtr hWnd)
    {
        var root = Win32.GetAncestor(hWnd, Win32.GetAncestorFlags.GetRootOwner);
        IntPtr HWND_tmp;
        // GetLastActivePopup returns its argument when there is no popup, which ends the loop.
        while ((HWND_tmp = Win32.GetLastActivePopup(root)) != root)
        {
            if (Win32.IsWindowVisible(HWND_tmp))
            {
                break;
            }
            root = HWND_tmp;
        }

        var className = Utils.GetWindowClassName(hWnd);
        var isExcluded = ApplicationConstants.ExcludeWindowClasses.Any(wndClass => string.Equals(wndClass, className, StringComparison.InvariantCultureIgnoreCase));
        return root == hWnd && !isExcluded;
    }

    internal void OnTaskbarWindowChanged(IntPtr hWnd)
    {
        try
        {
            RefreshTaskbarApps();
        }
        catch (Exception ex)
        {
            Logger.LogMessage(StringTable.Get(-586882168) + ex.StackTrace);
        }
    }

    internal void OnForegroundChanged(System.IntPtr HWND_LastActive)
    {
        // Acts only when a popup handle has been recorded and the new foreground is a real window
        // other than that popup. Switching to the popup itself keeps it open.
        if (popupWindowHandle != System.IntPtr.Zero && HWND_LastActive != System.IntPtr.Zero && HWND_LastActive != popupWindowHandle)
        {
            CloseNotification();
        }
    }

    internal void OnWindowCreated(IntPtr hWnd)
    {
        RefreshTaskbarApps();
    }

    public ObservableCollection<object> TaskbarApplications
    {
        get
        {
            return taskbarApplications;
        }

        set
        {
            taskbarApplications = value;
        }
    }

    /// <summary>
    /// A shared static list from TrayIconHost, not owned by this instance.
    /// </summary>
    public ObservableCollection<NotifyIconWrapper> Notifications
    {
        get
        {
            return TrayIconHost.NotifiedIcons;
        }
    }

    public bool NewNotification
    {
        get
        {
            return Notifications.Count != 0;
        }
    }

    /// <summary>
    /// Counts above 99 are shown as a fixed table string, so 100 shows that string instead of
    /// "100".
    /// </summary>
    public string NotificationCount
    {
        get
        {
            if (Notifications.Count > 99)
                return StringTable.Get(-586919965);
            return Notifications.Count.ToString();
        }
    }

    public string NotificationToolTip
    {
        get
        {
            // Zero and one use fixed texts; from two on, the count is formatted in.
            string text = Notifications.Count == 0 ? StringTable.Get(-586920418) : StringTable.Get(-586919943);
            if (Notifications.Count > 1)
                text = string.Format(StringTable.Get(-586920411), Notifications.Count);
            return text;
        }
    }

    public string TaskbarBackground
    {
        get
        {
            return taskbarBackground;
        }

        set
        {
            taskbarBackground = value;
            OnPropertyChanged(StringTable.Get(-586920375));
        }
    }

    public ImageSource TaskbarIcon
    {
        get
        {
            return AppHelpers.LoadImageSource(StringTable.Get(-586920367));
        }
    }

    /// <summary>
    /// Shown only for a non-default keyboard type and only when the file behind TaskbarIcon exists.
    /// </summary>
    public System.Windows.Visibility KeyboardButtonVisibility
    {
        get
        {
            return rootModel.ssModel.TouchKeyboard != TouchKeyboardType.Default && File.Exists(StringTable.Get(-586920367)) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
    }

    public ImageSource VolumeIcon
    {
        get
        {
            return volumeIcon;
        }

        set
        {
            volumeIcon = value;
            OnPropertyChanged(StringTable.Get(-586920275));
        }
    }

    public ImageSource BrightnessIcon
    {
        get
        {
            return brightnessIcon;
        }

        set
        {
            brightnessIcon = value;
            OnPropertyChanged(StringTable.Get(-586920262));
        }
    }

    public System.Windows.Visibility VolumeVisible
    {
        get
        {
            return rootModel.ssModel.VolumeSettingsModel.VolumeButton ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
    }

    public System.Windows.Visibility BrightnessVisible
    {
        get
        {
            return Utils.IsBrightnessSupported() && rootModel.ssModel.BrightnessControl ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
    }

    public bool WifiCenterEnable
    {
        get
        {
            return rootModel.ssModel.WifiSettingsModel.WifiCenter;
        }
    }

    /// <summary>
    /// The setter re-runs UpdatePinnedApps, so switching between Visible and Hidden adds or removes
    /// pinned entries.
    /// </summary>
    public System.Windows.Visibility AppsVisibility
    {
        get
        {
            return appsVisibility;
        }

        set
        {
            appsVisibility = value;
            OnPropertyChanged(StringTable.Get(-586920249));
            UpdatePinnedApps();
        }
    }

    public System.Windows.Input.ICommand NotificationClick
    {
        get
        {
            if (notificationClick == null)
            {
                notificationClick = new Utility.Common.RelayCommand(OpenNotifications);
            }
            return notificationClick;
        }
    }

    public System.Windows.Input.ICommand TaskbarClick
    {
        get
        {
            if (taskbarClick == null)
            {
                taskbarClick = new Utility.Common.RelayCommand(OpenKeyboard);
            }
            return taskbarClick;
        }
    }

    public System.Windows.Input.ICommand VolumeClick
    {
        get
        {
            if (volumeClick == null)
            {
                volumeClick = new Utility.Common.RelayCommand((_) => SwitchToVolumeWindow());
            }
            return volumeClick;
        }
    }

    public System.Windows.Input.ICommand BrightnessClick
    {
        get
        {
            if (brightnessClick == null)
            {
                brightnessClick = new Utility.Common.RelayCommand((_) => CreateBrightnessWindow());
            }
            return brightnessClick;
        }
    }

    public System.Windows.Input.ICommand TrayClick
    {
        get
        {
            if (trayClick == null)
            {
                trayClick = new Utility.Common.RelayCommand(OpenTrayItem);
            }
            return trayClick;
        }
    }

    public System.Windows.Input.ICommand WifiCenterClick
    {
        get
        {
            if (wifiCenterClick == null)
            {
                wifiCenterClick = new Utility.Common.RelayCommand((_) => OpenWifiCenter());
            }
            return wifiCenterClick;
        }
    }

    public System.Windows.Visibility NotificationsButtonVisibility
    {
        get
        {
            return rootModel.ssModel.Notifications ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
    }

    public System.Windows.Visibility RebootButtonVisibility
    {
        get
        {
            return rootModel.ssModel.Reboot ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
    }

    public System.Windows.Visibility ShutdownButtonVisibility
    {
        get
        {
            return rootModel.ssModel.Shutdown ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
    }

    public System.Windows.Input.ICommand RebootClick
    {
        get
        {
            if (rebootClick == null)
            {
                rebootClick = new Utility.Common.RelayCommand(RebootDevice);
            }
            return rebootClick;
        }
    }

    /// <summary>
    /// Starts the configured command in a hidden window, only after Yes.
    /// </summary>
    private void RebootWithConfirmation()
    {
        if (MessageBox.Show(StringTable.Get(-586920240), StringTable.Get(-586883462), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
        {
            bool starterror = new Process()
            {
                StartInfo = { FileName = StringTable.Get(-586891693), WindowStyle = ProcessWindowStyle.Hidden, Arguments = StringTable.Get(-586891678) }
            }.Start();
        }
    }

    public System.Windows.Input.ICommand ShutdownClick
    {
        get
        {
            if (shutdownClick == null)
            {
                shutdownClick = new Utility.Common.RelayCommand(ShutdownDevice);
            }
            return shutdownClick;
        }
    }

    /// <summary>
    /// Asks for confirmation, adjusts a privilege on this process's token, then calls
    /// ExitWindowsEx. Nothing happens on No.
    /// </summary>
    private void NativeShutdown()
    {
        IntPtr hToken = IntPtr.Zero;
        if (MessageBox.Show(StringTable.Get(-586920696), StringTable.Get(-586883462), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
        {
            IntPtr cp = Win32.GetCurrentProcess();
            Win32.OpenProcessToken(cp, 40, ref hToken);
            Win32.TokPriv1Luid tkp;
            tkp.Count = 1;
            tkp.Luid = 0L;
            tkp.Attr = 2;
            Win32.LookupPrivilegeValue(null, StringTable.Get(-586920642), ref tkp.Luid);
            Win32.AdjustTokenPrivileges(hToken, false, ref tkp, 0, IntPtr.Zero, IntPtr.Zero);
            Win32.ExitWindowsEx((uint)Win32.ExitWindows.ShutDown, (uint)Win32.ShutdownReason.MajorOther);
        }
    }

    public System.Windows.Visibility LogoffButtonVisibility
    {
        get
        {
            return rootModel.ssModel.Logoff ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
    }

    public System.Windows.Input.ICommand LogoffClick
    {
        get
        {
            if (logoffClick == null)
            {
                logoffClick = new Utility.Common.RelayCommand(LogOff);
            }
            return logoffClick;
        }
    }

    private void LogOffWithConfirmation()
    {
        if (MessageBox.Show(StringTable.Get(-586920636), StringTable.Get(-586883462), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
        {
            AppHelpers.LogOffWindows();
        }
    }

    public System.Windows.Visibility DateVisiblility
    {
        get
        {
            return dateVisibility;
        }

        set
        {
            dateVisibility = value;
            OnPropertyChanged(StringTable.Get(-586920580));
        }
    }

    public double WindowHeight
    {
        get
        {
            return windowHeight;
        }

        set
        {
            windowHeight = value;
            OnPropertyChanged(StringTable.Get(-586920570));
        }
    }

    public double BatteryHeight
    {
        get
        {
            return batteryHeight;
        }

        set
        {
            batteryHeight = value;
            OnPropertyChanged(StringTable.Get(-586920555));
        }
    }

    public string BatteryPercentageLabel
    {
        get
        {
            return batteryPercentageLabel;
        }

        set
        {
            batteryPercentageLabel = value;
            OnPropertyChanged(StringTable.Get(-586920543));
        }
    }

    public System.Windows.Visibility ChargeIconVisibility
    {
        get
        {
            return chargeIconVisibility;
        }

        set
        {
            chargeIconVisibility = value;
            OnPropertyChanged(StringTable.Get(-586920510));
        }
    }

    public double IconDimension
    {
        get
        {
            return iconDimension;
        }

        set
        {
            iconDimension = value;
            OnPropertyChanged(StringTable.Get(-586920471));
        }
    }

    public double NotificationDimension
    {
        get
        {
            return notificationDimension;
        }

        set
        {
            notificationDimension = value;
            OnPropertyChanged(StringTable.Get(-586920459));
        }
    }

    public double VolumeDimension
    {
        get
        {
            return volumeDimension;
        }

        set
        {
            volumeDimension = value;
            OnPropertyChanged(StringTable.Get(-586920935));
        }
    }

    public NotificationViewModel NotificationViewModel
    {
        get
        {
            return notificationViewModel;
        }

        set
        {
            notificationViewModel = value;
        }
    }

    /// <summary>
    /// SystemParameters gives the primary screen width in WPF units.
    /// </summary>
    public double WindowWidth
    {
        get
        {
            return SystemParameters.PrimaryScreenWidth;
        }
    }

    public System.Windows.Point BatteryLevel
    {
        get
        {
            return batteryLevel;
        }

        set
        {
            batteryLevel = value;
            OnPropertyChanged(StringTable.Get(-586920925));
        }
    }

    public string Time
    {
        get
        {
            return time;
        }

        set
        {
            time = value;
            OnPropertyChanged(StringTable.Get(-586920882));
        }
    }

    public string Date
    {
        get
        {
            return date;
        }

        set
        {
            date = value;
            OnPropertyChanged(StringTable.Get(-586920891));
        }
    }

    public string Level1
    {
        get
        {
            return level1;
        }

        set
        {
            level1 = value;
            OnPropertyChanged(StringTable.Get(-586920872));
        }
    }

    public string Level2
    {
        get
        {
            return level2;
        }

        set
        {
            level2 = value;
            OnPropertyChanged(StringTable.Get(-586920851));
        }
    }

    public string Level3
    {
        get
        {
            return level3;
        }

        set
        {
            level3 = value;
            OnPropertyChanged(StringTable.Get(-586920834));
        }
    }

    public string Level4
    {
        get
        {
            return level4;
        }

        set
        {
            level4 = value;
            OnPropertyChanged(StringTable.Get(-586920845));
        }
    }

    public string Level5
    {
        get
        {
            return level5;
        }

        set
        {
            level5 = value;
            OnPropertyChanged(StringTable.Get(-586920828));
        }
    }

    /// <summary>
    /// While apps are Visible, selecting a pinned settings entry launches it through the password
    /// check. Running-window entries, and any selection while Hidden, only update the property.
    /// </summary>
    public object SelectedApplication
    {
        get
        {
            return selectedApplication;
        }

        set
        {
            selectedApplication = value;
            OnPropertyChanged(StringTable.Get(-586920807));
            switch (AppsVisibility)
            {
            case System.Windows.Visibility.Visible:
            if (selectedApplication != null && selectedApplication is ApplicationSettingsModel)
            {
                ApplicationSettingsModel model = selectedApplication as ApplicationSettingsModel;
                SureLockUtils.CheckPasswordAndLaunchApplication(model, rootModel, false, null);
            }
            break;
            case System.Windows.Visibility.Hidden:
            break;
            }
        }
    }

    private void ClosePopup(object param)
    {
        CloseNotification();
    }

    /// <summary>
    /// Runs on its own thread (see StartVolumeIconLoad). Chooses an icon path from
    /// DisplayBrightness and swaps VolumeIcon only when the path differs and the file exists.
    /// </summary>
    private void LoadVolumeIcon()
    {
        string iconPath = null;
        // Stays true when there is no current BitmapImage or the comparison throws, so the icon is
        // then reloaded.
        bool isChanged = true;
        if (DisplayBrightness.IsDimmed())
        {
            iconPath = StringTable.Get(-586920769);
        }
        else
        {
            var currentVol = DisplayBrightness.GetBrightnessPercent();
            if (currentVol == 0)
                iconPath = StringTable.Get(-586920714);
            else if (currentVol >= 1 && currentVol <= 33)
                iconPath = StringTable.Get(-586919115);
            else if (currentVol >= 34 && currentVol <= 65)
                iconPath = StringTable.Get(-586919056);
            else if (currentVol >= 65 && currentVol <= 100)
                iconPath = StringTable.Get(-586918961);
        }
        if (VolumeIcon != null)
        {
            var old = VolumeIcon as BitmapImage;
            if (old != null)
            {
                try
                {
                    // BitmapImage is a DispatcherObject owned by the UI thread, so this worker
                    // thread reads its UriSource through the dispatcher.
                    Application.Current.Dispatcher.Invoke(new Action(() => { isChanged = !old.UriSource.OriginalString.Equals(iconPath); }));
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        // File.Exists returns false for a null path, so no image is set when no range matched. A
        // missing file keeps the old icon.
        if (isChanged && File.Exists(iconPath))
            Application.Current.Dispatcher.Invoke(new Action(() => { VolumeIcon = new BitmapImage(new Uri(iconPath, UriKind.RelativeOrAbsolute)); }));
    }

    private void OnNotificationsRefreshed(object sender, EventArgs e)
    {
        RefreshNotifications(true);
    }

    private void OnNotificationWindowClosing(object sender, CancelEventArgs e)
    {
        ClearNotifications();
    }

    private void ShowVolumeWindow()
    {
        if (rootModel.ssModel.VolumeSettingsModel.VolumeButton)
        {
            try
            {
                // The window is created and shown inside Dispatcher.Invoke because a WPF window
                // belongs to the thread that creates it, and this method runs on a worker thread.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                                                                 {
                                                                     if (volumeWindow == null)
                                                                     {
                                                                         volumeWindow = new OverlayWindow();
                                                                         VolumeViewModel volumeviewModel = new VolumeViewModel(rootModel);
                                                                         volumeWindow.SourceInitialized += OnPopupSourceInitialized;
                                                                         volumeWindow.DataContext = volumeviewModel;
                                                                         volumeWindow.Show();
                                                                     }
                                                                     else
                                                                     {
                                                                         CloseVolumeWindow();
                                                                     }

                                                                 }));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
    }

    private void OpenNotifications(object obj)
    {
        ToggleNotificationWindow();
    }

    private void OpenKeyboard(object obj)
    {
        ShowTouchKeyboard();
    }

    private void OpenTrayItem(object obj)
    {
        OpenTrayWindow();
    }

    private void RebootDevice(object obj)
    {
        RebootWithConfirmation();
    }

    private void ShutdownDevice(object obj)
    {
        NativeShutdown();
    }

    private void LogOff(object obj)
    {
        LogOffWithConfirmation();
    }
}
