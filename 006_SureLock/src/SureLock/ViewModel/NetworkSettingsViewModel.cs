/*
 * Hosts the child view models of the network window and routes switch changes between them. The
 * constructor creates each child and stores it under a NetworkViewType key in views. The Wi-Fi and
 * cellular children are created only when their manager is supplied. RefreshView looks up a child
 * by key, so a missing child silently receives no refresh. The children get this object as a
 * parameter, and the progress and enabled members below give them one shared busy indicator and
 * one shared enabled state.
 */
using System.Collections.Generic;
using System.Windows;
using SureLockWin8.Model;
using Utility.Enum;
using Utility.Interfaces;
using Views;

namespace SureLockWin8.ViewModel
{
    /// <summary>
    /// The network settings window (Views.TaskbarStrip): its tabs (switches, Wi-Fi, mobile hotspot, cellular), the
    /// view model of each, and the progress and enabled state that they share.
    /// </summary>
    public class NetworkSettingsViewModel : ViewModelBase
    {
        private readonly NetworkInfo wifiManager;
        /// <summary>
        /// Maps each tab key to the child that RefreshView notifies; keys are absent for children
        /// that were never created.
        /// </summary>
        private readonly Dictionary<NetworkViewType, IRefresh> views = new Dictionary<NetworkViewType, IRefresh>();
        /// <summary>
        /// Starts true, so IsAirplaneChecked is the initial selection; deviceRemoved also falls
        /// back to it.
        /// </summary>
        private bool isAirplaneChecked = true;
        private bool isWifiChecked;
        private bool isHotspotChecked;
        private bool isCellularChecked;
        private bool isViewEnabled = true;
        private Visibility progressVisibility = Visibility.Collapsed;

        public NetworkSettingsViewModel(RootModel rootModel, NetworkInfo wifiManager, MobileBroadbandMonitor mbnManager, TaskbarStrip view)
        {
            this.rootModel = rootModel;
            this.wifiManager = wifiManager;
            // Each chained assignment both fills the public property and registers the child in
            // views. The switches child is registered under the ethernet key.
            ToggleViewModel = views[NetworkViewType.ethernet] = new NetworkToggleViewModel(rootModel, this, wifiManager);
            if (wifiManager != null)
            {
                WifiViewModel = views[NetworkViewType.wifi] = new WifiSettingsViewModel(rootModel, this, wifiManager, view);
            }
            // The hotspot child is registered under the mobileBroadband key and receives this
            // instance twice.
            HotspotViewModel = views[NetworkViewType.mobileBroadband] = new HotspotViewModel(rootModel, this, this, view);
            if (mbnManager != null)
            {
                MobileViewModel = views[NetworkViewType.WWAN] = new MobileBroadbandViewModel(rootModel, this, mbnManager, view);
            }
        }

        /// <summary>
        /// Typed as object so each property can hold a different view model type for binding; they
        /// stay null when their child was not created.
        /// </summary>
        public object ToggleViewModel { get; private set; }

        public object WifiViewModel { get; private set; }

        public object HotspotViewModel { get; private set; }

        public object MobileViewModel { get; private set; }

        public bool IsAirplaneChecked
        {
            get { return isAirplaneChecked; }
            set { isAirplaneChecked = value; OnPropertyChanged("IsAirplaneChecked"); }
        }

        public bool IsWifiChecked
        {
            get { return isWifiChecked; }
            set { isWifiChecked = value; OnPropertyChanged("IsWifiChecked"); }
        }

        public bool IsHotspotChecked
        {
            get { return isHotspotChecked; }
            set { isHotspotChecked = value; OnPropertyChanged("IsHotspotChecked"); }
        }

        public bool IsCellularChecked
        {
            get { return isCellularChecked; }
            set { isCellularChecked = value; OnPropertyChanged("IsCellularChecked"); }
        }

        public Visibility CellularVisibility
        {
            // Computed and never stored, so bindings learn of changes only when DeviceArrived or
            // deviceRemoved raise the notification by name.
            get { return MobileViewModel != null && MobileBroadbandMonitor.HasDevice() ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool IsViewEnabled
        {
            get { return isViewEnabled; }
            set { isViewEnabled = value; OnPropertyChanged("IsViewEnabled"); }
        }

        public Visibility ProgressVisibility
        {
            get { return progressVisibility; }
            set { progressVisibility = value; OnPropertyChanged("ProgressVisibility"); }
        }

        /// <summary>
        /// Tells the view refreshView that the switch of currentView was turned on or off.
        /// </summary>
        public void RefreshView(NetworkViewType refreshView, NetworkViewType currentView, bool isChecked)
        {
            // The Wi-Fi hardware is switched only when both arguments are wifi. RefreshView(wifi,
            // wifi, true) enables Wi-Fi and then refreshes the Wi-Fi child, while
            // RefreshView(wifi, ethernet, true) only refreshes that child.
            if (refreshView == NetworkViewType.wifi && currentView == NetworkViewType.wifi && wifiManager != null)
            {
                // the Wi-Fi switch of the switches tab
                wifiManager.EnableWifi(isChecked);
            }
            IRefresh view;
            // A key with no registered child, such as WWAN when no broadband monitor was given, is
            // ignored.
            if (views.TryGetValue(refreshView, out view))
            {
                view.RefreshControl(isChecked, currentView);
            }
        }

        public void EnableLoading(bool isVisible)
        {
            ProgressVisibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Same effect as EnableLoading.
        /// </summary>
        public void ShowProgress(bool show)
        {
            EnableLoading(show);
        }

        /// <summary>
        /// EnableControls, EnableView and SetViewEnabled all set the one shared IsViewEnabled flag.
        /// </summary>
        public void EnableControls(bool isEnabled)
        {
            IsViewEnabled = isEnabled;
        }

        public void EnableView(bool isEnabled)
        {
            IsViewEnabled = isEnabled;
        }

        public void SetViewEnabled(bool isEnabled)
        {
            IsViewEnabled = isEnabled;
        }

        // a USB modem was plugged in or out
        public void DeviceArrived()
        {
            // Announced before the refresh so the cellular tab can become visible before its child
            // updates.
            OnPropertyChanged("CellularVisibility");
            // Passes whether the device is ready as the switch state; this does nothing when no
            // cellular child exists.
            RefreshView(NetworkViewType.WWAN, NetworkViewType.WWAN, MobileBroadbandMonitor.IsDeviceReady());
        }

        public void deviceRemoved()
        {
            // When the cellular tab was selected, selection moves to IsAirplaneChecked so that no
            // hidden tab stays selected.
            if (IsCellularChecked)
            {
                IsCellularChecked = false;
                IsAirplaneChecked = true;
            }
            OnPropertyChanged("CellularVisibility");
        }
    }
}
