/*
 * Drives a hotspot switch panel: checking the switch validates the SSID and password held in
 * rootModel's hotspot settings, then starts the hotspot on a background thread, either through the
 * hosted-network path or a start script, saves the model and shows a result window owned by the
 * network settings view. Unchecking stops it on another thread, choosing between the same two
 * paths. Internet availability is checked at construction and on every NetworkAvailabilityChanged
 * event; it enables the switch and unchecks it when offline. An edit window can change the
 * settings, and saving there restarts a checked hotspot.
 */
using System;
using System.Linq;
using System.Threading;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Enum;
using Utility.Logger;
using System.Windows.Input;
using System.Net.NetworkInformation;
using System.Windows;
using Utility.Interfaces;
using SureLockWin8.ViewModel;
using System.Windows.Controls;
using Views;

public sealed class HotspotViewModel : ViewModelBase, IRefresh
{
    /// <summary>
    /// The IsHotspotChecked flag on parentViewModel is read and set by CreateHotspot, while
    /// networkSettingsViewModel receives the view refresh and the enable and disable calls, so the
    /// two may be different objects.
    /// </summary>
    private NetworkSettingsViewModel parentViewModel;
    private NetworkSettingsViewModel networkSettingsViewModel;
    private HotspotManager hotspotModel;
    /// <summary>
    /// Owner of every popup window this class opens; when it is null or not visible, result
    /// messages and the settings window are simply not shown.
    /// </summary>
    private TaskbarStrip networkSettingsView;
    #region Constructor
    /// <summary>
    /// Initialises an instance of the HotspotViewModel class.
    /// </summary>
    public HotspotViewModel(RootModel rootModel, NetworkSettingsViewModel networkSettingsViewModel, NetworkSettingsViewModel parentViewModel, TaskbarStrip networkSettingsView)
    {
        this.rootModel = rootModel;
        this.parentViewModel = parentViewModel;
        this.networkSettingsViewModel = networkSettingsViewModel;
        this.networkSettingsView = networkSettingsView;
        CheckNetworkAvailability();
        hotspotModel = new HotspotManager();
        // The switch starts out mirroring whether a hotspot is already running, not the saved
        // settings.
        HotspotIsChecked = hotspotModel.IsHotspotRunning();
        // Removed only in CloseView, so the handler stays attached until a message box is
        // acknowledged or Close is clicked.
        NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;
    }
    #endregion Constructor
    #region Properties
    /// <summary>
    /// The 'SSID' property backed by the Hotspot model.
    /// </summary>
    public string HotspotSSID
    {
        get
        {
            // No backing field: the value is read live from the shared rootModel, so edits made in
            // the settings window reach the view only when Hotspot_Closed raises PropertyChanged
            // for this name.
            return rootModel.ssModel.hotspotSettingsModel.SSID;
        }
    }

    /// <summary>
    /// The 'ProgressRingVisibility' property from the ViewModel.
    /// </summary>
    public Visibility ProgressRingVisibility
    {
        get { return progressRingVisibility; }
        set
        {
            progressRingVisibility = value;
            OnPropertyChanged("ProgressRingVisibility");
        }
    }

    /// <summary>
    /// The 'ErrorMessageVisibility' property from the ViewModel.
    /// </summary>
    public Visibility ErrorMessageVisibility
    {
        get
        {
            // Derived purely from HotspotSwitchEnabled, whose setter raises the change
            // notification for this property as well.
            if (HotspotSwitchEnabled)
                return Visibility.Collapsed;
            else
                return Visibility.Visible;
        }
    }

    /// <summary>
    /// The 'SwitchEnabled' property from the ViewModel.
    /// </summary>
    public bool HotspotSwitchEnabled
    {
        get { return switchEnabled; }
        set
        {
            switchEnabled = value;
            OnPropertyChanged("HotspotSwitchEnabled");
            OnPropertyChanged("ErrorMessageVisibility");
        }
    }

    /// <summary>
    /// The 'Password' property from the model.
    /// </summary>
    public string HotspotPassword
    {
        get
        {
            return rootModel.ssModel.hotspotSettingsModel.Password;
        }
    }

    /// <summary>
    /// The 'HotspotChecked' property.
    /// </summary>
    public ICommand HotspotChecked
    {
        get
        {
            if (hotspotChecked == null)
                hotspotChecked = new RelayCommand((param) => CheckHotspot());
            return hotspotChecked;
        }
    }

    /// <summary>
    /// The 'HotspotUnchecked' property.
    /// </summary>
    public ICommand HotspotUnchecked
    {
        get
        {
            if (hotspotUnChecked == null)
                hotspotUnChecked = new RelayCommand((param) => UncheckHotspot());
            return hotspotUnChecked;
        }
    }
    private void CheckHotspot()
    {
        // Nothing happens unless HotspotIsChecked is already true when the command runs.
        if (HotspotIsChecked)
        {
            // Whitespace-only values count as missing; on any rejection the switch is turned back
            // off and the early return means no thread is started.
            if (string.IsNullOrWhiteSpace(HotspotSSID) || string.IsNullOrWhiteSpace(HotspotPassword))
            {
                MessageBox.Show(StringTable.rq(-586883935), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Error);
                HotspotIsChecked = false;
                return;
            }
            // Minimum length is 8, so a 7-character password such as "abcdefg" is rejected and
            // "abcdefgh" passes.
            if (HotspotPassword.Length < 8)
            {
                MessageBox.Show(StringTable.rq(-586892567), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Error);
                HotspotIsChecked = false;
                return;
            }
            CreateHotspot();
        }
    }

    private void UncheckHotspot()
    {
        StopHotspot();
    }
    /// <summary>
    /// The 'HotspotIsChecked' property from the ViewModel.
    /// </summary>
    public bool HotspotIsChecked
    {
        get { return isChecked; }
        set
        {
            isChecked = value;
            OnPropertyChanged("HotspotIsChecked");
        }
    }

    /// <summary>
    /// Create the hotspot
    /// </summary>
    private void CreateHotspot()
    {
        // The ring is hidden again by ShowMeassage on both success and failure.
        UpdateProgressRing(true);
        Thread createHotspotThread = new Thread(() =>
         {
             if (hotspotModel != null)
             {
                 // If the parent panel has not yet selected the hotspot option, it is selected
                 // first and, after a 300 ms pause, the network view is refreshed to the Hotspot
                 // type before starting.
                 if (!parentViewModel.IsHotspotChecked)
                 {
                     parentViewModel.IsHotspotChecked = true;
                     Thread.Sleep(300);
                     networkSettingsViewModel.RefreshView(NetworkViewType.Hotspot,
                         NetworkViewType.Hotspot, true);
                 }
                 string output = string.Empty;
                 // Only the hosted-network path fills output, which is written to the log on
                 // failure; the script path leaves it empty.
                 bool success = hotspotModel.IsHostedNetworkEnabled() ?
                     hotspotModel.StartHotspot(HotspotSSID, HotspotPassword, ref output) : hotspotModel.RunStartScript(HotspotSSID, HotspotPassword);
                 if (success)
                 {
                     // Settings are persisted only after a successful start.
                     SaveHotspotDetails();
                     ShowMeassage("SureLock Hotspot",
                                     "The hotspot has been created.");
                 }
                 else
                 {
                     // On failure the switch is turned back off before the error message is shown.
                     HotspotIsChecked = false;
                     ShowMeassage(StringTable.rq(-586882880),
                                     "Error while creating the hotspot.");
                     Utility.Logger.Logger.LogMessage("ERROR_WHILE_HOTSPOT :" + output);
                 }
             }
         });
        createHotspotThread.Start();

    }
    private MessageBoxViewModel confirmationMessageBoxViewModel;
    /// <summary>
    /// Created lazily; each new instance gets CloseMessageBox attached, so OK on the result window
    /// re-enables the parent and runs CloseView.
    /// </summary>
    public MessageBoxViewModel messageBoxViewModel
    {
        get
        {
            if (confirmationMessageBoxViewModel == null)
            {
                confirmationMessageBoxViewModel = new MessageBoxViewModel();
                confirmationMessageBoxViewModel.AddCompleted(new EventHandler<EventArgs>(CloseMessageBox));
            }
            return confirmationMessageBoxViewModel;
        }
    }

    private Visibility messageBoxVisibility = Visibility.Collapsed;
    /// <summary>
    /// The boolean property to show or hide the message.
    /// </summary>
    public Visibility MessageBoxVisibility
    {
        get
        {
            return messageBoxVisibility;
        }
        set
        {
            messageBoxVisibility = value;
            OnPropertyChanged("ConfirmationViewMessageBoxVisibility");
        }
    }
    private void CloseMessageBox(object sender, EventArgs e)
    {
        SetParentViewEnabled(true);
        CloseView();
    }

    private void ShowMeassage(string title, string message)
    {
        UpdateProgressRing(false);
        // When the view is missing or hidden, the message is dropped, but the progress ring has
        // still been hidden above.
        if (networkSettingsView != null)
        {
            if (networkSettingsView.IsVisible)
            {
                confirmationMessageBoxViewModel = null; // a view model per window: the window closes on its own view model's OK
                this.messageBoxViewModel.Title = title;
                this.messageBoxViewModel.Message = message;
                // ShowMeassage is called from the worker thread, so the window is created through
                // the application dispatcher, and Invoke blocks the worker until the window has
                // been shown.
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    try
                    {
                        MessageBoxOKCancelView messgView = new MessageBoxOKCancelView();
                        messgView.DataContext = this.messageBoxViewModel;
                        messgView.Owner = networkSettingsView;
                        messgView.Show();
                        // The parent stays disabled until OK on this window triggers
                        // CloseMessageBox.
                        SetParentViewEnabled(false);
                    }
                    catch (Exception e)
                    {
                        Logger.LogException(e);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Stops the hotspot on a background thread.
    /// </summary>
    private void StopHotspot()
    {
        UpdateProgressRing(true);
        Thread stopHotspotThread = new Thread(StopHotspotWorker);
        stopHotspotThread.Start();
    }

    private void StopHotspotWorker()
    {
        if (hotspotModel != null)
        {
            // Stopping uses the same branch test as starting: with hosted networking the client
            // registry is reset before the network is stopped, otherwise the stop script runs.
            if (hotspotModel.IsHostedNetworkEnabled())
            {
                hotspotModel.ResetClientRegistry();
                hotspotModel.StopHostedNetwork();
            }
            else
            {
                hotspotModel.RunStopScript();
            }
            // The model is saved and the ring hidden only inside the null check.
            AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
            UpdateProgressRing(false);
        }
    }

    /// <summary>
    /// The properties read from the same model fields they are assigned to, so the values are
    /// unchanged and the effect of this method is the save to file.
    /// </summary>
    private void SaveHotspotDetails()
    {
        rootModel.ssModel.hotspotSettingsModel.SSID = HotspotSSID;
        rootModel.ssModel.hotspotSettingsModel.Password = HotspotPassword;
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
    }

    /// <summary>
    /// The 'CloseClick' property.
    /// </summary>
    public ICommand CloseClick
    {
        get
        {
            if (closeClick == null)
                closeClick = new RelayCommand((param) => CloseView());
            return closeClick;
        }
    }

    /// <summary>
    /// The 'RefreshClick' property.
    /// </summary>
    public ICommand RefreshClick
    {
        get
        {
            if (refreshClick == null)
                refreshClick = new RelayCommand(RefreshView);
            return refreshClick;
        }
    }

    /// <summary>
    /// Checks for the internet connection available.
    /// </summary>
    private void CheckNetworkAvailability()
    {
        // Offline disables the switch, which makes ErrorMessageVisibility Visible, and clears
        // HotspotIsChecked; setting that property does not itself call StopHotspot.
        Utility.Utils.CheckInternetConnection((isAvailable) =>
        {
            HotspotSwitchEnabled = isAvailable;
            if (!isAvailable)
                HotspotIsChecked = false;
        });
    }

    /// <summary>
    /// Hides the touch keyboard and unsubscribes from the network availability change event.
    /// </summary>
    private void CloseView()
    {
        // No window is closed here; only the touch keyboard is hidden and the network event
        // subscription removed.
        WindowManager.HideTouchKeyboard();
        NetworkChange.NetworkAvailabilityChanged -= NetworkChange_NetworkAvailabilityChanged;
    }

    /// <summary>
    /// Shows or hides the progress ring.
    /// </summary>
    private void UpdateProgressRing(bool isChecked)
    {
        // Visible while a start or stop is in progress, Collapsed otherwise.
        System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke((Action)delegate
        {
            if (isChecked)
                ProgressRingVisibility = Visibility.Visible;
            else
                ProgressRingVisibility = Visibility.Collapsed;
        });
    }

    private void Edit()
    {
        try
        {
            if (networkSettingsView != null)
            {
                if (networkSettingsView.IsVisible)
                {
                    // The settings window edits rootModel directly; its save event may restart the
                    // hotspot, and its Closed event refreshes the SSID and password bindings and
                    // re-enables the parent.
                    var hotspotSetting = new SettingsWindow();
                    var hotspotSettingVM = new HotspotSettingsViewModel(rootModel);
                    hotspotSettingVM.AddSettingsSaved(new EventHandler<EventArgs>(HotspotSettingVM_SaveButtonClickedEvent));
                    hotspotSetting.DataContext = hotspotSettingVM;
                    hotspotSetting.Closed += Hotspot_Closed;
                    hotspotSetting.Owner = networkSettingsView;
                    hotspotSetting.Show();

                    SetParentViewEnabled(false);
                    // The touch keyboard is launched for typing in the settings window.
                    WindowManager.LaunchTouchKeyboard(rootModel);
                }
            }
        }
        catch (Exception exception)
        {
            Logger.LogException(exception);
        }
    }
    /// <summary>
    /// The 'EditClick' property.
    /// </summary>
    public ICommand EditClick
    {
        get
        {
            if (editClick == null)
                editClick = new RelayCommand(EditTools);
            return editClick;
        }
    }

    private void HotspotSettingVM_SaveButtonClickedEvent(object sender, System.EventArgs e)
    {
        // A save while the switch is on calls CreateHotspot directly with the new settings;
        // CheckHotspot's emptiness and length checks are not run on this path.
        if (HotspotIsChecked)
            CreateHotspot();
    }

    private void Hotspot_Closed(object sender, EventArgs e)
    {
        try
        {
            // These properties have no setters, so change notifications are raised here to pull
            // the edited values into the view.
            OnPropertyChanged("HotspotSSID");
            OnPropertyChanged("HotspotPassword");
            SetParentViewEnabled(true);

            var hotspotSettingVM = sender as HotspotSettingsViewModel;
            if (hotspotSettingVM != null)
                hotspotSettingVM.RemoveSettingsSaved(new EventHandler<EventArgs>(HotspotSettingVM_SaveButtonClickedEvent));
        }
        catch (Exception exception)
        {
            Logger.LogException(exception);
        }
    }

    /// <summary>
    /// Handles the network availability change event.
    /// </summary>
    private void NetworkChange_NetworkAvailabilityChanged(object sender,
        NetworkAvailabilityEventArgs e)
    {
        CheckNetworkAvailability();
    }
    #endregion Properties

    #region Methods
    /// <summary>
    /// Refreshes the views based on the selected network type.
    /// </summary>
    /// <param name="checkHotspot">If set to true it checks the Hotspot radio button.</param>
    /// <param name="viewType">Specifies the view type.</param>
    public void RefreshControl(bool checkHotspot, NetworkViewType viewType)
    {
        // Unchecking here also stops the hotspot on a background thread; HotspotSwitchEnabled is
        // re-raised so the view re-reads the current availability state.
        this.HotspotIsChecked = checkHotspot;
        if (!checkHotspot)
            UncheckHotspot();
        OnPropertyChanged("HotspotSwitchEnabled");
    }

    /// <summary>
    /// Enables or disables the parent network settings view.
    /// </summary>
    private void SetParentViewEnabled(bool isEnabled)
    {
        networkSettingsViewModel.SetViewEnabled(isEnabled);
    }

    /// <summary>
    /// Refreshes the view to it's default state.
    /// </summary>
    private void RefreshView(object param)
    {
        // Refreshing only re-runs the internet check, which may enable or disable the switch.
        CheckNetworkAvailability();
    }

    private void EditTools(object param)
    {
        Edit();
    }

    #endregion Methods

    #region Fields
    private Visibility progressRingVisibility = Visibility.Collapsed;
    /// <summary>
    /// Starts enabled, so the error message stays hidden until the first availability result
    /// arrives.
    /// </summary>
    private bool switchEnabled = true;
    private ICommand hotspotChecked;
    private ICommand hotspotUnChecked;
    private ICommand closeClick;
    private ICommand refreshClick;
    private bool isChecked = false;
    private ICommand editClick;
    #endregion Fields
}
