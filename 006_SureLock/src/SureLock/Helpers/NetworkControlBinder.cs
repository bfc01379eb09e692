/*
 * Keeps the airplane-mode, Wi-Fi and cellular toggles of a network panel in step with the machine.
 * At construction it reads airplane mode from the registry and then the Wi-Fi and cellular states,
 * in that order because the cellular state depends on airplane mode. Switching airplane mode
 * writes the registry value and sets both radio toggles to the opposite state. Wi-Fi and cellular
 * toggle requests are handed to NetworkSettingsViewModel, and RefreshControl, the IRefresh entry
 * point, lets outside code set the toggles.
 */
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using SureLockWin8.Model;
using Utility.Common;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Security.Cryptography;
using Utility.Enum;
using Microsoft.Win32;
using System.Management;
using Utility.Interfaces;
using SureLockWin8.ViewModel;

#region Control Handling for Network Settings
sealed class NetworkToggleViewModel : ViewModelBase, IRefresh
{
    #region Private members
    NetworkSettingsViewModel networkSettingsViewModel;
    /// <summary>
    /// Source of the Wi-Fi state at start-up; it may be null, in which case Wi-Fi starts unchecked.
    /// </summary>
    private NetworkInfo _settingsASavr;
    bool airplaneModeIsChecked;
    bool wifiIsChecked;
    bool cellularIsChecked;
    #endregion

    #region Constructors
    public NetworkToggleViewModel(RootModel rootModel, NetworkSettingsViewModel networkSettingsViewModel , NetworkInfo settingsASavr)
    {
        this.rootModel = rootModel;
        this.networkSettingsViewModel = networkSettingsViewModel;
        this._settingsASavr = settingsASavr;
        Initialize();
    }
    #endregion

    /// <summary>
    /// Order matters: InitializeWifiAndCellularState reads AirplaneModeIsChecked, so airplane mode
    /// must be loaded first.
    /// </summary>
    private void Initialize()
    {
        InitializeAirplaneModeStatus();
        InitializeWifiAndCellularState();
    }

    #region Public Layer
    public bool AirplaneModeIsChecked
    {
        get { return airplaneModeIsChecked; }
        set
        {
            airplaneModeIsChecked = value;
            OnPropertyChanged("AirplaneModeIsChecked");
            // Also re-announces CellularIsChecked so the cellular toggle rereads its state when
            // airplane mode changes.
            OnPropertyChanged("CellularIsChecked");
        }
    }

    public bool WifiIsChecked
    {
        get { return wifiIsChecked;}
        set 
        {
            wifiIsChecked = value;
            OnPropertyChanged("WifiIsChecked"); 
        }
    }

    public bool CellularIsChecked
    {
        get { return cellularIsChecked; }
        set 
        { 
            cellularIsChecked = value;
            OnPropertyChanged("CellularIsChecked"); 
        }
    }

    #region Airplane Mode
    private RelayCommand airplaneModeChecked;
    public ICommand AirplaneModeChecked 
    {
        get 
        {
            if (airplaneModeChecked == null)
            {
                // Checking airplane mode writes 1 to the registry and unchecks Wi-Fi and cellular;
                // unchecking it, below, writes 0 and checks both.
                airplaneModeChecked = new RelayCommand((e) => this.SetAirplaneMode(true)); 
            }
            return airplaneModeChecked;
        } 
    }

    private RelayCommand airplaneModeUnChecked;
    public ICommand AirplaneModeUnChecked
    {
        get 
        {
            if (airplaneModeUnChecked == null)
            {
                airplaneModeUnChecked = new RelayCommand(this.AirplaneModeUnCheckedClick);
            }
            return airplaneModeUnChecked;

        }
    }

    public Visibility CellularVisibility
    {
        get
        {
            // The cellular toggle is hidden when no mobile broadband device is present; this is
            // checked again on every read.
            if (!MobileBroadbandMonitor.HasDevice())
            {
                return Visibility.Collapsed;
            }
            else
            {
                return Visibility.Visible;
            }
        }
    }

    /// <summary>
    /// Cellular can't be toggled while airplane mode is on.
    /// </summary>
    public bool CellularIsEnabled
    {
        get { return !AirplaneModeIsChecked; }
    }
    #endregion

    #region Wifi Settings
    private RelayCommand wifiChecked;
    public ICommand WifiChecked
    {
        get
        {
            if (wifiChecked == null)
            {
                wifiChecked = new RelayCommand(WifiCheckedClick);
            }
            return wifiChecked;
        }
    }

    private RelayCommand wifiUnchecked;
    public ICommand WifiUnchecked
    {
        get
        {
            if (wifiUnchecked == null)
            {
                wifiUnchecked = new RelayCommand(WifiUncheckedClick);
            }
            return wifiUnchecked;
        }
    }
    #endregion

    #region Cellular Settings

    private RelayCommand cellularChecked;
    public ICommand CellularChecked
    {
        get
        {
            if (cellularChecked == null)
            {
                cellularChecked = new RelayCommand(CellularCheckedClick);
            }
            return cellularChecked;
        }
    }

    private RelayCommand cellularUnchecked;
    public ICommand CellularUnchecked
    {
        get
        {
            if (cellularUnchecked == null)
            {
                cellularUnchecked = new RelayCommand(CellularUncheckedClick);
            }
            return cellularUnchecked;
        }
    }
    #endregion
    #endregion

    #region Private Methods

    #region Get-Set for Airplane Mode
    private void InitializeAirplaneModeStatus()
    {
        // Uses the 64-bit registry view so the same key is read from a 32-bit process. If the key
        // or the value is missing, airplane mode keeps its default of false; a stored 1 means on
        // and any other number off.
        RegistryKey ServiceKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
        var airplaneKey = ServiceKey.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\RadioManagement\\SystemRadioState");
        if (airplaneKey != null)
        {
            var radioOffStatus = airplaneKey.GetValue("@%SystemRoot%\\system32\\drivers\\rfcomm.sys,-100000");
            if (radioOffStatus != null)
            {
                var onOff = int.Parse(radioOffStatus.ToString());
                if (onOff == 1)
                    AirplaneModeIsChecked = true;
                else
                    AirplaneModeIsChecked = false;

            }
        }
    }

    /// <summary>
    /// Opens the key writable, stores 1 or 0 as a DWORD and flushes it before closing. The toggles
    /// are changed even when the key is not found.
    /// </summary>
    private void SetAirplaneMode(bool chek)
    {
        RegistryKey ServiceKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
        var airplaneKey = ServiceKey.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\RadioManagement\\SystemRadioState", true);
        if (airplaneKey != null)
        {
            int check = (chek == true) ? 1 : 0;
            airplaneKey.SetValue("@%SystemRoot%\\system32\\drivers\\rfcomm.sys,-100000", check, RegistryValueKind.DWord);
            airplaneKey.Flush();
            airplaneKey.Close();
            
        }
        // Airplane mode on means radios off: true here sets both toggles to false, and false sets
        // both to true.
        SetNetworkCheckState(!chek);
    }
    #endregion

    #region Get-Set for Wifi and Cellular
    private void InitializeWifiAndCellularState()
    {
        if (_settingsASavr != null ? _settingsASavr.CheckWlanEnabled() : false )
            WifiIsChecked = true;
        else
            WifiIsChecked = false;

        // Cellular starts checked only when airplane mode is off and the broadband device is both
        // present and ready.
        if (!AirplaneModeIsChecked &&
            MobileBroadbandMonitor.HasDevice() == true &&
            MobileBroadbandMonitor.IsDeviceReady() == true)
            CellularIsChecked = true;
        else
            CellularIsChecked = false;
        return;
    }

    private void WifiCheckedClick(object obj)
    {
        SetWifiAndCellularState(true , NetworkViewType.WIFI);
    }

    private void WifiUncheckedClick(object obj)
    {
        SetWifiAndCellularState(false , NetworkViewType.WIFI);
    }


    private void CellularCheckedClick(object obj)
    {
        SetWifiAndCellularState(true , NetworkViewType.WWAN);
    }

    private void CellularUncheckedClick(object obj)
    {
        SetWifiAndCellularState(false , NetworkViewType.WWAN);
    }

    /// <summary>
    /// Only forwards the request, passing the type twice; this method does not change WifiIsChecked
    /// or CellularIsChecked itself.
    /// </summary>
    private void SetWifiAndCellularState(bool isChecked, NetworkViewType type)
    {
        networkSettingsViewModel.RefreshView(type, type, isChecked);
    }
    #endregion

    #region SetWifiAndCellularState for AirplaneMode Update
    /// <summary>
    /// Sets both toggles on a new thread and returns at once, so the caller does not wait for the
    /// update.
    /// </summary>
    private void SetNetworkCheckState(bool state)
    {
        Thread networkCheckThread = new Thread(() =>
        {
            WifiIsChecked = state;
            CellularIsChecked = state;
        });
        networkCheckThread.Start();
    }
    #endregion

    #endregion

    #region IRefresh Members

    /// <summary>
    /// Network types other than Wi-Fi and WWAN are ignored. For WWAN the toggle stays off while
    /// airplane mode is on: isChecked true with airplane mode on gives false. The enabled state and
    /// the airplane flag are then re-announced so the view rereads them.
    /// </summary>
    public void RefreshControl(bool isChecked, NetworkViewType networkViewType)
    {
        if (networkViewType == NetworkViewType.WIFI)
        {
            WifiIsChecked = isChecked;
        }
        else if (networkViewType == NetworkViewType.WWAN)
        {
            CellularIsChecked = isChecked && !AirplaneModeIsChecked;
            OnPropertyChanged("CellularIsEnabled");
            OnPropertyChanged("AirplaneModeIsChecked");
        }
    }
    #endregion

    private void AirplaneModeUnCheckedClick(object obj)
    {
        SetAirplaneMode(false);
    }
}
#endregion
