/*
 * Hosts Windows Forms WebBrowser controls inside a WPF window. The host is either a single browser
 * filling BrowserHostGrid or a TabControl whose tabs each wrap a browser, or a website list, in a
 * WindowsFormsHost. The constructor loads settings through static loader properties, copies the
 * display options into flags, builds the bars and the browser layout, and hooks window messages
 * and network changes; Window_Loaded then navigates to the website index given to the constructor.
 * Every navigation passes through bw_Navigating and bw_Navigated, which check the address with the
 * static URL validator, cancel rejected addresses and keep ReferenceURI for Refresh. Most actions
 * go through GetSelectedWebBrowser, so they act on whichever tab is selected, and the static
 * settings are replaced each time a window is constructed.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Forms.Integration;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Win32;
using Utility;
using Utility.Common;
using Utility.Enum;
using Utility.Model;
using WebBrowser = System.Windows.Forms.WebBrowser;

namespace App.Browser
{
    /// <summary>
    /// Interaction logic for BrowserView.xaml
    /// </summary>
    public sealed partial class BrowserView : Window
    {
        /// <summary>
        /// Standard Win32 message ids that HandleForwmMessages reacts to; any other message passes
        /// through untouched.
        /// </summary>
        private const int WM_GETMINMAXINFO = 0x0024;
        private const int WM_COPYDATA = 0x004A;
        private const int WM_PARENTNOTIFY = 0x0210;
        /// <summary>
        /// Compared with COPYDATASTRUCT.dwData in the WM_COPYDATA branch; copy-data messages
        /// carrying any other tag are ignored.
        /// </summary>
        private const int NAVIGATE_TO_PDF = 42;
        /// <summary>
        /// Passed to MonitorFromWindow so that a window lying off every monitor still resolves to
        /// the closest one instead of producing a zero handle.
        /// </summary>
        private const int MONITOR_DEFAULTTONEAREST = 2;
        /// <summary>
        /// Session option id given to UrlMkSetSessionOption in NavigateToResource to set the user
        /// agent string for requests made through the URL moniker layer.
        /// </summary>
        private const int URLMON_OPTION_USERAGENT = 0x10000001;

        /// <summary>
        /// Plain backing fields for the Get/Set method pairs below; ApplyConfigSetting fills them
        /// from the display settings and re-fills them on every navigation event.
        /// </summary>
        private int numberOfTabs;
        private bool zoomEnabled;
        private int defaultZoomLevel;
        private bool runAtStartup;
        private bool clearCacheOnExit;
        private bool networkDetectEnabled;
        /// <summary>
        /// Website list shown in new tabs; it stays null unless tab browsing is enabled, because
        /// only LoadWebsiteList assigns it.
        /// </summary>
        private ObservableCollection<WebsiteSettingsModel> websites;
        private WebsiteSettingsModel _selectedWebsite;
        /// <summary>
        /// Created only in tab browsing mode by CreateTabControl; GetSelectedTab,
        /// GetSelectedWebBrowser and bw_ProgressChanged test it for null before use.
        /// </summary>
        private TabControl tabControl;

        #region Public Methods
        /// <summary>
        /// ctr
        /// </summary>
        /// <param name="pintWebsiteIndex"></param>
        /// <param name="pblnIsBrowserActive"></param>
        public BrowserView(int pintWebsiteIndex, bool pblnIsBrowserActive)
        {
            Logger.eu(Strings.co(-1426028885));
            // InitializeComponent has to run first, because the settings steps below set
            // Visibility on named XAML elements and add children to BrowserHostGrid.
            InitializeComponent();
            // Both values are stored before InitializeDefaultProperties, since the loader and
            // validator are built from IsBrowserActive and Window_Loaded later navigates to
            // CurrentWsIndex.
            this.CurrentWsIndex = pintWebsiteIndex;
            this.IsBrowserActive = pblnIsBrowserActive;
            this.InitializeDefaultProperties();
            Logger.eu(Strings.co(-1426028927));
        }
        #endregion

        #region Properties
        /// <summary>
        /// IsBrowserActive
        /// </summary>
        private bool IsBrowserActive { get; set; }

        /// <summary>
        /// Validates the addresses the browser may display.
        /// </summary>
        private static bb UrlValidator { get; set; }

        /// <summary>
        /// Loaded browser settings.
        /// </summary>
        private static BrowserSettingsModel BrowserSettings { get; set; }

        /// <summary>
        /// Loader of the browser settings.
        /// </summary>
        private static BrowserSettingsLoader SettingsLoader { get; set; }

        /// <summary>
        /// for initialize CurrentURLIndex
        /// </summary>
        private int CurrentWsIndex { get; set; }

        /// <summary>
        /// TitleBar
        /// </summary>
        private bool IsTitleBar { get; set; }

        /// <summary>
        /// SecurityWarning
        /// </summary>
        private bool IsSecurityWarning { get; set; }

        /// <summary>
        /// NavigationURl
        /// </summary>
        private bool IsNavigationURl { get; set; }

        /// <summary>
        /// Browser Agent
        /// </summary>
        private string BrowserAgent { get; set; }

        /// <summary>
        /// ContextMenuSettingsModel
        /// </summary>
        private ContextMenuSettingsModel ContextMenuSettingsModel { get; set; }

        /// <summary>
        /// Reference URI
        /// </summary>
        private Uri ReferenceURI { get; set; }

        /// <summary>
        /// ContextMenu
        /// </summary>
        private bool IsContextMenu { get; set; }

        /// <summary>
        /// FullScreen
        /// </summary>
        private bool IsFullScreen { get; set; }

        /// <summary>
        /// ToastMessage
        /// </summary>
        private bool IsToastMessage { get; set; }

        /// <summary>
        /// Toolbar
        /// </summary>
        private bool IsToolbar { get; set; }

        /// <summary>
        /// LoadProgress
        /// </summary>
        private bool IsLoadProgress { get; set; }

        /// <summary>
        /// EnableTabs
        /// </summary>
        private bool IsEnableTabBrowsing { get; set; }

        /// <summary>
        /// These accessors only read or write the fields; they neither validate nor notify, so
        /// nothing reacts when a value changes after startup.
        /// </summary>
        public int GetNumberOfTabs()
        {
            return this.numberOfTabs;
        }

        public void SetNumberOfTabs(int value)
        {
            this.numberOfTabs = value;
        }

        public bool GetZoomEnabled()
        {
            return this.zoomEnabled;
        }

        public void SetZoomEnabled(bool value)
        {
            this.zoomEnabled = value;
        }

        public int GetDefaultZoomLevel()
        {
            return this.defaultZoomLevel;
        }

        public void SetDefaultZoomLevel(int value)
        {
            this.defaultZoomLevel = value;
        }

        public bool GetRunAtStartup()
        {
            return this.runAtStartup;
        }

        public void SetRunAtStartup(bool value)
        {
            this.runAtStartup = value;
        }

        public bool GetClearCacheOnExit()
        {
            return this.clearCacheOnExit;
        }

        public void SetClearCacheOnExit(bool value)
        {
            this.clearCacheOnExit = value;
        }

        public bool GetNetworkDetectEnabled()
        {
            return this.networkDetectEnabled;
        }

        public void SetNetworkDetectEnabled(bool value)
        {
            this.networkDetectEnabled = value;
        }

        public ObservableCollection<WebsiteSettingsModel> GetWebsites()
        {
            return this.websites;
        }

        public void SetWebsites(ObservableCollection<WebsiteSettingsModel> value)
        {
            this.websites = value;
        }

        /// <summary>
        /// Get/Set Selected Website
        /// </summary>
        public WebsiteSettingsModel SelectedWebsite
        {
            get
            {
                // Returns the last assigned website, which can be null.
                return _selectedWebsite;
            }
            set
            {
                // Each assignment, even of the same website, rebuilds the selected tab's browser
                // through LoadSelectedWebsite; a null value is stored and then ignored there.
                _selectedWebsite = value;
                LoadSelectedWebsite(_selectedWebsite);
            }
        }
        #endregion

        #region Initialization
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs once the window is loaded: toast handlers need the element to belong to a
            // window, and the first navigation waits until the browser host is on screen.
            Logger.eu(Strings.co(-1426028905));
            RegisterToastPositionHandlers();
            // Navigates to the index passed to the constructor; an index the loader rejects shows
            // a message and closes the window through MoveToHome.
            SelectTab(this.CurrentWsIndex);
            Logger.eu(Strings.co(-1426028684));
        }

        /// <summary>
        /// Keeps the zoom toast in place when the window moves or resizes.
        /// </summary>
        private void RegisterToastPositionHandlers()
        {
            // Window.GetWindow returns the window that hosts BrowserHostGrid, which is this window
            // once it is loaded; the null check covers an element not yet attached.
            Window parentWindow = Window.GetWindow(this.BrowserHostGrid);
            if (parentWindow != null)
            {
                parentWindow.LocationChanged += new EventHandler(Window_LocationChanged);
                parentWindow.SizeChanged += new SizeChangedEventHandler(Window_SizeChanged);
            }
        }

        private void CreateSettingsLoader()
        {
            // Loader and validator are static, so every BrowserView shares them and the latest
            // constructed window replaces the previous instances.
            SettingsLoader = new BrowserSettingsLoader(this.IsBrowserActive);
            // The settings object from fj() is read later by ApplyBrowserSettings and
            // ApplyConfigSetting; when it is null both leave the defaults in place.
            BrowserSettings = SettingsLoader.fj();
            UrlValidator = new bb(this.IsBrowserActive);
        }

        /// <summary> Initialize Non-Static variable on application open.
        /// </summary>
        private void InitializeDefaultProperties()
        {
            Logger.eu(Strings.co(-1426028719));
            // The order is required: InitializeBrowserSettings reads SettingsLoader and
            // BrowserSettings, RegisterEventhandler needs the handle that EnsureHandle creates,
            // and RegisterNetworkChangeHandler reads the network flag that ApplyConfigSetting
            // sets.
            CreateSettingsLoader();
            InitializeBrowserSettings();
            ApplyBrowserSettings();
            RegisterEventhandler();
            lk();
            RegisterNetworkChangeHandler();
            ba.gr(BrowserSettingsLoader.fm());
            ba.gt();
            Logger.eu(Strings.co(-1426028766));
        }

        /// <summary>
        /// Refresh the page once the network comes back.
        /// </summary>
        private void RegisterNetworkChangeHandler()
        {
            try
            {
                // Reads networkDetectEnabled, which ApplyConfigSetting has just filled; when the
                // flag is false no subscription is made and address changes are ignored.
                if (GetNetworkDetectEnabled())
                {
                    // NetworkChange.NetworkAddressChanged is a static event, so this subscription
                    // holds a reference to the window for as long as it exists.
                    NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(NetworkChange_NetworkAddressChanged);
                }
            }
            catch (Exception ex)
            {
                Logger.eu(Strings.co(-1426028749) + ex.Message);
                Logger.eu(Strings.co(-1426028749) + ex.StackTrace);
            }
        }

        private void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            // NetworkAddressChanged may be raised off the UI thread, so nothing touches controls
            // here; the check result is handed to OnInternetConnectionChecked.
            Utils.CheckInternetConnection(new Action<bool>(OnInternetConnectionChecked));
        }

        private void OnInternetConnectionChecked(bool isConnected)
        {
            // Only a restored connection reacts; a lost connection leaves the page as it is.
            if (isConnected)
            {
                // Refresh drives Windows Forms controls, so it is queued on the application
                // dispatcher instead of running on the thread that reported the result.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => Refresh()));
            }
        }

        /// <summary>
        /// Writes the browser registry values.
        /// </summary>
        private void ClearCacheInBrowser(bool isEnabled)
        {
            try
            {
                // OpenSubKey returns null when the key is absent, which the check below turns into
                // a skip; the second argument opens the key writable.
                using (RegistryKey keyCB = Registry.CurrentUser.OpenSubKey(Strings.co(-1426028795), true))
                {
                    if (keyCB != null)
                    {
                        // DeleteValue with false as the second argument does not throw when a
                        // value is missing, so a repeat call on a clean key is quiet.
                        keyCB.DeleteValue(Strings.co(-1426028555), false);
                        keyCB.DeleteValue(Strings.co(-1426028591), false);
                    }
                }
                // The same two value names are written under the local machine hive; the value
                // written depends on isEnabled. Writing there usually needs elevated rights, and a
                // refused write ends in the catch below, leaving only the deletions done.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Strings.co(-1426028795), true))
                {
                    if (key != null)
                    {
                        if (isEnabled)
                        {
                            key.SetValue(Strings.co(-1426028555), Strings.co(-1426028630), RegistryValueKind.String);
                            key.SetValue(Strings.co(-1426028591), Strings.co(-1426028630), RegistryValueKind.String);
                        }
                        else
                        {
                            key.SetValue(Strings.co(-1426028555), Strings.co(-1426028620), RegistryValueKind.String);
                            key.SetValue(Strings.co(-1426028591), Strings.co(-1426028620), RegistryValueKind.String);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ev(ex);
            }
        }

        private void ApplyBrowserSettings()
        {
            // Without loaded settings BrowserAgent stays null and the registry values are left as
            // they are.
            if (BrowserSettings != null)
            {
                SetRunAtStartup(BrowserSettings.SavePassword);
                this.BrowserAgent = BrowserSettings.BrowserAgent;
                SetClearCacheOnExit(BrowserSettings.ClearCacheOnExit);
                // The flag passed here is the one stored by SetRunAtStartup two lines above, so
                // the registry values follow that setting.
                ClearCacheInBrowser(GetRunAtStartup());
            }
        }

        private void InitializeBrowserSettings()
        {
            Logger.eu(Strings.co(-1426028611));
            // Hard-coded defaults come first, configured values override them, and only then is
            // the layout built, because the layout step reads the resulting flags.
            SetDefaultBrowserSettings();
            ApplyConfigSetting();
            SetBrowserControlViewAndNavigation();
            Logger.eu(Strings.co(-1426028645));
        }

        /// <summary>
        /// Set Default BrowserSettings.
        /// </summary>
        private void SetDefaultBrowserSettings()
        {
            Logger.eu(Strings.co(-1426030471));

            #region Display Options
            // Fallback display flags, used when BrowserSettings or its DisplaySettingsModel is
            // null. IsEnableTabBrowsing is not set here, so without configuration it stays false
            // and numberOfTabs stays 0.
            this.IsNavigationURl = true;
            this.IsSecurityWarning = false;
            this.IsTitleBar = true;
            this.IsLoadProgress = true;
            this.IsToastMessage = true;
            this.IsFullScreen = true;
            this.IsToolbar = false;
            this.IsContextMenu = true;
            #endregion

            Logger.eu(Strings.co(-1426030501));
        }

        private void LoadSelectedWebsite(WebsiteSettingsModel selectedWebsite)
        {
            // The selected tab is read first; in tab mode it may still hold the website ListBox
            // that BtnAdd_Click placed there.
            TabItem selectedTabItem = GetSelectedTab();
            if (selectedWebsite != null)
            {
                if (GetWebsites() != null && selectedTabItem != null)
                {
                    // A fresh browser replaces whatever the tab held, so GetSelectedWebBrowser
                    // finds a WindowsFormsHost in the tab from now on.
                    WebBrowser wb = GetWebBrowser();
                    WindowsFormsHost host = new WindowsFormsHost();
                    host.Child = wb;
                    selectedTabItem.Content = host;
                    lk();

                    // The position in GetWebsites is used as the loader's website index, so that
                    // list and the loader's indexing must agree; a website missing from the list
                    // gives -1.
                    int selectedIndex = GetWebsites().IndexOf(selectedWebsite);
                    SelectTab(selectedIndex);
                }
            }
        }

        #region Check Accoring to App setting
        /// <summary>
        /// Also runs on every Navigating and Navigated event, so the flags are reset to the
        /// configured values on each navigation. It does not reload the settings or re-apply the
        /// visibility toggles.
        /// </summary>
        private void ApplyConfigSetting()
        {
            Logger.eu(Strings.co(-1426030531));
            if (SettingsLoader != null)
            {
                if (BrowserSettings != null && BrowserSettings.DisplaySettingsModel != null)
                {
                    DisplaySettingsModel tmpModel = BrowserSettings.DisplaySettingsModel;
                    this.IsNavigationURl = tmpModel.NavigationURL;
                    this.IsSecurityWarning = tmpModel.SecurityWarning;
                    this.IsTitleBar = tmpModel.TitleBar;
                    this.IsLoadProgress = tmpModel.LoadProgress;
                    this.IsToastMessage = tmpModel.ToastMessage;
                    this.IsFullScreen = tmpModel.FullScreen;
                    this.IsToolbar = tmpModel.Toolbar;
                    this.IsContextMenu = tmpModel.ContextMenu;
                    this.ContextMenuSettingsModel = tmpModel.ContextMenuSettings;
                    this.IsEnableTabBrowsing = tmpModel.EnableTabBrowsing;
                    SetNumberOfTabs(tmpModel.NumberOfTabs);
                    SetZoomEnabled(tmpModel.EnableZoom);
                    SetDefaultZoomLevel(tmpModel.DefaultZoomLevel);
                    SetNetworkDetectEnabled(tmpModel.EnableNetworkDetect);
                }
            }
            Logger.eu(Strings.co(-1426030568));
        }
        #endregion

        /// <summary>
        /// Set Browser Control Tab and Navigation
        /// </summary>
        private void SetBrowserControlViewAndNavigation()
        {
            Logger.eu(Strings.co(-1426030349));
            // The toggles read the flags settled by the previous two steps. The browser host is
            // created before the website list is loaded because the list step only feeds later
            // tabs.
            ToggleFullscreen(this.IsFullScreen);
            ToggleContextMenu(this.IsToolbar);
            ToggleAddressBar(this.IsTitleBar);
            ToggleMainDock(this.IsTitleBar, this.IsToolbar);
            SetDefaultBrowserControlTab(this.IsEnableTabBrowsing);
            LoadWebsiteList(this.IsEnableTabBrowsing);
            Logger.eu(Strings.co(-1426030384));
        }
        #endregion

        #region Toggle Bars
        /// <summary>
        /// Hides the top bar when neither the address bar nor the toolbar is shown.
        /// </summary>
        private void ToggleMainDock(bool isTitleBar, bool isToolbar)
        {
            // Only collapses the dock; nothing here makes it visible again, so it stays as laid
            // out in XAML whenever either bar is on.
            if (!isTitleBar && !isToolbar)
            {
                this.MainDock.Visibility = Visibility.Collapsed;
            }
        }

        private void ToggleAddressBar(bool isVisible)
        {
            Logger.eu(Strings.co(-1426030419));
            // Collapsed removes the address bar from layout entirely rather than just hiding it.
            if (isVisible)
            {
                this.AddressBarGrid.Visibility = Visibility.Visible;
            }
            else
            {
                this.AddressBarGrid.Visibility = Visibility.Collapsed;
            }
            Logger.eu(Strings.co(-1426030463));
        }

        /// <summary>
        /// Show or hide the navigation buttons.
        /// </summary>
        private void ToggleContextMenu(bool isVisible)
        {
            Logger.eu(Strings.co(-1426030443));
            // Called with IsToolbar; it shows or collapses the five navigation button grids
            // together.
            if (isVisible)
            {
                this.BackButtonGrid.Visibility = Visibility.Visible;
                this.ForwardButtonGrid.Visibility = Visibility.Visible;
                this.StopButtonGrid.Visibility = Visibility.Visible;
                this.RefreshButtonGrid.Visibility = Visibility.Visible;
                this.HomeButtonGrid.Visibility = Visibility.Visible;
            }
            else
            {
                this.BackButtonGrid.Visibility = Visibility.Collapsed;
                this.ForwardButtonGrid.Visibility = Visibility.Collapsed;
                this.StopButtonGrid.Visibility = Visibility.Collapsed;
                this.RefreshButtonGrid.Visibility = Visibility.Collapsed;
                this.HomeButtonGrid.Visibility = Visibility.Collapsed;
            }
            Logger.eu(Strings.co(-1426030232));
        }

        private System.Windows.Forms.ContextMenuStrip GetContextMenuStrip()
        {
            // A new strip is built for every browser. Returning null leaves the browser without a
            // custom menu, and its built-in menu is disabled in GetWebBrowser, so no right-click
            // menu appears at all.
            if (this.IsContextMenu)
            {
                System.Windows.Forms.ContextMenuStrip contextMenustrip = new System.Windows.Forms.ContextMenuStrip();
                contextMenustrip.ItemClicked += (sender, e) =>
                {
                    // Items are told apart by the Name set below; the handlers receive null event
                    // arguments because none of them reads e.
                    switch (e.ClickedItem.Name)
                    {
                        case "refresh":
                            btnRefreshMenu_Click(sender, null);
                            break;
                        case "stop":
                            btnStopMenu_Click(sender, null);
                            break;
                        case "back":
                            btnBackMenu_Click(sender, null);
                            break;
                        case "forward":
                            btnForwardMenu_Click(sender, null);
                            break;
                        case "home":
                            btnHomeMenu_Click(sender, null);
                            break;
                    }
                };
                // Items appear in the fixed order Refresh, Stop, Back, Forward, Home, each one
                // only when its setting is true; without a settings model the strip is empty.
                if (ContextMenuSettingsModel != null)
                {
                    if (ContextMenuSettingsModel.Refresh)
                    {
                        System.Windows.Forms.ToolStripItem tsmRefresh = contextMenustrip.Items.Add("Refresh");
                        tsmRefresh.Name = "refresh";
                    }
                    if (ContextMenuSettingsModel.Stop)
                    {
                        System.Windows.Forms.ToolStripItem tsmClose = contextMenustrip.Items.Add("Stop");
                        tsmClose.Name = "stop";
                    }
                    if (ContextMenuSettingsModel.Back)
                    {
                        System.Windows.Forms.ToolStripItem tsmBack = contextMenustrip.Items.Add("Back");
                        tsmBack.Name = "back";
                    }
                    if (ContextMenuSettingsModel.Forward)
                    {
                        System.Windows.Forms.ToolStripItem tsmForward = contextMenustrip.Items.Add("Forward");
                        tsmForward.Name = "forward";
                    }
                    if (ContextMenuSettingsModel.Home)
                    {
                        System.Windows.Forms.ToolStripItem tsmHome = contextMenustrip.Items.Add("Home");
                        tsmHome.Name = "home";
                    }
                }

                return contextMenustrip;
            }
            return null;
        }
        #endregion

        #region Window Messages
        private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            // Sets the maximized position and size to the work area of the nearest monitor,
            // measured from that monitor's origin.
            Win32.RECT rect;
            Win32.MONITORINFO monitorInfo;
            IntPtr monitor;
            Win32.RECT rectMonitor;
            // The structure is copied out of the unmanaged buffer, edited, and written back below;
            // the edits take effect only through that final StructureToPtr.
            Win32.MINMAXINFO minMaxInfo = (Win32.MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(Win32.MINMAXINFO));
            monitor = Win32.MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
            if (monitor != System.IntPtr.Zero)
            {
                monitorInfo = new Win32.MONITORINFO();
                Win32.GetMonitorInfo(monitor, monitorInfo);
                rect = monitorInfo.rcWork;
                rectMonitor = monitorInfo.rcMonitor;
                // Example: monitor 0,0 to 1920,1080 with a 40 pixel taskbar at the bottom gives
                // work area 0,0 to 1920,1040, so position (0,0) and size 1920 by 1040; a 60 pixel
                // taskbar on the left gives position x 60.
                minMaxInfo.ptMaxPosition.x = Math.Abs(rect.left - rectMonitor.left);
                minMaxInfo.ptMaxPosition.y = Math.Abs(rect.top - rectMonitor.top);
                minMaxInfo.ptMaxSize.x = Math.Abs(rect.right - rect.left);
                minMaxInfo.ptMaxSize.y = Math.Abs(rect.bottom - rect.top);
            }
            // Without a monitor handle the structure is written back unchanged, so the system
            // defaults stand.
            Marshal.StructureToPtr(minMaxInfo, lParam, true);
        }

        #region Toggle Fullscreen
        /// <summary>
        /// Display browser in full screen.
        /// </summary>
        /// <param name="isFullScreen">if true, hide the window border and disable resizing.</param>
        private void ToggleFullscreen(bool isFullScreen)
        {
            Logger.eu(Strings.co(-1426030115));
            // Only border and resizing change here; WindowState and size are left untouched.
            if (isFullScreen)
            {
                this.WindowStyle = System.Windows.WindowStyle.None;
                this.ResizeMode = System.Windows.ResizeMode.NoResize;
            }
            else
            {
                this.WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
                this.ResizeMode = System.Windows.ResizeMode.CanResize;
            }
            Logger.eu(Strings.co(-1426030157));
        }
        #endregion

        private IntPtr GetWindowHandle()
        {
            // EnsureHandle creates the Win32 window even before Show, which lets the hook be
            // attached from the constructor. Any failure is swallowed and Zero returned, so
            // RegisterEventhandler skips the hook.
            IntPtr hwnd = IntPtr.Zero;
            try
            {
                hwnd = new WindowInteropHelper(this).EnsureHandle();
            }
            catch (Exception)
            { }
            return hwnd;
        }

        /// <summary>
        /// use Hwnd hook to handle maximize issue in Desktop/Tablet mode.
        /// </summary>
        private void RegisterEventhandler()
        {
            Logger.eu(Strings.co(-1426030199));
            IntPtr hwnd = GetWindowHandle();
            if (hwnd != IntPtr.Zero)
            {
                // The hook sees each message for this window before WPF handles it;
                // HandleForwmMessages never sets handled, so WPF still processes every message.
                HwndSource source = HwndSource.FromHwnd(hwnd);
                source.AddHook(new HwndSourceHook(HandleForwmMessages));
            }
            Logger.eu(Strings.co(-1426030178));
        }

        private int GetZoomLevel()
        {
            // Zoom percentage from the document screen's DPI: 96 gives 100, 144 gives 150, 120
            // gives 125, and integer division truncates, so 110 gives 114. It needs a selected
            // browser with a loaded document; otherwise it throws.
            return ((mshtml.IHTMLScreen2)((mshtml.IHTMLWindow2)GetSelectedWebBrowser().Document.Window.DomWindow).screen).deviceXDPI * 100 / 96;
        }

        private IntPtr HandleForwmMessages(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lparam, ref bool handled)
        {
            switch (msg)
            {
                // handle the maximize desired size being set after WM_GETMINMAXINFO returns
                case WM_GETMINMAXINFO:
                    // Runs when Windows asks for maximize limits, so the maximized window fits the
                    // work area computed in WmGetMinMaxInfo.
                    WmGetMinMaxInfo(hwnd, lparam);
                    break;
                case WM_PARENTNOTIFY:
                    // The whole wParam is compared with WM_LBUTTONDOWN; this message arrives when
                    // a mouse button goes down over a child window, such as the hosted browser.
                    Win32.MouseMessages mouseMsg = (Win32.MouseMessages)(int)wParam;
                    if (mouseMsg == Win32.MouseMessages.WM_LBUTTONDOWN)
                    {
                        // Left clicks over child windows make the same ba.gs() call as presses on
                        // the website list in CreateTabList.
                        ba.gs();
                    }
                    break;
                case WM_COPYDATA:
                    // lpData is split on single spaces and must give exactly two parts, an integer
                    // index and a fixed second token; for example "2 <token>" selects index 2,
                    // while a double space gives three parts and is ignored.
                    Win32.COPYDATASTRUCT1 cds = (Win32.COPYDATASTRUCT1)Marshal.PtrToStructure(lparam, typeof(Win32.COPYDATASTRUCT1));
                    if (cds.dwData == (IntPtr)NAVIGATE_TO_PDF && !string.IsNullOrWhiteSpace(cds.lpData))
                    {
                        string[] arrPdfData = cds.lpData.Split(' ');
                        if (arrPdfData != null && arrPdfData.Length == 2 && arrPdfData[1] == Strings.co(-1426029535))
                        {
                            int wsIndex = -1;
                            if (int.TryParse(arrPdfData[0], out wsIndex))
                            {
                                // An index that fails TryParse is dropped quietly; a parsed but
                                // unknown index shows a message and closes the window through
                                // SelectTab.
                                SelectTab(wsIndex);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
            return IntPtr.Zero;
        }
        #endregion

        #region Navigation
        /// <summary>
        /// Navigate Recource.
        /// </summary>
        /// <param name="strNavigateURL"></param>
        private void NavigateToResource(string strNavigateURL)
        {
            Logger.eu(Strings.co(-1426029777));
            try
            {
                string msg = Strings.co(-1426029824) + strNavigateURL;
                Logger.eu(msg);
                // The address bar is updated before navigation starts, so it shows the target even
                // while the page is loading.
                DisplayURl(strNavigateURL);
                WebBrowser webBrowser = GetSelectedWebBrowser();
                if (webBrowser != null)
                {
                    // The user agent is set again before each navigation. BrowserAgent must be
                    // non-null here; a null value throws, the catch below shows the message, and
                    // no navigation happens.
                    Win32.UrlMkSetSessionOption(URLMON_OPTION_USERAGENT, this.BrowserAgent, this.BrowserAgent.Length, 0);
                    webBrowser.Navigate(strNavigateURL);
                }
            }
            catch (Exception ex)
            {
                // Failures reach the user only as a toast, and only when toast messages are
                // enabled.
                ShowToast(ex.Message);
            }
            Logger.eu(Strings.co(-1426029811));
        }

        /// <summary>
        /// Shows the address in the address bar when it may be displayed.
        /// </summary>
        private void DisplayURl(string url)
        {
            // A displayable address is shown; otherwise tab mode shows "Browse" and single-browser
            // mode leaves the previous text in place.
            if (IsDisplayableUrl(url))
            {
                SetAddressBarText(url);
                return;
            }
            if (this.IsEnableTabBrowsing)
            {
                SetAddressBarText("Browse");
            }
        }

        private void SetAddressBarText(string text)
        {
            try
            {
                // Writes only when both the title bar and the navigation URL are on; otherwise the
                // text box is left alone.
                if (this.IsTitleBar && this.IsNavigationURl)
                {
                    this.AddressTextBox.Text = text;
                }
            }
            catch (Exception ex)
            {
                Logger.ev(ex);
            }
        }

        private bool IsDisplayableUrl(string url)
        {
            // Null, empty or blank input is rejected before new Uri is reached.
            if (string.IsNullOrWhiteSpace(url))
            {
                return false;
            }
            if (UrlValidator != null)
            {
                // new Uri throws for a string that is not an absolute URI; the callers pass
                // browser URLs or call this inside a try block.
                if (!UrlValidator.gw(new Uri(url)))
                {
                    return false;
                }
                // about:blank and addresses with the prefix tested below pass the validator but
                // are still kept out of the address bar.
                if (url.Equals("about:blank", StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
                return !url.StartsWith(Strings.co(-1426028993));
            }
            // Without a validator nothing counts as displayable.
            return false;
        }

        private void ShowToast(string message)
        {
            // Every toast in this window goes through here, so switching off toast messages
            // silences navigation warnings and errors alike.
            if (this.IsToastMessage)
            {
                Toast.ShowToast(message);
            }
        }

        /// <summary>
        /// Load the website at the given index.
        /// </summary>
        /// <param name="wsIndex"></param>
        public void SelectTab(int wsIndex)
        {
            // When ff rejects the index the user sees a message box and the window closes through
            // MoveToHome; CurrentWsIndex is updated only for accepted indexes.
            if (SettingsLoader.ff(wsIndex))
            {
                WebsiteSettingsModel website = SettingsLoader.fh(wsIndex);
                string strNavigateURL = Utils.GetURL(website.URL, website.Type);
                this.CurrentWsIndex = wsIndex;

                // An empty address from Utils.GetURL still updates CurrentWsIndex but starts no
                // navigation.
                if (!string.IsNullOrWhiteSpace(strNavigateURL))
                {
                    NavigateToResource(strNavigateURL);
                }
            }
            else
            {
                Logger.eu("Website not found in the list of settings. Please configure it from settings page");
                MessageBox.Show("Website not found in the list of settings. Please configure it from settings page", "Browser", MessageBoxButton.OK, MessageBoxImage.Hand);
                MoveToHome();
            }
        }
        #endregion

        #region Browser Events
        private void bw_DocumentTitleChanged(object source, EventArgs e)
        {
            try
            {
                // The title is read from the selected browser rather than the sender, so the
                // header of the selected tab is the one updated.
                WebBrowser bw = GetSelectedWebBrowser();
                string windowTitle = bw.DocumentTitle;
                SetTabTitle(windowTitle);
                if (!string.IsNullOrWhiteSpace(windowTitle))
                {
                    // The title replaces the address text only when the title bar is on but URL
                    // display is off. Since SetAddressBarText needs URL display on, at most one of
                    // the two paths writes the address bar.
                    if (!ApplicationConstants.Protocols.Any(windowTitle.StartsWith) && this.IsTitleBar && !this.IsNavigationURl && UrlValidator != null && UrlValidator.gw(bw.Url))
                    {
                        Dispatcher.BeginInvoke(
                         DispatcherPriority.Background, new Action(delegate
                         {
                             this.AddressTextBox.Text = windowTitle;
                         }));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ev(ex);
            }
        }

        /// <summary>
        /// webBrowser_Navigated.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bw_Navigated(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
        {
            try
            {
                // The as-cast yields null for a browser of another type; the warning branch below
                // reads its Url, so a null there ends in the catch.
                WebBrowser selectedWebBrowser = GetSelectedWebBrowser() as at;
                ApplyConfigSetting();
                // Allowed addresses update the address bar; others have already loaded and only
                // produce a log entry and a toast.
                if (UrlValidator.gw(e.Url))
                {
                    DisplayURl(e.Url.ToString());
                }
                else
                {
                    string warning = string.Format("URL - {0} page navigated. Your navigation has be executed from desktop or other system applicaiton", selectedWebBrowser.Url.ToString());
                    Logger.eu(warning);
                    ShowToast(warning);
                }
            }
            catch (Exception ex)
            {
                Logger.ev(ex);
            }
        }

        private void bw_Navigating(object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {
            try
            {
                WebBrowser webBrowser = GetSelectedWebBrowser();
                ApplyConfigSetting();
                // In tab mode about:blank clears ReferenceURI; any other allowed address, except
                // those with the excluded prefix, becomes ReferenceURI so Refresh can return to
                // it.
                if (UrlValidator.gw(e.Url))
                {
                    if (e.Url.ToString().Equals("about:blank"))
                    {
                        if (this.IsEnableTabBrowsing)
                        {
                            this.ReferenceURI = null;
                        }
                    }
                    else if (!e.Url.ToString().StartsWith(Strings.co(-1426028993)))
                    {
                        this.ReferenceURI = e.Url;
                    }
                }
                else if (e.Url.ToString().StartsWith(Strings.co(-1426029614)))
                {
                    e.Cancel = true;
                    webBrowser.Navigate("about:blank");
                }
                else
                {
                    string warning = string.Format("URL - {0} page navigated. Your navigation has be executed from desktop or other system applicaiton", e.Url.ToString());
                    Logger.eu(warning);
                    // Every other rejected address is cancelled and the page stays where it was,
                    // with a log entry and a toast.
                    e.Cancel = true;
                    ShowToast(warning);
                }
            }
            catch (Exception ex)
            {
                Logger.ev(ex);
            }
        }

        /// <summary>
        /// StatusChanged
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void bw_ProgressChanged(object source, System.Windows.Forms.WebBrowserProgressChangedEventArgs e)
        {
            // The work is queued at Background priority on the window's dispatcher, so the bar
            // updates after pending higher-priority work.
            this.Dispatcher.BeginInvoke(
                 DispatcherPriority.Background, new Action(delegate
                 {
                     // A maximum of 0 hides the bar; the Maximum and Value updates below still run
                     // in that case.
                     if (e.MaximumProgress == (Int64)0)
                     {
                         HideProgrssBar();
                     }
                     else
                     {
                         if (this.IsEnableTabBrowsing)
                         {
                             // In tab mode the bar is hidden first and shown again only when the
                             // sender's URL equals the selected browser's URL, so progress from a
                             // background tab leaves it hidden.
                             HideProgrssBar();
                             if (this.tabControl != null)
                             {
                                 TabItem selectedTab = this.tabControl.SelectedItem as TabItem;
                                 if (selectedTab != null)
                                 {
                                     WindowsFormsHost selectedHost = selectedTab.Content as WindowsFormsHost;
                                     if (selectedHost != null)
                                     {
                                         WebBrowser selectedWebBrowser = selectedHost.Child as WebBrowser;

                                         WebBrowser wb = source as WebBrowser;

                                         if (selectedWebBrowser != null && selectedWebBrowser.Url != null && wb != null
                                             && wb.Url != null && selectedWebBrowser.Url.Equals(wb.Url))
                                         {
                                             ShowProgressBar();
                                         }
                                     }
                                 }
                             }
                         }
                         else
                         {
                             ShowProgressBar();
                         }
                     }
                     // Maximum and Value are updated whether the bar is visible or not.
                     this.LoadProgressBar.Maximum = (Int64)e.MaximumProgress;
                     this.LoadProgressBar.Value = (Int64)e.CurrentProgress;
                 }));
        }
        #endregion

        #region Toggle Progress Bar
        /// <summary>
        /// Set fill progress bar
        /// </summary>
        private void ShowProgressBar()
        {
            // IsLoadProgress only blocks showing; hiding is always allowed.
            if (this.IsLoadProgress)
            {
                this.LoadProgressBar.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Set hide progress bar
        /// </summary>
        private void HideProgrssBar()
        {
            // Hidden keeps the bar's layout space, unlike the Collapsed used for the bars, so the
            // content does not shift while pages load.
            this.LoadProgressBar.Visibility = Visibility.Hidden;
        }
        #endregion

        #region Toolbar Actions
        /// <summary>
        /// Move back.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBackMenu_Click(object sender, RoutedEventArgs e)
        {
            // With no history, Back falls through to closing the tab or the window in BackRequest.
            BackRequest();
        }

        /// <summary>
        /// MoveForward
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnForwardMenu_Click(object sender, RoutedEventArgs e)
        {
            WebBrowser webBrowser = GetSelectedWebBrowser();
            if (webBrowser != null)
            {
                // Forward is a no-op when there is no forward history or no selected browser, for
                // example while a tab shows the website list.
                if (webBrowser.CanGoForward)
                {
                    webBrowser.GoForward();
                }
            }
        }

        /// <summary>
        /// Refresh Current Web Page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefreshMenu_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void Refresh()
        {
            WebBrowser webBrowser = null;
            try
            {
                WebBrowser tmpWebBrowser = GetSelectedWebBrowser();
                if (tmpWebBrowser != null)
                {
                    webBrowser = tmpWebBrowser;
                }
                if (webBrowser != null)
                {
                    // about:blank is where blocked addresses end up in bw_Navigating, so
                    // refreshing it returns to ReferenceURI, the last allowed page, when one is
                    // known.
                    if (webBrowser.Url.ToString().Equals("about:blank") && this.ReferenceURI != null)
                    {
                        webBrowser.Navigate(this.ReferenceURI);
                    }
                    else
                    {
                        // Navigate is used instead of the control's Refresh, so the reload passes
                        // through bw_Navigating again. A null Url throws and is logged by the
                        // catch.
                        webBrowser.Navigate(webBrowser.Url);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ev(ex);
            }
        }

        /// <summary>
        /// Stop current page navigation.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStopMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                WebBrowser webBrowser = GetSelectedWebBrowser();
                if (webBrowser != null)
                {
                    webBrowser.Stop();
                }
            }
            catch (Exception ex)
            {
                Logger.ev(ex);
            }
        }

        /// <summary>
        /// Close the browser and return home.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHomeMenu_Click(object sender, RoutedEventArgs e)
        {
            MoveToHome();
        }

        private void MoveToHome()
        {
            // The cache is cleared only when configured, and before closing, while the browser
            // control still exists.
            if (GetClearCacheOnExit())
            {
                Win32.ClearCache();
            }
            this.Close();
            Utils.HideKeyboard();
        }

        public void HandleBackOrClose()
        {
            // In tab mode back or close removes the selected tab, and closing the last tab closes
            // the window; in single mode it closes the window straight away.
            if (this.IsEnableTabBrowsing)
            {
                RemoveTabControl();
            }
            else
            {
                MoveToHome();
            }
        }

        /// <summary>
        /// Do on Move Back
        /// </summary>
        private void BackRequest()
        {
            WebBrowser webBrowser = GetSelectedWebBrowser();
            if (webBrowser != null)
            {
                if (webBrowser.CanGoBack)
                {
                    webBrowser.GoBack();
                }
                else
                {
                    // With no history left, Back acts as close, so repeated Back presses finally
                    // leave the browser.
                    this.HandleBackOrClose();
                }
            }
        }

        /// <summary>
        /// Removes selected tab browser.
        /// </summary>
        private void RemoveTabControl()
        {
            // This needs tabControl, which exists only in tab mode, where HandleBackOrClose is the
            // only caller. A count of zero does nothing.
            if (this.tabControl.Items.Count == 1)
            {
                MoveToHome();
            }
            else if (this.tabControl.Items.Count > 1)
            {
                TabItem selectedTab = GetSelectedTab();

                if (selectedTab != null)
                {
                    this.tabControl.Items.Remove(selectedTab);
                    Utils.HideKeyboard();
                }
            }
        }
        #endregion

        #region Website List
        /// <summary>
        /// Creates the list of configured websites shown in a new tab.
        /// </summary>
        private ListBox CreateTabList()
        {
            ListBox websiteListBox = new ListBox();

            // Items wrap in a WrapPanel; each item is a vertical stack with an image above a
            // centred, wrapping caption.
            ItemsPanelTemplate itemsPanelTemplate = new ItemsPanelTemplate();
            itemsPanelTemplate.VisualTree = new FrameworkElementFactory(typeof(WrapPanel));

            FrameworkElementFactory itemPanel = new FrameworkElementFactory(typeof(StackPanel));
            FrameworkElementFactory itemImage = new FrameworkElementFactory(typeof(Image));
            FrameworkElementFactory itemText = new FrameworkElementFactory(typeof(TextBlock));

            itemPanel.SetValue(StackPanel.OrientationProperty, Orientation.Vertical);
            // The binding paths resolve against each WebsiteSettingsModel item, so the item's own
            // properties set the size, the image, the caption and the caption font.
            itemPanel.SetBinding(FrameworkElement.WidthProperty, new Binding(Strings.co(-1426027448)));
            itemPanel.SetBinding(FrameworkElement.HeightProperty, new Binding(Strings.co(-1426027431)));

            itemImage.SetValue(FrameworkElement.MarginProperty, new Thickness(0));
            itemImage.SetBinding(Image.SourceProperty, new Binding(Strings.co(-1426027477)));
            itemImage.SetBinding(FrameworkElement.WidthProperty, new Binding(Strings.co(-1426027462)));
            itemImage.SetBinding(FrameworkElement.HeightProperty, new Binding(Strings.co(-1426027462)));

            itemText.SetValue(FrameworkElement.MarginProperty, new Thickness(0));
            itemText.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap);
            itemText.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center);
            itemText.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Bottom);
            itemText.SetValue(TextBlock.BackgroundProperty, Brushes.Transparent);
            itemText.SetBinding(TextBlock.TextProperty, new Binding(Strings.co(-1426027502)));
            itemText.SetBinding(TextBlock.FontSizeProperty, new Binding(Strings.co(-1426027294)));
            itemText.SetBinding(TextBlock.ForegroundProperty, new Binding(Strings.co(-1426027279)));
            itemText.SetBinding(TextBlock.FontFamilyProperty, new Binding(Strings.co(-1426027327)));
            itemText.SetBinding(FrameworkElement.HeightProperty, new Binding(Strings.co(-1426027310)));

            itemPanel.AppendChild(itemImage);
            itemPanel.AppendChild(itemText);

            DataTemplate itemTemplate = new DataTemplate();
            // DataType is set for the template, but ItemTemplate applies it to every item
            // directly, whatever its type.
            itemTemplate.DataType = typeof(WebsiteSettingsModel);
            itemTemplate.VisualTree = itemPanel;

            websiteListBox.ItemTemplate = itemTemplate;
            websiteListBox.ItemsSource = GetWebsites();
            websiteListBox.ItemsPanel = itemsPanelTemplate;
            websiteListBox.HorizontalAlignment = HorizontalAlignment.Stretch;
            websiteListBox.VerticalAlignment = VerticalAlignment.Stretch;
            // SelectedItem binds two-way by default and resolves against the window's DataContext,
            // which LoadWebsiteList sets to this window.
            websiteListBox.SetBinding(Selector.SelectedItemProperty, Strings.co(-1426027357));
            websiteListBox.Loaded += (sender, e) =>
            {
                // The ScrollViewer exists only after the template is applied, hence Loaded. Pixel
                // scrolling and a disabled horizontal bar make the WrapPanel wrap to the list's
                // width.
                ScrollViewer scrollViewer = UIHelper.FindVisualChild<ScrollViewer>(websiteListBox);
                if (scrollViewer != null)
                {
                    scrollViewer.CanContentScroll = false;
                    scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                }
            };
            websiteListBox.PreviewMouseLeftButtonDown += (sender, e) => ba.gs();
            // Clearing the selection right away lets the same website be picked again; through the
            // two-way binding it also writes null back to the bound property.
            websiteListBox.SelectionChanged += (sender, e) => websiteListBox.UnselectAll();
            return websiteListBox;
        }

        private void LoadWebsiteList(bool isTabBrowsing)
        {
            if (isTabBrowsing)
            {
                // The list, DataContext and icons are only set up in tab mode; in single-browser
                // mode GetWebsites stays null.
                SetWebsites(SettingsLoader.fk(true));
                this.DataContext = this;
                LoadWebsiteIcons();
            }
        }

        private void LoadWebsiteIcons()
        {
            try
            {
                if (GetWebsites() != null)
                {
                    // One try block wraps the whole loop, so an exception such as a malformed icon
                    // URI stops the loop and later websites keep their current IconProp.
                    for (int index = 0; index < GetWebsites().Count; index++)
                    {
                        WebsiteSettingsModel website = GetWebsites()[index];
                        if (website == null)
                        {
                            continue;
                        }
                        switch (website.Icon)
                        {
                            case IconType.Default:
                                if (website.Type != URLType.File)
                                {
                                    // The icon address is formatted from the website URL and
                                    // fetched asynchronously; the website travels as the user
                                    // state so the completion handler knows which item to update.
                                    Uri iconUri = new Uri(string.Format(Strings.co(-1426027335), website.URL));
                                    WebClient webClient = new WebClient();
                                    webClient.DownloadDataCompleted += new DownloadDataCompletedEventHandler(WebClient_DownloadDataCompleted);
                                    webClient.DownloadDataAsync(iconUri, website);
                                }
                                else
                                {
                                    website.IconProp = null;
                                }
                                break;
                            case IconType.None:
                                website.IconProp = null;
                                break;
                            case IconType.Custom:
                                // A custom icon is loaded only from an existing file path;
                                // otherwise the item shows no image.
                                if (File.Exists(website.IconPath))
                                {
                                    website.IconProp = new BitmapImage(new Uri(website.IconPath));
                                }
                                else
                                {
                                    website.IconProp = null;
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ev(ex);
            }
        }

        private void WebClient_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            try
            {
                // On error the icon is left unchanged and only the error is logged.
                if (e.Error == null)
                {
                    // IconProp is set through the application dispatcher, and e.Result is read
                    // inside the queued action, only on success.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        WebsiteSettingsModel website = e.UserState as WebsiteSettingsModel;
                        if (website != null)
                        {
                            website.IconProp = Utils.GetBitmapImage(e.Result);
                        }
                    }));
                }
                else
                {
                    Logger.ev(e.Error);
                }
                WebClient webClient = sender as WebClient;
                if (webClient != null)
                {
                    // Removing a new delegate works because delegates compare equal by target and
                    // method; after this the client keeps no reference to the window.
                    webClient.DownloadDataCompleted -= new DownloadDataCompletedEventHandler(WebClient_DownloadDataCompleted);
                }
            }
            catch (Exception ex)
            {
                Logger.ev(ex);
            }
        }
        #endregion

        #region Browser Control
        /// <summary>
        /// Set tab Browser as default browser control.
        /// </summary>
        private void SetDefaultBrowserControlTab(bool isTabBrowsing)
        {
            if (isTabBrowsing)
            {
                // In tab mode BrowserHostGrid holds only the TabControl, with one "Browse" tab
                // that already contains a browser; otherwise it holds only the single browser
                // host.
                CreateTabControl();
                TabItem tab = CreateNewTab("Browse");
                WebBrowser wb = GetWebBrowser();
                WindowsFormsHost host1 = new WindowsFormsHost();
                host1.Child = wb;
                tab.Content = host1;
                this.tabControl.Items.Add(tab);
                this.BrowserHostGrid.Children.Add(this.tabControl);
                return;
            }
            WebBrowser webBrowser = GetWebBrowser();
            WindowsFormsHost host = new WindowsFormsHost();
            host.Child = webBrowser;
            // GetSelectedWebBrowser reads Children[0] in single mode, so nothing may be inserted
            // ahead of this host.
            this.BrowserHostGrid.Children.Add(host);
        }

        /// <summary>
        /// Returns the web browser that is currently shown.
        /// </summary>
        private WebBrowser GetSelectedWebBrowser()
        {
            WebBrowser webBrowser = null;
            try
            {
                // Returns null when no tab is selected or the selected tab shows the website list
                // instead of a browser host; callers test for null.
                if (this.IsEnableTabBrowsing)
                {
                    if (this.tabControl != null && this.tabControl.SelectedItem != null)
                    {
                        TabItem selectedTab = this.tabControl.SelectedItem as TabItem;
                        if (selectedTab != null)
                        {
                            WindowsFormsHost selectedHost = selectedTab.Content as WindowsFormsHost;
                            if (selectedHost != null)
                            {
                                webBrowser = selectedHost.Child as WebBrowser;
                            }
                        }
                    }
                }
                else if (this.BrowserHostGrid != null)
                {
                    // An empty grid makes Children[0] throw, and the catch turns that into a null
                    // result.
                    WindowsFormsHost host = this.BrowserHostGrid.Children[0] as WindowsFormsHost;
                    if (host != null)
                    {
                        webBrowser = host.Child as WebBrowser;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ev(ex);
            }
            return webBrowser;
        }

        /// <summary>
        /// Create tab control.
        /// </summary>
        private void CreateTabControl()
        {
            this.tabControl = new TabControl();
            // The index is set while the control has no items yet.
            this.tabControl.SelectedIndex = 0;

            this.tabControl.SelectionChanged += new SelectionChangedEventHandler(tabControl_SelectionChanged);
        }

        /// <summary>
        /// Selector.SelectionChanged bubbles, so this also runs for selection changes in a tab's
        /// website list, not only for tab switches.
        /// </summary>
        void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            WebBrowser selectedWebBrowser = GetSelectedWebBrowser();
            if (selectedWebBrowser != null)
            {
                if (selectedWebBrowser.Url != null)
                {
                    // A tab without a Url, such as a fresh one, leaves the address bar as it was.
                    DisplayURl(selectedWebBrowser.Url.ToString());
                    selectedWebBrowser.Focus();
                }
            }
            // The bar is hidden on each switch; the next progress event of the new tab's page
            // shows it again.
            HideProgrssBar();
            Utils.HideKeyboard();
        }

        /// <summary>
        /// Creates web browser.
        /// </summary>
        /// <returns></returns>
        private WebBrowser GetWebBrowser()
        {
            at webBrowser = new at();
            // Tag points back to this window, and every browser gets the same handlers, so
            // browsers from LoadSelectedWebsite and SetDefaultBrowserControlTab behave alike.
            webBrowser.Tag = this;
            webBrowser.IsWebBrowserContextMenuEnabled = false;
            // Script errors are suppressed unless security warnings are enabled.
            webBrowser.ScriptErrorsSuppressed = !IsSecurityWarning;
            webBrowser.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(bw_Navigating);
            webBrowser.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(bw_Navigated);
            webBrowser.DocumentTitleChanged += new EventHandler(bw_DocumentTitleChanged);
            webBrowser.ProgressChanged += new System.Windows.Forms.WebBrowserProgressChangedEventHandler(bw_ProgressChanged);
            webBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted);
            webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            webBrowser.ContextMenuStrip = GetContextMenuStrip();
            webBrowser.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(webBrowser_PreviewKeyDown);
            return webBrowser;
        }

        void webBrowser_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            // Attaches doc_Resize to the loaded document's window, so the zoom level is checked
            // whenever that window resizes.
            System.Windows.Forms.HtmlWindow doc = (sender as at).Document.Window;
            doc.Resize += new System.Windows.Forms.HtmlElementEventHandler(doc_Resize);
        }

        void doc_Resize(object sender, System.Windows.Forms.HtmlElementEventArgs e)
        {
            // The zoom comes from the selected browser, not the sender. The new level goes to
            // wb.ey and a toast only when zoom is enabled and the level differs from wb.ex(); for
            // example DPI 120 gives "Zoom level is 125".
            at wb = GetSelectedWebBrowser() as at;
            int currentZoomLevel = GetZoomLevel();
            if (GetZoomEnabled() && currentZoomLevel != wb.ex())
            {
                wb.ey(currentZoomLevel);
                Toast.ShowZoomLevel(string.Format("Zoom level is {0}", currentZoomLevel), this);
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Moving or resizing the window repositions the zoom toast so it stays aligned with
            // the window.
            Toast.PositionZoomLevel();
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            Toast.PositionZoomLevel();
        }

        private void webBrowser_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            // Ctrl+N is marked as an input key, so the browser control receives it as ordinary
            // input.
            if (e.KeyCode == System.Windows.Forms.Keys.N && e.Control == true)
            {
                e.IsInputKey = true;
            }
        }
        #endregion

        #region Tabs
        /// <summary>
        /// CreateNewTab
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private TabItem CreateNewTab(string name)
        {
            // The header is a 150 wide Grid with the caption at Children[0] and the close button
            // at Children[1]; SetTabTitle relies on that index, and BtnRemoveTab_Click on the
            // button sitting in that grid.
            Button btnCloseTab = new Button();
            btnCloseTab.Click += new RoutedEventHandler(BtnRemoveTab_Click);
            btnCloseTab.Content = "\xe80e";
            btnCloseTab.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            btnCloseTab.Background = Brushes.Transparent;
            btnCloseTab.BorderThickness = new Thickness(0, 0, 0, 0);
            btnCloseTab.Margin = new Thickness(0, 0, -4, 0);
            btnCloseTab.Width = 25;
            btnCloseTab.Height = 25;
            TextBlock tabHeadertxt = new TextBlock();
            tabHeadertxt.Text = name;
            tabHeadertxt.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            tabHeadertxt.VerticalAlignment = VerticalAlignment.Center;
            tabHeadertxt.TextWrapping = System.Windows.TextWrapping.NoWrap;
            tabHeadertxt.TextTrimming = System.Windows.TextTrimming.CharacterEllipsis;
            tabHeadertxt.Margin = new Thickness(0, 0, 20, 0);
            tabHeadertxt.ToolTip = name;
            Grid grdTabHeader = new Grid();
            grdTabHeader.Width = 150;
            grdTabHeader.Children.Add(tabHeadertxt);
            grdTabHeader.Children.Add(btnCloseTab);
            TabItem tabItem = new TabItem();
            tabItem.Header = grdTabHeader;
            tabItem.Margin = new Thickness(0);
            return tabItem;
        }

        /// <summary>
        /// Tab Controll
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRemoveTab_Click(object sender, RoutedEventArgs e)
        {
            // Removes the tab that owns the clicked button, which need not be the selected one;
            // closing the last tab closes the window.
            if (this.tabControl.Items != null)
            {
                if (this.tabControl.Items.Count == 1)
                {
                    MoveToHome();
                }
                else if (this.tabControl.Items.Count > 1)
                {
                    Button btn = sender as Button;
                    if (btn != null)
                    {
                        Grid grid = btn.Parent as Grid;
                        if (grid != null)
                        {
                            // The header Grid is a logical child of its TabItem, so Parent leads
                            // from the button to the tab it closes.
                            TabItem tabItem = grid.Parent as TabItem;
                            if (tabItem != null)
                                this.tabControl.Items.Remove(tabItem);
                        }
                    }
                }
            }
        }

        private TabItem GetSelectedTab()
        {
            // Null in single-browser mode, where no tab control exists.
            if (this.tabControl == null)
            {
                return null;
            }
            return this.tabControl.SelectedItem as TabItem;
        }

        /// <summary>
        /// Create a tab that lists the websites.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Limit example: with numberOfTabs 3 and three tabs open the message reads "Reached
            // max limit of 3 tabs."; with 1 it says "tab". With 0 no tab can be added.
            if (this.tabControl.Items.Count < GetNumberOfTabs())
            {
                TabItem tab = CreateNewTab("Browse");
                // A new tab starts with the website list; picking a website replaces it with a
                // browser through LoadSelectedWebsite.
                tab.Content = CreateTabList();
                this.tabControl.Items.Add(tab);
                this.tabControl.SelectedItem = tab;
            }
            else
            {
                MessageBox.Show(string.Format("Reached max limit of {0} {1}.", GetNumberOfTabs(), (GetNumberOfTabs() == 1 ? "tab" : "tabs")), "Browser", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Shows the page title in the header of the selected tab.
        /// </summary>
        private void SetTabTitle(string title)
        {
            // Blank titles are ignored, so a tab keeps its previous caption until a page reports a
            // real title.
            if (this.IsEnableTabBrowsing && !string.IsNullOrWhiteSpace(title))
            {
                TabItem selectedTab = GetSelectedTab();
                if (selectedTab != null)
                {
                    Grid tabHeader = selectedTab.Header as Grid;
                    if (tabHeader != null)
                    {
                        TextBlock tabHeaderText = tabHeader.Children[0] as TextBlock;
                        if (tabHeaderText != null)
                        {
                            tabHeaderText.Text = title;
                            tabHeaderText.ToolTip = title;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
