/*
 * Starts and stops a Wi-Fi hosted network through native WLAN calls, or through PowerShell scripts
 * when the hosted network is unavailable, and then shares another connected adapter's connection
 * into it. The constructor opens a WLAN client handle, and every later native call goes through
 * that shared handle. StartHotspot runs the whole sequence: reset sharing, stop, write the SSID
 * and passphrase, start, read the hosted adapter's id, pick a different connected adapter, and
 * hand both ids to NetworkSharing. The field mState records whether the last start or stop call
 * succeeded, and ShareConnection waits on it. Most methods log exceptions and return false or a
 * default value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Runtime.InteropServices;
using System.Threading;
using Utility.Common;
using Utility.Logger;
using IWlanHostedNetwork = NETWORKLIST.INetworkListManager;
using WlanInterfaceInfo = NETWORKLIST.INetwork;
using WlanNetworkEntry = NETWORKLIST.INetworkConnection;
using InterfaceListFlag = NETWORKLIST.NLM_ENUM_NETWORK;

/// <summary>
/// Holds a single client handle and the last known hosted network state, so the start, stop and
/// status calls on one instance must not overlap.
/// </summary>
public sealed class HotspotManager
{
    #region Class members

    /// <summary>
    /// Class id passed to Type.GetTypeFromCLSID; the COM object it creates is cast to the aliased
    /// network list interface.
    /// </summary>
    private const string HostedNetworkClsid = "DCB00C01-570F-4A9B-8D69-199FDBA5723B";

    /// <summary>
    /// Static, so each new instance reopens the handle and replaces the one that all instances use.
    /// </summary>
    static IntPtr _clientHandle;
    /// <summary>
    /// Receives the failure reason from WlanHostedNetworkInitSettings during Initialize; nothing in
    /// this class reads it again.
    /// </summary>
    static WlanAPI.WlanStatusCode _initFailReason;
    uint _negotiatedVersion;
    /// <summary>
    /// Only StartHostedNetwork (active) and StopHostedNetwork (idle) set this state, and only when
    /// their call succeeds. It is never read back from the driver.
    /// </summary>
    WlanAPI.WLAN_HOSTED_NETWORK_STATE mState;
    Guid _interfaceGuid;
    /// <summary>
    /// Peer limit that StartHotspot passes to SetConnectionSettings.
    /// </summary>
    int _maxClientCount = 32;
    NetworkSharing _networkSharing = new NetworkSharing();
    /// <summary>
    /// Connected adapters other than the hosted one, rebuilt by RefreshInterfaces and searched by
    /// FindInterfaceManaged.
    /// </summary>
    private readonly List<InternetSharingConnection> _connections = new List<InternetSharingConnection>();
    private readonly IWlanHostedNetwork _networkList = (IWlanHostedNetwork)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(HostedNetworkClsid)));

    #endregion Class members

    #region c'tor

    /// <summary>
    /// class contructor 
    /// </summary>
    public HotspotManager()
    {
        Initialize();
    }

    #endregion c'tor

    /// <summary>
    /// Requests client version 2 and stores the negotiated version. It then initializes the hosted
    /// network settings on the same handle, so this must run before any other WLAN call.
    /// </summary>
    private void Initialize()
    {
        IntPtr pReserved = IntPtr.Zero;
        WlanAPI.WlanOpenHandle(2, pReserved, ref _negotiatedVersion, ref _clientHandle); //Open WLAN handle using client version.

        WlanAPI.WlanHostedNetworkInitSettings(_clientHandle, out _initFailReason, IntPtr.Zero);
    }

    /// <summary>
    /// Returns false when the check throws or when neither the native path nor the script path
    /// applies.
    /// </summary>
    internal bool IsHotspotRunning()
    {
        try
        {
            // When the hosted network is available, the native status is the answer: only the
            // active state counts as running.
            if (this.IsHostedNetworkEnabled())
            {
                WlanAPI.WLAN_HOSTED_NETWORK_STATUS hostedNetworkStatus = this.QueryStatus();

                return (hostedNetworkStatus.HostedNetworkState == WlanAPI.WLAN_HOSTED_NETWORK_STATE.wlan_hosted_network_active);
            }
            else if (File.Exists(ApplicationConstants.HotspotConnectionStatus))
            {
                // Fallback path: the first object the status script emits is compared with
                // "Connected", ignoring case.
                string scriptText = File.ReadAllText(ApplicationConstants.HotspotConnectionStatus);
                Collection<PSObject> hostedNetworks = AppHelpers.RunPowerShellScript(scriptText);
                if (hostedNetworks != null && hostedNetworks.Count() > 0)
                {
                    return hostedNetworks.FirstOrDefault().ToString().Equals("Connected", StringComparison.InvariantCultureIgnoreCase);
                }
            }
        }
        catch (Exception exception)
        {
            Logger.LogException(exception);
        }

        return false;
    }


    /// <summary>
    /// The order matters because the passphrase and settings are written while the network is
    /// stopped, and the device id only exists after a successful start. Returns false with
    /// errorMessage set if the start fails, no sharing source is found, or sharing fails.
    /// </summary>
    public bool StartHotspot(string ssidName, string password, ref string errorMessage)
    {
        bool isSuccess = false;
        try
        {
            this.ResetClientRegistry();
            this.StopHostedNetwork();
            this.SetConnectionSettings(ssidName, _maxClientCount);
            this.SetPassphrase(password);
            // start hosted network
            if (!StartNetwork(ref errorMessage))
            {
                return isSuccess; // network didn't start;
            }

            // Stored before GetInterface so that RefreshInterfaces and FindAlternateGuid can leave
            // out the hosted adapter itself.
            _interfaceGuid = GetDeviceId();
            InternetSharingConnection sharedConnection = GetInterface();
            // No other connected adapter was found, so the freshly started network is stopped
            // again instead of being left running unshared.
            if (sharedConnection == null)
            {
                ResetClientRegistry();
                StopHostedNetwork();
                errorMessage = "Sorry! cannot start the network";
                return isSuccess; // network didn't start;
            }

            isSuccess = ShareConnection(sharedConnection, ref errorMessage);
        }

        catch (Exception exception)
        {
            Logger.LogException(exception);
        }

        return isSuccess;
    }

    /// <summary>
    /// Returns null unless FindAlternateGuid's adapter also appears in the refreshed sharing list,
    /// meaning it is both connected and in a connected state.
    /// </summary>
    private InternetSharingConnection GetInterface()
    {
        InternetSharingConnection result = null;
        try
        {
            RefreshInterfaces();
            Guid hostedInterfaceId = FindAlternateGuid(_interfaceGuid);
            if (hostedInterfaceId != Guid.Empty)
            {
                result = FindInterfaceManaged(hostedInterfaceId);
            }
        }
        catch (Exception exception)
        {
            Logger.LogException(exception);
        }

        return result;
    }

    private void RefreshInterfaces()
    {
        if (_networkSharing != null)
        {
            var connections = _connections;

            lock (connections)
            {
                _connections.Clear();
                // Walks the list backwards, so _connections ends up in reverse order from what
                // GetConnections returns.
                for (var i = _networkSharing.GetConnections().Count - 1; i >= 0; i--)
                {
                    var currentConnection = _networkSharing.GetConnections()[i];
                    if (currentConnection.GetGuid() != _interfaceGuid && currentConnection.IsConnected() && currentConnection.IsConnectedState())
                    {
                        _connections.Add(currentConnection);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first adapter id, in enumeration order, that belongs to a connected network and
    /// differs from the excluded id. Returns Guid.Empty if the manager reports no connectivity or
    /// no such adapter exists.
    /// </summary>
    public Guid FindAlternateGuid(Guid excludedInterfaceGuid)
    {
        if (this._networkList.IsConnected)
        {
            foreach (WlanInterfaceInfo interfaceInfo in this._networkList.GetNetworks(InterfaceListFlag.NLM_ENUM_NETWORK_CONNECTED))
            {
                if (!interfaceInfo.IsConnected)
                {
                    continue;
                }

                foreach (WlanNetworkEntry connectionInfo in interfaceInfo.GetNetworkConnections())
                {
                    Guid interfaceGuid = connectionInfo.GetAdapterId();
                    if (interfaceGuid != excludedInterfaceGuid)
                    {
                        return interfaceGuid;
                    }
                }

                continue;
            }
        }

        return Guid.Empty;
    }

    private InternetSharingConnection FindInterfaceManaged(Guid hostedInterfaceId)
    {
        return _connections.Where(i => i.GetGuid() == hostedInterfaceId).FirstOrDefault();
    }

    /// <summary>
    /// Replaces the placeholders with the PowerShell expressions $($args[0]) and $($args[1]), so
    /// the SSID and key reach the script as arguments rather than as text pasted into it. Returns
    /// true once the script has run without throwing; its output is not checked.
    /// </summary>
    internal bool RunStartScript(string ssid, string key)
    {
        bool result = false;
        try
        {
            if (File.Exists(ApplicationConstants.HotspotStartScript))
            {
                string scriptText = File.ReadAllText(ApplicationConstants.HotspotStartScript);
                scriptText = scriptText.Replace(BridgeConnectionConstants.ReplacementStringSSID, "$($args[0])");
                scriptText = scriptText.Replace(BridgeConnectionConstants.ReplacementStringkey, "$($args[1])");
                AppHelpers.RunPowerShellScript(scriptText, ssid, key);
                result = true;
            }
        }
        catch (Exception exception)
        {
            Logger.LogException(exception);
        }

        return result;
    }


    /// <summary>
    /// isHosted starts at true, so an exception here still reports the hosted network as enabled.
    /// </summary>
    internal bool IsHostedNetworkEnabled()
    {
        bool isHosted = true;
        try
        {
            isHosted = this.QueryStatus().HostedNetworkState != WlanAPI.WLAN_HOSTED_NETWORK_STATE.wlan_hosted_network_unavailable;
        }
        catch (Exception exception)
        {
            Logger.LogException(exception);
        }

        return isHosted;
    }


    /// <summary>
    /// Returns an empty Guid if the status query failed, because QueryStatus then returns a default
    /// struct.
    /// </summary>
    public Guid GetDeviceId()
    {
        return this.QueryStatus().IPDeviceID;
    }

    /// <summary>
    /// Stops the network first so the start begins from idle. A thrown exception also triggers a
    /// stop, so a half-started network is not left running.
    /// </summary>
    private bool StartNetwork(ref string errorMessage)
    {
        bool isStarted = false;
        try
        {
            StopHostedNetwork();
            WlanAPI.WlanStatusCode returnCode = StartHostedNetwork();
            if (returnCode == WlanAPI.WlanStatusCode.Success)
            {
                isStarted = true;
            }
            else
            {
                errorMessage = "Unable to start the hosted network: " + returnCode.ToString();
                Logger.LogMessage("Unable to start the hosted network: " + returnCode.ToString());
            }
        }
        catch (Exception exception)
        {
            Logger.LogException(exception);
            StopHostedNetwork();
        }

        return isStarted;
    }

    /// <summary>
    /// Calls DisconnectEnabled only when IsSharingInstalled reports true. Errors are logged and
    /// swallowed so the caller can continue.
    /// </summary>
    internal void ResetClientRegistry()
    {
        try
        {
            if (_networkSharing.IsSharingInstalled())
            {
                _networkSharing.DisconnectEnabled();
            }
        }
        catch (Exception exception)
        {
            Logger.LogException(exception);
        }
    }

    /// <summary>
    /// Makes up to nine attempts (attempt 1 through 9), each sleeping 500 ms after a non-active
    /// state or a failure, so it gives up after about 4.5 seconds. errorMessage keeps the last
    /// exception message.
    /// </summary>
    private bool ShareConnection(InternetSharingConnection connection, ref string errorMessage)
    {
        ResetClientRegistry();
        if (connection != null)
        {
            for (int attempt = 1; attempt < 10; attempt++)
            {
                try
                {
                    if (mState != WlanAPI.WLAN_HOSTED_NETWORK_STATE.wlan_hosted_network_active)
                    {
                        Thread.Sleep(500);
                        continue;
                    }

                    // Passes the source adapter's id together with the hosted network's device id,
                    // which is read fresh from the status.
                    _networkSharing.SwapConnections(connection.GetGuid(), GetDeviceId());
                    return true;
                }
                catch (Exception exception)
                {
                    Logger.LogException(exception);
                    errorMessage = exception.Message;
                    Thread.Sleep(500);
                }
            }
        }

        return false;
    }


    /// <summary>
    /// Returns a default status struct if the native call or the marshaling throws, so callers
    /// cannot tell a failure apart from a zeroed status.
    /// </summary>
    public WlanAPI.WLAN_HOSTED_NETWORK_STATUS QueryStatus()
    {
        WlanAPI.WLAN_HOSTED_NETWORK_STATUS returnedStatus = default(WlanAPI.WLAN_HOSTED_NETWORK_STATUS);
        WlanAPI.WLAN_HOSTED_NETWORK_STATUS hostedNetworkStatus;

        IntPtr ptrData = IntPtr.Zero;

        try
        {
            WlanAPI.WlanHostedNetworkQueryStatus(_clientHandle, out ptrData, IntPtr.Zero);
            hostedNetworkStatus = (WlanAPI.WLAN_HOSTED_NETWORK_STATUS)Marshal.PtrToStructure(ptrData,

                typeof(WlanAPI.WLAN_HOSTED_NETWORK_STATUS));

            returnedStatus = hostedNetworkStatus;
        }

        catch (Exception exception)
        {
            Logger.LogException(exception);
        }

        return returnedStatus;
    }

    /// <summary>
    /// On failure mState is left unchanged.
    /// </summary>
    public WlanAPI.WlanStatusCode StopHostedNetwork()
    {
        WlanAPI.WlanStatusCode returnCode;
        IntPtr pReserved = IntPtr.Zero;
        //Result is obtained by using WlanHostedNetworkStopUsing function.
        WlanAPI.WlanHostedNetworkStopUsing(_clientHandle, out returnCode, pReserved);
        if (returnCode == WlanAPI.WlanStatusCode.Success)
        {
            //Return value is set to wlan_hosted_network_idle
            mState = WlanAPI.WLAN_HOSTED_NETWORK_STATE.wlan_hosted_network_idle;
        }

        return returnCode;
    }

    /// <summary>
    /// Returns true once the stop script has run without throwing, and false when the script file
    /// does not exist.
    /// </summary>
    public bool RunStopScript()
    {
        bool result = false;
        try
        {
            if (File.Exists(ApplicationConstants.HotspotStopScript))
            {
                AppHelpers.RunPowerShellScript(File.ReadAllText(ApplicationConstants.HotspotStopScript));
                result = true;
            }
        }
        catch (Exception exception)
        {
            Logger.LogException(exception);
        }

        return result;
    }

    public WlanAPI.WlanStatusCode StartHostedNetwork()
    {
        WlanAPI.WlanStatusCode returnCode;
        IntPtr pReserved = IntPtr.Zero;
        WlanAPI.WlanHostedNetworkStartUsing(_clientHandle, out returnCode, pReserved);
        if (returnCode == WlanAPI.WlanStatusCode.Success)
        {
            //Return value is set to wlan_hosted_network_active
            mState = WlanAPI.WLAN_HOSTED_NETWORK_STATE.wlan_hosted_network_active;
        }
        return returnCode;
    }

    /// <summary>
    /// Packs the SSID and peer limit into unmanaged memory in the layout of HostedNetworkSettings
    /// and writes them as connection settings. The native status code is returned.
    /// </summary>
    public WlanAPI.WlanStatusCode SetConnectionSettings(string ssid, int maxNumberOfPeers)
    {
        //Returns the return code on adapter properties.
        WlanAPI.WlanStatusCode returnCode;

        var hostedNetworkConnectionSettings = new HostedNetworkSettings
        {
            ssid = CreateSsid(ssid),
            maxClientCount = (uint)maxNumberOfPeers,
        };

        IntPtr ptrData = Marshal.AllocHGlobal(Marshal.SizeOf(hostedNetworkConnectionSettings));

        Marshal.StructureToPtr(hostedNetworkConnectionSettings, ptrData, false);

        //By calling WlanHostedNetworkSetProperty function, the return code on adapter properties are set
        WlanAPI.WlanHostedNetworkSetProperty(_clientHandle,
                                             WlanAPI.WlanSetFlags.ConnectionSettings,
                                             (uint)Marshal.SizeOf(hostedNetworkConnectionSettings),
                                             ptrData,
                                             out returnCode,
                                             IntPtr.Zero);


        return returnCode;
    }

    public WlanAPI.WlanStatusCode SetPassphrase(string passphrase)
    {
        WlanAPI.WlanStatusCode failReason;
        // The length counts a terminating null character, so "secret12" is passed as 9.
        int iLength = passphrase.Length + 1;

        WlanAPI.WlanHostedNetworkSetSecondaryKey(_clientHandle, (uint)iLength, passphrase, true, true, out failReason, IntPtr.Zero);
        return failReason;
    }

    /// <summary>
    /// The length is the number of .NET characters; for example, "Office" gives ssidLength 6.
    /// </summary>
    private SsidBuffer CreateSsid(string ssid)
    {
        SsidBuffer dot11Ssid = default(SsidBuffer);
        dot11Ssid.ssidText = ssid;
        dot11Ssid.ssidLength = ssid.Length;
        return dot11Ssid;
    }

    public struct SsidBuffer
    {
        public int ssidLength;

        /// <summary>
        /// The text is marshaled inline into a fixed buffer of 32 character slots.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string ssidText;
    }

    /// <summary>
    /// Field order sets the unmanaged layout: the SSID buffer comes first, then the client limit.
    /// </summary>
    public struct HostedNetworkSettings
    {
        public SsidBuffer ssid;

        public uint maxClientCount;
    }
}
