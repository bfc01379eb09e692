/*
 * Drives the Wi-Fi part of the network settings view: it reads and switches the wireless radio
 * through NetworkInfo, lists available networks, and connects to or disconnects from them.
 * Initializa runs on construction and on Refresh; it asks whether WLAN is enabled and then either
 * loads the list on a worker thread or clears it, while the visibility properties swap between a
 * progress panel, the list and a no-networks message. The connect command records the chosen
 * network in networkToConnect. From there the code either disconnects it, opens a password window
 * whose submission comes back through ConnectToNetwork, or connects on a worker thread. The parent
 * NetworkSettingsViewModel shows the loading indicator and disables the controls, and the
 * TaskbarStrip owns every popup and must be visible for one to appear.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using SureLockWin8.Model;
using SureLockWin8.ViewModel;
using Utility.Common;
using Utility.Enum;
using Utility.Interfaces;
using Utility.Logger;
using Views;

internal sealed class WifiSettingsViewModel : ViewModelBase, IRefresh
{
    private NetworkInfo objNetworkInfo;
    private NetworkSettingsViewModel objBaseViewModel;
    /// <summary>
    /// Owner window for the password and error popups; when it is null or hidden, no popup is
    /// shown.
    /// </summary>
    private TaskbarStrip errorView;
    private ObservableCollection<WifiNetwork> networkCollection;
    private WifiNetwork selectedNetwork;
    /// <summary>
    /// -1 means no item is selected.
    /// </summary>
    private int lstSelectedIndex = -1;

    private RelayCommand connectionButton;
    private PasswordDialogViewModel wifiNameViewModel;

    /// <summary>
    /// Backing value of WifiIsChecked; setting this field directly raises no change notification.
    /// </summary>
    public bool IsWifiEnabled;

    private RelayCommand wifiCheckedCommand;
    private RelayCommand wifiUnCheckedCommand;
    private RelayCommand refreshClickCommand;

    /// <summary>
    /// All three panels start collapsed until Initializa or a loading step shows one.
    /// </summary>
    private Visibility noWifiVisibilityProp = Visibility.Collapsed;
    private Visibility progressVisibilityProp = Visibility.Collapsed;
    private Visibility listVisibilityProp = Visibility.Collapsed;

    /// <summary>
    /// Initializa runs at once and calls CheckWlanEnabled on networkInfo, so networkInfo must not
    /// be null, and loading the list starts as soon as the object is built.
    /// </summary>
    public WifiSettingsViewModel(RootModel rootModel, NetworkSettingsViewModel baseViewModel, NetworkInfo networkInfo, TaskbarStrip errorView)
    {
        this.rootModel = rootModel;
        this.objBaseViewModel = baseViewModel;
        this.objNetworkInfo = networkInfo;
        this.errorView = errorView;
        Initializa();
    }

    public ObservableCollection<WifiNetwork> AvailableNetworks
    {
        get
        {
            return this.networkCollection;
        }
        // Sorting and loading replace the whole collection through this setter, so bindings always
        // receive the new instance.
        set
        {
            this.networkCollection = value;
            this.OnPropertyChanged("AvailableNetworks");
        }
    }

    public int SelectedIndex
    {
        get
        {
            return this.lstSelectedIndex;
        }
        set
        {
            this.lstSelectedIndex = value;
            this.OnPropertyChanged("SelectedIndex");
        }
    }

    public WifiNetwork SelectedNetwork
    {
        get
        {
            return this.selectedNetwork;
        }
        set
        {
            this.selectedNetwork = value;
            this.OnPropertyChanged("SelectedNetwork");
        }
    }

    public ICommand ConnectionButton
    {
        get
        {
            if (this.connectionButton == null)
            {
                this.connectionButton = new RelayCommand(this.OnConnectionButtonClickCommand);
            }

            return this.connectionButton;
        }
    }

    public PasswordDialogViewModel wifiPasswordViewModel
    {
        get
        {
            return this.wifiNameViewModel;
        }
        set
        {
            this.wifiNameViewModel = value;
            // Each new dialog model gets ConnectToNetwork as its submit handler, so the value
            // assigned must not be null.
            this.wifiNameViewModel.AddPasswordSubmitted(new PasswordDialogViewModel.PasswordSubmittedHandler(this.ConnectToNetwork));
            this.OnPropertyChanged("ConnectToNetwork");
        }
    }

    public Visibility noWifiVisibility
    {
        get
        {
            return noWifiVisibilityProp;
        }
        set
        {
            noWifiVisibilityProp = value;
            OnPropertyChanged("noWifiVisibility");
        }
    }

    public Visibility progressVisibility
    {
        get
        {
            return this.progressVisibilityProp;
        }

        set
        {
            this.progressVisibilityProp = value;
            OnPropertyChanged("progressVisibility");
        }
    }

    public Visibility listVisibility
    {
        get
        {
            return this.listVisibilityProp;
        }
        set
        {
            this.listVisibilityProp = value;
            this.OnPropertyChanged("listVisibility");
        }

    }

    /// <summary>
    /// Controls visibilities of the controls in this control.
    ///  If True, it means, there are no network availables, hence no network connections much show on the screen.
    /// </summary>
    /// <param name="haveNoNetworks"></param>
    private void EnableControlsBasedOnConnectivity(bool haveNoNetworks)
    {
        if (haveNoNetworks)
        {
            this.listVisibility = System.Windows.Visibility.Collapsed;
            this.noWifiVisibility = System.Windows.Visibility.Visible;
        }
        else
        {
            this.listVisibility = System.Windows.Visibility.Visible;
            this.noWifiVisibility = System.Windows.Visibility.Collapsed;
        }
    }

    public void Refresh()
    {
        try
        {
            // The no-networks message is hidden first; ShowNetworkList can show it again if the
            // reloaded list is empty.
            this.noWifiVisibility = Visibility.Collapsed;
            this.Initializa();
        }
        catch (Exception exp)
        {
            Logger.LogException(exp);
        }
    }

    /// <summary>
    ///  Connects with the password entered in the wifi password popup
    /// </summary>
    /// <param name="ssid"></param>
    private void ConnectToNetwork(string ssid)
    {
        // The submitted string is passed on as the passcode for networkToConnect, which still
        // holds the network chosen before the window opened.
        this.ConnectToSelectedNetwork(ssid);
    }

    // the network whose Connect was pressed, kept until it is connected (the password window takes the list's selection)
    private WifiNetwork networkToConnect;

    private void OnConnectionButtonClickCommand(object param)
    {
        // A WifiNetwork passed as the command parameter wins; any other parameter, including null,
        // falls back to the list selection.
        this.networkToConnect = param as WifiNetwork ?? this.SelectedNetwork;
        this.ConnectButtonClick();
    }

    private void ConnectButtonClick()
    {
        try
        {
            // There are three cases. A connected network is disconnected, and the list is reloaded
            // on success. A protected network without a saved profile needs a password first.
            // Anything else connects with no passcode, using its profile or as an open network.
            if (this.networkToConnect.isConnected)
            {
                if (this.objNetworkInfo != null && this.objNetworkInfo.DisconnectNetwork(this.networkToConnect))
                {
                    this.Initializa();
                }
            }
            else if ((this.networkToConnect.hasProfile == false) && (this.networkToConnect.isProtected))
            {
                this.ShowWifiPasswordPopup();
            }
            else
            {
                this.ConnectToSelectedNetwork(null);
            }
        }
        catch (Exception ex)
        {
            // networkToConnect must not be null here; otherwise the access above throws and the
            // exception is only logged.
            Logger.LogException(ex);
        }
    }

    /// <summary>
    /// Connects to the selected network on a background thread.
    /// </summary>
    /// <param name="passcode"></param>
    private void ConnectToSelectedNetwork(string passcode)
    {
        // The loading indicator is switched on here, on the caller's thread, and switched off by
        // the success branch or by ShowConnectionFailedMessage.
        this.EnableProgress(true);

        new Thread(() =>
        {
            try
            {
                int intMiniSleepBeforeRefreshingRequest = 300;

                Thread.Sleep(intMiniSleepBeforeRefreshingRequest);

                // Without NetworkInfo the attempt is reported as failed at once.
                if (this.objNetworkInfo == null)
                {
                    this.ShowConnectionFailedMessage();
                    return;
                }

                // A saved profile takes precedence over any passcode; the passcode is used only
                // for a protected network without a profile.
                if (this.networkToConnect.hasProfile == true)
                {
                    if (this.objNetworkInfo.ConnectNetworkUsingProfile(this.networkToConnect))
                    {
                        // Only this network is marked here; RefreshNetworks then clears the mark
                        // on every other network.
                        this.networkToConnect.isConnected = true;
                        this.EnableProgress(false);
                        this.RefreshNetworks();
                    }
                    else
                    {
                        // Connection has failed, using the network's profile.
                        this.objNetworkInfo.RefreshNetwork(this.networkToConnect);
                        this.ShowConnectionFailedMessage();
                    }
                }
                else
                {
                    // If network is protected
                    if (this.networkToConnect.isProtected)
                    {
                        if (this.objNetworkInfo.ConnectNetworkUsingPassword(this.networkToConnect, passcode))
                        {
                            this.networkToConnect.isConnected = true;
                            this.EnableProgress(false);
                            this.RefreshNetworks();
                        }
                        else
                        {
                            // NetworkInfo refreshes this network's entry before the error popup is
                            // shown.
                            this.objNetworkInfo.RefreshNetwork(this.networkToConnect);
                            this.ShowConnectionFailedMessage();
                        }
                    }
                    else
                    {
                        // An open network is joined through the password call with a null
                        // passcode.
                        if (this.objNetworkInfo.ConnectNetworkUsingPassword(this.networkToConnect, null))
                        {
                            this.networkToConnect.isConnected = true;
                            this.EnableProgress(false);
                            this.RefreshNetworks();
                        }
                        else
                        {
                            this.objNetworkInfo.RefreshNetwork(this.networkToConnect);
                            this.ShowConnectionFailedMessage();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are caught so they cannot escape the worker thread, where an
                // unhandled exception would end the process.
                Logger.LogException(ex);
            }
        }).Start();
    }

    /// <summary>
    /// Called after connecting to a selected network.
    /// </summary>
    private void RefreshNetworks()
    {
        this.SelectedIndex = -1;

        // This runs on the worker after a successful connect. For example, with A connected and C
        // just joined, A is set to false while C stays true, and the sort then puts C first,
        // followed by A and B in their old order.
        List<WifiNetwork> connectedNetworks = this.AvailableNetworks.Where(this.CompareSelectedNetwork).ToList();

        connectedNetworks.ForEach(x => x.isConnected = false);
        this.SortAvailableNetworksList();
    }

    private void SortAvailableNetworksList()
    {
        if (this.AvailableNetworks != null)
        {
            if (this.AvailableNetworks.Count > 0)
            {
                // The list is rebuilt as a new collection rather than reordered in place.
                // OrderByDescending is stable, so connected networks come first and the rest keep
                // their order. Null or empty lists are left as they are.
                this.AvailableNetworks = new ObservableCollection<WifiNetwork>(this.AvailableNetworks.OrderByDescending(x => x.isConnected).ToList());
            }
        }
    }

    private void Initializa()
    {
        // Clears the selection; the radio state then decides between loading the list on a worker
        // and clearing it.
        this.SelectedIndex = -1;

        if (this.objNetworkInfo.CheckWlanEnabled())
        {
            this.WifiIsChecked = true;
            this.ShowProgressPanel(true);
        }
        else
        {
            this.WifiIsChecked = false;
            this.ShowProgressPanel(false);
        }
    }

    public bool WifiIsChecked
    {
        get
        {
            return this.IsWifiEnabled;
        }
        set
        {
            this.IsWifiEnabled = value;
            this.OnPropertyChanged("");
            this.OnPropertyChanged("");
        }
    }

    public ICommand WifiChecked
    {
        get
        {
            if (this.wifiCheckedCommand == null)
            {
                this.wifiCheckedCommand = new RelayCommand(this.OnWifiChecked);
            }

            return this.wifiCheckedCommand;
        }
    }

    public ICommand WifiUnChecked
    {
        get
        {
            if (this.wifiUnCheckedCommand == null)
            {
                this.wifiUnCheckedCommand = new RelayCommand(this.OnWifiUnChecked);
            }

            return this.wifiUnCheckedCommand;
        }
    }

    public ICommand RefreshClick
    {
        get
        {
            if (this.refreshClickCommand == null)
            {
                // Refresh ignores the command parameter.
                this.refreshClickCommand = new RelayCommand(param => this.Refresh());
            }

            return this.refreshClickCommand;
        }
    }

    public Visibility RefreshVisibility
    {
        get
        {
            // The refresh button is hidden while Wi-Fi is off.
            if (WifiIsChecked == false)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }
    }

    public void RefreshControl(bool isWifiEnabled, NetworkViewType currentView)
    {
        // Shows the list only if networks are already loaded; no new scan is started here.
        this.WifiIsChecked = isWifiEnabled;

        if (this.AvailableNetworks != null)
        {
            if (this.AvailableNetworks.Count > 0)
            {
                this.listVisibility = Visibility.Visible;
                return;
            }
        }

        this.listVisibility = Visibility.Collapsed;
    }

    private void EnableProgress(bool isVisible)
    {
        // Both helpers delegate to the parent view model, which owns the loading indicator and the
        // enabled state of the controls.
        this.objBaseViewModel.EnableLoading(isVisible);
    }

    private void EnableControls(bool isEnabled)
    {
        this.objBaseViewModel.EnableControls(isEnabled);
    }

    private void ShowWifiPasswordPopup()
    {
        try
        {
            // Nothing opens unless errorView exists and is visible, in which case the password
            // step does nothing.
            if (this.errorView != null)
            {
                if (this.errorView.IsVisible == true)
                {
                    PasswordWindow2 popupWin = new PasswordWindow2();
                    // A fresh dialog model is made for each popup; assigning it through the
                    // property wires up ConnectToNetwork.
                    this.wifiPasswordViewModel = new PasswordDialogViewModel(this.rootModel);
                    popupWin.DataContext = this.wifiPasswordViewModel;

                    // Controls stay disabled while this modeless window is open and are re-enabled
                    // by its Closed handler.
                    popupWin.Closed += new EventHandler(this.WifiPasswordWindow_Closed);
                    popupWin.Owner = errorView;
                    popupWin.Show();

                    this.EnableControls(false);
                    WindowManager.LaunchTouchKeyboard(this.rootModel);
                }
            }
        }
        catch (Exception exp)
        {
            Logger.LogException(exp);
        }
    }

    private void WifiPasswordWindow_Closed(object sender, EventArgs e)
    {
        this.EnableControls(true);
    }

    private void ShowConnectionFailedMessage()
    {
        this.EnableProgress(false);
        // This is called from the worker thread. The loading indicator is switched off before the
        // visibility check, so it goes off even when no popup can be shown.
        if (this.errorView != null)
        {
            if (this.errorView.IsVisible == true)
            {
                // WPF windows must be created on the UI thread, so the popup is built through the
                // dispatcher; Invoke blocks the worker until this code has run.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        ErrorPopup popupWin = new ErrorPopup();
                        MessageBoxViewModel MessageViewModel = new MessageBoxViewModel();
                        MessageViewModel.Title = "Network Error";
                        MessageViewModel.Message = "Could not Connect";
                        popupWin.DataContext = MessageViewModel;
                        // The password window's Closed handler is reused to re-enable the controls
                        // when this popup closes.
                        popupWin.Closed += new EventHandler(this.WifiPasswordWindow_Closed);
                        popupWin.Owner = errorView;
                        popupWin.Show();
                        this.EnableControls(false);
                    }
                    catch (Exception exp)
                    {
                        Logger.LogException(exp);
                    }
                }));
            }
        }
    }

    private bool CompareSelectedNetwork(WifiNetwork x)
    {
        // True for every network other than networkToConnect under the == operator, so
        // RefreshNetworks picks out all the others.
        return !(x == this.networkToConnect);
    }

    private void OnWifiChecked(object param)
    {
        this.WifiCheckUncheck(true);
    }

    private void OnWifiUnChecked(object param)
    {
        this.WifiCheckUncheck(false);
    }

    private void GetWifiList()
    {
        // Runs on a worker started by ShowProgressPanel, so the properties below are set from that
        // thread.
        this.AvailableNetworks = this.objNetworkInfo.GetNetworksAvailable();

        if (this.AvailableNetworks != null)
        {
            if (this.AvailableNetworks.Count > 0)
            {
                this.SortAvailableNetworksList();
                Thread.Sleep(500);
            }
        }

        // A null list is handled like a non-empty one by ShowNetworkList: the list panel is shown
        // and the no-networks message hidden.
        this.ShowNetworkList();
    }

    private void ShowNetworkList()
    {
        // The progress panel is always hidden here; only an empty list switches to the no-networks
        // message.
        this.listVisibility = Visibility.Visible;
        this.progressVisibility = Visibility.Collapsed;

        if (this.AvailableNetworks != null)
        {
            if (this.AvailableNetworks.Count == 0)
            {
                this.EnableControlsBasedOnConnectivity(true);
                return;
            }
        }

        this.EnableControlsBasedOnConnectivity(false);
    }

    private void ShowProgressPanel(bool isWifiEnabled)
    {
        this.progressVisibility = Visibility.Visible;
        this.listVisibility = Visibility.Collapsed;

        // When Wi-Fi is off, the list is cleared and the progress panel hidden again, which leaves
        // every panel collapsed.
        if (isWifiEnabled)
        {
            new Thread(this.GetWifiList).Start();
        }
        else
        {
            if (this.AvailableNetworks != null && this.AvailableNetworks.Count > 0)
            {
                this.AvailableNetworks.Clear();
            }

            this.progressVisibility = Visibility.Collapsed;
        }
    }

    private void WifiCheckUncheck(bool status)
    {
        this.objNetworkInfo.EnableWifi(status);
        this.ShowProgressPanel(status);

        // The parent is told to refresh the ethernet view with the new status, and also the mobile
        // broadband view when Wi-Fi is turned off.
        this.objBaseViewModel.RefreshView(NetworkViewType.ethernet, NetworkViewType.wifi, status);
        if (status == false)
        {
            this.objBaseViewModel.RefreshView(NetworkViewType.mobileBroadband, NetworkViewType.wifi, status);
        }
    }
}
