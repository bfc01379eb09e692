/*
 * Hosts WinForms WebBrowser controls inside a WPF window. There is either a single browser in
 * browserGrid or, when tab browsing is enabled, one browser per TabItem of a TabControl built in
 * code. The constructor runs a fixed sequence: SiteManager and UrlFilter are created, display
 * flags get defaults and are then overwritten from the stored display settings, the chrome and
 * browser hosts are built from those flags, and finally browser settings, the window hook and
 * network detection follow. Each step reads state that an earlier step filled in. GetBrowser
 * resolves the active browser from the selected tab or from the first child of browserGrid, and
 * most navigation and menu actions go through it. Navigation events consult UrlFilter.gk to
 * cancel, redirect or report URLs. A window-procedure hook handles maximize sizing, parent-notify
 * clicks and WM_COPYDATA requests that open a website by index.
 */
using Microsoft.Win32;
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
using Utility;
using Utility.Common;
using Utility.Enum;
using Utility.Model;

namespace Browser
{
    public sealed partial class MainWindow : Window
    {
        /// <summary>
        /// Standard Win32 message identifiers that WndProc switches on.
        /// </summary>
        private const int WM_GETMINMAXINFO = 0x0024;
        private const int WM_COPYDATA = 0x004A;
        private const int WM_PARENTNOTIFY = 0x0210;
        /// <summary>
        /// Passed to MonitorFromWindow so that a window straddling two monitors still resolves to
        /// the nearest one instead of yielding no handle.
        /// </summary>
        private const int MONITOR_DEFAULTTONEAREST = 2;

        /// <summary>
        /// Passed to the SiteManager and UrlFilter constructors in InitializeServices, so it must
        /// be set before InitializeAppDetails runs.
        /// </summary>
        private bool isAppLockMode;
        /// <summary>
        /// These four services are static, so all MainWindow instances share them; constructing
        /// another window replaces the SiteManager, settings and UrlFilter that every open window
        /// reads.
        /// </summary>
        private static UrlFilter _urlFilter;
        private static BrowserSettingsModel _browserSettings;
        private static SiteManager _siteManager;
        /// <summary>
        /// Read only through GetBrowserControl, and each use in this class checks it for null
        /// before touching it.
        /// </summary>
        private static BrowserControl _browserControl;
        /// <summary>
        /// Index of the website last opened through OpenWebsite; the constructor stores the
        /// starting index here so Window_Loaded can open it.
        /// </summary>
        private int websiteIndex;
        private bool titleBar;
        private bool securityWarning;
        private bool navigationUrl;
        /// <summary>
        /// Handed to UrlMkSetSessionOption right before every Navigate call in InitializeNavigate.
        /// </summary>
        private string browserAgent;
        private ContextMenuSettingsModel contextMenuSettings;
        /// <summary>
        /// Last URL that passed the filter in OnNavigating, excluding the page named by
        /// Strings.co(892983447) and URLs with the Strings.co(892983429) prefix; Refresh returns
        /// here when the current page is that substitute page.
        /// </summary>
        private Uri previousUri;

        private bool contextMenu;
        private bool fullScreen;
        private bool toastMessage;
        private bool toolbar;
        private bool loadProgress;
        private bool enableTabBrowsing;
        /// <summary>
        /// Upper bound on tabsControl.Items.Count: with a value of 3, OpenInNewTab and
        /// NewTabButton_Click both refuse a fourth tab and show ShowTabLimitMessage instead.
        /// </summary>
        private int numberOfTabs;
        private bool enableZoomLevel;
        /// <summary>
        /// Value passed to the optical zoom command and to browser.gn in OnNavigated when zoom is
        /// enabled.
        /// </summary>
        private int zoomLevel;
        private bool savePassword;
        private bool clearCacheOnExit;
        private bool enableNetworkDetect;
        /// <summary>
        /// Sites offered as tiles in the new-tab list box; filled by InitializeTabContent only when
        /// tab browsing is on, and null otherwise.
        /// </summary>
        private ObservableCollection<WebsiteSettingsModel> Collection;

        /// <summary>
        /// Backing field for SelectedWebsite; writing it through the property swaps the selected
        /// tab's content for a browser.
        /// </summary>
        private WebsiteSettingsModel _selectedWebsite;
        /// <summary>
        /// Created only by InitializeBrowserHost in tab mode; stays null in single-browser mode, so
        /// code that touches it assumes tab browsing.
        /// </summary>
        private TabControl tabsControl;


        /// <summary>
        /// isAppLockMode must be stored before InitializeAppDetails, because InitializeServices
        /// reads it. The website index is only stored here; navigation waits for Window_Loaded.
        /// </summary>
        public MainWindow(int websiteIndex, bool isAppLockMode)
        {
            Logger.fv(Strings.co(892983337));
            InitializeComponent();
            SetWebsiteIndex(websiteIndex);
            SetIsAppLockMode(isAppLockMode);
            InitializeAppDetails();
            Logger.fv(Strings.co(892983299));
        }

        private bool GetIsAppLockMode()
        {
            return isAppLockMode;
        }

        private void SetIsAppLockMode(bool isAppLockMode)
        {
            this.isAppLockMode = isAppLockMode;
        }

        private static UrlFilter GetUrlFilter()
        {
            return _urlFilter;
        }

        private static void SetUrlFilter(UrlFilter urlFilter)
        {
            _urlFilter = urlFilter;
        }

        private static BrowserSettingsModel GetBrowserSettings()
        {
            return _browserSettings;
        }

        private static void SetBrowserSettings(BrowserSettingsModel browserSettings)
        {
            _browserSettings = browserSettings;
        }

        private static SiteManager GetSiteManager()
        {
            return _siteManager;
        }

        private static void SetSiteManager(SiteManager siteManager)
        {
            _siteManager = siteManager;
        }

        private static BrowserControl GetBrowserControl()
        {
            return _browserControl;
        }

        private static void SetBrowserControl(BrowserControl browserControl)
        {
            _browserControl = browserControl;
        }

        private int GetWebsiteIndex()
        {
            return websiteIndex;
        }

        private void SetWebsiteIndex(int websiteIndex)
        {
            this.websiteIndex = websiteIndex;
        }

        private bool GetTitleBar()
        {
            return titleBar;
        }

        private void SetTitleBar(bool titleBar)
        {
            this.titleBar = titleBar;
        }

        private bool GetSecurityWarning()
        {
            return securityWarning;
        }

        private void SetSecurityWarning(bool securityWarning)
        {
            this.securityWarning = securityWarning;
        }

        private bool GetNavigationURL()
        {
            return navigationUrl;
        }

        private void SetNavigationURL(bool navigationUrl)
        {
            this.navigationUrl = navigationUrl;
        }

        private string GetBrowserAgentString()
        {
            return browserAgent;
        }

        private void SetBrowserAgentString(string browserAgent)
        {
            this.browserAgent = browserAgent;
        }

        private ContextMenuSettingsModel GetContextMenuSettings()
        {
            return contextMenuSettings;
        }

        private void SetContextMenuSettings(ContextMenuSettingsModel contextMenuSettings)
        {
            this.contextMenuSettings = contextMenuSettings;
        }

        private Uri GetPreviousUri()
        {
            return previousUri;
        }

        private void SetPreviousUri(Uri previousUri)
        {
            this.previousUri = previousUri;
        }

        private bool GetContextMenu()
        {
            return contextMenu;
        }

        private void SetContextMenu(bool contextMenu)
        {
            this.contextMenu = contextMenu;
        }

        private bool GetFullScreen()
        {
            return fullScreen;
        }

        private void SetFullScreen(bool fullScreen)
        {
            this.fullScreen = fullScreen;
        }

        private bool GetToastMessage()
        {
            return toastMessage;
        }

        private void SetToastMessage(bool toastMessage)
        {
            this.toastMessage = toastMessage;
        }

        private bool GetToolbar()
        {
            return toolbar;
        }

        private void SetToolbar(bool toolbar)
        {
            this.toolbar = toolbar;
        }

        private bool GetLoadProgress()
        {
            return loadProgress;
        }

        private void SetLoadProgress(bool loadProgress)
        {
            this.loadProgress = loadProgress;
        }

        private bool GetEnableTabBrowsing()
        {
            return enableTabBrowsing;
        }

        private void SetEnableTabBrowsing(bool enableTabBrowsing)
        {
            this.enableTabBrowsing = enableTabBrowsing;
        }

        public int GetNumberOfTabs()
        {
            return numberOfTabs;
        }

        public void SetNumberOfTabs(int numberOfTabs)
        {
            this.numberOfTabs = numberOfTabs;
        }

        public bool GetEnableZoomLevel()
        {
            return enableZoomLevel;
        }

        public void SetEnableZoomLevel(bool enableZoomLevel)
        {
            this.enableZoomLevel = enableZoomLevel;
        }

        public int GetZoomLevel()
        {
            return zoomLevel;
        }

        public void SetZoomLevel(int zoomLevel)
        {
            this.zoomLevel = zoomLevel;
        }

        public bool GetSavePassword()
        {
            return savePassword;
        }

        public void SetSavePassword(bool savePassword)
        {
            this.savePassword = savePassword;
        }

        public bool GetClearCacheOnExit()
        {
            return clearCacheOnExit;
        }

        public void SetClearCacheOnExit(bool clearCacheOnExit)
        {
            this.clearCacheOnExit = clearCacheOnExit;
        }

        public bool GetEnableNetworkDetect()
        {
            return enableNetworkDetect;
        }

        public void SetEnableNetworkDetect(bool enableNetworkDetect)
        {
            this.enableNetworkDetect = enableNetworkDetect;
        }

        public ObservableCollection<WebsiteSettingsModel> GetWebsiteCollection()
        {
            return Collection;
        }

        public void SetWebsiteCollection(ObservableCollection<WebsiteSettingsModel> collection)
        {
            Collection = collection;
        }

        /// <summary>
        /// Selection target for the website tiles once DataContext is this window. Assigning a site
        /// replaces the selected tab's content with a new browser and opens that site; assigning
        /// null only stores null.
        /// </summary>
        public WebsiteSettingsModel SelectedWebsite
        {
            get
            {
                return _selectedWebsite;
            }
            set
            {
                _selectedWebsite = value;
                InitializeSelectedWebsite(_selectedWebsite);
            }
        }

        /// <summary>
        /// Navigation starts only after the window has loaded, by which point the constructor has
        /// already built the browser host that OpenWebsite navigates.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Logger.fv(Strings.co(892983421));
            Window_Information();
            OpenWebsite(GetWebsiteIndex());
            Logger.fv(Strings.co(892983376));
        }

        /// <summary>
        /// Both parent handlers only reposition the zoom toast, so it follows the window when it
        /// moves or resizes; without a hosting window nothing is attached.
        /// </summary>
        private void Window_Information()
        {
            Window Parent = Window.GetWindow(browserGrid);
            if (Parent != null)
            {
                Parent.LocationChanged += new EventHandler(OnParentLocationChanged);
                Parent.SizeChanged += new SizeChangedEventHandler(OnParentSizeChanged);
            }
        }

        /// <summary>
        /// SiteManager must exist before the settings are read, because the BrowserSettingsModel
        /// comes from its ez call; both services take the app-lock flag.
        /// </summary>
        private void InitializeServices()
        {
            SetSiteManager(new SiteManager(GetIsAppLockMode()));
            SetBrowserSettings(GetSiteManager().ez());
            SetUrlFilter(new UrlFilter(GetIsAppLockMode()));
        }

        /// <summary>
        /// The order here is load-bearing. InitializeWindow needs the settings from
        /// InitializeServices and builds the browser hosts. InitializeBrowserSettings then fills
        /// the agent string used at navigation time. InitializeNetworkDetect reads a flag that
        /// InitializeWindow copied from the display settings.
        /// </summary>
        private void InitializeAppDetails()
        {
            Logger.fv(Strings.co(892983731));
            InitializeServices();
            InitializeWindow();
            InitializeBrowserSettings();
            InitializeWindowInformation();
            InitializeBrowserDisplaySettings();
            InitializeNetworkDetect();
            AppHelper.gf(SiteManager.fb());
            AppHelper.gh();
            Logger.fv(Strings.co(892983714));
        }

        /// <summary>
        /// Subscribes only when the stored display settings enabled network detection. Any
        /// exception is caught, and its message and stack trace are passed to Logger.fv.
        /// </summary>
        private void InitializeNetworkDetect()
        {
            try
            {
                if (GetEnableNetworkDetect())
                {
                    NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(NetworkAddressChanged);
                }
            }
            catch (Exception e)
            {
                string errorS = Strings.co(892983697) + e.Message;
                Logger.fv(errorS);
                Logger.fv(Strings.co(892983697) + e.StackTrace);
            }
        }

        /// <summary>
        /// The NetworkChange event is raised off the UI thread, so Refresh is queued on the
        /// application dispatcher. A change that reports no connection does nothing.
        /// </summary>
        private void NetworkAddressChanged(object sender, EventArgs e)
        {
            Utils.CheckInternetConnection(delegate (bool isConnected)
            {
                if (isConnected)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(Refresh), new object[0]);
                }
            });
        }

        /// <summary>
        /// Removes two named values under a current-user key, then writes the same two value names
        /// under the same path in LocalMachine. Both values get one of two fixed strings, chosen by
        /// enableAuto. A missing key skips its step, and a missing value is not an error because
        /// throwOnMissingValue is false. Any exception, such as lacking write access to
        /// LocalMachine, goes to Logger.fw. An exception in the current-user step also skips the
        /// LocalMachine step, since both share one try.
        /// </summary>
        private void SaveRegistry(bool enableAuto)
        {
            RegistryKey registryKey = null;
            RegistryKey registryKey4 = null;
            try
            {
                registryKey = Registry.CurrentUser.OpenSubKey(Strings.co(892983695), writable: true);
                try
                {
                    if (registryKey != null)
                    {
                        registryKey.DeleteValue(Strings.co(892983775), throwOnMissingValue: false);
                        registryKey.DeleteValue(Strings.co(892983603), throwOnMissingValue: false);
                    }
                }
                finally
                {
                    if (registryKey != null)
                    {
                        registryKey.Dispose();
                    }
                }

                registryKey4 = Registry.LocalMachine.OpenSubKey(Strings.co(892983695), writable: true);

                try
                {
                    if (registryKey4 != null)
                    {
                        if (enableAuto)
                        {
                            registryKey4.SetValue(Strings.co(892983775), Strings.co(892983594), RegistryValueKind.String);
                            registryKey4.SetValue(Strings.co(892983603), Strings.co(892983594), RegistryValueKind.String);
                        }
                        else
                        {
                            registryKey4.SetValue(Strings.co(892983775), Strings.co(892983568), RegistryValueKind.String);
                            registryKey4.SetValue(Strings.co(892983603), Strings.co(892983568), RegistryValueKind.String);
                        }
                    }
                }
                finally
                {
                    if (registryKey4 != null)
                    {
                        registryKey4.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.fw(ex);
            }
        }

        /// <summary>
        /// With no BrowserSettingsModel, the password, agent and cache fields keep their defaults
        /// (false, null, false) and the registry is not touched.
        /// </summary>
        private void InitializeBrowserSettings()
        {
            if (GetBrowserSettings() != null)
            {
                SetSavePassword(GetBrowserSettings().SavePassword);
                SetBrowserAgentString(GetBrowserSettings().BrowserAgent);
                SetClearCacheOnExit(GetBrowserSettings().ClearCacheOnExit);
                // The save-password flag decides which of the two fixed strings SaveRegistry
                // writes.
                SaveRegistry(GetSavePassword());
            }
        }

        /// <summary>
        /// Defaults are set first so that a missing DisplaySettingsModel still leaves every flag in
        /// a known state before ApplyDisplaySettings builds the chrome from them.
        /// </summary>
        private void InitializeWindow()
        {
            Logger.fv(Strings.co(892983559));
            InitializeDefaultDisplaySettings();
            InitializeDisplaySettings();
            ApplyDisplaySettings();
            Logger.fv(Strings.co(892983673));
        }

        /// <summary>
        /// Tab browsing, tab count, zoom and network detection get no default here; they stay false
        /// or 0 unless InitializeDisplaySettings finds stored settings.
        /// </summary>
        private void InitializeDefaultDisplaySettings()
        {
            Logger.fv(Strings.co(892983643));
            SetNavigationURL(true);
            SetSecurityWarning(false);
            SetTitleBar(true);
            SetLoadProgress(true);
            SetToastMessage(true);
            SetFullScreen(true);
            SetToolbar(false);
            SetContextMenu(true);
            Logger.fv(Strings.co(892985017));
        }

        /// <summary>
        /// Only acts in tab mode, because GetSelectedTab returns null without a TabControl. The
        /// tab's current content (normally the website list box) is replaced by a new browser
        /// before the site opens.
        /// </summary>
        private void InitializeSelectedWebsite(WebsiteSettingsModel website)
        {
            TabItem selectedTab = GetSelectedTab();
            if (website != null)
            {
                if (GetWebsiteCollection() != null && selectedTab != null)
                {
                    System.Windows.Forms.WebBrowser webControl = GetEmbeddedBrowser();
                    WindowsFormsHost windowsFormsHost = new WindowsFormsHost();
                    windowsFormsHost.Child = webControl;
                    selectedTab.Content = windowsFormsHost;
                    InitializeBrowserDisplaySettings();
                    // IndexOf returns -1 for a site not in the collection, and that -1 is passed
                    // straight to OpenWebsite, where the ew check decides whether the window
                    // closes.
                    int num = GetWebsiteCollection().IndexOf(website);
                    OpenWebsite(num);
                }
            }
        }

        /// <summary>
        /// Called again from OnNavigating and OnNavigated, so each navigation re-copies the stored
        /// flags into the fields. Visibility and hosts set up by ApplyDisplaySettings are not
        /// rebuilt by these later calls.
        /// </summary>
        private void InitializeDisplaySettings()
        {
            Logger.fv(Strings.co(892984967));
            // The settings are read only when a SiteManager exists, even though the values come
            // from the BrowserSettingsModel.
            if (GetSiteManager() != null)
            {
                if (GetBrowserSettings() != null && GetBrowserSettings().DisplaySettingsModel != null)
                {
                    DisplaySettingsModel displaySettingsModel = GetBrowserSettings().DisplaySettingsModel;
                    SetNavigationURL(displaySettingsModel.NavigationURL);
                    SetSecurityWarning(displaySettingsModel.SecurityWarning);
                    SetTitleBar(displaySettingsModel.TitleBar);
                    SetLoadProgress(displaySettingsModel.LoadProgress);
                    SetToastMessage(displaySettingsModel.ToastMessage);
                    SetFullScreen(displaySettingsModel.FullScreen);
                    SetToolbar(displaySettingsModel.Toolbar);
                    SetContextMenu(displaySettingsModel.ContextMenu);
                    SetContextMenuSettings(displaySettingsModel.ContextMenuSettings);
                    SetEnableTabBrowsing(displaySettingsModel.EnableTabBrowsing);
                    SetNumberOfTabs(displaySettingsModel.NumberOfTabs);
                    SetEnableZoomLevel(displaySettingsModel.EnableZoom);
                    SetZoomLevel(displaySettingsModel.DefaultZoomLevel);
                    SetEnableNetworkDetect(displaySettingsModel.EnableNetworkDetect);
                }
            }
            Logger.fv(Strings.co(892985084));
        }

        /// <summary>
        /// Host creation comes before InitializeTabContent, and both run after the flags are final;
        /// changing the order would build the chrome from defaults.
        /// </summary>
        private void ApplyDisplaySettings()
        {
            Logger.fv(Strings.co(892985041));
            SetNavigationWindow(GetFullScreen());
            SetToolbarVisibility(GetToolbar());
            SetNavigationVisibility(GetTitleBar());
            // The panel is collapsed only when both the title bar and the toolbar are off.
            SetToolbarPanelVisibility(GetTitleBar(), GetToolbar());
            InitializeBrowserHost(GetEnableTabBrowsing());
            InitializeTabContent(GetEnableTabBrowsing());
            Logger.fv(Strings.co(892984884));
        }

        /// <summary>
        /// Never makes the panel visible, so with either flag on it keeps the visibility it has
        /// from the XAML.
        /// </summary>
        private void SetToolbarPanelVisibility(bool titleBar, bool toolbar)
        {
            if (!titleBar && !toolbar)
            {
                toolbarPanel.Visibility = Visibility.Collapsed;
            }
        }

        private void SetNavigationVisibility(bool isVisible)
        {
            Logger.fv(Strings.co(892984855));
            if (isVisible)
            {
                navigationMenu.Visibility = Visibility.Visible;
            }
            else
            {
                navigationMenu.Visibility = Visibility.Collapsed;
            }
            Logger.fv(Strings.co(892984835));
        }

        /// <summary>
        /// The five toolbar buttons are shown or collapsed together.
        /// </summary>
        private void SetToolbarVisibility(bool isVisible)
        {
            Logger.fv(Strings.co(892984959));
            if (isVisible)
            {
                backMenu.Visibility = Visibility.Visible;
                forwardMenu.Visibility = Visibility.Visible;
                refreshMenu.Visibility = Visibility.Visible;
                closeMenu.Visibility = Visibility.Visible;
                stopMenu.Visibility = Visibility.Visible;
            }
            else
            {
                backMenu.Visibility = Visibility.Collapsed;
                forwardMenu.Visibility = Visibility.Collapsed;
                refreshMenu.Visibility = Visibility.Collapsed;
                closeMenu.Visibility = Visibility.Collapsed;
                stopMenu.Visibility = Visibility.Collapsed;
            }
            Logger.fv(Strings.co(892984940));
        }

        /// <summary>
        /// Builds a new strip on every call, so each browser from GetEmbeddedBrowser gets its own.
        /// Returns null when context menus are disabled, and since the built-in browser menu is
        /// turned off, that browser then has no right-click menu.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip GetOrCreateContextMenu()
        {
            if (GetContextMenu())
            {
                System.Windows.Forms.ContextMenuStrip contextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
                // Clicks are routed by item Name, not by text. The strip is passed as sender and
                // the RoutedEventArgs is null, so the target handlers must not read their
                // arguments.
                contextMenuStrip.ItemClicked += delegate (object s, System.Windows.Forms.ToolStripItemClickedEventArgs e)
                {
                    string name = e.ClickedItem.Name;
                    if (name == Strings.co(892984907))
                    {
                        RefreshMenuButton_Click(s, null);
                    }
                    else if (name == Strings.co(892985258))
                    {
                        StopMenuButton_Click(s, null);
                    }
                    else if (name == Strings.co(892985228))
                    {
                        BackMenuButton_Click(s, null);
                    }
                    else if (name == Strings.co(892985323))
                    {
                        ForwardMenuButton_Click(s, null);
                    }
                    else if (name == Strings.co(892985290))
                    {
                        CloseMenuButton_Click(s, null);
                    }
                };
                // Without ContextMenuSettings the strip is still returned, but it has no items.
                if (GetContextMenuSettings() != null)
                {
                    if (GetContextMenuSettings().Refresh)
                    {
                        contextMenuStrip.Items.Add(Strings.co(892984921)).Name = Strings.co(892984907);
                    }

                    if (GetContextMenuSettings().Stop)
                    {
                        contextMenuStrip.Items.Add(Strings.co(892985253)).Name = Strings.co(892985258);
                    }

                    if (GetContextMenuSettings().Back)
                    {
                        contextMenuStrip.Items.Add(Strings.co(892985223)).Name = Strings.co(892985228);
                    }

                    if (GetContextMenuSettings().Forward)
                    {
                        contextMenuStrip.Items.Add(Strings.co(892985337)).Name = Strings.co(892985323);
                    }

                    // The item added under the Home setting carries the name that ItemClicked
                    // routes to CloseMenuButton_Click.
                    if (GetContextMenuSettings().Home)
                    {
                        contextMenuStrip.Items.Add(Strings.co(892985285)).Name = Strings.co(892985290);
                    }
                }

                return contextMenuStrip;
            }

            return null;
        }

        /// <summary>
        /// Rewrites the maximize geometry so that a maximized window fills the monitor's work area.
        /// For example, a 1920x1080 monitor with a 40-pixel taskbar at the bottom has work area
        /// 0,0-1920,1040, which gives ptMaxPosition (0,0) and ptMaxSize 1920x1040. A 60-pixel
        /// taskbar on the left gives work area 60,0-1920,1080, so the position becomes (60,0) and
        /// the size 1860x1080.
        /// </summary>
        private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            Win32.RECT rectWork;
            Win32.MONITORINFO monitorInfo;
            Win32.MINMAXINFO minMaxInfo = (Win32.MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(Win32.MINMAXINFO));
            IntPtr intPtr = Win32.MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
            if (intPtr != IntPtr.Zero)
            {
                monitorInfo = new Win32.MONITORINFO();
                Win32.GetMonitorInfo(intPtr, monitorInfo);
                rectWork = monitorInfo.rcWork;
                Win32.RECT rcMonitor = monitorInfo.rcMonitor;
                minMaxInfo.ptMaxPosition.x = Math.Abs(rectWork.left - rcMonitor.left);
                minMaxInfo.ptMaxPosition.y = Math.Abs(rectWork.top - rcMonitor.top);
                minMaxInfo.ptMaxSize.x = Math.Abs(rectWork.right - rectWork.left);
                minMaxInfo.ptMaxSize.y = Math.Abs(rectWork.bottom - rectWork.top);
            }

            // Written back unconditionally; when no monitor was found, the structure goes back
            // unchanged.
            Marshal.StructureToPtr(minMaxInfo, lParam, fDeleteOld: true);
        }

        /// <summary>
        /// Full screen only removes the border and the resize grip; WindowState is not touched
        /// here.
        /// </summary>
        private void SetNavigationWindow(bool fullScreen)
        {
            Logger.fv(Strings.co(892985127));
            if (fullScreen)
            {
                WindowStyle = WindowStyle.None;
                ResizeMode = ResizeMode.NoResize;
            }
            else
            {
                WindowStyle = WindowStyle.SingleBorderWindow;
                ResizeMode = ResizeMode.CanResize;
            }
            Logger.fv(Strings.co(892985105));
        }

        /// <summary>
        /// EnsureHandle creates the HWND before the window is shown, which lets the constructor
        /// install the hook. Any failure is swallowed and yields IntPtr.Zero.
        /// </summary>
        private IntPtr GetWindowHandle()
        {
            IntPtr result = IntPtr.Zero;
            try
            {
                result = new WindowInteropHelper(this).EnsureHandle();
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// With a zero handle no hook is installed, so maximize sizing, parent-notify clicks and
        /// WM_COPYDATA requests are then ignored.
        /// </summary>
        private void InitializeWindowInformation()
        {
            Logger.fv(Strings.co(892985099));
            IntPtr windowHandle = GetWindowHandle();
            if (windowHandle != IntPtr.Zero)
            {
                HwndSource hwndSource = HwndSource.FromHwnd(windowHandle);
                hwndSource.AddHook(new HwndSourceHook(WndProc));
            }
            Logger.fv(Strings.co(892985190));
        }

        /// <summary>
        /// In tab mode, closing the main (non-child) window closes only the current tab;
        /// CloseCurrentTab still closes everything when one tab is left. The cancel flag is not
        /// changed here.
        /// </summary>
        private void OnWindowClosing(bool isChildWindow, ref bool cancel)
        {
            if (GetEnableTabBrowsing() && !isChildWindow)
            {
                CloseCurrentTab();
            }
        }

        /// <summary>
        /// Converts the document screen's horizontal DPI to a percentage of 96. For example, 144
        /// gives 150 and 120 gives 125. Integer division truncates, so 110 gives 114.
        /// </summary>
        private int GetDeviceZoomLevel()
        {
            mshtml.IHTMLWindow2 htmlWindow = (mshtml.IHTMLWindow2)GetBrowser().Document.Window.DomWindow;
            return ((mshtml.IHTMLScreen2)htmlWindow.screen).deviceXDPI * 100 / 96;
        }

        /// <summary>
        /// Pop-ups open in a new tab when tab browsing is on. Otherwise they are cancelled and a
        /// toast is shown.
        /// </summary>
        private void OnNewWindow3(ref object ppDisp, ref bool cancel, uint flags, string urlContext, string url)
        {
            if (GetEnableTabBrowsing())
            {
                OpenInNewTab(ref ppDisp, ref cancel, flags, urlContext, url);
                return;
            }
            cancel = true;
            ShowToast(Strings.co(892984348));
        }

        /// <summary>
        /// Within the tab limit, the new tab is selected and given its browser before
        /// InitializeBrowserDisplaySettings runs, so the selected tab already holds the new
        /// browser. The pop-up is allowed only when a BrowserControl exists: ppDisp then receives
        /// its ns, and nv is set. Otherwise, including when tabsControl is null or full, cancel is
        /// set.
        /// </summary>
        private void OpenInNewTab(ref object ppDisp, ref bool cancel, uint flags, string urlContext, string url)
        {
            if (tabsControl != null && tabsControl.Items.Count < GetNumberOfTabs())
            {
                TabItem tabItem = CreateTabItem(Strings.co(892984440));
                tabsControl.Items.Add(tabItem);
                tabsControl.SelectedItem = tabItem;
                System.Windows.Forms.WebBrowser embeddedBrowser = GetEmbeddedBrowser();
                WindowsFormsHost windowsFormsHost = new WindowsFormsHost();
                windowsFormsHost.Child = embeddedBrowser;
                tabItem.Content = windowsFormsHost;
                InitializeBrowserDisplaySettings();
                if (GetBrowserControl() != null)
                {
                    ppDisp = GetBrowserControl().ns;
                    GetBrowserControl().nv = true;
                    return;
                }
            }
            else
            {
                ShowTabLimitMessage();
            }
            cancel = true;
        }

        /// <summary>
        /// Formats the limit into the message and picks between two strings depending on whether
        /// the limit is exactly 1.
        /// </summary>
        private void ShowTabLimitMessage()
        {
            MessageBox.Show(string.Format(Strings.co(892984402), GetNumberOfTabs(), GetNumberOfTabs() == 1 ? Strings.co(892984751) : Strings.co(892984762)), Strings.co(892983843), MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Always returns IntPtr.Zero and never sets handled, so every message still reaches
        /// default processing after these side effects.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_GETMINMAXINFO:
                    WmGetMinMaxInfo(hwnd, lParam);
                    break;
                case WM_PARENTNOTIFY:
                    // The whole wParam is compared with WM_LBUTTONDOWN, so only a left-button
                    // press in a child window triggers AppHelper.gg.
                    Win32.MouseMessages mouseMessage = (Win32.MouseMessages)(int)wParam;
                    if (mouseMessage == Win32.MouseMessages.WM_LBUTTONDOWN)
                    {
                        AppHelper.gg();
                    }
                    break;
                case WM_COPYDATA:
                    // Accepts only dwData 42 and text of exactly two space-separated parts, the
                    // second matching Strings.co(892984054). For example, "3" followed by that
                    // token opens index 3, while "3" with two spaces before the token splits into
                    // three parts and is ignored.
                    Win32.COPYDATASTRUCT1 copyData = (Win32.COPYDATASTRUCT1)Marshal.PtrToStructure(lParam, typeof(Win32.COPYDATASTRUCT1));
                    if (copyData.dwData == (IntPtr)42 && !string.IsNullOrWhiteSpace(copyData.lpData))
                    {
                        string[] parts = copyData.lpData.Split(new char[] { ' ' });
                        if (parts != null && parts.Length == 2 && parts[1] == Strings.co(892984054))
                        {
                            int index = -1;
                            // A non-numeric first part fails TryParse and nothing opens.
                            if (int.TryParse(parts[0], out index))
                            {
                                OpenWebsite(index);
                            }
                        }
                    }
                    break;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Shows the address first, then sets the agent string through UrlMkSetSessionOption
        /// immediately before Navigate. A null agent string makes the Length call throw, which
        /// lands in the catch: the message appears as a toast and no navigation happens.
        /// </summary>
        private void InitializeNavigate(string url)
        {
            Logger.fv(Strings.co(892984725));
            try
            {
                Logger.fv(Strings.co(892984708) + url);
                UpdateNavigationLocation(url);
                System.Windows.Forms.WebBrowser webBrowser = GetBrowser();
                if (webBrowser != null)
                {
                    Win32.UrlMkSetSessionOption(268435457, GetBrowserAgentString(), GetBrowserAgentString().Length, 0);
                    webBrowser.Navigate(url);
                }
            }
            catch (Exception e)
            {
                ShowToast(e.Message);
            }
            Logger.fv(Strings.co(892984823));
        }

        /// <summary>
        /// An address that fails validation is shown as the new-tab title string in tab mode; in
        /// single-browser mode the address field keeps its old text.
        /// </summary>
        private void UpdateNavigationLocation(string url)
        {
            if (IsNavigationLocationValid(url))
            {
                DisplayNavigationLocation(url);
                return;
            }
            if (GetEnableTabBrowsing())
            {
                DisplayNavigationLocation(Strings.co(892984440));
            }
        }

        /// <summary>
        /// Writes the address only when both the title bar and the URL display are enabled.
        /// </summary>
        private void DisplayNavigationLocation(string locationUrl)
        {
            try
            {
                if (GetTitleBar() && GetNavigationURL())
                {
                    urlDisplay.Text = locationUrl;
                }
            }
            catch (Exception ex)
            {
                Logger.fw(ex);
            }
        }

        /// <summary>
        /// True only for non-blank text that gk accepts and that is neither the page named by
        /// Strings.co(892983447) (case-insensitive) nor prefixed by Strings.co(892983429). The Uri
        /// constructor throws on text that is not an absolute URI, and that exception is not caught
        /// here.
        /// </summary>
        private bool IsNavigationLocationValid(string url)
        {
            if (!string.IsNullOrWhiteSpace(url))
            {
                if (GetUrlFilter() != null)
                {
                    if (GetUrlFilter().gk(new Uri(url)))
                    {
                        if (!url.Equals(Strings.co(892983447), StringComparison.InvariantCultureIgnoreCase))
                        {
                            return !url.StartsWith(Strings.co(892983429));
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// With toasts disabled, every message sent here is dropped, including exception messages
        /// from InitializeNavigate.
        /// </summary>
        private void ShowToast(string message)
        {
            if (GetToastMessage())
            {
                Toast.ShowToast(message);
            }
        }

        /// <summary>
        /// Entry point for the initial site, WM_COPYDATA requests and tile picks. When ew rejects
        /// the index, an error box is shown and the browser closes. When ew accepts it but the URL
        /// is blank, the index is stored and nothing is navigated.
        /// </summary>
        public void OpenWebsite(int websiteIndex)
        {
            if (GetSiteManager().ew(websiteIndex))
            {
                string URL = Utils.GetURL(GetSiteManager().ey(websiteIndex));
                SetWebsiteIndex(websiteIndex);
                if (!string.IsNullOrWhiteSpace(URL))
                {
                    InitializeNavigate(URL);
                    return;
                }
            }
            else
            {
                Logger.fv(Strings.co(892984806));
                MessageBox.Show(Strings.co(892984806), Strings.co(892983843), MessageBoxButton.OK, MessageBoxImage.Hand);
                CloseBrowser();
            }
        }

        /// <summary>
        /// Stops the current load when BrowserControl.nt is non-blank and gk rejects the active
        /// browser's URL. A null filter or browser throws, and the exception is passed to
        /// Logger.fw.
        /// </summary>
        private void OnCommandStateChange(int command, bool enable)
        {
            try
            {
                System.Windows.Forms.WebBrowser browser = GetBrowser();
                if (GetBrowserControl() != null)
                {
                    if (!string.IsNullOrWhiteSpace(GetBrowserControl().nt) && !GetUrlFilter().gk(browser.Url))
                    {
                        GetBrowserControl().Stop();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.fw(ex);
            }
        }

        /// <summary>
        /// Re-reads the display flags, then applies the stored zoom through the optical zoom
        /// command without prompting and through gn. A URL that gk accepts updates the address
        /// display. Otherwise the toast text is built from the active browser's Url rather than
        /// e.Url.
        /// </summary>
        private void OnNavigated(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
        {
            try
            {
                ZoomableWebBrowser browser = GetBrowser() as ZoomableWebBrowser;
                InitializeDisplaySettings();
                if (GetBrowserControl() != null)
                {
                    if (GetEnableZoomLevel())
                    {
                        object zoom = GetZoomLevel();
                        object output = IntPtr.Zero;
                        ((ScriptBridge)GetBrowserControl()).__nd340c3384b10322650de5abb(ScriptCommand.OLECMDID_OPTICAL_ZOOM, ScriptOption.OLECMDEXECOPT_DONTPROMPTUSER, ref zoom, ref output);
                        browser.gn(GetZoomLevel());
                    }
                }
                if (GetUrlFilter().gk(e.Url))
                {
                    UpdateNavigationLocation(e.Url.ToString());
                }
                else
                {
                    string message3 = string.Format(Strings.co(892984798), browser.Url.ToString());
                    Logger.fv(message3);
                    ShowToast(message3);
                }
            }
            catch (Exception ex)
            {
                Logger.fw(ex);
            }
        }

        /// <summary>
        /// A URL rejected by gk is always cancelled. If it starts with Strings.co(892984626), the
        /// browser is sent to the page named by Strings.co(892983447) instead; otherwise a toast is
        /// shown. Accepted URLs update previousUri: that page clears it in tab mode, and any other
        /// URL without the Strings.co(892983429) prefix becomes the new previousUri.
        /// </summary>
        private void OnNavigating(object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {
            try
            {
                System.Windows.Forms.WebBrowser browser = GetBrowser();
                InitializeDisplaySettings();
                if (!GetUrlFilter().gk(e.Url))
                {
                    if (e.Url.ToString().StartsWith(Strings.co(892984626)))
                    {
                        e.Cancel = true;
                        browser.Navigate(Strings.co(892983447));
                    }
                    else
                    {
                        string message3 = string.Format(Strings.co(892984798), e.Url.ToString());
                        Logger.fv(message3);
                        e.Cancel = true;
                        ShowToast(message3);
                    }
                }
                else if (e.Url.ToString().Equals(Strings.co(892983447)))
                {
                    if (GetEnableTabBrowsing())
                    {
                        SetPreviousUri(null);
                    }
                }
                else if (!e.Url.ToString().StartsWith(Strings.co(892983429)))
                {
                    SetPreviousUri(e.Url);
                }
            }
            catch (Exception ex)
            {
                Logger.fw(ex);
            }
        }

        /// <summary>
        /// The update is queued at Background priority. A MaximumProgress of 0 hides the bar. In
        /// tab mode the bar is shown only when the reporting browser's Url equals the selected tab
        /// browser's Url, so loads in background tabs stay hidden. The bar's Maximum and Value are
        /// updated in every case.
        /// </summary>
        private void LoadProgress(object sender, System.Windows.Forms.WebBrowserProgressChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
            {
                if (e.MaximumProgress == 0L)
                {
                    HideLoadProgress();
                }
                else if (GetEnableTabBrowsing())
                {
                    HideLoadProgress();
                    if (tabsControl != null)
                    {
                        TabItem tabItem = tabsControl.SelectedItem as TabItem;
                        if (tabItem != null)
                        {
                            WindowsFormsHost windowsFormsHost = tabItem.Content as WindowsFormsHost;
                            if (windowsFormsHost != null)
                            {
                                System.Windows.Forms.WebBrowser webBrowser = windowsFormsHost.Child as System.Windows.Forms.WebBrowser;
                                System.Windows.Forms.WebBrowser webBrowser2 = sender as System.Windows.Forms.WebBrowser;
                                if (webBrowser != null && webBrowser.Url != null && webBrowser2 != null && webBrowser2.Url != null && webBrowser.Url.Equals(webBrowser2.Url))
                                {
                                    ShowLoadProgress();
                                }
                            }
                        }
                    }
                }
                else
                {
                    ShowLoadProgress();
                }
                progressBar.Maximum = e.MaximumProgress;
                progressBar.Value = e.CurrentProgress;
            }));
        }

        private void OnNavigateError(object pDisp, ref object url, ref object frame, ref object statusCode, ref bool cancel)
        {
            try
            {
                if (GetSiteManager() != null)
                {
                    WebsiteSettingsModel website = GetSiteManager().ex();
                    if (website != null)
                    {
                        string homeUrl = Utils.GetURL(website);
                        string failedUrl = url != null ? url.ToString() : null;
                        if (!string.IsNullOrWhiteSpace(failedUrl))
                        {
                            failedUrl = failedUrl.TrimEnd(new char[] { '/' });
                            Logger.fv(Strings.co(892984605) + failedUrl);
                        }
                        if (!string.IsNullOrWhiteSpace(homeUrl) && !string.Equals(homeUrl, failedUrl))
                        {
                            if (statusCode != null)
                            {
                                Logger.fv(Strings.co(892984588) + statusCode);
                            }
                            ShowToast(Strings.co(892984698));
                            InitializeNavigate(homeUrl);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.fw(ex);
            }
        }

        /// <summary>
        /// Showing respects the load-progress flag, while HideLoadProgress always hides.
        /// </summary>
        private void ShowLoadProgress()
        {
            if (GetLoadProgress())
            {
                progressBar.Visibility = Visibility.Visible;
            }
        }

        private void HideLoadProgress()
        {
            progressBar.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// When there is no history to go back to, Back closes the current tab or the whole window.
        /// </summary>
        private void BackMenuButton_Click(object sender, RoutedEventArgs e)
        {
            GoBack();
        }

        private void ForwardMenuButton_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.WebBrowser browser = GetBrowser();
            if (browser != null)
            {
                if (browser.CanGoForward)
                {
                    browser.GoForward();
                }
            }
        }

        private void RefreshMenuButton_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Reloads by navigating again rather than calling the browser's Refresh, so OnNavigating
        /// and the filter run once more. On the substitute page, the last allowed URL is loaded
        /// instead when one was recorded. A null Url throws, and the exception goes to Logger.fw.
        /// </summary>
        private void Refresh()
        {
            try
            {
                System.Windows.Forms.WebBrowser browser = GetBrowser();
                if (browser != null)
                {
                    if (browser.Url.ToString().Equals(Strings.co(892983447)) && GetPreviousUri() != null)
                    {
                        browser.Navigate(GetPreviousUri());
                    }
                    else
                    {
                        browser.Navigate(browser.Url);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.fw(ex);
            }
        }

        /// <summary>
        /// Stops through BrowserControl, not the WinForms browser; nothing happens when
        /// BrowserControl is null.
        /// </summary>
        private void StopMenuButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GetBrowserControl() != null)
                {
                    GetBrowserControl().Stop();
                }
            }
            catch (Exception ex)
            {
                Logger.fw(ex);
            }
        }

        private void CloseMenuButton_Click(object sender, RoutedEventArgs e)
        {
            CloseBrowser();
        }

        /// <summary>
        /// The cache is cleared before Close so that it happens while the window still exists; the
        /// on-screen keyboard is hidden afterwards.
        /// </summary>
        private void CloseBrowser()
        {
            if (GetClearCacheOnExit())
            {
                Win32.ClearCache();
            }
            Close();
            Utils.HideKeyboard();
        }

        /// <summary>
        /// Public close path: in tab mode only the current tab goes, unless it is the last one.
        /// </summary>
        public void CloseTabOrWindow()
        {
            if (GetEnableTabBrowsing())
            {
                CloseCurrentTab();
                return;
            }
            CloseBrowser();
        }

        private void GoBack()
        {
            System.Windows.Forms.WebBrowser browser = GetBrowser();
            if (browser != null)
            {
                if (browser.CanGoBack)
                {
                    browser.GoBack();
                    return;
                }
                CloseTabOrWindow();
            }
        }

        /// <summary>
        /// Requires tabsControl, so it is valid only in tab mode. One tab left closes the whole
        /// browser, and with more tabs only the selected one is removed. An empty TabControl does
        /// nothing.
        /// </summary>
        private void CloseCurrentTab()
        {
            if (tabsControl.Items.Count == 1)
            {
                CloseBrowser();
                return;
            }
            if (tabsControl.Items.Count > 1)
            {
                TabItem tabItem = GetSelectedTab();
                if (tabItem != null)
                {
                    tabsControl.Items.Remove(tabItem);
                    Utils.HideKeyboard();
                }
            }
        }

        /// <summary>
        /// Builds in code a list of website tiles laid out in a WrapPanel, each showing an image
        /// above wrapped, centred text, with every size, colour and font bound to properties of
        /// WebsiteSettingsModel. SelectedItem is bound against the window's DataContext, which
        /// InitializeTabContent sets to this window.
        /// </summary>
        private ListBox CreateWebsiteListBox()
        {
            ListBox listBox = new ListBox();
            ItemsPanelTemplate itemsPanelTemplate = new ItemsPanelTemplate();
            itemsPanelTemplate.VisualTree = new FrameworkElementFactory(typeof(WrapPanel));
            FrameworkElementFactory stackPanel = new FrameworkElementFactory(typeof(StackPanel));
            FrameworkElementFactory image = new FrameworkElementFactory(typeof(Image));
            FrameworkElementFactory textBlock = new FrameworkElementFactory(typeof(TextBlock));
            stackPanel.SetValue(StackPanel.OrientationProperty, Orientation.Vertical);
            stackPanel.SetBinding(FrameworkElement.WidthProperty, new Binding(Strings.co(892984652)));
            stackPanel.SetBinding(FrameworkElement.HeightProperty, new Binding(Strings.co(892981947)));
            image.SetValue(FrameworkElement.MarginProperty, new Thickness(0));
            image.SetBinding(Image.SourceProperty, new Binding(Strings.co(892981929)));
            image.SetBinding(FrameworkElement.WidthProperty, new Binding(Strings.co(892981914)));
            image.SetBinding(FrameworkElement.HeightProperty, new Binding(Strings.co(892981914)));
            textBlock.SetValue(FrameworkElement.MarginProperty, new Thickness(0));
            textBlock.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap);
            textBlock.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center);
            textBlock.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Bottom);
            textBlock.SetValue(TextBlock.BackgroundProperty, Brushes.Transparent);
            textBlock.SetBinding(TextBlock.TextProperty, new Binding(Strings.co(892982002)));
            textBlock.SetBinding(TextBlock.FontSizeProperty, new Binding(Strings.co(892981986)));
            textBlock.SetBinding(TextBlock.ForegroundProperty, new Binding(Strings.co(892981971)));
            textBlock.SetBinding(TextBlock.FontFamilyProperty, new Binding(Strings.co(892981955)));
            textBlock.SetBinding(FrameworkElement.HeightProperty, new Binding(Strings.co(892981810)));
            stackPanel.AppendChild(image);
            stackPanel.AppendChild(textBlock);
            DataTemplate dataTemplate = new DataTemplate();
            dataTemplate.DataType = typeof(WebsiteSettingsModel);
            dataTemplate.VisualTree = stackPanel;
            listBox.ItemTemplate = dataTemplate;
            listBox.ItemsSource = GetWebsiteCollection();
            listBox.ItemsPanel = itemsPanelTemplate;
            listBox.HorizontalAlignment = HorizontalAlignment.Stretch;
            listBox.VerticalAlignment = VerticalAlignment.Stretch;
            listBox.SetBinding(Selector.SelectedItemProperty, Strings.co(892981793));
            // Turning off content scrolling gives pixel scrolling. Disabling the horizontal bar
            // gives the WrapPanel a finite width, so tiles wrap to rows instead of extending
            // sideways.
            listBox.Loaded += delegate (object s, RoutedEventArgs e)
            {
                ScrollViewer scrollViewer = UIHelper.FindVisualChild<ScrollViewer>(listBox);
                if (scrollViewer != null)
                {
                    scrollViewer.CanContentScroll = false;
                    scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                }
            };
            listBox.PreviewMouseLeftButtonDown += delegate
            {
                AppHelper.gg();
            };
            // The selection is cleared right after each pick, so choosing the same tile again
            // later still counts as a change.
            listBox.SelectionChanged += delegate
            {
                listBox.UnselectAll();
            };
            return listBox;
        }

        /// <summary>
        /// Only tab mode needs the website list: the collection comes from SiteManager.fa(true),
        /// DataContext points the tile bindings at this window, and the icons start loading.
        /// </summary>
        private void InitializeTabContent(bool enableTabBrowsing)
        {
            if (enableTabBrowsing)
            {
                SetWebsiteCollection(GetSiteManager().fa(true));
                DataContext = this;
                SetEmbeddedFavIconImage();
            }
        }

        /// <summary>
        /// Fills IconProp per site. URL icons of non-custom sites are downloaded asynchronously
        /// from an address built from website.URL, with the site passed as user state. Custom icons
        /// load from an existing file. Every other case clears the icon. A single try wraps the
        /// loop, so an exception on one site also skips all the sites after it.
        /// </summary>
        private void SetEmbeddedFavIconImage()
        {
            try
            {
                if (GetWebsiteCollection() != null)
                {
                    for (int num = 0; num < GetWebsiteCollection().Count; num++)
                    {
                        WebsiteSettingsModel website = GetWebsiteCollection()[num];
                        if (website == null)
                        {
                            continue;
                        }

                        switch (website.Icon)
                        {
                            case IconType.URL:
                                if (website.Type != URLType.Custom)
                                {
                                    Uri address = new Uri(string.Format(Strings.co(892981787), website.URL));
                                    // Each download gets its own WebClient, and
                                    // OnDownloadCompleted detaches its handler when the download
                                    // finishes.
                                    WebClient webClient = new WebClient();
                                    webClient.DownloadDataCompleted += OnDownloadCompleted;
                                    webClient.DownloadDataAsync(address, website);
                                }
                                else
                                {
                                    website.IconProp = null;
                                }

                                break;
                            case IconType.Default:
                                website.IconProp = null;
                                break;
                            case IconType.Custom:
                                if (File.Exists(website.IconPath))
                                {
                                    BitmapSource bitmapSource = new BitmapImage(new Uri(website.IconPath));
                                    website.IconProp = bitmapSource;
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
                Logger.fw(ex);
            }
        }

        /// <summary>
        /// On success the icon assignment is queued on the application dispatcher, and e.Result is
        /// read only after the error check. On failure the error goes to Logger.fw and the site
        /// keeps its previous IconProp. The handler is detached in both cases.
        /// </summary>
        private void OnDownloadCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            try
            {
                if (e.Error == null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        WebsiteSettingsModel website = e.UserState as WebsiteSettingsModel;
                        if (website != null)
                        {
                            BitmapImage bitmapImage = Utils.GetBitmapImage(e.Result);
                            website.IconProp = bitmapImage;
                        }
                    }), new object[0]);
                }
                else
                {
                    Logger.fw(e.Error);
                }
                WebClient webClient = sender as WebClient;
                if (webClient != null)
                {
                    webClient.DownloadDataCompleted -= OnDownloadCompleted;
                }
            }
            catch (Exception e2)
            {
                Logger.fw(e2);
            }
        }

        /// <summary>
        /// Tab mode wraps a TabControl with one tab and its browser inside browserGrid. Single mode
        /// adds the browser host directly, and GetBrowser then expects it at index 0 of
        /// browserGrid.Children.
        /// </summary>
        private void InitializeBrowserHost(bool enableTabBrowsing)
        {
            if (enableTabBrowsing)
            {
                CreateTabControl();
                TabItem tabItem = CreateTabItem(Strings.co(892984440));
                System.Windows.Forms.WebBrowser embeddedBrowser = GetEmbeddedBrowser();
                WindowsFormsHost windowsFormsHost = new WindowsFormsHost();
                windowsFormsHost.Child = embeddedBrowser;
                tabItem.Content = windowsFormsHost;
                tabsControl.Items.Add(tabItem);
                browserGrid.Children.Add(tabsControl);
                return;
            }
            System.Windows.Forms.WebBrowser webBrowser = GetEmbeddedBrowser();
            WindowsFormsHost host = new WindowsFormsHost();
            host.Child = webBrowser;
            browserGrid.Children.Add(host);
        }

        /// <summary>
        /// Returns null whenever any link in the chain is missing, including a tab whose content is
        /// still the website list box. Exceptions such as an empty grid are passed to Logger.fw and
        /// also yield null.
        /// </summary>
        private System.Windows.Forms.WebBrowser GetBrowser()
        {
            System.Windows.Forms.WebBrowser browser = null;
            try
            {
                if (GetEnableTabBrowsing())
                {
                    if (tabsControl != null && tabsControl.SelectedItem != null)
                    {
                        TabItem tabItem = tabsControl.SelectedItem as TabItem;
                        if (tabItem != null)
                        {
                            WindowsFormsHost windowsFormsHost = tabItem.Content as WindowsFormsHost;
                            if (windowsFormsHost != null)
                            {
                                browser = windowsFormsHost.Child as System.Windows.Forms.WebBrowser;
                            }
                        }
                    }
                }
                else if (browserGrid != null)
                {
                    WindowsFormsHost host = browserGrid.Children[0] as WindowsFormsHost;
                    if (host != null)
                    {
                        browser = host.Child as System.Windows.Forms.WebBrowser;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.fw(ex);
            }
            return browser;
        }

        /// <summary>
        /// The SelectionChanged handler is attached before InitializeBrowserHost adds the first
        /// tab.
        /// </summary>
        private void CreateTabControl()
        {
            tabsControl = new TabControl();
            tabsControl.SelectedIndex = 0;
            tabsControl.SelectionChanged += new SelectionChangedEventHandler(OnTabSelectionChanged);
        }

        /// <summary>
        /// Shows the newly selected browser's address and focuses it when its Url is known. The
        /// progress bar and keyboard are hidden in every case, so a load bar from the previous tab
        /// does not linger.
        /// </summary>
        private void OnTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            System.Windows.Forms.WebBrowser browser = GetBrowser();
            if (browser != null)
            {
                if (browser.Url != null)
                {
                    UpdateNavigationLocation(browser.Url.ToString());
                    browser.Focus();
                }
            }
            HideLoadProgress();
            Utils.HideKeyboard();
        }

        /// <summary>
        /// Creates a new browser on each call, with the owning window in Tag and the built-in
        /// context menu off. Script errors are suppressed unless security warnings are enabled. All
        /// navigation, title, progress, completion and key handlers point back at this window.
        /// </summary>
        private System.Windows.Forms.WebBrowser GetEmbeddedBrowser()
        {
            ZoomableWebBrowser browser = new ZoomableWebBrowser();
            browser.Tag = this;
            browser.IsWebBrowserContextMenuEnabled = false;
            browser.ScriptErrorsSuppressed = !GetSecurityWarning();
            browser.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(OnNavigating);
            browser.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(OnNavigated);
            browser.DocumentTitleChanged += new EventHandler(Browser_DocumentTitleChanged);
            browser.ProgressChanged += new System.Windows.Forms.WebBrowserProgressChangedEventHandler(LoadProgress);
            browser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(OnDocumentCompleted);
            browser.Dock = System.Windows.Forms.DockStyle.Fill;
            browser.ContextMenuStrip = GetOrCreateContextMenu();
            browser.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(OnBrowserPreviewKeyDown);
            return browser;
        }

        /// <summary>
        /// Reads the title from the active browser found by GetBrowser, not from sender. The
        /// address field shows the title only when the title bar is on and URL display is off, the
        /// title starts with none of ApplicationConstants.Protocols, and gk accepts the page.
        /// </summary>
        private void Browser_DocumentTitleChanged(object sender, EventArgs e)
        {
            try
            {
                System.Windows.Forms.WebBrowser browser = GetBrowser();
                string docTitle = browser.DocumentTitle;
                UpdateTabTitle(docTitle);
                if (!string.IsNullOrWhiteSpace(docTitle))
                {
                    if (!ApplicationConstants.Protocols.Any(protocol => docTitle.StartsWith(protocol)) && GetTitleBar() && !GetNavigationURL() && GetUrlFilter() != null && GetUrlFilter().gk(browser.Url))
                    {
                        Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                        {
                            urlDisplay.Text = docTitle;
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.fw(ex);
            }
        }

        /// <summary>
        /// Attaches the resize handler to the document window each time a document completes, so
        /// DPI changes on the page can be followed.
        /// </summary>
        private void OnDocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            System.Windows.Forms.HtmlWindow htmlWindow = (sender as ZoomableWebBrowser).Document.Window;
            htmlWindow.Resize += new System.Windows.Forms.HtmlElementEventHandler(OnDocumentWindowResize);
        }

        /// <summary>
        /// With zoom enabled, a DPI-derived level that differs from browser.gm is applied through
        /// gn and announced in the zoom toast. For example, moving to a 144-DPI screen yields 150.
        /// </summary>
        private void OnDocumentWindowResize(object sender, System.Windows.Forms.HtmlElementEventArgs e)
        {
            ZoomableWebBrowser browser = GetBrowser() as ZoomableWebBrowser;
            int zoom = GetDeviceZoomLevel();
            if (GetEnableZoomLevel() && zoom != browser.gm())
            {
                browser.gn(zoom);
                Toast.ShowZoomLevel(string.Format(Strings.co(892981864), zoom), this);
            }
        }

        private void OnParentSizeChanged(object sender, SizeChangedEventArgs e)
        {
            Toast.PositionZoomLevel();
        }

        private void OnParentLocationChanged(object sender, EventArgs e)
        {
            Toast.PositionZoomLevel();
        }

        /// <summary>
        /// Marks Ctrl+N as an input key for the browser control; every other key keeps its default
        /// handling.
        /// </summary>
        private void OnBrowserPreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.N && e.Control)
            {
                e.IsInputKey = true;
            }
        }

        /// <summary>
        /// The header is a 150-wide Grid. The title is trimmed with an ellipsis and keeps a
        /// 20-pixel right margin so it stops short of the 25-pixel close button aligned right. The
        /// title must stay the first child, because UpdateTabTitle reads Children[0].
        /// </summary>
        private TabItem CreateTabItem(string title)
        {
            TabItem tabItem = new TabItem();
            Button closeButton = new Button();
            closeButton.Click += new RoutedEventHandler(CloseTab);
            closeButton.Content = Strings.co(892981853);
            closeButton.HorizontalAlignment = HorizontalAlignment.Right;
            closeButton.Background = Brushes.Transparent;
            closeButton.BorderThickness = new Thickness(0, 0, 0, 0);
            closeButton.Margin = new Thickness(0, 0, -4, 0);
            closeButton.Width = 25;
            closeButton.Height = 25;
            TextBlock titleBlock = new TextBlock();
            titleBlock.Text = title;
            titleBlock.HorizontalAlignment = HorizontalAlignment.Left;
            titleBlock.VerticalAlignment = VerticalAlignment.Center;
            titleBlock.TextWrapping = TextWrapping.NoWrap;
            titleBlock.TextTrimming = TextTrimming.CharacterEllipsis;
            titleBlock.Margin = new Thickness(0, 0, 20, 0);
            titleBlock.ToolTip = title;
            Grid header = new Grid();
            header.Width = 150;
            header.Children.Add(titleBlock);
            header.Children.Add(closeButton);
            tabItem.Header = header;
            tabItem.Margin = new Thickness(0);
            return tabItem;
        }

        /// <summary>
        /// Finds the tab to close by walking up from the clicked button to the header Grid and then
        /// to its TabItem. Closing the last tab closes the whole browser.
        /// </summary>
        private void CloseTab(object sender, RoutedEventArgs e)
        {
            if (tabsControl.Items != null)
            {
                if (tabsControl.Items.Count == 1)
                {
                    CloseBrowser();
                    return;
                }
                if (tabsControl.Items.Count > 1)
                {
                    Button button = sender as Button;
                    if (button != null)
                    {
                        Grid grid = button.Parent as Grid;
                        if (grid != null)
                        {
                            TabItem tabItem = grid.Parent as TabItem;
                            if (tabItem != null)
                            {
                                tabsControl.Items.Remove(tabItem);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null in single-browser mode or when nothing is selected.
        /// </summary>
        private TabItem GetSelectedTab()
        {
            if (tabsControl == null)
            {
                return null;
            }
            return tabsControl.SelectedItem as TabItem;
        }

        /// <summary>
        /// Requires tabsControl. A new tab starts with the website tiles rather than a browser;
        /// picking a tile later swaps in a browser through SelectedWebsite.
        /// </summary>
        private void NewTabButton_Click(object sender, RoutedEventArgs e)
        {
            if (tabsControl.Items.Count < GetNumberOfTabs())
            {
                TabItem tabItem = CreateTabItem(Strings.co(892984440));
                tabItem.Content = CreateWebsiteListBox();
                tabsControl.Items.Add(tabItem);
                tabsControl.SelectedItem = tabItem;
                return;
            }
            ShowTabLimitMessage();
        }

        /// <summary>
        /// Ignores blank titles and works only in tab mode. It relies on the header layout from
        /// CreateTabItem, where the title TextBlock is the Grid's first child, and the tooltip is
        /// updated along with the text.
        /// </summary>
        private void UpdateTabTitle(string title)
        {
            if (GetEnableTabBrowsing() && !string.IsNullOrWhiteSpace(title))
            {
                TabItem tabItem = GetSelectedTab();
                if (tabItem != null)
                {
                    Grid header = tabItem.Header as Grid;
                    if (header != null)
                    {
                        TextBlock titleBlock = header.Children[0] as TextBlock;
                        if (titleBlock != null)
                        {
                            titleBlock.Text = title;
                            titleBlock.ToolTip = title;
                        }
                    }
                }
            }
        }
    }
}
