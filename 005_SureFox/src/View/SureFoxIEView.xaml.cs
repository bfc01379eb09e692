/*
 * Hosts Internet Explorer WebBrowser controls inside a WPF window, either as a single browser or
 * as a set of tabs, and checks every page against a URL allow-list. The constructor runs InitView,
 * which loads the static Settings, BrowserSettings and URL-blocking objects, applies display
 * options, builds the first browser, hooks the Win32 message loop and the browser's COM events,
 * and subscribes to network changes. The Loaded handler then navigates to the allowed website at
 * SelectedIndex. Each browser made by GetWebBrowser shares one set of navigation handlers that
 * consult urlBlocking. The static SureFoxBrowser tracks the ActiveX object of the active browser
 * and is the target of Stop and zoom commands, and GoHome closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using SureFox.Code;
using SureFox.Code.Logger;
using SureFox.Code.Common;
using FormsControl = System.Windows.Forms;
using System.Windows.Forms.Integration;
using Microsoft.Win32;
using SHDocVw;
using System.IO;
using Utility.Common;
using Utility.Enum;
using Utility.Model;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace SureFox.View
{
    /// <summary>
    /// Interaction logic for SureFoxIEView.xaml
    /// </summary>
    public partial class SureFoxIEView : Window
    {
        #region Variables
        /// <summary>
        /// Passed to both Settings and URLBlocking in InitObjects, so the constructor must assign
        /// it before calling InitView.
        /// </summary>
        private bool IsLicensed
        {
            get;
            set;
        }

        /// <summary>
        /// Static, so every window instance shares it, and each new window replaces it in
        /// InitObjects. CanSetURL, both navigation handlers, the title handler and
        /// CommandStateChange all decide allow or deny through it.
        /// </summary>
        static URLBlocking urlBlocking
        {
            get;
            set;
        }

        /// <summary>
        /// Read from Settings in InitObjects; HandleSettings and GetDisplaySettings both tolerate
        /// it being null and then keep their current or default values.
        /// </summary>
        static BrowserSettingsModel BrowserSettings
        {
            get;
            set;
        }


        /// <summary>
        /// Static and shared by all instances. CheckAllowedWebsite, InitTabbedGrid and
        /// NavigateError use it, so InitObjects must run before any of them.
        /// </summary>
        static Settings Settings
        {
            get;
            set;
        }

        /// <summary>
        /// Index into the allowed-website list. The Loaded handler navigates to it, and
        /// CheckAllowedWebsite overwrites it whenever it accepts a new index.
        /// </summary>
        private int SelectedIndex
        {
            get;
            set;
        }

        /// <summary>
        /// This and the display flags below get their defaults in SetDefaultDisplaySettings, which
        /// GetDisplaySettings then overwrites from the saved display settings when those exist.
        /// </summary>
        private bool TitleBar
        {
            get;
            set;
        }

        /// <summary>
        /// When false, browsers created by GetWebBrowser suppress script error dialogs.
        /// </summary>
        private bool SecurityWarning
        {
            get;
            set;
        }

        /// <summary>
        /// Chooses what the title bar shows: SetUrlValue writes the URL only when this is true, and
        /// the title-change handler writes the document title only when it is false.
        /// </summary>
        private bool NavigationURL
        {
            get;
            set;
        }

        /// <summary>
        /// Applied process-wide through UrlMkSetSessionOption right before each Navigate call, so
        /// pages opened by that call use it.
        /// </summary>
        private string UserAgent
        {
            get;
            set;
        }

        /// <summary>
        /// Decides which items GetContextMenu adds. When it is null but SFContextMenu is true,
        /// every browser gets an empty menu strip.
        /// </summary>
        private ContextMenuSettingsModel ContextMenuSettings
        {
            get;
            set;
        }

        /// <summary>
        /// Last allowed, non-javascript URL seen in Navigating. ReloadPage falls back to it when
        /// the browser sits on about:blank; it is cleared on about:blank only in tab mode.
        /// </summary>
        private Uri CurrentURL
        {
            get;
            set;
        }

        /// <summary>
        /// Tab cap checked as Items.Count &lt; MaximumTabs by both ways of adding a tab. For
        /// example, with 3 tabs open and a cap of 3 the new tab is refused with an error. A value
        /// of 0 or less refuses every new tab.
        /// </summary>
        public int MaximumTabs
        {
            get;
            set;
        }

        /// <summary>
        /// When false, GetContextMenu returns null and browsers have no menu at all, because IE's
        /// own context menu is always turned off in GetWebBrowser.
        /// </summary>
        private bool SFContextMenu
        {
            get;
            set;
        }

        /// <summary>
        /// True gives a borderless window that cannot be resized. WMGetMinMaxInfo limits its
        /// maximized size to the monitor work area.
        /// </summary>
        private bool FullScreen
        {
            get;
            set;
        }

        /// <summary>
        /// Gates only ShowMessage; the zoom toast in PageResizeCallBack ignores it.
        /// </summary>
        private bool ToastMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Shows or collapses the five navigation buttons. Combined with TitleBar, it decides
        /// whether the whole top bar is collapsed.
        /// </summary>
        private bool Toolbar
        {
            get;
            set;
        }

        /// <summary>
        /// When true, Navigated applies DefaultZoomLevel after each page load, and
        /// PageResizeCallBack toasts every later zoom change.
        /// </summary>
        public bool EnableZoom
        {
            get;
            set;
        }

        /// <summary>
        /// Zoom percentage passed to OLECMDID_OPTICAL_ZOOM; for example, 150 renders pages at 150%.
        /// </summary>
        public int DefaultZoomLevel
        {
            get;
            set;
        }

        /// <summary>
        /// Gates ShowProgress only; HideProgress always collapses the bar whatever this value is.
        /// </summary>
        private bool LoadProgress
        {
            get;
            set;
        }

        /// <summary>
        /// Copied from BrowserSettings and mirrored into IE's FormSuggest registry values by
        /// SetAutoFillRegistry.
        /// </summary>
        public bool SavePassword
        {
            get;
            set;
        }

        /// <summary>
        /// When true, GoHome clears the IE cache before the window closes.
        /// </summary>
        public bool ClearCacheOnExit
        {
            get;
            set;
        }

        /// <summary>
        /// Loaded by GetDisplaySettings and read once by InitConnectionManager, which runs after it
        /// in InitView.
        /// </summary>
        public bool EnableNetworkDetect
        {
            get;
            set;
        }

        /// <summary>
        /// Selects single or tabbed layout once, in ApplyDisplaySettings. Many handlers branch on
        /// it afterwards, for example to close a tab instead of the window.
        /// </summary>
        private bool TabBrowsing
        {
            get;
            set;
        }

        /// <summary>
        /// Static ActiveX interface of the browser last hooked by HookSpecialEvents or selected in
        /// TabControl_SelectionChanged. Stop, zoom and the COM event hooks all act on this one
        /// object.
        /// </summary>
        private static SHDocVw.WebBrowser SureFoxBrowser { get; set; }

        /// <summary>
        /// Filled only in tab mode by InitTabbedGrid. It is the ItemsSource of the website grid,
        /// and HandleSelectedWebsite uses it to turn a chosen tile into an index.
        /// </summary>
        public ObservableCollection<WebsiteSettingsModel> Websites { get; set; }
        #endregion

        private WebsiteSettingsModel _selectedWebsite;
        /// <summary>
        /// Two-way bound to the website grid's SelectedItem through DataContext = this. The setter
        /// is how a tile click becomes a navigation, and the null that UnselectAll pushes back is
        /// ignored by HandleSelectedWebsite.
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
                HandleSelectedWebsite(_selectedWebsite);
            }
        }

        #region Methods
        /// <summary>
        /// InitializeComponent must come first because InitView touches XAML-named elements, and
        /// IsLicensed must be set before InitView reads it. The first navigation is left to the
        /// Loaded handler.
        /// </summary>
        public SureFoxIEView(int selectedIndex, bool isLicensed)
        {
            Logger.LogMessage("++SureFoxIEView");
            InitializeComponent();
            SelectedIndex = selectedIndex;
            IsLicensed = isLicensed;
            InitView();
            Logger.LogMessage("--SureFoxIEView");
        }

        /// <summary>
        /// Navigation waits until Loaded, when the browser host is part of a shown window; the size
        /// and location hooks keep the zoom toast in place.
        /// </summary>
        private void SureFoxIEView_Loaded(object sender, RoutedEventArgs e)
        {
            Logger.LogMessage("++SureFoxIEView_Loaded");
            InitSizeChangeEvent();
            CheckAllowedWebsite(SelectedIndex);
            Logger.LogMessage("--SureFoxIEView_Loaded");
        }

        /// <summary>
        /// Window.GetWindow returns the window that holds the browser grid. Its moves and resizes
        /// re-position the zoom toast.
        /// </summary>
        private void InitSizeChangeEvent()
        {
            var window = Window.GetWindow(SureFoxBrowserGrid);
            if (window != null)
            {
                window.LocationChanged += Browser_LocationChanged;
                window.SizeChanged += Browser_SizeChanged;
            }
        }

        /// <summary>
        /// Settings must be created before BrowserSettings is read from it. All three values are
        /// static, so constructing another window replaces the ones this window was using.
        /// </summary>
        private void InitObjects()
        {
            Settings = new Settings(IsLicensed);
            BrowserSettings = Settings.GetBrowserSettings();
            urlBlocking = new URLBlocking(IsLicensed);
        }

        /// <summary>
        /// Intialize the view
        /// </summary>
        private void InitView()
        {
            // Order matters: InitObjects feeds every later step, HandleDisplaySettings creates the
            // browser that HookSpecialEvents hooks, and InitConnectionManager needs
            // EnableNetworkDetect, which HandleDisplaySettings loads.
            Logger.LogMessage("++InitView");
            InitObjects();
            HandleDisplaySettings();
            HandleSettings();
            SetupWndProc();
            HookSpecialEvents();
            InitConnectionManager();
            Utils.NumberOfTaps = Settings.GetPasswordCount();
            Utils.SignalSureLock();
            Logger.LogMessage("--InitView");
        }

        private void InitConnectionManager()
        {
            try
            {
                // The network hook is added only when the saved display settings turn detection
                // on.
                if (EnableNetworkDetect)
                {
                    NetworkChange.NetworkAddressChanged += OnNetworkAddressChange;
                }
            }
            catch (Exception ex)
            {
                Logger.LogMessage("EXCEPTION: " + ex.Message);
                Logger.LogMessage("EXCEPTION: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Only reacts when the connectivity check reports a live connection. The reload is
        /// marshalled onto the UI dispatcher because the browser control must be touched from that
        /// thread.
        /// </summary>
        private void OnNetworkAddressChange(object sender, EventArgs e)
        {
            Utility.Utils.CheckInternetConnection((bool internetConnection) =>
            {
                if (internetConnection)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ReloadPage();
                    }));
                }
            });
        }

        /// <summary>
        /// Removes any per-user FormSuggest values (the false argument ignores values that are
        /// missing), then writes yes or no to the machine-wide key. If either key cannot be opened
        /// it is skipped, and any failure, such as no write access to LocalMachine, is only logged.
        /// </summary>
        private void SetAutoFillRegistry(bool bEnable)
        {
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Internet Explorer\\Main", true))
                {
                    if (rk != null)
                    {
                        rk.DeleteValue("FormSuggest Passwords", false);
                        rk.DeleteValue("FormSuggest PW Ask", false);
                    }
                }
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Internet Explorer\\Main", true))
                {
                    if (rk != null)
                    {
                        if (bEnable)
                        {
                            rk.SetValue("FormSuggest Passwords", "yes");
                            rk.SetValue("FormSuggest PW Ask", "yes");
                        }
                        else
                        {
                            rk.SetValue("FormSuggest Passwords", "no");
                            rk.SetValue("FormSuggest PW Ask", "no");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Handle the browser related settings
        /// </summary>
        private void HandleSettings()
        {
            // With no BrowserSettings, SavePassword, UserAgent and ClearCacheOnExit keep their
            // defaults and the registry is left alone.
            if (BrowserSettings != null)
            {
                SavePassword = BrowserSettings.SavePassword;
                UserAgent = BrowserSettings.BrowserAgent;
                ClearCacheOnExit = BrowserSettings.ClearCacheOnExit;
                SetAutoFillRegistry(SavePassword);
            }
        }
        
        /// <summary>
        /// Handle the display settings
        /// </summary>
        private void HandleDisplaySettings()
        {
            // Defaults first, then saved values overwrite them, then the result is applied to the
            // controls, so missing saved settings still produce a working view.
            Logger.LogMessage("++HandleDisplaySettings");
            SetDefaultDisplaySettings();
            GetDisplaySettings();
            ApplyDisplaySettings();
            Logger.LogMessage("--HandleDisplaySettings");
        }

        /// <summary>
        /// Only these flags get defaults. TabBrowsing, MaximumTabs, EnableZoom and
        /// EnableNetworkDetect stay at false or 0 unless saved settings supply them.
        /// </summary>
        private void SetDefaultDisplaySettings()
        {
            Logger.LogMessage("++SetDefaultDisplaySettings");
            NavigationURL = true;
            SecurityWarning = false;
            TitleBar = true;
            LoadProgress = true;
            ToastMessage = true;
            FullScreen = true;
            Toolbar = false;
            SFContextMenu = true;
            Logger.LogMessage("--SetDefaultDisplaySettings");
        }

        /// <summary>
        /// Swaps the website grid in the current tab for a new browser, re-hooks COM events so
        /// SureFoxBrowser points at it, and navigates to the chosen site by its position in
        /// Websites. A null website, for example from UnselectAll, does nothing.
        /// </summary>
        private void HandleSelectedWebsite(WebsiteSettingsModel website)
        {
            var tab = GetCurrentTab();
            if (website != null && Websites != null && tab != null)
            {
                var browser = GetWebBrowser();
                var windowsFormsHost = new WindowsFormsHost();
                windowsFormsHost.Child = (FormsControl.Control)browser;
                tab.Content = windowsFormsHost;
                HookSpecialEvents();
                var index = Websites.IndexOf(website);
                CheckAllowedWebsite(index);
            }
        }

        /// <summary>
        /// Get display settings from saved setting
        /// </summary>
        private void GetDisplaySettings()
        {
            Logger.LogMessage("++GetDisplaySettings");
            // Also called from Navigating and Navigated, so these fields are copied again from the
            // same BrowserSettings object on every navigation.
            if (Settings != null && BrowserSettings != null && BrowserSettings.DisplaySettingsModel != null)
            {
                var displaySettings = BrowserSettings.DisplaySettingsModel;
                NavigationURL = displaySettings.NavigationURL;
                SecurityWarning = displaySettings.SecurityWarning;
                TitleBar = displaySettings.TitleBar;
                LoadProgress = displaySettings.LoadProgress;
                ToastMessage = displaySettings.ToastMessage;
                FullScreen = displaySettings.FullScreen;
                Toolbar = displaySettings.Toolbar;
                SFContextMenu = displaySettings.ContextMenu;
                ContextMenuSettings = displaySettings.ContextMenuSettings;
                TabBrowsing = displaySettings.EnableTabBrowsing;
                MaximumTabs = displaySettings.NumberOfTabs;
                EnableZoom = displaySettings.EnableZoom;
                DefaultZoomLevel = displaySettings.DefaultZoomLevel;
                EnableNetworkDetect = displaySettings.EnableNetworkDetect;
            }
            Logger.LogMessage("--GetDisplaySettings");
        }

        /// <summary>
        /// Apply display settings to components
        /// </summary>
        private void ApplyDisplaySettings()
        {
            Logger.LogMessage("++ApplyDisplaySettings");
            // Window style and bars are set first. InitBrowserType builds the tab control or the
            // single host before InitTabbedGrid loads the website list for new tabs.
            SetFullScreen(FullScreen);
            SetToolbar(Toolbar);
            SetTitleBar(TitleBar);
            SetTopBar(TitleBar, Toolbar);
            InitBrowserType(TabBrowsing);
            InitTabbedGrid(TabBrowsing);
            Logger.LogMessage("--ApplyDisplaySettings");
        }

        /// <summary>
        /// Only collapses the bar; it is never made visible again here.
        /// </summary>
        private void SetTopBar(bool titlebar, bool toolbar)
        {
            if (!titlebar && !toolbar)
            {
                TopBar.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        // Set Title Bar Settings
        private void SetTitleBar(bool titleBar)
        {
            Logger.LogMessage("++SetTitleBar");
            if (titleBar)
            {
                TitleBarGrid.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                TitleBarGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
            Logger.LogMessage("--SetTitleBar");
        }

        // Set Toolbar Settings
        private void SetToolbar(bool bEnable)
        {
            Logger.LogMessage("++SetToolbar");
            if (bEnable)
            {
                Back.Visibility = System.Windows.Visibility.Visible;
                Forward.Visibility = System.Windows.Visibility.Visible;
                Refresh.Visibility = System.Windows.Visibility.Visible;
                Home.Visibility = System.Windows.Visibility.Visible;
                Stop.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                Back.Visibility = System.Windows.Visibility.Collapsed;
                Forward.Visibility = System.Windows.Visibility.Collapsed;
                Refresh.Visibility = System.Windows.Visibility.Collapsed;
                Home.Visibility = System.Windows.Visibility.Collapsed;
                Stop.Visibility = System.Windows.Visibility.Collapsed;
            }
            Logger.LogMessage("--SetToolbar");
        }

        private FormsControl.ContextMenuStrip GetContextMenu()
        {
            // Each browser gets its own strip. Items are named so SFContextMenuItemClicked can
            // dispatch by name, and they appear in the order Refresh, Stop, Back, Forward, Home.
            if (SFContextMenu)
            {
                var contextMenu = new FormsControl.ContextMenuStrip();
                contextMenu.ItemClicked += SFContextMenuItemClicked;
                if (ContextMenuSettings != null)
                {
                    if (ContextMenuSettings.Refresh)
                    {
                        contextMenu.Items.Add("Refresh").Name = "RefreshMenuItem";
                    }
                    if (ContextMenuSettings.Stop)
                    {
                        contextMenu.Items.Add("Stop").Name = "StopMenuItem";
                    }
                    if (ContextMenuSettings.Back)
                    {
                        contextMenu.Items.Add("Back").Name = "BackMenuItem";
                    }
                    if (ContextMenuSettings.Forward)
                    {
                        contextMenu.Items.Add("Forward").Name = "ForwardMenuItem";
                    }
                    if (ContextMenuSettings.Home)
                    {
                        contextMenu.Items.Add("Home").Name = "HomeMenuItem";
                    }
                }
                return contextMenu;
            }
            return null;
        }

        private void SFContextMenuItemClicked(object sender, FormsControl.ToolStripItemClickedEventArgs e)
        {
            var itemName = e.ClickedItem.Name;
            switch (itemName)
            {
                case "RefreshMenuItem":
                    Reload_Click(sender, null);
                    break;

                case "StopMenuItem":
                    Stop_Click(sender, null);
                    break;

                case "BackMenuItem":
                    Back_Click(sender, null);
                    break;

                case "ForwardMenuItem":
                    Forward_Click(sender, null);
                    break;

                case "HomeMenuItem":
                    Home_Click(sender, null);
                    break;
            }
        }

        /// <summary>
        /// Rewrites the maximize size and position from the nearest monitor's work area. For
        /// example, a 1920x1080 monitor with a 40-pixel taskbar at the bottom gives position (0,0)
        /// and size 1920x1040. With a 60-pixel taskbar on the left, the position becomes (60,0) and
        /// the width 1860.
        /// </summary>
        private void WMGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            var mmi = (Win32.MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(Win32.MINMAXINFO));

            // Adjust the maximized size and position to fit the work area of the correct monitor
            int MONITOR_DEFAULTTONEAREST = 0x00000002;
            var monitor = Win32.MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

            if (monitor != IntPtr.Zero)
            {
                var monitorInfo = new Win32.MONITORINFO();
                Win32.GetMonitorInfo(monitor, monitorInfo);

                var rcWorkArea = monitorInfo.rcWork;
                var rcMonitorArea = monitorInfo.rcMonitor;

                mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);
            }
            // Copies the edited structure back into the message's buffer so Windows uses the new
            // limits.
            Marshal.StructureToPtr(mmi, lParam, true);
        }

        private void SetFullScreen(bool isFullScreen)
        {
            Logger.LogMessage("++SetFullScreen");
            if (isFullScreen)
            {
                this.WindowStyle = WindowStyle.None;
                this.ResizeMode = ResizeMode.NoResize;
            }
            else
            {
                this.WindowStyle = WindowStyle.SingleBorderWindow;
                this.ResizeMode = ResizeMode.CanResize;
            }

            Logger.LogMessage("--SetFullScreen");
        }

        /// <summary>
        /// EnsureHandle creates the HWND even before the window is shown, which lets SetupWndProc
        /// run from the constructor. Any failure yields IntPtr.Zero.
        /// </summary>
        private IntPtr WindowHandle
        {
            get
            {
                IntPtr handle = IntPtr.Zero;
                try
                {
                    handle = new WindowInteropHelper(this).EnsureHandle();
                }
                catch (Exception)
                {
                }
                return handle;
            }
        }

        private void SetupWndProc()
        {
            Logger.LogMessage("++SetupWndProc");
            var windowHandle = WindowHandle;
            // With no handle the hook is skipped and WndProc never runs, so the maximize limits,
            // click notifications and WM_COPYDATA index switching are all lost.
            if (windowHandle != IntPtr.Zero)
            {
                var source = HwndSource.FromHwnd(windowHandle);
                source.AddHook(WndProc);
            }
            Logger.LogMessage("--SetupWndProc");
        }

        /// <summary>
        /// Hook the COM events of the current browser that the WinForms WebBrowser does not raise
        /// </summary>
        private void HookSpecialEvents()
        {
            // The WinForms wrapper does not expose NewWindow3, FileDownload, CommandStateChange or
            // NavigateError, so the handlers are attached to the raw COM object. CreateControl
            // forces that ActiveX object into existence. This also re-points the static
            // SureFoxBrowser, so it must run after a new browser becomes the current one.
            try
            {
                var webBrowser = GetCurrentBrowser();
                // The current tab can hold the website grid rather than a browser, and then there
                // is nothing to hook.
                if (webBrowser == null)
                {
                    return;
                }
                if (webBrowser.ActiveXInstance == null)
                {
                    webBrowser.CreateControl();
                }
                SureFoxBrowser = (SHDocVw.WebBrowser)webBrowser.ActiveXInstance;
                new ComAwareEventInfo(typeof(IWebBrowserEvents), "NewWindow3").AddEventHandler(SureFoxBrowser, new DWebBrowserEvents2_NewWindow3EventHandler(SureFoxBrowser_NewWindow3));
                new ComAwareEventInfo(typeof(IWebBrowserEvents), "FileDownload").AddEventHandler(SureFoxBrowser, new DWebBrowserEvents2_FileDownloadEventHandler(SureFoxBrowser_FileDownload));
                new ComAwareEventInfo(typeof(IWebBrowserEvents), "CommandStateChange").AddEventHandler(SureFoxBrowser, new DWebBrowserEvents2_CommandStateChangeEventHandler(SureFoxBrowser_CommandStateChange));
                new ComAwareEventInfo(typeof(IWebBrowserEvents), "NavigateError").AddEventHandler(SureFoxBrowser, new DWebBrowserEvents2_NavigateErrorEventHandler(SureFoxBrowser_NavigateError));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// ActiveDocument false means the navigation is a file download rather than a page. In tab
        /// mode the current tab is closed (or the window, if it is the last tab), and the download
        /// itself is not cancelled.
        /// </summary>
        void SureFoxBrowser_FileDownload(bool ActiveDocument, ref bool Cancel)
        {
            if (TabBrowsing)
            {
                if (!ActiveDocument)
                {
                    CloseCurrentTab();
                }
            }
        }

        /// <summary>
        /// Optical zoom scales the reported device DPI against the 96 DPI baseline. For example,
        /// deviceXDPI 120 gives 120*100/96 = 125, and integer division turns 100 into 104.
        /// </summary>
        private int GetZoomLevel()
        {
            var window = GetCurrentBrowser().Document.Window.DomWindow as mshtml.IHTMLWindow2;

            // Use this to get zoom
            int zoom = (window.screen as mshtml.IHTMLScreen2).deviceXDPI * 100 / 96;
            return zoom;
        }

        /// <summary>
        /// Pop-ups open as new tabs in tab mode. In single mode they are cancelled, and a toast
        /// tells the user about it.
        /// </summary>
        void SureFoxBrowser_NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
        {
            if (TabBrowsing)
            {
                AddNewTabAndNavigate(ref ppDisp, ref Cancel, dwFlags, bstrUrlContext, bstrUrl);
            }
            else
            {
                Cancel = true;
                ShowMessage("Please Allow Tabbed Browsing.");
            }
        }

        private void AddNewTabAndNavigate(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
        {
            // The new tab is added and selected before the browser is hooked, so GetCurrentBrowser
            // inside HookSpecialEvents finds the new browser.
            if (tabControl != null && tabControl.Items.Count < MaximumTabs)
            {
                var newItem = GetTabItem("selriRen SureFox");
                tabControl.Items.Add(newItem);
                tabControl.SelectedItem = newItem;
                var browser = GetWebBrowser();
                var windowsFormsHost = new WindowsFormsHost();
                windowsFormsHost.Child = (FormsControl.Control)browser;
                newItem.Content = windowsFormsHost;
                HookSpecialEvents();
                if (SureFoxBrowser != null)
                {
                    // Handing back the new browser's Application object makes IE load the pop-up
                    // into this tab instead of opening a separate window.
                    ppDisp = SureFoxBrowser.Application;
                    SureFoxBrowser.RegisterAsBrowser = true;
                }
            }
            else
            {
                // When the cap is reached the pop-up is cancelled and an error box names the
                // limit, for example "You cannot open more than 1 tab".
                Cancel = true;
                MessageBox.Show(string.Format("You cannot open more than {0} {1}", MaximumTabs, MaximumTabs == 1 ? "tab" : "tabs"), "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
        }

        /// <summary>
        /// Always returns zero and never sets handled, so every message also continues to default
        /// processing.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_GETMINMAXINFO:
                    WMGetMinMaxInfo(hwnd, lParam);
                    break;

                case WM_PARENTNOTIFY:
                    // The whole wParam is compared with WM_LBUTTONDOWN, so only left-button
                    // presses on child windows, such as the hosted browser, reach
                    // Utils.HandleClicks.
                    var wmId = (Win32.MouseMessages)(int)wParam;
                    if (wmId == Win32.MouseMessages.WM_LBUTTONDOWN)
                    {
                        Utils.HandleClicks();
                    }
                    break;

                case WM_COPYDATA:
                    Win32.COPYDATASTRUCT1 cd1 = (Win32.COPYDATASTRUCT1)Marshal.PtrToStructure(lParam, typeof(Win32.COPYDATASTRUCT1));
                    // Only messages tagged with dwData 42 are processed, and their text must be
                    // "<index> 0". For example, "3 0" navigates to allowed website 3, while "3 1",
                    // "3" or "x 0" are ignored.
                    if (cd1.dwData == (IntPtr)42 && !string.IsNullOrWhiteSpace(cd1.lpData))
                    {
                        var ind = cd1.lpData.Split(' ');
                        if (ind != null && ind.Length == 2 && ind[1] == "0")
                        {
                            int index = -1;
                            if (Int32.TryParse(ind[0], out index))
                            {
                                CheckAllowedWebsite(index);
                            }
                        }
                    }
                    break;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// The title bar is updated before the load starts, and any exception is shown as a toast
        /// rather than rethrown.
        /// </summary>
        private void Navigate(string url)
        {
            Logger.LogMessage("++Navigate");
            try
            {
                Logger.LogMessage("URL - " + url);
                SetURL(url);
                var webBrowser = GetCurrentBrowser();
                if (webBrowser != null)
                {
                    Win32.UrlMkSetSessionOption(URLMON_OPTION_USERAGENT, UserAgent, UserAgent.Length, 0);
                    webBrowser.Navigate(url);
                }
            }
            catch (Exception e)
            {
                ShowMessage(e.Message);
            }
            Logger.LogMessage("--Navigate");
        }

        /// <summary>
        /// Blocked, blank or javascript URLs leave the title bar unchanged in single mode; in tab
        /// mode they show the default tab label instead.
        /// </summary>
        private void SetURL(string url)
        {
            if (CanSetURL(url))
            {
                SetUrlValue(url);
            }
            else
            {
                // Set the default name for new tab or when the URL has javascript protocol
                if (TabBrowsing)
                {
                    SetUrlValue("selriRen SureFox");
                }
            }
        }

        /// <summary>
        /// Writes only when the title bar is shown and set to display URLs; otherwise the
        /// title-change handler owns the text.
        /// </summary>
        private void SetUrlValue(string url)
        {
            try
            {
                if (TitleBar && NavigationURL)
                {
                    SFTitlebar.Text = url;
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        private bool CanSetURL(string url)
        {
            // Short-circuits, so urlBlocking is checked for null before use. new Uri throws on
            // relative or malformed text, and that exception propagates to the caller. about:blank
            // is matched ignoring case; the javascript: prefix is matched case-sensitively.
            return !string.IsNullOrWhiteSpace(url) 
                && urlBlocking != null
                           && urlBlocking.IsAllowed(new Uri(url)) 
                           && !url.Equals("about:blank", StringComparison.InvariantCultureIgnoreCase) 
                           && !url.StartsWith("javascript:");
        }

        private void ShowMessage(string message)
        {
            if (ToastMessage)
            {
                Toast.ShowToast(message);
            }
        }

        /// <summary>
        /// Check if the browser is allowed to navigate to specific URL.
        /// Redirect if not allowed
        /// </summary>
        public void CheckAllowedWebsite(int index)
        {
            if (Settings.IsValid(index))
            {
                string navigationURL = Utility.Utils.GetURL(Settings.GetAllowedWebsite(index));
                SelectedIndex = index;
                if (!string.IsNullOrWhiteSpace(navigationURL))
                {
                    Navigate(navigationURL);
                }
            }
            else
            {
                Logger.LogMessage("Invalid Settings.");
                MessageBox.Show("Invalid Settings.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                GoHome();
            }
        }

        /// <summary>
        /// If the navigated webpage is not allowed to load, stop the browser
        /// </summary>
        void SureFoxBrowser_CommandStateChange(int Command, bool Enable)
        {
            try
            {
                var webBrowser = GetCurrentBrowser();
                if (SureFoxBrowser != null && !string.IsNullOrWhiteSpace(SureFoxBrowser.LocationURL) && !urlBlocking.IsAllowed(webBrowser.Url))
                {
                    SureFoxBrowser.Stop();
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Change the heading of browser 
        /// </summary>
        private void SureFoxIE_TitleChange(object sender, EventArgs e)
        {

            try
            {
                var webBrowser = GetCurrentBrowser();
                var Title = webBrowser.DocumentTitle;

                SetTabTitle(Title);

                if (!string.IsNullOrWhiteSpace(Title) 
                    && !SureFox.Code.Common.ApplicationConstants.Protocols.Any(x => Title.StartsWith(x))
                    && TitleBar
                    && !NavigationURL && urlBlocking != null && urlBlocking.IsAllowed(webBrowser.Url))
                {
                    // Deferred at background priority so the text is set after the browser's own
                    // event handling finishes.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        SFTitlebar.Text = Title;
                    }));
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Triggered after page is navigated. If the URL is still not allowed after redirections, report it.
        /// </summary>
        private void SureFoxIE_Navigated(object sender, FormsControl.WebBrowserNavigatedEventArgs e)
        {
            try
            {
                var calnevanBrowser = GetCurrentBrowser() as CalnevanBrowser;
                GetDisplaySettings();
                if (SureFoxBrowser != null && EnableZoom)
                {
                    SureFoxBrowser.ExecWB(OLECMDID.OLECMDID_OPTICAL_ZOOM, OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, DefaultZoomLevel, IntPtr.Zero);
                    calnevanBrowser.LastZoomValue = DefaultZoomLevel;
                }

                if (urlBlocking.IsAllowed(e.Url))
                {
                    SetURL(e.Url.ToString());
                }
                else
                {
                    // The denial message reports the browser's Url property rather than e.Url.
                    string message = string.Format("Access Denied for {0}", calnevanBrowser.Url.ToString());
                    Logger.LogMessage(message);
                    ShowMessage(message);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Triggered before page navigation
        /// </summary>
        private void SureFoxIE_Navigating(object sender, FormsControl.WebBrowserNavigatingEventArgs e)
        {

            try
            {
                var webBrowser = GetCurrentBrowser();
                GetDisplaySettings();
                if (!urlBlocking.IsAllowed(e.Url))
                {
                    // IE's "navigation cancelled" page is replaced by about:blank without a toast.
                    // ReloadPage can later return to CurrentURL from there.
                    if (e.Url.ToString().StartsWith("res://ieframe.dll/navcancl.htm"))
                    {
                        e.Cancel = true;
                        webBrowser.Navigate("about:blank");
                    }
                    else
                    {
                        string message = string.Format("Access Denied for {0}", e.Url.ToString());
                        Logger.LogMessage(message);
                        e.Cancel = true;
                        ShowMessage(message);
                    }
                }
                else if (e.Url.ToString().Equals("about:blank"))
                {
                    // Blank pages clear the remembered URL only in tab mode. In single mode,
                    // reload after about:blank keeps returning to the last real page.
                    if (TabBrowsing)
                    {
                        CurrentURL = null;
                    }
                }
                else if (!e.Url.ToString().StartsWith("javascript:"))
                {
                    CurrentURL = e.Url;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Set the progress bar
        /// </summary>
        private void SureFoxIE_ProgressChange(object sender, FormsControl.WebBrowserProgressChangedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                if (e.MaximumProgress == 0)
                {
                    HideProgress();
                }
                else
                {
                    if (TabBrowsing)
                    {
                        // In tab mode the bar is shown only when the reporting browser's URL
                        // equals the selected tab's URL, so loads in background tabs don't show
                        // progress.
                        HideProgress();
                        if (tabControl != null)
                        {
                            var currentTab = tabControl.SelectedItem as TabItem;
                            if (currentTab != null)
                            {
                                var windowsFormsHost = currentTab.Content as WindowsFormsHost;
                                if (windowsFormsHost != null)
                                {
                                    var currentBrowser = windowsFormsHost.Child as FormsControl.WebBrowser;
                                    var senderBrowser = sender as FormsControl.WebBrowser;
                                    if (currentBrowser != null && currentBrowser.Url != null && senderBrowser != null && senderBrowser.Url != null && currentBrowser.Url.Equals(senderBrowser.Url))
                                    {
                                        ShowProgress();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        ShowProgress();
                    }
                }
                // Maximum and Value are updated even while the bar is hidden, so it is already
                // correct when shown.
                SureFoxProgress.Maximum = e.MaximumProgress;
                SureFoxProgress.Value = e.CurrentProgress;
            }));
        }

        // Redirect to Error Page
        void SureFoxBrowser_NavigateError(object pDisp, ref object URL, ref object Frame, ref object StatusCode, ref bool Cancel)
        {
            try
            {
                if (Settings != null)
                {
                    WebsiteSettingsModel errorPageURl = Settings.ErrorRedirectionWebsite();
                    if (errorPageURl != null)
                    {
                        string errorURL = Utility.Utils.GetURL(errorPageURl);
                        string navigateURL = (URL == null) ? null : URL.ToString();
                        if (!string.IsNullOrWhiteSpace(navigateURL))
                        {
                            navigateURL = navigateURL.TrimEnd('/');
                            Logger.LogMessage("Error URL:" + navigateURL);
                        }
                        // Avoid continuous redirection
                        if (!string.IsNullOrWhiteSpace(errorURL) && !string.Equals(errorURL, navigateURL))
                        {
                            if (StatusCode != null)
                            {
                                Logger.LogMessage("Error Code:" + StatusCode);
                            }
                            ShowMessage("Invalid URL. Redirecting to Error Page.");
                            Navigate(errorURL);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        #region Common operations

        private void ShowProgress()
        {
            if (LoadProgress)
            {
                SureFoxProgress.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void HideProgress()
        {
            SureFoxProgress.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            GoBack();
        }

        /// <summary>
        /// Does nothing when there is no forward history; unlike Back, it never closes anything.
        /// </summary>
        private void Forward_Click(object sender, RoutedEventArgs e)
        {
            var webBrowser = GetCurrentBrowser();
            if (webBrowser != null && webBrowser.CanGoForward)
            {
                webBrowser.GoForward();
            }
        }

        private void Reload_Click(object sender, RoutedEventArgs e)
        {
            ReloadPage();
        }

        /// <summary>
        /// After about:blank, for example following a cancelled navigation, it goes back to the
        /// last real URL. Otherwise it re-navigates to the current URL. Failures are only logged.
        /// </summary>
        private void ReloadPage()
        {
            try
            {
                var webBrowser = GetCurrentBrowser();
                if (webBrowser != null)
                {
                    if (webBrowser.Url.ToString().Equals("about:blank") && CurrentURL != null)
                    {
                        webBrowser.Navigate(CurrentURL);
                    }
                    else
                    {
                        webBrowser.Navigate(webBrowser.Url);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Acts on the static COM browser, meaning the one hooked or selected most recently.
        /// </summary>
        private void Stop_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SureFoxBrowser != null)
                {
                    SureFoxBrowser.Stop();
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        private void Home_Click(object sender, RoutedEventArgs e)
        {
            GoHome();
        }

        /// <summary>
        /// Home means leaving the browser: the cache is optionally cleared, the window is closed
        /// and the on-screen keyboard is hidden.
        /// </summary>
        private void GoHome()
        {
            if (ClearCacheOnExit)
            {
                Win32.ClearCache();
            }
            Close();
            Utility.Utils.HideKeyboard();
        }

        /// <summary>
        /// Close the browser on last navigation
        /// </summary>
        public void CloseBrowser()
        {
            if (TabBrowsing)
            {
                CloseCurrentTab();
            }
            else
            {
                GoHome();
            }
        }

        /// <summary>
        /// Go back depending on the navigation history
        /// </summary>
        private void GoBack()
        {
            var webBrowser = GetCurrentBrowser();
            if (webBrowser != null)
            {
                if (webBrowser.CanGoBack)
                {
                    webBrowser.GoBack();
                }
                else
                {
                    CloseBrowser();
                }
            }
        }

        /// <summary>
        /// Only reached in tab mode, where tabControl exists. Closing the last tab closes the
        /// window; with no tabs, nothing happens.
        /// </summary>
        private void CloseCurrentTab()
        {
            if (tabControl.Items.Count == 1)
            {
                GoHome();
            }
            else if (tabControl.Items.Count > 1)
            {
                var tab = GetCurrentTab();
                if (tab != null)
                {
                    tabControl.Items.Remove(tab);
                    Utility.Utils.HideKeyboard();
                }
            }
        }

        #endregion

        #region Tab Browsing
        /// <summary>
        /// Builds in code a list of tiles, one per allowed website, laid out in a wrapping panel.
        /// Each tile stacks the favicon above the label, with sizes, font and colour bound to
        /// WebsiteSettingsModel properties.
        /// </summary>
        private ListBox GetWebsiteGrid()
        {
            var websiteGrid = new ListBox();
            var itemsPanel = new ItemsPanelTemplate();
            var wrapPanel = new FrameworkElementFactory(typeof(WrapPanel));
            itemsPanel.VisualTree = wrapPanel;

            // Define the Grid Item Template
            var dataTemplate = new FrameworkElementFactory(typeof(StackPanel));

            // Define the Favicon
            var favicon = new FrameworkElementFactory(typeof(Image));

            // Define the website title
            var remoteDesktopTitle = new FrameworkElementFactory(typeof(TextBlock));

            // Define or StackPanel to put them in:
            dataTemplate.SetValue(StackPanel.OrientationProperty, Orientation.Vertical);
            dataTemplate.SetValue(StackPanel.OrientationProperty, Orientation.Vertical);
            dataTemplate.SetValue(StackPanel.OrientationProperty, Orientation.Vertical);
            // Tile size comes from each website model, so the wrap layout fits as many tiles per
            // row as their TotalWidth allows.
            dataTemplate.SetBinding(StackPanel.WidthProperty, new Binding("TotalWidth"));
            dataTemplate.SetBinding(StackPanel.HeightProperty, new Binding("TotalHeight"));

            // Define the binding to the shortcut image:
            favicon.SetValue(StackPanel.MarginProperty, new Thickness(0.0));
            favicon.SetBinding(Image.SourceProperty, new Binding("IconProp"));
            favicon.SetBinding(Image.WidthProperty, new Binding("ImageHeight_Width"));
            favicon.SetBinding(Image.HeightProperty, new Binding("ImageHeight_Width"));

            // Define the binding to the website title:
            remoteDesktopTitle.SetValue(StackPanel.MarginProperty, new Thickness(0.0));
            remoteDesktopTitle.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap);
            remoteDesktopTitle.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center);
            remoteDesktopTitle.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Bottom);
            remoteDesktopTitle.SetValue(TextBlock.BackgroundProperty, Brushes.Transparent);
            remoteDesktopTitle.SetBinding(TextBlock.TextProperty, new Binding("LabelProp"));
            remoteDesktopTitle.SetBinding(TextBlock.FontSizeProperty, new Binding("FontSize"));
            remoteDesktopTitle.SetBinding(TextBlock.ForegroundProperty, new Binding("FontColor"));
            remoteDesktopTitle.SetBinding(TextBlock.FontFamilyProperty, new Binding("FontFamily"));
            remoteDesktopTitle.SetBinding(TextBlock.HeightProperty, new Binding("TextHeight"));

            dataTemplate.AppendChild(favicon);
            dataTemplate.AppendChild(remoteDesktopTitle);

            var dt = new DataTemplate();
            dt.DataType = typeof(WebsiteSettingsModel);

            // Set the visual tree of the data template
            dt.VisualTree = dataTemplate;
            websiteGrid.ItemTemplate = dt;
            websiteGrid.ItemsSource = Websites;
            websiteGrid.ItemsPanel = itemsPanel;
            websiteGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            websiteGrid.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            // The path resolves against the inherited DataContext, which InitTabbedGrid sets to
            // this window, so a click sets SelectedWebsite.
            websiteGrid.SetBinding(ListBox.SelectedItemProperty, "SelectedWebsite");
            // Disabling horizontal scrolling makes the WrapPanel wrap to the visible width, and
            // CanContentScroll false gives pixel scrolling instead of scrolling by item.
            websiteGrid.Loaded += (o, e) =>
                {
                    var scrollViewer =
                       UIHelper.FindVisualChild<ScrollViewer>(websiteGrid);
                    if (scrollViewer != null)
                    {
                        scrollViewer.CanContentScroll = false;
                        scrollViewer.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
                    }

                };

            // Handle left mouse click events
            websiteGrid.PreviewMouseLeftButtonDown += (o, e) =>
            {
                Utils.HandleClicks();
            };

            // Unselect the item when clicked on blank portions of grid
            websiteGrid.SelectionChanged += (o, e) =>
            {
                websiteGrid.UnselectAll();
            };
            return websiteGrid;
        }

        /// <summary>
        /// Only tab mode uses the website list; DataContext is set here so the grid's SelectedItem
        /// binding finds SelectedWebsite.
        /// </summary>
        private void InitTabbedGrid(bool tabBrowsing)
        {
            if (tabBrowsing)
            {
                Websites = Settings.GetAllowedWebsites(true);
                this.DataContext = this;
                CheckFavicons();
            }
        }

        /// <summary>
        /// Fills IconProp for each website. Default icons of non-file sites are fetched
        /// asynchronously, custom icons load from disk when the file exists, and all other cases
        /// get no icon. One exception ends the loop for the remaining sites.
        /// </summary>
        private void CheckFavicons()
        {
            try
            {
                if (Websites != null)
                {
                    for (int i = 0; i < Websites.Count; i++)
                    {
                        var website = Websites[i];
                        if (website == null)
                        {
                            continue;
                        }
                        switch (website.Icon)
                        {
                            case IconType.Default:
                                if (website.Type != URLType.FILE)
                                {
                                    // Use API to download fav icon
                                    var faviconURL = new Uri(string.Format("http://www.google.com/s2/favicons?domain={0}", website.URL));
                                    var client = new WebClient();
                                    client.DownloadDataCompleted += client_DownloadDataCompleted;
                                    client.DownloadDataAsync(faviconURL, website);
                                }
                                else
                                {
                                    website.IconProp = null;
                                }
                                break;

                            case IconType.Custom:
                                if (File.Exists(website.IconPath))
                                {
                                    BitmapSource source = new BitmapImage(new Uri(website.IconPath));
                                    website.IconProp = source;
                                }
                                else
                                {
                                    website.IconProp = null;
                                }
                                break;

                            case IconType.None:
                                website.IconProp = null;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Refresh the icon on downloading
        /// </summary>
        void client_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            try
            {
                if (e.Error == null)
                {
                    // UI Thread
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var website = e.UserState as WebsiteSettingsModel;
                        if (website != null)
                        {
                            BitmapImage bitMapImage = Utility.Utils.GetBitmapImage(e.Result);
                            website.IconProp = bitMapImage;
                        }
                    }));
                }
                else
                {
                    Logger.LogException(e.Error);
                }
                WebClient client = sender as WebClient;
                if (client != null)
                {
                    client.DownloadDataCompleted -= client_DownloadDataCompleted;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Created only in tab mode and null in single mode, so the methods that use it are reached
        /// from tab-only paths.
        /// </summary>
        private System.Windows.Controls.TabControl tabControl;
        /// <summary>
        /// Initialize the browser
        /// </summary>
        private void InitBrowserType(bool tabBrowsing)
        {
            if (tabBrowsing)
            {
                AddTabcontrol();
                var item = GetTabItem("selriRen SureFox");
                var browser = GetWebBrowser();
                var windowsFormsHost = new WindowsFormsHost();
                windowsFormsHost.Child = (FormsControl.Control)browser;
                item.Content = windowsFormsHost;
                tabControl.Items.Add(item);

                // Show the tabbed control inside the browser grid
                SureFoxBrowserGrid.Children.Add(tabControl);
            }
            else
            {
                var browser = GetWebBrowser();
                var windowsFormsHost = new WindowsFormsHost();
                windowsFormsHost.Child = (FormsControl.Control)browser;

                SureFoxBrowserGrid.Children.Add(windowsFormsHost);
            }
        }

        /// <summary>
        /// Get the instance of current WebBrowser object
        /// </summary>
        private FormsControl.WebBrowser GetCurrentBrowser()
        {
            FormsControl.WebBrowser currentBrowser = null;
            try
            {
                if (TabBrowsing)
                {
                    if (tabControl != null && tabControl.SelectedItem != null)
                    {
                        var currentTab = tabControl.SelectedItem as TabItem;
                        if (currentTab != null)
                        {
                            var windowsFormsHost = currentTab.Content as WindowsFormsHost;
                            if (windowsFormsHost != null)
                            {
                                currentBrowser = windowsFormsHost.Child as FormsControl.WebBrowser;
                            }
                        }
                    }
                }
                else if (SureFoxBrowserGrid != null)
                {
                    // The parent of WebBrowser should be windowsFormsHost
                    var windowsFormsHost = SureFoxBrowserGrid.Children[0] as WindowsFormsHost;
                    if (windowsFormsHost != null)
                    {
                        currentBrowser = windowsFormsHost.Child as FormsControl.WebBrowser;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
            return currentBrowser;
        }

        /// <summary>
        /// The SelectionChanged hook keeps SureFoxBrowser and the title bar in step with the
        /// visible tab.
        /// </summary>
        private void AddTabcontrol()
        {
            tabControl = new System.Windows.Controls.TabControl();
            tabControl.SelectedIndex = 0;
            tabControl.SelectionChanged += TabControl_SelectionChanged;
        }

        /// <summary>
        /// Re-points the static COM browser to the selected tab's browser, which is null if that
        /// tab holds the website grid. The title bar then shows the tab's URL, and focus moves to
        /// the page.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var currentBrowser = GetCurrentBrowser();
            SureFoxBrowser = currentBrowser != null ? currentBrowser.ActiveXInstance as SHDocVw.WebBrowser : null;
            if (currentBrowser != null && currentBrowser.Url != null)
            {
                SetURL(currentBrowser.Url.ToString());
                currentBrowser.Focus();
            }
            HideProgress();
            Utility.Utils.HideKeyboard();
        }

        /// <summary>
        /// Every browser shares these handlers, so the handlers look up the current browser rather
        /// than trusting the sender. IE's own context menu is disabled, and the ContextMenuStrip
        /// from GetContextMenu, possibly null, is used instead. Tag holds this window.
        /// </summary>
        private FormsControl.WebBrowser GetWebBrowser()
        {
            var webBrowser = new CalnevanBrowser()
            {
                Tag = this,
                IsWebBrowserContextMenuEnabled = false,
                ScriptErrorsSuppressed = !SecurityWarning
            };

            webBrowser.Navigating += SureFoxIE_Navigating;
            webBrowser.Navigated += SureFoxIE_Navigated;
            webBrowser.DocumentTitleChanged += SureFoxIE_TitleChange;
            webBrowser.ProgressChanged += SureFoxIE_ProgressChange;
            webBrowser.DocumentCompleted += WebBrowser_DocumentCompleted;
            webBrowser.Dock = FormsControl.DockStyle.Fill;
            webBrowser.ContextMenuStrip = GetContextMenu();
            webBrowser.PreviewKeyDown += WebBrowser_PreviewKeyDown;
            return webBrowser;
        }

        /// <summary>
        /// Attaches the zoom watcher to the loaded document's window so optical zoom changes, which
        /// resize that window, can be reported.
        /// </summary>
        private void WebBrowser_DocumentCompleted(object sender, FormsControl.WebBrowserDocumentCompletedEventArgs e)
        {
            var browser = sender as CalnevanBrowser;
            browser.Document.Window.Resize += PageResizeCallBack;
        }

        /// <summary>
        /// Zoom begin and zoom ended
        /// </summary>
        private void PageResizeCallBack(object sender, FormsControl.HtmlElementEventArgs e)
        {
            var calnevanBrowser = GetCurrentBrowser() as CalnevanBrowser;
            int zoomLevel = GetZoomLevel();
            if (EnableZoom && (zoomLevel != calnevanBrowser.LastZoomValue))
            {
                calnevanBrowser.LastZoomValue = zoomLevel;
                Toast.ShowZoomLevel(string.Format("{0}%", zoomLevel), this);
            }
        }

        void Browser_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Toast.PositionZoomLevel();
        }

        void Browser_LocationChanged(object sender, EventArgs e)
        {
            Toast.PositionZoomLevel();
        }

        /// <summary>
        /// Marks Ctrl+N as an input key, so the control handles it as ordinary input rather than as
        /// a command key.
        /// </summary>
        private void WebBrowser_PreviewKeyDown(object sender, FormsControl.PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == FormsControl.Keys.N && e.Control)
            {
                e.IsInputKey = true;
            }
        }

        /// <summary>
        /// The header is a 150-wide grid with the title TextBlock first and the close button
        /// second; SetTabTitle depends on that order. The 20-pixel right text margin leaves room
        /// for the 25-wide button.
        /// </summary>
        private TabItem GetTabItem(string Title)
        {
            var tabItem = new TabItem();
            var closeButton = new Button();
            closeButton.Click += CloseButton_Click;
            closeButton.Content = "X";
            closeButton.HorizontalAlignment = HorizontalAlignment.Right;
            closeButton.Background = Brushes.Transparent;
            closeButton.BorderThickness = new Thickness(0, 0, 0, 0);
            closeButton.Margin = new Thickness(0, 0, -4, 0);
            closeButton.Width = 25;
            closeButton.Height = 25;

            var textBlock = new TextBlock();
            textBlock.Text = Title;
            textBlock.HorizontalAlignment = HorizontalAlignment.Left;
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            textBlock.TextWrapping = TextWrapping.NoWrap;
            textBlock.TextTrimming = TextTrimming.CharacterEllipsis;
            textBlock.Margin = new Thickness(0, 0, 20, 0);
            textBlock.ToolTip = Title;

            var grid = new Grid();
            grid.Width = 150;
            grid.Children.Add(textBlock);
            grid.Children.Add(closeButton);

            tabItem.Header = grid;
            tabItem.Margin = new Thickness(0);
            return tabItem;
        }

        /// <summary>
        /// Walks from the clicked button up to its tab, so the tab whose X was pressed is removed,
        /// not necessarily the selected one. With a single tab the whole window closes.
        /// </summary>
        private void CloseButton_Click(Object sender, RoutedEventArgs e)
        {
            if (tabControl.Items != null)
            {
                if (tabControl.Items.Count == 1)
                {
                    GoHome();
                }
                else if (tabControl.Items.Count > 1)
                {
                    var closeButton = sender as Button;
                    if (closeButton != null)
                    {
                        var parent = closeButton.Parent as Grid;
                        if (parent != null)
                        {
                            var tabItem = parent.Parent as TabItem;
                            if (tabItem != null)
                            {
                                tabControl.Items.Remove(tabItem);
                            }
                        }
                    }
                }
            }
        }

        private TabItem GetCurrentTab()
        {
            if (tabControl != null)
            {
                return tabControl.SelectedItem as TabItem;
            }
            return null;
        }

        /// <summary>
        /// A new tab starts with the website grid instead of a browser; a browser is created only
        /// when a tile is chosen, through SelectedWebsite.
        /// </summary>
        private void AddNew_Click(object sender, RoutedEventArgs e)
        {
            if (tabControl.Items.Count < MaximumTabs)
            {

                var newItem = GetTabItem("selriRen SureFox");
                newItem.Content = GetWebsiteGrid();
                tabControl.Items.Add(newItem);
                tabControl.SelectedItem = newItem;
            }
            else
            {
                MessageBox.Show(string.Format("You cannot open more than {0} {1}", MaximumTabs, MaximumTabs == 1 ? "tab" : "tabs"), "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                return;
            }
        }

        /// <summary>
        /// Finds the header TextBlock as the grid's first child, matching the layout built by
        /// GetTabItem; blank titles leave the header unchanged.
        /// </summary>
        private void SetTabTitle(string documentTitle)
        {
            if (TabBrowsing && !string.IsNullOrWhiteSpace(documentTitle))
            {
                var tabItem = GetCurrentTab();
                if (tabItem != null)
                {
                    var grid = tabItem.Header as System.Windows.Controls.Grid;
                    if (grid != null)
                    {
                        var textBox = grid.Children[0] as TextBlock;
                        if (textBox != null)
                        {
                            textBox.Text = documentTitle;
                            textBox.ToolTip = documentTitle;
                        }
                    }
                }
            }
        }

        #endregion
        #endregion

        #region common components
        /// <summary>
        /// Standard Win32 message numbers handled in WndProc, plus the urlmon session option id
        /// used to set the user agent.
        /// </summary>
        private const int WM_GETMINMAXINFO = 0x0024;
        private const int WM_COPYDATA = 0x004A;
        private const int WM_PARENTNOTIFY = 0x0210;
        private const int URLMON_OPTION_USERAGENT = 0x10000001;
        #endregion
    }
}
