using System;
using System.Runtime.InteropServices;

/// <summary>
/// Native Wifi API (wlanapi.dll): the functions, structures and values that SureLock calls.
/// </summary>
public static class WlanAPI
{
    public const uint WLAN_AVAILABLE_NETWORK_CONNECTED = 1;

    public enum WlanIntfOpcode
    {
        RadioState = 4,
        CurrentConnection = 7,
    }

    public enum WlanInterfaceState
    {
        NotReady = 0,
        Connected = 1,
    }

    public enum Dot11RadioState
    {
        Unknown = 0,
        On = 1,
        Off = 2,
    }

    // WLAN_HOSTED_NETWORK_REASON
    public enum WlanStatusCode
    {
        Success = 0,
        Unspecified,
        BadParameters,
        ServiceShuttingDown,
        InsufficientResources,
        ElevationRequired,
        ReadOnly,
        PersistenceFailed,
        CryptError,
        Impersonation,
        StopBeforeStart,
        InterfaceAvailable,
        InterfaceUnavailable,
        MiniportStopped,
        MiniportStarted,
        IncompatibleConnectionStarted,
        IncompatibleConnectionStopped,
        UserAction,
        ClientAbort,
        ApStartFailed,
        PeerArrived,
        PeerDeparted,
        PeerTimeout,
        GpDenied,
        ServiceUnavailable,
        DeviceChange,
        PropertiesChange,
        VirtualStationBlockingUse,
        ServiceAvailableOnVirtualStation,
    }

    public enum WLAN_HOSTED_NETWORK_STATE
    {
        wlan_hosted_network_unavailable,
        wlan_hosted_network_idle,
        wlan_hosted_network_active,
    }

    // WLAN_HOSTED_NETWORK_OPCODE
    public enum WlanSetFlags
    {
        ConnectionSettings = 0,
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WLAN_HOSTED_NETWORK_STATUS
    {
        public WLAN_HOSTED_NETWORK_STATE HostedNetworkState;
        public Guid IPDeviceID;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct WLAN_INTERFACE_INFO
    {
        public Guid InterfaceGuid;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string strInterfaceDescription;
        public WlanInterfaceState isState;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DOT11_SSID
    {
        public uint uSSIDLength;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] ucSSID;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct WLAN_AVAILABLE_NETWORK
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string strProfileName;
        public DOT11_SSID dot11Ssid;
        public int dot11BssType;
        public uint uNumberOfBssids;
        public bool bNetworkConnectable;
        public uint wlanNotConnectableReason;
        public uint uNumberOfPhyTypes;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public int[] dot11PhyTypes;
        public bool bMorePhyTypes;
        public uint wlanSignalQuality;
        public bool bSecurityEnabled;
        public Dot11.AuthAlgorithm dot11DefaultAuthAlgorithm;
        public Dot11.CipherAlgorithm dot11DefaultCipherAlgorithm;
        public uint dwFlags;
        public uint dwReserved;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct WLAN_CONNECTION_PARAMETERS
    {
        public int wlanConnectionMode;      // 0: wlan_connection_mode_profile
        [MarshalAs(UnmanagedType.LPWStr)]
        public string strProfile;
        public IntPtr pDot11Ssid;
        public IntPtr pDesiredBssidList;
        public int dot11BssType;            // 1: dot11_BSS_type_infrastructure
        public uint dwFlags;
    }

    // the start of WLAN_CONNECTION_ATTRIBUTES
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct WLAN_CONNECTION_STATE
    {
        public WlanInterfaceState isState;
        public int wlanConnectionMode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string strProfileName;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WLAN_PHY_RADIO_STATE
    {
        public uint dwPhyIndex;
        public Dot11RadioState dot11SoftwareRadioState;
        public Dot11RadioState dot11HardwareRadioState;
    }

    [DllImport("wlanapi.dll")]
    public static extern int WlanOpenHandle(uint dwClientVersion, IntPtr pReserved, ref uint pdwNegotiatedVersion, ref IntPtr phClientHandle);

    [DllImport("wlanapi.dll")]
    public static extern int WlanEnumInterfaces(IntPtr hClientHandle, IntPtr pReserved, out IntPtr ppInterfaceList);

    [DllImport("wlanapi.dll")]
    public static extern int WlanGetAvailableNetworkList(IntPtr hClientHandle, ref Guid pInterfaceGuid, uint dwFlags, IntPtr pReserved, out IntPtr ppAvailableNetworkList);

    [DllImport("wlanapi.dll")]
    public static extern int WlanQueryInterface(IntPtr hClientHandle, ref Guid pInterfaceGuid, WlanIntfOpcode OpCode, IntPtr pReserved, out int pdwDataSize, out IntPtr ppData, IntPtr pWlanOpcodeValueType);

    [DllImport("wlanapi.dll")]
    public static extern int WlanSetInterface(IntPtr hClientHandle, ref Guid pInterfaceGuid, WlanIntfOpcode OpCode, int dwDataSize, ref WLAN_PHY_RADIO_STATE pData, IntPtr pReserved);

    [DllImport("wlanapi.dll")]
    public static extern int WlanConnect(IntPtr hClientHandle, ref Guid pInterfaceGuid, ref WLAN_CONNECTION_PARAMETERS pConnectionParameters, IntPtr pReserved);

    [DllImport("wlanapi.dll")]
    public static extern int WlanDisconnect(IntPtr hClientHandle, ref Guid pInterfaceGuid, IntPtr pReserved);

    [DllImport("wlanapi.dll", CharSet = CharSet.Unicode)]
    public static extern int WlanSetProfile(IntPtr hClientHandle, ref Guid pInterfaceGuid, uint dwFlags, string strProfileXml, string strAllUserProfileSecurity, bool bOverwrite, IntPtr pReserved, out uint pdwReasonCode);

    [DllImport("wlanapi.dll", CharSet = CharSet.Unicode)]
    public static extern int WlanDeleteProfile(IntPtr hClientHandle, ref Guid pInterfaceGuid, string strProfileName, IntPtr pReserved);

    [DllImport("wlanapi.dll")]
    public static extern void WlanFreeMemory(IntPtr pMemory);

    [DllImport("wlanapi.dll")]
    public static extern int WlanHostedNetworkInitSettings(IntPtr hClientHandle, out WlanStatusCode pFailReason, IntPtr pvReserved);

    [DllImport("wlanapi.dll")]
    public static extern int WlanHostedNetworkQueryStatus(IntPtr hClientHandle, out IntPtr ppWlanHostedNetworkStatus, IntPtr pvReserved);

    [DllImport("wlanapi.dll")]
    public static extern int WlanHostedNetworkStartUsing(IntPtr hClientHandle, out WlanStatusCode pFailReason, IntPtr pvReserved);

    [DllImport("wlanapi.dll")]
    public static extern int WlanHostedNetworkStopUsing(IntPtr hClientHandle, out WlanStatusCode pFailReason, IntPtr pvReserved);

    [DllImport("wlanapi.dll")]
    public static extern int WlanHostedNetworkSetProperty(IntPtr hClientHandle, WlanSetFlags OpCode, uint dwDataSize, IntPtr pvData, out WlanStatusCode pFailReason, IntPtr pvReserved);

    [DllImport("wlanapi.dll")]
    public static extern int WlanHostedNetworkSetSecondaryKey(IntPtr hClientHandle, uint dwKeyLength, string pucKeyData, bool bIsPassPhrase, bool bPersistent, out WlanStatusCode pFailReason, IntPtr pvReserved);

    [DllImport("wlanapi.dll")]
    public static extern int WlanRegisterNotification(IntPtr hClientHandle, uint dwNotifSource, bool bIgnoreDuplicate, WlanClient.WlanNotificationCallback funcCallback, IntPtr pCallbackContext, IntPtr pReserved, out uint pdwPrevNotifSource);
}
