/*
 * Drives a cellular network panel for a MobileBroadbandMonitor. The constructor subscribes to the
 * monitor's connected, connect-failed and disconnected events and then loads state through
 * setMobileConnectTitle, which does nothing while a registry flag is set. The switch commands set
 * the radio state, fill or clear AvailableMobileNetworks and tell the shared
 * NetworkSettingsViewModel to refresh. The Connect command branches on the selected item: a locked
 * item opens a PIN dialog, a connected item requests a disconnect, and any other item requests a
 * connection by SSID. An entered PIN goes to the monitor, whose verdict comes back to
 * mobilePinVerified, which either re-reads state or resets the dialog with the attempts left.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using SureLockWin8.View;
using SureLockWin8.ViewModel;
using Utility.Common;
using Utility.Enum;
using Utility.Logger;
using Utility.Model;
using Views;

/// <summary>
/// Class MobileBroadbandViewModel
/// </summary>
internal sealed class MobileBroadbandViewModel : ViewModelBase, Utility.Interfaces.IRefresh
{
    /// <summary>
    /// Source of the connection events and target of the connect, disconnect and PIN requests.
    /// </summary>
    MobileBroadbandMonitor networkManager;
    NetworkSettingsViewModel networkSettingsViewModel;
    RelayCommand _connect;
    TaskbarStrip taskbarStrip;
    private ObservableCollection<WifiNetworkItem> _availableMobileNetworks = null;
    private Visibility _mobileBroadbandListVisibility = Visibility.Collapsed;
    private bool _mobileIsChecked;
    private bool _cellularIsEnabled;
    private RelayCommand _cellularSwitchChanged;
    private RelayCommand _cellularSwitchUnchecked;
    /// <summary>
    /// A value of -1 means no selection; checkActiveAPs resets the index to this value after each
    /// connection.
    /// </summary>
    private int _selectedMobileNetworkIndex = -1;
    private WifiNetworkItem _selectedMobileNetwork = null;
    /// <summary>
    /// Returns true only when the 64-bit HKLM subkey exists and its value parses to 1. For example,
    /// "1" gives true, while "0" or a missing value gives false. A value that is not an integer
    /// makes int.Parse throw.
    /// </summary>
    private bool mobilePinTitle
    {
        get
        {
            object data = default;
            bool returnValue = default(bool);
            // The 64-bit view is opened explicitly, so a 32-bit process reads the same key and is
            // not redirected.
            using (RegistryKey x64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                using (RegistryKey netbriSubKey = x64.OpenSubKey(StringTable.Get(-586882135)))
                {
                    if (netbriSubKey != null)
                    {
                        data = netbriSubKey.GetValue(StringTable.Get(-586885096));
                        if (data != null)
                            returnValue = (int.Parse(data.ToString()) == 1) ? true : false;
                        else
                            returnValue = false;
                    }
                    else
                    {
                        // A missing subkey counts as the flag being off.
                        return false;
                    }
                }
            }
            return returnValue;
        }
    }

    public MobileBroadbandViewModel(SureLockWin8.Model.RootModel rootModel, NetworkSettingsViewModel nViewModel, MobileBroadbandMonitor nManager, TaskbarStrip taskbarStrip)
    {
        this.rootModel = rootModel;
        this.networkManager = nManager;
        this.networkSettingsViewModel = nViewModel;
        this.taskbarStrip = taskbarStrip;

        networkManager.AddConnectedHandler(onNewNetworkConnected);
        networkManager.AddConnectFailedHandler(onMobileConnectFailed);
        // On disconnection the local progress indicator is hidden and the switch and list are
        // rebuilt from the device state.
        networkManager.AddDisconnectedHandler((object o, EventArgs a) =>
       {
           ShowMobileProgress(false);
           setMobileConnectTitle();
       });
        // Initial load, so the switch and list reflect the device as soon as the view model
        // exists.
        setMobileConnectTitle();
    }

    private void setMobileConnectTitle()
    {
        // While the registry flag is true, nothing here changes, so the switch keeps its previous
        // state and enabled flag.
        if (!mobilePinTitle)
        {
            CellularIsEnabled = true;
            // Device readiness decides whether the switch shows as on, and therefore whether
            // profiles are loaded or the list is cleared.
            MobileIsChecked = MobileBroadbandMonitor.IsDeviceReady();
            MobileSwitchEnableDisable(MobileIsChecked);
        }
    }

    public ICommand Connect
    {
        get
        {
            if (_connect == null)
                _connect = new RelayCommand((e) => ConnectNetwork());

            return _connect;
        }
    }

    public ObservableCollection<WifiNetworkItem> AvailableMobileNetworks
    {
        get
        {
            return _availableMobileNetworks;
        }
        set
        {
            _availableMobileNetworks = value;
            OnPropertyChanged("AvailableMobileNetworks");
        }
    }

    private void MobileSwitchCheckedChanged(bool isChecked)
    {
        // The radio state is set first so that the list built next reflects it, and then the
        // shared settings view refreshes its Cellular and Tether parts with the same flag.
        MobileBroadbandMonitor.SetRadioState(isChecked);
        MobileSwitchEnableDisable(isChecked);
        networkSettingsViewModel.RefreshView(NetworkViewType.Cellular, NetworkViewType.Tether, isChecked);
    }

    private void MobileSwitchEnableDisable(bool isChecked)
    {
        try
        {
            ShowMobileProgress(true);
            if (isChecked)
            {
                // The whole collection is replaced. The list is shown only when profiles came
                // back, so a null or empty result leaves the list visibility as it was.
                AvailableMobileNetworks = MobileBroadbandMonitor.GetProfileEntries();
                if (AvailableMobileNetworks != null && AvailableMobileNetworks.Count > 0)
                    ShowMobileList(true);
            }
            else
            {
                // The collection is cleared in place, so bound controls see the items removed; a
                // null collection is skipped.
                if (AvailableMobileNetworks != null && AvailableMobileNetworks.Count > 0)
                    AvailableMobileNetworks.Clear();
                ShowMobileList(false);
            }
            ShowMobileProgress(false);
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    public Visibility MobileBroadbandListVisibility
    {
        get
        {
            return _mobileBroadbandListVisibility;
        }
        set
        {
            _mobileBroadbandListVisibility = value;
            OnPropertyChanged("MobileBroadbandListVisibility");
        }
    }

    public bool MobileIsChecked
    {
        get
        {
            return _mobileIsChecked;
        }
        set
        {
            _mobileIsChecked = value;
            OnPropertyChanged("MobileIsChecked");
        }
    }

    public bool CellularIsEnabled
    {
        get
        {
            return _cellularIsEnabled;
        }
        set
        {
            _cellularIsEnabled = value;
            OnPropertyChanged("CellularIsEnabled");
        }
    }

    public RelayCommand CellularSwitchChecked
    {
        get
        {
            if (_cellularSwitchChanged == null)
                _cellularSwitchChanged = new RelayCommand(CellularSwitchChanged);
            return _cellularSwitchChanged;
        }
    }

    public RelayCommand CellularSwitchUnchecked
    {
        get
        {
            if (_cellularSwitchUnchecked == null)
                _cellularSwitchUnchecked = new RelayCommand((e) => MobileSwitchCheckedChanged(false));
            return _cellularSwitchUnchecked;
        }
    }

    public WifiNetworkItem SelectedMobileNetwork
    {
        get
        {
            return _selectedMobileNetwork;
        }
        set
        {
            _selectedMobileNetwork = value;
            OnPropertyChanged("SelectedMobileNetwork");
        }
    }

    public int SelectedMobileNetworkIndex
    {
        get
        {
            return _selectedMobileNetworkIndex;
        }
        set
        {
            _selectedMobileNetworkIndex = value;
            OnPropertyChanged(StringTable.Get(-586894552));
        }
    }

    private void ConnectNetwork()
    {
        // With no selection the command does nothing. A locked item is checked before the
        // connected state, so a locked item always leads to the PIN dialog.
        if (SelectedMobileNetwork != null)
        {
            if (SelectedMobileNetwork.isLocked)
            {
                ShowMobilePin();
            }
            else
            {
                if (SelectedMobileNetwork.isConnected)
                {
                    ShowMobileList(false);
                    ShowMobileProgress(true);
                    // This disconnect path hides the list and shows the local progress indicator;
                    // the disconnected handler registered in the constructor hides the indicator
                    // again.
                    networkManager.NotifyDisconnectedIfIdle();
                }
                else
                {
                    // An item with a blank SSID is ignored. The progress shown here is on the
                    // parent view and is cleared by onNewNetworkConnected or ShowConnectionFailed.
                    if (!string.IsNullOrWhiteSpace(SelectedMobileNetwork.SSID))
                    {
                        Mobileprogress(true);
                        networkManager.RequestConnection(SelectedMobileNetwork.SSID);
                    }
                }
            }
        }
    }

    private void ShowMobilePin()
    {
        try
        {
            // The dialog opens only when the taskbar strip exists and is visible; otherwise the
            // call does nothing.
            if (taskbarStrip != null && taskbarStrip.IsVisible)
            {
                MobilePinDialog MobilePinWindow = new MobilePinDialog();
                PinDialogViewModel viewModel = new PinDialogViewModel(rootModel);
                // Assigning through the property subscribes MobilePinTextChanged to this new
                // dialog view model's PIN event.
                MobilePinWindow.DataContext = mobilePinDialogViewModel = viewModel;
                MobilePinWindow.Closed += new EventHandler(this.mobilePinCancelCallBack);
                MobilePinWindow.Owner = taskbarStrip;
                MobilePinWindow.Show();
                // Disables the parent view while the dialog is open; the Closed callback passes
                // true to enable it again.
                Refresh(false);
                WindowManager.LaunchTouchKeyboard(rootModel);
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    /// <summary>
    /// Callback that is executed when a dialog is closed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void mobilePinCancelCallBack(object sender, EventArgs e)
    {
        // A new delegate for the same method on this instance compares equal to the one added in
        // MobilePinTextChanged, which lets it identify that handler for removal.
        networkManager.RemovePinEnteredHandler(new MobileBroadbandMonitor.PinEnteredHandler(mobilePinVerified));
        Refresh(true);
        WindowManager.HideTouchKeyboard();
    }

    private PinDialogViewModel _mobilePinDialogViewModel = null;

    public PinDialogViewModel mobilePinDialogViewModel
    {
        get
        {
            return _mobilePinDialogViewModel;
        }
        set
        {
            _mobilePinDialogViewModel = value;
            // Every assignment adds a handler to the view model being assigned; a new dialog view
            // model is created for each PIN dialog.
            _mobilePinDialogViewModel.AddPinEntered(new PinDialogViewModel.PinEnteredHandler(MobilePinTextChanged));
            OnPropertyChanged("mobilePinDialogViewModel");
        }
    }
    private Visibility _mobilePinVisible = Visibility.Collapsed;

    public Visibility MobilePinVisible
    {
        get
        {
            return _mobilePinVisible;
        }
        set
        {
            _mobilePinVisible = value;
            OnPropertyChanged("MobilePinVisible");
        }
    }

    private void MobilePinTextChanged(string mobilePin)
    {
        if (!string.IsNullOrWhiteSpace(mobilePin))
        {
            // Blank or whitespace-only input is ignored.
            networkManager.SetFirstInterfaceName(mobilePin);
            // one handler at a time: the one an earlier PIN added is taken off first
            networkManager.RemovePinEnteredHandler(new MobileBroadbandMonitor.PinEnteredHandler(mobilePinVerified));
            networkManager.AddPinEnteredHandler(new MobileBroadbandMonitor.PinEnteredHandler(mobilePinVerified));
        }
    }

    private void mobilePinVerified(bool pin, int leftAttempt)
    {
        // On success the dialog is closed through RaiseCancelled. The code then waits and re-reads
        // the device state. On failure the dialog is reset with the attempts left; for example, 2
        // keeps it open, while 0 closes it and shows the message.
        if (pin)
        {
            mobilePinDialogViewModel.RaiseCancelled();
            ShowMobileProgress(true);
            // Blocks the calling thread for 3000 ms before the device state is read again.
            System.Threading.Thread.Sleep(3000);
            setMobileConnectTitle();
        }
        else
        {
            mobilePinDialogViewModel.Reset(leftAttempt);
            if (leftAttempt == 0)
            {
                mobilePinDialogViewModel.RaiseCancelled();
                MessageBox.Show(@"Invalid PIN, please contact network provider","SureLock",MessageBoxButton.OK,MessageBoxImage.Hand);
            }
        }
    }
    private Visibility _progressVisibility = Visibility.Collapsed;

    public Visibility progressVisibility
    {
        get
        {
            return _progressVisibility;
        }
        set
        {
            _progressVisibility = value;
            OnPropertyChanged("progressVisibility");
        }
    }

    private void onNewNetworkConnected(object source, EventArgs e)
    {
        // With a selection, that item is marked connected; without one, the whole state is
        // reloaded. In both cases the parent progress indicator is cleared and the other items are
        // updated.
        if (SelectedMobileNetwork != null)
            SelectedMobileNetwork.isConnected = true;
        else
            setMobileConnectTitle();
        Mobileprogress(false);
        checkActiveAPs();
    }

    private void onMobileConnectFailed(object source, EventArgs e)
    {
        ShowConnectionFailed();
    }

    private void checkActiveAPs()
    {
        SelectedMobileNetworkIndex = -1;
        if (AvailableMobileNetworks != null)
        {
            if (AvailableMobileNetworks.Count > 0)
            {
                // The ToList call snapshots the items other than the selected one, and each is
                // marked not connected. For example, if A, B and C are listed and B is selected, A
                // and C become false.
                foreach (WifiNetworkItem mn in AvailableMobileNetworks.Where(x => !(x == SelectedMobileNetwork)).ToList())
                    mn.isConnected = false;
            }
        }
    }

    private void Mobileprogress(bool show)
    {
        networkSettingsViewModel.ShowProgress(show);
    }

    private void ShowMobileProgress(bool isVisible)
    {
        // Runs synchronously on the dispatcher of whichever thread makes the call.
        Dispatcher.CurrentDispatcher.Invoke((Action)(() =>
        {
            progressVisibility = (isVisible ? Visibility.Visible : Visibility.Collapsed);
        }));
    }

    private void ShowMobileList(bool show)
    {
        Dispatcher.CurrentDispatcher.Invoke((Action)(() =>
        {
            MobileBroadbandListVisibility = (show ? Visibility.Visible : Visibility.Collapsed);
        }));
    }

    private void Refresh(bool pin)
    {
        // The flag is passed straight to EnableView; callers pass false when a dialog opens and
        // true when it closes.
        networkSettingsViewModel.EnableView(pin);
    }

    private void ShowConnectionFailed()
    {
        Mobileprogress(false);
        // The parent progress indicator is always cleared, but the message appears only while the
        // taskbar strip exists and is visible.
        if (taskbarStrip != null)
        {
            if (taskbarStrip.IsVisible)
                Application.Current.Dispatcher.Invoke((Action)ShowConnectionFailedMessage);
        }
    }

    /// <summary>
    /// Hides the list and applies the switch and radio state. Profiles are not reloaded here: the
    /// list reappears only if the device is ready, the switch is on and the existing collection is
    /// non-empty.
    /// </summary>
    public void RefreshControl(bool mobileChecked, NetworkViewType arg)
    {
        ShowMobileList(false);
        this.MobileIsChecked = mobileChecked;
        this.CellularIsEnabled = !mobilePinTitle;
        MobileBroadbandMonitor.SetRadioState(mobileChecked);
        if (MobileBroadbandMonitor.IsDeviceReady())
        {
            if (MobileIsChecked)
            {
                if (AvailableMobileNetworks != null && AvailableMobileNetworks.Count > 0)
                    ShowMobileList(true);
            }
        }
    }

    private void CellularSwitchChanged(object obj)
    {
        MobileSwitchCheckedChanged(true);
    }

    private void ShowConnectionFailedMessage()
    {
        try
        {
            MessageBoxWindow messageWindow = new MessageBoxWindow();
            MessageBoxViewModel viewModel = new MessageBoxViewModel();
            viewModel.Title = StringTable.Get(-586882880);
            viewModel.Message = StringTable.Get(-586894519);
            messageWindow.DataContext = viewModel;
            // Reuses the PIN dialog's close callback, so closing the message enables the parent
            // view again and detaches the PIN handler.
            messageWindow.Closed += new EventHandler(this.mobilePinCancelCallBack);
            messageWindow.Owner = taskbarStrip;
            messageWindow.Show();
            Refresh(false);
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }
}
