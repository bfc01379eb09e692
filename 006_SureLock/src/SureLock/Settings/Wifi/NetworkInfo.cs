using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Utility.Logger;

/// <summary>
/// SureLock's Wi-Fi (AppSettings.WifiManager): the networks in range, connect with a profile or a password, disconnect,
/// radio on/off, through the Native Wifi API.
/// </summary>
public sealed class NetworkInfo
{
    private static readonly XNamespace ProfileNamespace = "http://www.microsoft.com/networking/WLAN/profile/v1";
    private IntPtr clientHandle;
    private readonly List<WlanClient.WlanNotificationCallback> callbacks = new List<WlanClient.WlanNotificationCallback>();
    private WlanClient.WlanNotificationCallback nativeCallback;

    public NetworkInfo()
    {
        uint negotiatedVersion = 0;
        WlanAPI.WlanOpenHandle(2, IntPtr.Zero, ref negotiatedVersion, ref clientHandle);
    }

    public bool CheckWlanEnabled()
    {
        return GetInterfaces().Any(i => GetRadioState(i.InterfaceGuid) == WlanAPI.Dot11RadioState.On);
    }

    public void EnableWifi(bool enable)
    {
        foreach (WlanAPI.WLAN_INTERFACE_INFO wlanInterface in GetInterfaces())
        {
            Guid id = wlanInterface.InterfaceGuid;
            var state = new WlanAPI.WLAN_PHY_RADIO_STATE { dot11SoftwareRadioState = enable ? WlanAPI.Dot11RadioState.On : WlanAPI.Dot11RadioState.Off };
            WlanAPI.WlanSetInterface(clientHandle, ref id, WlanAPI.WlanIntfOpcode.RadioState, Marshal.SizeOf(state), ref state, IntPtr.Zero);
        }
    }

    public ObservableCollection<WifiNetwork> GetNetworksAvailable()
    {
        var networks = new List<WifiNetwork>();
        foreach (WlanAPI.WLAN_INTERFACE_INFO wlanInterface in GetInterfaces())
        {
            Guid id = wlanInterface.InterfaceGuid;
            IntPtr list;
            if (WlanAPI.WlanGetAvailableNetworkList(clientHandle, ref id, 0, IntPtr.Zero, out list) != 0)
            {
                continue;
            }
            networks.AddRange(ToNetworks(wlanInterface.strInterfaceDescription, id, ReadItems<WlanAPI.WLAN_AVAILABLE_NETWORK>(list)));
            WlanAPI.WlanFreeMemory(list);
        }
        return new ObservableCollection<WifiNetwork>(networks);
    }

    public bool ConnectNetworkUsingProfile(WifiNetwork network)
    {
        return Connect(network, network.ProfileName);
    }

    public bool ConnectNetworkUsingPassword(WifiNetwork network, string password)
    {
        Guid id = network.Id;
        uint reason;
        string profile = GetProfileXml(network.SSID, network.dot11DefaultAuthAlgorithm, network.dot11DefaultCipherAlgorithm, password);
        if (WlanAPI.WlanSetProfile(clientHandle, ref id, 0, profile, null, true, IntPtr.Zero, out reason) != 0)
        {
            Logger.LogMessage("NetworkInfo - the profile of " + network.SSID + " was refused, reason " + reason);
            return false;
        }
        network.ProfileName = network.SSID;
        return Connect(network, network.ProfileName);
    }

    public bool DisconnectNetwork(WifiNetwork network)
    {
        Guid id = network.Id;
        return WlanAPI.WlanDisconnect(clientHandle, ref id, IntPtr.Zero) == 0;
    }

    /// <summary>
    /// After a failed connection: forgets the network's profile, so that the next connection asks for the password.
    /// </summary>
    public void RefreshNetwork(WifiNetwork network)
    {
        if (network.hasProfile)
        {
            Guid id = network.Id;
            WlanAPI.WlanDeleteProfile(clientHandle, ref id, network.ProfileName, IntPtr.Zero);
            network.ProfileName = null;
        }
        network.isConnected = false;
    }

    /// <summary>
    /// One entry per SSID (the one with a profile first), hidden networks left out, strongest signal first.
    /// </summary>
    public static List<WifiNetwork> ToNetworks(string interfaceName, Guid interfaceId, IEnumerable<WlanAPI.WLAN_AVAILABLE_NETWORK> entries)
    {
        return entries.Where(n => n.dot11Ssid.uSSIDLength > 0)
            .GroupBy(n => Encoding.UTF8.GetString(n.dot11Ssid.ucSSID, 0, (int)n.dot11Ssid.uSSIDLength))
            .Select(g => new { ssid = g.Key, entry = g.OrderByDescending(n => !string.IsNullOrEmpty(n.strProfileName)).First(), signal = g.Max(n => n.wlanSignalQuality) })
            .OrderByDescending(n => n.signal)
            .Select(n => new WifiNetwork(interfaceName, interfaceId, n.ssid, n.entry.strProfileName,
                (n.entry.dwFlags & WlanAPI.WLAN_AVAILABLE_NETWORK_CONNECTED) != 0, n.entry.bSecurityEnabled,
                n.entry.dot11DefaultAuthAlgorithm, n.entry.dot11DefaultCipherAlgorithm))
            .ToList();
    }

    /// <summary>
    /// The WLAN profile that WlanSetProfile stores for a network joined with a password (none for an open network).
    /// </summary>
    public static string GetProfileXml(string ssid, Dot11.AuthAlgorithm auth, Dot11.CipherAlgorithm cipher, string password)
    {
        bool wep = cipher == Dot11.CipherAlgorithm.WEP || cipher == Dot11.CipherAlgorithm.WEP40 || cipher == Dot11.CipherAlgorithm.WEP104;
        XNamespace ns = ProfileNamespace;
        var authEncryption = new XElement(ns + "authEncryption",
            new XElement(ns + "authentication", GetAuthentication(auth)),
            new XElement(ns + "encryption", wep ? "WEP" : cipher == Dot11.CipherAlgorithm.TKIP ? "TKIP" : cipher == Dot11.CipherAlgorithm.CCMP ? "AES" : "none"),
            new XElement(ns + "useOneX", "false"));
        var security = new XElement(ns + "security", authEncryption);
        if (!string.IsNullOrEmpty(password))
        {
            security.Add(new XElement(ns + "sharedKey",
                new XElement(ns + "keyType", wep ? "networkKey" : "passPhrase"),
                new XElement(ns + "protected", "false"),
                new XElement(ns + "keyMaterial", password)));
        }
        var profile = new XElement(ns + "WLANProfile",
            new XElement(ns + "name", ssid),
            new XElement(ns + "SSIDConfig", new XElement(ns + "SSID", new XElement(ns + "name", ssid))),
            new XElement(ns + "connectionType", "ESS"),
            new XElement(ns + "connectionMode", "auto"),
            new XElement(ns + "MSM", security));
        return new XDeclaration("1.0", null, null) + profile.ToString();
    }

    private static string GetAuthentication(Dot11.AuthAlgorithm auth)
    {
        switch (auth)
        {
            case Dot11.AuthAlgorithm.IEEE80211_SharedKey: return "shared";
            case Dot11.AuthAlgorithm.WPA: return "WPA";
            case Dot11.AuthAlgorithm.WPA_PSK: return "WPAPSK";
            case Dot11.AuthAlgorithm.RSNA: return "WPA2";
            case Dot11.AuthAlgorithm.RSNA_PSK: return "WPA2PSK";
            case Dot11.AuthAlgorithm.WPA3_SAE: return "WPA3SAE";
            default: return "open";
        }
    }

    private bool Connect(WifiNetwork network, string profileName)
    {
        Guid id = network.Id;
        var parameters = new WlanAPI.WLAN_CONNECTION_PARAMETERS { strProfile = profileName, dot11BssType = 1 };
        if (WlanAPI.WlanConnect(clientHandle, ref id, ref parameters, IntPtr.Zero) != 0)
        {
            return false;
        }
        // WlanConnect only starts the connection: wait for the interface to be connected with this profile
        for (int i = 0; i < 20; i++)
        {
            Thread.Sleep(500);
            int size;
            IntPtr data;
            if (WlanAPI.WlanQueryInterface(clientHandle, ref id, WlanAPI.WlanIntfOpcode.CurrentConnection, IntPtr.Zero, out size, out data, IntPtr.Zero) == 0)
            {
                var state = (WlanAPI.WLAN_CONNECTION_STATE)Marshal.PtrToStructure(data, typeof(WlanAPI.WLAN_CONNECTION_STATE));
                WlanAPI.WlanFreeMemory(data);
                if (state.isState == WlanAPI.WlanInterfaceState.Connected && state.strProfileName == profileName)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool IsConnected()
    {
        return GetInterfaces().Any(i => i.isState == WlanAPI.WlanInterfaceState.Connected);
    }

    public WlanClient.WlanConnectionAttributes GetCurrentConnection()
    {
        var attributes = new WlanClient.WlanConnectionAttributes();
        foreach (WlanAPI.WLAN_INTERFACE_INFO wlanInterface in GetInterfaces().Where(i => i.isState == WlanAPI.WlanInterfaceState.Connected))
        {
            Guid id = wlanInterface.InterfaceGuid;
            int size;
            IntPtr data;
            if (WlanAPI.WlanQueryInterface(clientHandle, ref id, WlanAPI.WlanIntfOpcode.CurrentConnection, IntPtr.Zero, out size, out data, IntPtr.Zero) == 0)
            {
                // WLAN_CONNECTION_ATTRIBUTES: the signal quality of its association attributes is at byte 576
                attributes.wlanAssociationAttributes.wlanSignalQuality = Marshal.ReadInt32(data, 576);
                WlanAPI.WlanFreeMemory(data);
                break;
            }
        }
        return attributes;
    }

    public void AddNotificationCallback(WlanClient.WlanNotificationCallback callback)
    {
        lock (callbacks)
        {
            if (nativeCallback == null && clientHandle != IntPtr.Zero)
            {
                uint previousSource;
                nativeCallback = OnNotification;
                WlanAPI.WlanRegisterNotification(clientHandle, 0x08, false, nativeCallback, IntPtr.Zero, IntPtr.Zero, out previousSource);
            }
            callbacks.Add(callback);
        }
    }

    public void RemoveNotificationCallback(WlanClient.WlanNotificationCallback callback)
    {
        lock (callbacks)
        {
            callbacks.Remove(callback);
        }
    }

    // ACM notifications (source 0x08) go to every callback the taskbar and the network window added
    private void OnNotification(ref WlanClient.WlanNotificationData notificationData, IntPtr context)
    {
        WlanClient.WlanNotificationCallback[] current;
        lock (callbacks)
        {
            current = callbacks.ToArray();
        }
        foreach (WlanClient.WlanNotificationCallback callback in current)
        {
            callback(ref notificationData, context);
        }
    }

    private WlanAPI.Dot11RadioState GetRadioState(Guid id)
    {
        int size;
        IntPtr data;
        if (WlanAPI.WlanQueryInterface(clientHandle, ref id, WlanAPI.WlanIntfOpcode.RadioState, IntPtr.Zero, out size, out data, IntPtr.Zero) != 0)
        {
            return WlanAPI.Dot11RadioState.Unknown;
        }
        // WLAN_RADIO_STATE: the number of PHYs, then their states; the first PHY tells
        var phy = (WlanAPI.WLAN_PHY_RADIO_STATE)Marshal.PtrToStructure(data + 4, typeof(WlanAPI.WLAN_PHY_RADIO_STATE));
        WlanAPI.WlanFreeMemory(data);
        return phy.dot11HardwareRadioState == WlanAPI.Dot11RadioState.Off ? WlanAPI.Dot11RadioState.Off : phy.dot11SoftwareRadioState;
    }

    private List<WlanAPI.WLAN_INTERFACE_INFO> GetInterfaces()
    {
        IntPtr list;
        if (clientHandle == IntPtr.Zero || WlanAPI.WlanEnumInterfaces(clientHandle, IntPtr.Zero, out list) != 0)
        {
            return new List<WlanAPI.WLAN_INTERFACE_INFO>();
        }
        List<WlanAPI.WLAN_INTERFACE_INFO> interfaces = ReadItems<WlanAPI.WLAN_INTERFACE_INFO>(list);
        WlanAPI.WlanFreeMemory(list);
        return interfaces;
    }

    // WLAN_*_LIST: dwNumberOfItems, dwIndex, then the items
    private static List<T> ReadItems<T>(IntPtr list)
    {
        var items = new List<T>();
        int count = Marshal.ReadInt32(list);
        for (int i = 0; i < count; i++)
        {
            items.Add((T)Marshal.PtrToStructure(list + 8 + i * Marshal.SizeOf(typeof(T)), typeof(T)));
        }
        return items;
    }
}
