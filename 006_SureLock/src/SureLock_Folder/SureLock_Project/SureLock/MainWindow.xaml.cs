/*
 * Acts as the kiosk shell's main window: it hooks its own Win32 message loop and turns raw
 * messages into calls on the current MainViewModel. InitializeShellHook registers the window for
 * shell hook messages, installs WndProc and wires every handler list to the view model. WndProc
 * then dispatches WM_COPYDATA tags, child clicks, drive arrival and removal, and shell window and
 * volume notifications through those lists. When the view model reports a newly loaded RootModel,
 * OnModelLoaded unwires the old handlers, builds a fresh view model on the dispatcher and wires it
 * again. Separately, a custom web page can fill ContentGrid, and its script callbacks launch
 * allowed apps or sites.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using System.Windows.Interop;
using System.IO;
using System.Reflection;
using System.Net.NetworkInformation;
using SureLockWin8.Model;
using SureLockWin8.ViewModel;
using SureLockWin8.SureLockApi;
using Utility;
using Utility.Common;
using Utility.Logger;

namespace App.Views
{
    /// <summary>
    /// This is main window for the application.
    /// The window is never closed by the user.
    /// We use this class to bind our XAML controls to its view model
    /// </summary>
    public sealed partial class MainWindow : Window
    {
        /// <summary>
        /// Standard Win32 message ids handled in WndProc; for WM_PARENTNOTIFY, WM_LBUTTONDOWN is
        /// compared against wParam as the child event code.
        /// </summary>
        private const int WM_COPYDATA = 0x004A;
        private const int WM_PARENTNOTIFY = 0x0210;
        private const int WM_DEVICECHANGE = 0x0219;
        private const int WM_LBUTTONDOWN = 0x0201;
        /// <summary>
        /// Device broadcast event codes carried in wParam of WM_DEVICECHANGE, and the volume device
        /// type read from the broadcast header.
        /// </summary>
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        private const int DBT_DEVTYP_VOLUME = 0x00000002;
        /// <summary>
        /// Shell hook codes that arrive in wParam of the registered SHELLHOOK message; lParam then
        /// holds the affected window handle, or the app command for HSHELL_APPCOMMAND.
        /// </summary>
        private const int HSHELL_WINDOWCREATED = 1;
        private const int HSHELL_WINDOWDESTROYED = 2;
        private const int HSHELL_APPCOMMAND = 12;
        /// <summary>
        /// Activation notice (code 4) with the 0x8000 high bit set, which the shell sends when a
        /// full-screen app is activated.
        /// </summary>
        private const int HSHELL_RUDEAPPACTIVATED = 0x8004;
        /// <summary>
        /// Private tags compared against COPYDATASTRUCT.dwData in WM_COPYDATA to tell which request
        /// another process sent.
        /// </summary>
        private const int COPYDATA_TASK_INSTANCE = 42;
        private const int COPYDATA_NETWORK_PULSE = 43;
        private const int COPYDATA_DEESCALATION_PRIVILEGE = 44;

        /// <summary>
        /// Count of taps that arrived no more than 666 ms apart; it is reset to 1 after a longer
        /// gap and to 0 once the dashboard is reached.
        /// </summary>
        private int _taps = 0;
        /// <summary>
        /// Message id returned by RegisterWindowMessage("SHELLHOOK"); shell hook notifications
        /// reach WndProc under this id and not under a fixed WM_ constant.
        /// </summary>
        private uint _customWindowMessage;
        /// <summary>
        /// Holds the result of the latest process lookup in KillOtherInstances.
        /// </summary>
        private System.Diagnostics.Process[] _dashBoardProcess;
        /// <summary>
        /// View model that receives every forwarded event; it is replaced in OnModelLoaded, and the
        /// handler lists below must be rewired whenever it changes.
        /// </summary>
        private MainViewModel _mainViewModel;
        /// <summary>
        /// Multicast handler lists filled through the Add/Remove pairs below and invoked from
        /// WndProc or the system event callbacks; each one is null while empty, so every call site
        /// checks for null first.
        /// </summary>
        private DriveMaskHandler _driveMaskHandler;
        private WindowCreatedHandler _windowCreatedHandler;
        private WindowDestroyedHandler _windowDestroyedHandler;
        private WindowActivatedHandler _windowActivatedHandler;
        private ShellCommandBHandler _shellCommandBHandler;
        private ShellCommandCHandler _shellCommandCHandler;
        private ShellCommandAHandler _shellCommandAHandler;
        private EventHandler _startedHandler;
        private EventHandler _refreshRequestedHandler;
        private NetworkAvailabilityChangedEventHandler _osNetworkChangedEventHandler;
        /// <summary>
        /// Time of the previous tap, starting at construction, so a tap within 666 ms of startup
        /// already counts as the second of a run.
        /// </summary>
        private DateTime _lastTapTime;

        /// <summary>
        /// Callback signatures for the handler lists; the IntPtr argument is the window handle
        /// passed by the shell hook, and the int is the volume unit mask.
        /// </summary>
        public delegate void ShellCommandCHandler();
        public delegate void WindowHandleHandler(IntPtr hwnd);
        public delegate void ShellCommandAHandler();
        public delegate void WindowDestroyedHandler(IntPtr hwnd);
        public delegate void DriveMaskHandler(int unitMask);
        private delegate void ShellCompleteHandler();
        public delegate void WindowActivatedHandler(IntPtr hwnd);
        public delegate void ShellCommandBHandler();
        public delegate void WindowCreatedHandler(IntPtr hwnd);

        //Constructor
        public MainWindow()
        {
            // Initialized before anything that can throw, so HandleOneTap always has a valid
            // previous time to subtract from.
            _lastTapTime = DateTime.Now;
            try
            {
                InitializeComponent();
                // Registered early because WndProc compares every incoming message against this
                // id.
                _customWindowMessage = Utility.Common.Win32.RegisterWindowMessage("SHELLHOOK");
                Logger.LogMessage("Constructor");
                Logger.LogMessage("InitializeComponent");
                // Loaded runs after InitializeShellHook only if the host calls that method first;
                // otherwise _mainViewModel is still null there and the lock screen is skipped.
                this.Loaded += MainWindow_Loaded;
                AdjustWindow();
                // Static system event, so the lambda keeps this window alive for the life of the
                // process; the window is never closed anyway. Tablet support is disabled again
                // because a display change can bring it back.
                Microsoft.Win32.SystemEvents.DisplaySettingsChanged += (e,x) => { DisplayHelper.DisableTabletSupport(); AdjustWindow(); };
                // Network changes reach registered listeners only through
                // _osNetworkChangedEventHandler, which stays empty until
                // AddWatchDogCallBackHandlers wires the view model.
                NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;                
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Each Add/Remove pair rebuilds the immutable multicast delegate. Combine with a null list
        /// gives just the new handler, adding the same handler twice makes it run twice, and Remove
        /// takes out its last matching entry and yields null once the list is empty.
        /// </summary>
        public void AddDriveMaskChanged(DriveMaskHandler e)
        {
            _driveMaskHandler = (DriveMaskHandler)Delegate.Combine(_driveMaskHandler, e);
        }

        public void RemoveDriveMaskChanged(DriveMaskHandler e)
        {
            _driveMaskHandler = (DriveMaskHandler)Delegate.Remove(_driveMaskHandler, e);
        }

        public void AddWindowCreated(WindowCreatedHandler e)
        {
            _windowCreatedHandler = (WindowCreatedHandler)Delegate.Combine(_windowCreatedHandler, e);
        }

        public void RemoveWindowCreated(WindowCreatedHandler e)
        {
            _windowCreatedHandler = (WindowCreatedHandler)Delegate.Remove(_windowCreatedHandler, e);
        }

        public void AddWindowDestroyed(WindowDestroyedHandler e)
        {
            _windowDestroyedHandler = (WindowDestroyedHandler)Delegate.Combine(_windowDestroyedHandler, e);
        }

        public void RemoveWindowDestroyed(WindowDestroyedHandler e)
        {
            _windowDestroyedHandler = (WindowDestroyedHandler)Delegate.Remove(_windowDestroyedHandler, e);
        }

        public void AddWindowActivated(WindowActivatedHandler e)
        {
            _windowActivatedHandler = (WindowActivatedHandler)Delegate.Combine(_windowActivatedHandler, e);
        }

        public void RemoveWindowActivated(WindowActivatedHandler e)
        {
            _windowActivatedHandler = (WindowActivatedHandler)Delegate.Remove(_windowActivatedHandler, e);
        }

        public void AddShellCommandB(ShellCommandBHandler e)
        {
            _shellCommandBHandler = (ShellCommandBHandler)Delegate.Combine(_shellCommandBHandler, e);
        }

        public void RemoveShellCommandB(ShellCommandBHandler e)
        {
            _shellCommandBHandler = (ShellCommandBHandler)Delegate.Remove(_shellCommandBHandler, e);
        }

        public void AddShellCommandC(ShellCommandCHandler e)
        {
            _shellCommandCHandler = (ShellCommandCHandler)Delegate.Combine(_shellCommandCHandler, e);
        }

        public void RemoveShellCommandC(ShellCommandCHandler e)
        {
            _shellCommandCHandler = (ShellCommandCHandler)Delegate.Remove(_shellCommandCHandler, e);
        }

        public void AddShellCommandA(ShellCommandAHandler e)
        {
            _shellCommandAHandler = (ShellCommandAHandler)Delegate.Combine(_shellCommandAHandler, e);
        }

        public void RemoveShellCommandA(ShellCommandAHandler e)
        {
            _shellCommandAHandler = (ShellCommandAHandler)Delegate.Remove(_shellCommandAHandler, e);
        }

        public void AddStarted(EventHandler e)
        {
            _startedHandler = (EventHandler)Delegate.Combine(_startedHandler, e);
        }

        public void RemoveStarted(EventHandler e)
        {
            _startedHandler = (EventHandler)Delegate.Remove(_startedHandler, e);
        }

        public void AddRefreshRequested(EventHandler e)
        {
            _refreshRequestedHandler = (EventHandler)Delegate.Combine(_refreshRequestedHandler, e);
        }

        public void RemoveRefreshRequested(EventHandler e)
        {
            _refreshRequestedHandler = (EventHandler)Delegate.Remove(_refreshRequestedHandler, e);
        }

        public void AddNetworkAvailabilityChanged(NetworkAvailabilityChangedEventHandler e)
        {
            _osNetworkChangedEventHandler = (NetworkAvailabilityChangedEventHandler)Delegate.Combine(_osNetworkChangedEventHandler, e);
        }

        public void RemoveNetworkAvailabilityChanged(NetworkAvailabilityChangedEventHandler e)
        {
            _osNetworkChangedEventHandler = (NetworkAvailabilityChangedEventHandler)Delegate.Remove(_osNetworkChangedEventHandler, e);
        }

        //Returns the WebBrowser.
        private System.Windows.Forms.WebBrowser CreateWebBrowser()
        {
            // Returns null when creation fails, and the caller then hosts an empty
            // WindowsFormsHost child.
            System.Windows.Forms.WebBrowser wb = null;
            try
            {
                wb = new System.Windows.Forms.WebBrowser();

                //Prevent context menu popup in web browser control
                wb.IsWebBrowserContextMenuEnabled = false;
                // Script errors in the configured page are suppressed so that no error dialog can
                // appear over the locked screen.
                wb.ScriptErrorsSuppressed = true;
                AllowedItemHost sureLockHandler = new AllowedItemHost();
                sureLockHandler.AddCallBack(new AllowedItemHost.AllowedItemCallback(HandleEvent));
                // Script in the hosted page can reach AllowedItemHost through window.external, and
                // its callback lands in HandleEvent.
                wb.ObjectForScripting = sureLockHandler;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            return wb;
        }

        /// <summary>
        /// Callback from page script. sourceId is 1-based into the allowed apps list (Action 0) or
        /// the allowed websites list (Action 1). For example, sourceId 3 with Action 1 selects
        /// allowedWebsites[2].
        /// </summary>
        void HandleEvent(int sourceId,int Action)
        {
            int appSelectedIndex = sourceId - 1;
            // Ids of 0 or below have no matching entry and are ignored.
            if (appSelectedIndex < 0)
                return;
            object appSiteSelected=null;
            RootModel refRootModel = _mainViewModel.RootObj;
            switch (Action)
            {
                case 0://LaunchApp
                    if (appSelectedIndex < refRootModel.allowedAppsModel.allowedapps.Count)
                    {
                        appSiteSelected = refRootModel.allowedAppsModel.allowedapps[appSelectedIndex];
                    }
                    break;
                case 1://LaunchAppSite
                    if (appSelectedIndex < refRootModel.allowedWebsitesModel.allowedWebsites.Count)
                    {
                        appSiteSelected = refRootModel.allowedWebsitesModel.allowedWebsites[appSelectedIndex];
                    }
                    break;
                // Any Action other than 0 or 1 is ignored; an index past the end of the list
                // leaves appSiteSelected null, so nothing is launched.
                default:return;
            }
            if(appSiteSelected!=null)
                _mainViewModel.PinnedToStartMenu(appSiteSelected);
        }

        /// <summary>
        /// NetworkChange_NetworkAvailabilityChanged based on network availability
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            //forwards the change to the registered handlers
          if (_osNetworkChangedEventHandler != null)
                    _osNetworkChangedEventHandler(this, e);          
        }

        /// <summary>
        /// Sizes the window to the work area, which is the primary screen minus the taskbar. Only
        /// the size is set here and the position is left unchanged; MinWidth keeps the window from
        /// being narrowed below that width.
        /// </summary>
        private void AdjustWindow()
        {
            Rect r = SystemParameters.WorkArea;
            MinWidth = r.Width;
            r = SystemParameters.WorkArea;
            Width = r.Width;
            r = SystemParameters.WorkArea;
            Height = r.Height;
        }

        //Adjust size of this window based on OS screen resolution change.
        void Desktop_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Performs the same steps as the constructor's DisplaySettingsChanged lambda.
            DisplayHelper.DisableTabletSupport(); AdjustWindow();
        }

        /// <summary>
        /// Registers a window as a shell hook window
        /// """RegisterShellHookWindow automatically registers the given window as a shell hook window.
        /// Until the window is destroyed, 
        /// a window registered to receive Shell hook messages receives Shell hook messages.
        /// This function succeeds even if the system is already sending notifications to other hook windows.
        /// """
        /// </summary>
        /// <param name="_shellHandle"></param>
        public void InitializeShellHook(IntPtr _shellHandle)
        {
            // The handle must belong to this WPF window: HwndSource.FromHwnd returns null for a
            // handle without an HwndSource, and AddHook below would then throw.
            Logger.LogMessage("RegisterWindowForShellHook() - ");

            HwndSource source = HwndSource.FromHwnd(_shellHandle);
            bool success = Win32.RegisterShellHookWindow(_shellHandle);

            string _successStr = "RegisterShellHookWindow result : " + success;
            Logger.LogMessage(_successStr);
            Logger.LogMessage(ResourceStrings.si(-1059237481));
            
            // From here on every message to the window passes through WndProc before WPF's own
            // handling.
            source.AddHook(WndProc);
           
            // Precondition: DataContext must already hold a MainViewModel, since the next line
            // dereferences it without a check.
            _mainViewModel = this.DataContext as MainViewModel;
            // Subscribes to model reloads so that OnModelLoaded can swap in a new view model.
            _mainViewModel.AddRootModelLoaded(OnModelLoaded);

            AddWatchDogCallBackHandlers();
            Logger.LogMessage(ResourceStrings.si(-1059237520));
        }

        //Shows the custom view page when one is configured, otherwise clears the content grid
        private void ConfigurePasscodeView(bool show)
        {
            try
            {
                // Called both on load and whenever the view model raises ModeChanged; show=false,
                // or an empty CustomView, simply empties ContentGrid.
                RootModel _refRootModel = _mainViewModel.RootObj;
                if (show && !String.IsNullOrWhiteSpace(_refRootModel.ssModel.CustomView))
                {
                    //Create CustomView Window
                    System.Windows.Forms.WebBrowser wb = CreateWebBrowser();
                    System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();
                    host.Child = wb;

                    //Show views
                    foreach (Popup popup in ContentGrid.Children.OfType<Popup>())
                        popup.IsOpen = false;
                    ContentGrid.Children.Clear();
                    ContentGrid.Children.Add(host);
                    // The CustomView string is passed to the browser unchanged as the address to
                    // navigate to.
                    wb.Navigate(_refRootModel.ssModel.CustomView);

                    // The watermark is shown only for an unlicensed setup.
                    if (!_refRootModel.isLicensed)
                    {
                        Image watermarkImage = new Image();
                        watermarkImage.Width = 300;
                        watermarkImage.HorizontalAlignment = HorizontalAlignment.Right;
                        watermarkImage.VerticalAlignment = VerticalAlignment.Top;
                        watermarkImage.Opacity = 0.35;

                        //Watermark
                        BitmapImage bi3 = new BitmapImage();
                        bi3.BeginInit();
                        
                        // The image is loaded from an Images folder beside the executing assembly
                        // and not from a pack resource, so the file must ship with the binaries.
                        string imageSource = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Images\watermark.png";
                        bi3.UriSource = new Uri(imageSource, UriKind.RelativeOrAbsolute);

                        bi3.EndInit();
                        watermarkImage.Source = bi3;

                        Grid grid = new Grid();
                        grid.Width = 500;
                        grid.Height = 230;
                        grid.Children.Add(watermarkImage);
                        grid.Margin = new Thickness(0, 0, 25, 0);

                        Popup login = new Popup();
                        login.AllowsTransparency = true;
                        login.Visibility = Visibility.Visible;
                        login.IsOpen = true;
                        login.PlacementTarget = ContentGrid;
                        login.HorizontalAlignment = HorizontalAlignment.Stretch;
                        // Both offsets are set to the screen width, which pushes the popup far
                        // beyond the screen. WPF keeps popups on screen, so it settles against the
                        // lower-right corner, and the right-aligned image with its 25-pixel margin
                        // sits near that edge.
                        login.VerticalOffset = SystemParameters.PrimaryScreenWidth;
                        login.HorizontalOffset = SystemParameters.PrimaryScreenWidth;
                        login.Child = grid;
                        login.Placement = PlacementMode.Bottom;
                    
                        // Added to ContentGrid so that the next call to this method finds and
                        // closes it.
                        ContentGrid.Children.Add(login);
                    }
                }
                else
                {
                    // Clears both the hosted page and any watermark popup.
                    foreach (Popup popup in ContentGrid.Children.OfType<Popup>())
                        popup.IsOpen = false;
                    ContentGrid.Children.Clear();
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// This function is called when MainWindow loads. This is an event handler wired in constructor.
        /// It raises the started event, closes other dashboard instances and shows the lock screen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_Loaded(object sender,RoutedEventArgs e)
        {
            try
            {
                string logMsg = "MainWindow_Loaded - ";
                Logger.LogMessage(logMsg);

                // Tablet support is turned off before anything else is shown.
                Utils.DisableWPFTabletSupport();

                //Raise started event
                if (_startedHandler != null)
                {
                    // Handlers exist only if InitializeShellHook already ran; the sender is the
                    // window and the event args are null.
                    _startedHandler(this, null);
                }
				
                // Closing the dashboard and its helper process comes before the lock screen, so
                // neither remains above it.
                KillOtherInstances();
                if (_mainViewModel != null)
                {
                    ConfigurePasscodeView(true);
                    _mainViewModel.ShowLockScreen();
                }

                // The API listener is started last; if any earlier step throws, it is not started
                // at all, because the catch below only logs.
                SureLockApiListener.InitListener();
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not the exception message.
                Logger.LogMessage("Exception in MainWindow_Loaded:" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Ends the first process found under the name "surelock_auth", then asks any window of
        /// class "SureLockDashboard" to close. 0x0010 is WM_CLOSE, and PostMessage queues it
        /// without waiting, so the window may still exist when this method returns.
        /// </summary>
        public void KillOtherInstances()
        {
            Logger.LogMessage("closeClientDashBoard()");
            _dashBoardProcess = Process.GetProcessesByName("surelock_auth");
            // Count() runs LINQ over the array; an empty result means no such process is running.
            if (_dashBoardProcess.Count() != 0)
            {
                _dashBoardProcess[0].Kill();
                Logger.LogMessage("Dashboard Process Closed");
            }
            IntPtr restoreWindow = Utility.Common.Win32.FindWindow("SureLockDashboard", null);
            if (restoreWindow != IntPtr.Zero)
            {
                Utility.Common.Win32.PostMessage(restoreWindow, 0x0010, IntPtr.Zero, IntPtr.Zero);
            }
            Logger.LogMessage("exit closeClientDashBoard()");
        }

        /// <summary>
        /// Wires the window's message handlers to the current view model.
        /// </summary>
        private void AddWatchDogCallBackHandlers()
        {
            Logger.LogMessage("AddWatchDogCallBackHandlers() - ");
            AddStarted(this._mainViewModel.MainWindowLoadedHandler);
            AddShellCommandB(this._mainViewModel.HandleVolumeUp);
            AddRefreshRequested(this._mainViewModel.HandleTaskInstance);
            AddShellCommandC(this._mainViewModel.HandleVolumeDown);
            AddShellCommandA(this._mainViewModel.HandleVolumeMute);
            AddWindowCreated(this._mainViewModel.IsTaskManagerRunning);
            AddWindowDestroyed(this._mainViewModel.HandleWindowDestroyed);
            AddWindowActivated(this._mainViewModel.HandleWindowActivated);
            // ShellSource is static, so these registrations outlive this window's handler fields
            // and need their matching removal.
            ShellSource.AddActionHandler(this._mainViewModel.PinnedToStartMenu);
            ShellSource.AddItemMovedHandler(this._mainViewModel.HandleItemMoved);
            //Raise Device DeviceArrived requests.
            AddDriveMaskChanged(this._mainViewModel.SLHandleUsbInserted);
            //Raising Networking Events
            AddNetworkAvailabilityChanged(this._mainViewModel.CheckNetworkStatus);
            // Mode changes from the view model switch the custom page on or off through
            // ConfigurePasscodeView.
            _mainViewModel.AddModeChanged(OnModeChanged);
            Logger.LogMessage(ResourceStrings.si(-1059237719));
        }

        private void OnModeChanged(bool show)
        {
            // true shows the configured page, and false clears the content area.
            ConfigurePasscodeView(show);
        }

        /// <summary>
        /// Method-group delegates compare equal by target and method, so removal works even though
        /// new delegate objects are created here. It has to run while _mainViewModel still refers
        /// to the old instance.
        /// </summary>
        private void RemoveWatchDogCallBackHandlers()
        {
            Logger.LogMessage("RemoveWatchDogCallBackHandlers() - ");
            //Removing Event Handlers
            RemoveStarted(this._mainViewModel.MainWindowLoadedHandler);
            RemoveShellCommandB(this._mainViewModel.HandleVolumeUp);
            RemoveRefreshRequested(this._mainViewModel.HandleTaskInstance);
            RemoveShellCommandC(this._mainViewModel.HandleVolumeDown);
            RemoveShellCommandA(this._mainViewModel.HandleVolumeMute);
            RemoveWindowCreated(this._mainViewModel.IsTaskManagerRunning);
            RemoveWindowDestroyed(this._mainViewModel.HandleWindowDestroyed);
            RemoveWindowActivated(this._mainViewModel.HandleWindowActivated);
            ShellSource.RemoveActionHandler(this._mainViewModel.PinnedToStartMenu);
            ShellSource.RemoveItemMovedHandler(this._mainViewModel.HandleItemMoved);
            RemoveDriveMaskChanged(this._mainViewModel.SLHandleUsbInserted);
            RemoveNetworkAvailabilityChanged(this._mainViewModel.CheckNetworkStatus);
            _mainViewModel.RemoveModeChanged(OnModeChanged);
            Logger.LogMessage(ResourceStrings.si(-1059237775));
        }

        /// <summary>
        /// WndProc always returns zero and never sets handled, so every message also continues to
        /// WPF's default processing.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            Win32.COPYDATASTRUCT1 rawMsg;

            switch (msg)
            {
                // Handle messages
                case WM_COPYDATA:

                    // lParam points to a COPYDATASTRUCT that is valid only during this call; only
                    // its dwData tag is read.
                    rawMsg = (Win32.COPYDATASTRUCT1)System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, typeof(Win32.COPYDATASTRUCT1));

                    if (rawMsg.dwData == (IntPtr)COPYDATA_TASK_INSTANCE)
                    {
                        if (_refreshRequestedHandler != null)
                        {
                            _refreshRequestedHandler(this, null);
                        }
                    }
                    else if (rawMsg.dwData == (IntPtr)COPYDATA_NETWORK_PULSE)
                    {
                        // Uses DataContext instead of _mainViewModel; the two refer to the same
                        // instance once OnModelLoaded has run.
                        MainViewModel viewModel = this.DataContext as MainViewModel;
                        if (viewModel != null)
                        {
                            viewModel.HandleColdStartNetworkConnection(false);
                        }
                    }
                    else if (rawMsg.dwData == (IntPtr)COPYDATA_DEESCALATION_PRIVILEGE)
                    {
                        if (_mainViewModel != null)
                        {
                           // A tag-44 message makes the current view model stop its handling.
                           _mainViewModel.StopHandling();                           
                        }
                    }
                    break;

                case WM_PARENTNOTIFY:
                    // WM_PARENTNOTIFY for a left click in a child window, such as the hosted
                    // browser, is counted as a tap.
                    if ((int)wParam == WM_LBUTTONDOWN)
                    {
                        HandleOneTap();
                    }
                    break;

                case WM_DEVICECHANGE:
                    switch ((int)wParam)
                    {
                        case DBT_DEVICEARRIVAL:
                            // Reads dbch_devicetype from offset 4 of DEV_BROADCAST_HDR (after the
                            // 4-byte dbch_size), so the volume structure is read only when the
                            // header says volume.
                            bool isDive = System.Runtime.InteropServices.Marshal.ReadInt32(lParam, 4) == DBT_DEVTYP_VOLUME;
                            if (isDive)
                            {
                                Win32.DEV_BROADCAST_VOLUME wVolinfo = (Win32.DEV_BROADCAST_VOLUME)System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, typeof(Win32.DEV_BROADCAST_VOLUME));

                                if (_driveMaskHandler != null)
                                {
                                    // dbcv_unitmask has one bit per drive letter, bit 0 for A:.
                                    // For example, 0x10 means drive E: arrived.
                                    _driveMaskHandler(wVolinfo.dbcv_unitmask);
                                }
                            }

                            // The network settings window is notified of every device arrival,
                            // whether or not it is a volume.
                            Web_DeviceArrived();
                            break;

                        case DBT_DEVICEREMOVECOMPLETE:
                            Web_DeviceRemoved();
                            break;
                    }
                    break;
               
                default:
                    break;
            }

            // Handle messages taken from explorer.exe
            if (msg == _customWindowMessage)
            {
                switch ((int)wParam)
                {
                    case HSHELL_WINDOWCREATED:
                        if (_windowCreatedHandler != null)
                        {
                            _windowCreatedHandler(lParam);
                        }
                        break;

                    case HSHELL_WINDOWDESTROYED:
                        if (_windowDestroyedHandler != null)
                        {
                            _windowDestroyedHandler(lParam);
                        }
                        break;

                    case HSHELL_RUDEAPPACTIVATED:                        
                        if (_windowActivatedHandler != null)
                        {
                            _windowActivatedHandler(lParam);
                        }
                        break; 
                    case HSHELL_APPCOMMAND: 
                        // The app command code sits in the high word; mute is 8 << 16 = 0x80000,
                        // volume down 9 << 16 = 0x90000 and volume up 10 << 16 = 0xA0000. The
                        // whole lParam is compared, so a value with any other bits set does not
                        // match.
                        switch(lParam.ToInt32())
                        {
                            case 0x80000: // APPCOMMAND_VOLUME_MUTE
                                if (_shellCommandAHandler != null)
                                {
                                    // Unlike volume up and down, an exception from the mute
                                    // handler is not caught here.
                                    _shellCommandAHandler();
                                }
                                break;

                            case 0xA0000: // APPCOMMAND_VOLUME_UP
                                if (_shellCommandBHandler != null)
                                {
                                    try
                                    {
                                        _shellCommandBHandler();
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                break;
                            case 0x90000: // APPCOMMAND_VOLUME_DOWN
                                
                                if (_shellCommandCHandler != null)
                                {
                                    try
                                    {
                                        _shellCommandCHandler();
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                break;
                        }
                        break; 
                    default:
                        break;
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Handles taps on WPF content; taps inside hosted child windows come through
        /// WM_PARENTNOTIFY instead.
        /// </summary>
        private void MainWindow_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            HandleOneTap();
        }

        void HandleOneTap()
        {
            // Taps are ignored in single app mode and before any view model exists.
            if (_mainViewModel == null || _mainViewModel.SingleAppMode)
                return;

            DateTime currentTapTime = DateTime.Now;
            // Taps count as one run only while each gap stays below 666 ms. With NumberOfTaps 3,
            // taps at 0, 400 and 900 ms give counts 1, 2 and 3, and the third triggers. A tap at 0
            // and another at 700 ms gives 1 and then 1 again.
            if ((currentTapTime - _lastTapTime).TotalMilliseconds < (2 * 333))
            {
                _taps++;
            }
            else
            {
                _taps = 1;
            }

            _lastTapTime = currentTapTime;
            // Equality, not greater-or-equal: once the count passes NumberOfTaps, further fast
            // taps do not trigger again until the count is reset.
            if (_taps == _mainViewModel.RootObj.ssModel.NumberOfTaps)
            {
                Logger.LogMessage("Task Instance from Model - no of taps");
                // Queued to the dispatcher so the switch runs after the current input or message
                // handling has finished.
                this.Dispatcher.BeginInvoke(new Action(BackToDashboard));
            }
        }

        void BackToDashboard()
        {
            _mainViewModel.BackToDashBoard();
            Logger.LogMessage("Back to dashboard");
            // Reset after the switch, so a new run has to start from zero.
            _taps = 0;
        }

        /// <summary>
        /// Runs the full swap when the view model reports a newly loaded RootModel. Old handlers
        /// are removed immediately, but the new view model is wired only later on the dispatcher;
        /// events that arrive in between reach no handler.
        /// </summary>
        public void OnModelLoaded(RootModel rootModel)
        {
            Logger.LogMessage("HandleRootModel: Starting AddWatchDogCallBackHandlers");
            RemoveWatchDogCallBackHandlers();

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Logger.LogMessage("HandleRootModel:InDispatcher:Starting ForceInitialize");
                // The watchdog is forced to reinitialize before the new view model is created.
                Watchdog.WatchdogInstance.ForceInitialize();
                this._mainViewModel = new MainViewModel(rootModel);
                // Subscribing the new instance to reloads keeps the cycle going for the next model
                // load.
                _mainViewModel.AddRootModelLoaded(OnModelLoaded);
                AddWatchDogCallBackHandlers();
                // Handlers are wired before DataContext changes, so bindings and forwarded events
                // refer to the same instance.
                this.DataContext = _mainViewModel;
                // Setup is then finished in order: the custom page, the lock screen, and the
                // widgets.
                ConfigurePasscodeView(true);
                _mainViewModel.ActivateLockScreen();
                _mainViewModel.WidgetInitialized(true);
            }));
            Logger.LogMessage(ResourceStrings.si(-1059237855));
        }

        //The window is never closed; closing requests are cancelled.
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every close request is cancelled, including a WM_CLOSE sent to this window, so the
            // shell stays up until the process itself ends.
            e.Cancel = true;
            return;
        }

        private void MainWindow_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops WPF from shifting the whole window when a touch pan
            // reaches the end of a scrollable area.
            e.Handled = true;
        }

        void Web_DeviceArrived()
        {
            try
            {
                if (Application.Current != null)
                {
                    if (Application.Current.Windows.Count > 0)
                    {
                        // Only the first TaskbarLayoutWindow is notified, and only when its
                        // DataContext is a NetworkSettingsViewModel; if there is none, nothing
                        // happens.
                        TaskbarLayoutWindow loginWindow = Application.Current.Windows.OfType<TaskbarLayoutWindow>().FirstOrDefault();
                        if (loginWindow != null)
                        {
                            NetworkSettingsViewModel viewModelRef = loginWindow.DataContext as NetworkSettingsViewModel;
                            if (viewModelRef != null)
                            {
                                viewModelRef.DeviceArrived();
                            }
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
        /// Mirrors Web_DeviceArrived for device removal, which comes with no drive mask handling.
        /// </summary>
        void Web_DeviceRemoved()
        {
            try
            {
                if (Application.Current != null)
                {
                    if (Application.Current.Windows.Count > 0)
                    {
                        TaskbarLayoutWindow loginWindow = Application.Current.Windows.OfType<TaskbarLayoutWindow>().FirstOrDefault();
                        if (loginWindow != null)
                        {
                            NetworkSettingsViewModel viewModelRef = loginWindow.DataContext as NetworkSettingsViewModel;
                            if (viewModelRef != null)
                            {
                                viewModelRef.DeviceRemoved();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed so that WndProc keeps handling messages.
                Logger.LogException(ex);
            }
        }
    }//MainWindow class ends
}
