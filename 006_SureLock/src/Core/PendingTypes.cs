// Members that the built files call on classes whose files join the build with later jobs:
// WindowManager is Core/ProductSettings/PowerSettingsHelper.cs (taskbar job), VersionInfo is in
// Plugins/ScreensaverPlugin.cs (screensaver job). Each class here goes when its file is built.

public sealed class VersionInfo
{
    public static string GetProductVersion()
    {
        return System.Windows.Forms.Application.ProductVersion;
    }
}

namespace SureLockWin8.SureLockApi
{
    // The ISureLock host (net.pipe://localhost/selriren/surelockapi) is the job of the SureLockAPI host.
    public static class SureLockApiListener
    {
        public static void InitListener()
        {
        }
    }
}

namespace SureLockWin8.ViewModel
{
    // The network settings window's view model comes with the network settings job; the home screen forwards USB
    // modem arrival/removal to it.
    public class NetworkSettingsViewModel
    {
        public void DeviceArrived()
        {
        }

        public void deviceRemoved()
        {
        }
    }
}


// Taskbar job: ConnectionHandle is declared at the end of SureLock_20Client/MobileBroadbandMonitor.cs (network job);
// AppSettings, WlanClient and LanMonitor come with the network settings job.

// PROPVARIANT's BLOB (VariantValue); declared at the end of SureLock_20Client/MobileBroadbandMonitor.cs.
internal struct ConnectionHandle
{
    public int Id;
    public System.IntPtr Handle;
}

// The network managers that the taskbar and the network settings window share (the WLAN client comes with the
// network settings job; until then Wi-Fi reads as not connected and the LAN state comes from the adapters).
public static class AppSettings
{
    public static WlanClient WifiManager = new WlanClient();

    public static LanMonitor HardwareManager = new LanMonitor();

    public static bool IsNetworkConfigurationStarted;
}

public class WlanClient
{
    public delegate void WlanNotificationCallback(ref WlanNotificationData notificationData, System.IntPtr context);

    public enum WlanNotificationCode
    {
        wlan_notification_acm_scan_complete = 7
    }

    public struct WlanNotificationData
    {
        public int notificationCode;

        public WlanNotificationCode GetNotificationCode()
        {
            return (WlanNotificationCode)notificationCode;
        }
    }

    public struct WlanAssociationAttributes
    {
        public int wlanSignalQuality;
    }

    public struct WlanConnectionAttributes
    {
        public WlanAssociationAttributes wlanAssociationAttributes;
    }

    public bool IsConnected()
    {
        return false;
    }

    public WlanConnectionAttributes GetCurrentConnection()
    {
        return new WlanConnectionAttributes();
    }

    public void AddNotificationCallback(WlanNotificationCallback callback)
    {
    }

    public void RemoveNotificationCallback(WlanNotificationCallback callback)
    {
    }
}

public class LanMonitor
{
    public bool IsLanConnected()
    {
        return System.Linq.Enumerable.Any(System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces(), n => n.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet && n.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up);
    }

    public int GetLanSignalQuality()
    {
        return IsLanConnected() ? 100 : 0;
    }

    public void AddNetworkChanged(System.EventHandler<System.EventArgs> handler)
    {
        System.Net.NetworkInformation.NetworkChange.NetworkAddressChanged += (sender, e) => handler(sender, e);
    }

    public void AddDisconnected(System.EventHandler<System.EventArgs> handler)
    {
        System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged += (sender, e) => { if (!e.IsAvailable) handler(sender, e); };
    }
}

// The network settings window's launcher is SureLock/Dialogs/NetworkConfigurationWindow.cs (network settings job).
public sealed class NetworkSettingsLauncher
{
    public static void ShowSettings(SureLockWin8.Model.RootModel model)
    {
    }
}
