using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Xml;
using Utility.Logger;
using MbnApi;
using IMbnSessionHost = MbnApi.IMbnInterfaceManager;
using IMbnInterfaceList = MbnApi.IMbnInterfaceManager;
using IMbnInterfaceItem = MbnApi.IMbnInterface;
using IDeviceHandle = MbnApi.IMbnRadio;
using IProfileManager = MbnApi.IMbnConnectionProfileManager;
using IProfileXml = MbnApi.IMbnConnectionProfile;
using IConnection = MbnApi.IMbnConnection;
using ConnectionStatus = MbnApi.MBN_ACTIVATION_STATE;
using IMbnEventSourceFactory = MbnApi.IConnectionPointContainer;
using IConnectionPointSource = MbnApi.IConnectionPoint;
using ISignalQuality = MbnApi.IMbnSignal;
using IMbnPinHost = MbnApi.IMbnPinManager;
using IPin = MbnApi.IMbnPin;
using PinInfo = MbnApi.MBN_PIN_INFO;

public sealed class MobileBroadbandMonitor : IMbnConnectionEvents, IMbnPinEvents
{
    #region Events

    EventHandler<EventArgs> connectionComplete;
    EventHandler<EventArgs> connectionFailed;
    EventHandler<EventArgs> disconnected;
    PinEnteredHandler m_pinCompeteHandler;

    #endregion Events

    #region Members

    static IMbnSessionHost m_pMbnManager;
    bool connectionEventsAdvised;

    #endregion Members

    /// <summary>
    /// MobileBroadbandMonitor class entry
    /// </summary>
    public MobileBroadbandMonitor()
    {
        m_pMbnManager = (IMbnSessionHost)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("BDFEE05B-4418-11DD-90ED-001C257CCFF1")));
        var pWorks = GetMbnInterfaceManager();
        ListenTo(pWorks);
    }

    #region Handler registration

    public void AddConnectedHandler(EventHandler<EventArgs> handler)
    {
        UpdateHandler(ref connectionComplete, handler, true);
    }

    public void RemoveConnectedHandler(EventHandler<EventArgs> handler)
    {
        UpdateHandler(ref connectionComplete, handler, false);
    }

    public void AddConnectFailedHandler(EventHandler<EventArgs> handler)
    {
        UpdateHandler(ref connectionFailed, handler, true);
    }

    public void RemoveConnectFailedHandler(EventHandler<EventArgs> handler)
    {
        UpdateHandler(ref connectionFailed, handler, false);
    }

    public void AddDisconnectedHandler(EventHandler<EventArgs> handler)
    {
        UpdateHandler(ref disconnected, handler, true);
    }

    public void RemoveDisconnectedHandler(EventHandler<EventArgs> handler)
    {
        UpdateHandler(ref disconnected, handler, false);
    }

    public void AddPinEnteredHandler(PinEnteredHandler handler)
    {
        UpdateHandler(ref m_pinCompeteHandler, handler, true);
    }

    public void RemovePinEnteredHandler(PinEnteredHandler handler)
    {
        UpdateHandler(ref m_pinCompeteHandler, handler, false);
    }

    /// <summary>
    /// thread safe add or remove of a handler on a delegate field
    /// </summary>
    private static void UpdateHandler<T>(ref T field, T handler, bool add) where T : class
    {
        T current = field;
        T previous;
        do
        {
            previous = current;
            Delegate updated = add
                ? Delegate.Combine(previous as Delegate, handler as Delegate)
                : Delegate.Remove(previous as Delegate, handler as Delegate);
            current = Interlocked.CompareExchange(ref field, updated as T, previous);
        } while (current != previous);
    }

    #endregion

    #region Public Methods
    /// <summary>
    /// Switch the radio of the broadband device on or off
    /// </summary>
    /// <param name="bOn"></param>
    public static void SetRadioState(bool bOn)
    {
        try
        {
            IDeviceHandle device = GetDevice();
            if (device != null)
            {
                MBN_RADIO state = MBN_RADIO.MBN_RADIO_OFF;
                if (bOn)
                {
                    state = MBN_RADIO.MBN_RADIO_ON;
                }

                uint uiRequestId;
                device.SetSoftwareRadioState(state, out uiRequestId);
            }
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
    }

    /// <summary>
    /// Get the connection profiles of the broadband interfaces
    /// </summary>
    /// <returns></returns>
    public static ObservableCollection<WifiNetworkItem> GetProfileEntries()
    {
        IMbnInterfaceItem[] result = null;
        ObservableCollection<WifiNetworkItem> profileEntries = new ObservableCollection<WifiNetworkItem>();
        IMbnInterfaceList pWork = GetMbnInterfaceManager();
        if (HasDevice())
        {
            if (pWork != null)
            {
                result = pWork.GetInterfaces() as IMbnInterfaceItem[];
                if (result != null && result.Length > 0)
                {
                    foreach (IMbnInterfaceItem pResultSub in result)
                    {
                        if (pResultSub.GetSubscriberInformation() != null)
                        {
                            IProfileManager pWork1 = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("BDFEE05A-4418-11DD-90ED-001C257CCFF1"))) as IProfileManager;
                            if (pWork1 != null)
                            {
                                string res = string.Empty;
                                try
                                {
                                    IProfileXml[] arrObj = pWork1.GetConnectionProfiles(result[0]) as IProfileXml[];
                                    if (arrObj != null && arrObj.Length > 0)
                                    {
                                        foreach (IProfileXml pWork2 in arrObj)
                                        {
                                            string strInstance = pWork2.GetProfileXmlData();
                                            XmlDocument doc = new XmlDocument();
                                            doc.XmlResolver = null;
                                            doc.LoadXml(strInstance);
                                            res = doc["MBNProfile"]["Name"].InnerText;
                                            bool bConnected = IsInterfaceConnected(pResultSub);
                                            profileEntries.Add(new WifiNetworkItem(res, bConnected, false));
                                        }
                                    }
                                    else if (pResultSub.GetReadyState() == MBN_READY_STATE.MBN_READY_STATE_DEVICE_LOCKED)
                                    {
                                        profileEntries.Add(new WifiNetworkItem("Device Locked", false, true));
                                    }
                                }
                                catch (Exception e)
                                {
                                    if (!e.Message.Contains("Element not found"))
                                    {
                                        Logger.LogException(e);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return profileEntries;
    }

    /// <summary>
    /// Disconnect active connections, report the idle ones as disconnected
    /// </summary>
    internal void NotifyDisconnectedIfIdle()
    {
        IMbnInterfaceItem[] result = null;
        IMbnInterfaceList mbnInterfaces = GetMbnInterfaceManager();
        if (mbnInterfaces != null)
        {
            result = mbnInterfaces.GetInterfaces() as IMbnInterfaceItem[];
            if (result != null && result.Length > 0)
            {
                foreach (IMbnInterfaceItem res in result)
                {
                    IConnection connection = res.GetConnection();
                    ConnectionStatus state;
                    string profileName = string.Empty;
                    connection.GetConnectionState(out state, out profileName);

                    if (state == ConnectionStatus.MBN_ACTIVATION_STATE_ACTIVATED || state == ConnectionStatus.MBN_ACTIVATION_STATE_ACTIVATING)
                    {
                        uint requestId;
                        connection.Disconnect(out requestId);
                    }
                    else if (disconnected != null)
                    {
                        disconnected.Invoke(this, null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Connect the first interface with its current or the given profile
    /// </summary>
    internal void RequestConnection(string strProfile)
    {
        try
        {
            IMbnInterfaceItem[] program = null;
            IMbnInterfaceList pWork = GetMbnInterfaceManager();
            if (pWork != null)
            {
                program = pWork.GetInterfaces() as IMbnInterfaceItem[];
                if (program != null)
                {
                    if (program.Length > 0)
                    {
                        IMbnEventSourceFactory pWork1 = (IMbnEventSourceFactory)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("BDFEE05C-4418-11DD-90ED-001C257CCFF1")));
                        Guid jj = typeof(IMbnConnectionEvents).GUID;
                        IConnectionPointSource connectionPoint;
                        pWork1.FindConnectionPoint(ref jj, out connectionPoint);
                        uint cookie;
                        if (!connectionEventsAdvised)
                        {
                            connectionPoint.Advise(this, out cookie);
                            connectionEventsAdvised = true;
                        }
                        IConnection connection = program[0].GetConnection();
                        if (connection != null)
                        {
                            string profileName = string.Empty;
                            ConnectionStatus state;
                            connection.GetConnectionState(out state, out profileName);
                            if (state != ConnectionStatus.MBN_ACTIVATION_STATE_ACTIVATED && state != ConnectionStatus.MBN_ACTIVATION_STATE_ACTIVATING)
                            {
                                if (string.IsNullOrEmpty(profileName))
                                {
                                    profileName = strProfile;
                                }
                                uint requestId;
                                connection.Connect(MBN_CONNECTION_MODE.MBN_CONNECTION_MODE_PROFILE, profileName, out requestId);
                            }
                            else if (connectionComplete != null)
                            {
                                connectionComplete.Invoke(this, null);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
    }

    public static bool IsInterfaceConnected(IMbnInterfaceItem mbnInterface)
    {
        bool bConnected = false;
        try
        {
            if (mbnInterface != null)
            {
                IConnection connection = mbnInterface.GetConnection();
                if (connection != null)
                {
                    ConnectionStatus state;
                    string profileName;
                    connection.GetConnectionState(out state, out profileName);
                    bConnected = state == ConnectionStatus.MBN_ACTIVATION_STATE_ACTIVATED;
                }
            }
        }
        catch (Exception)
        {
            bConnected = false;
        }
        return bConnected;
    }

    /// <summary>
    /// Return the current signal strength percentage.
    /// </summary>
    /// <returns></returns>
    public int GetSignalPercent()
    {
        IMbnInterfaceItem[] result = null;
        int result1 = 0;
        try
        {
            IMbnInterfaceList pWork = GetMbnInterfaceManager();
            if (pWork != null)
            {
                result = pWork.GetInterfaces() as IMbnInterfaceItem[];
                if (result != null && result.Length > 0)
                {
                    int.TryParse((result[0] as ISignalQuality).GetSignalStrength().ToString(), out result1);
                    result1 = System.Convert.ToInt32((((float)result1 / (float)24) * 100));
                    if (result1 > 100)
                    {
                        result1 = 100;
                    }
                }
            }
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
        return result1;
    }
    #endregion

    #region MbnConnection Events
    /// <summary>
    /// delegate call back method
    /// which invokes the when the ConnectComplete event raised
    /// </summary>
    /// <param name="connect">connect</param>
    /// <param name="dwRequestID">dwRequestID</param>
    /// <param name="prCode">prCode</param>
    public void OnConnectComplete(IConnection connect, uint dwRequestID, int prCode)
    {
        if (0 == prCode)
        {
            if (connectionComplete != null)
            {
                connectionComplete.Invoke(this, null);
            }
        }
        else
        {
            if (connectionFailed != null)
            {
                connectionFailed.Invoke(this, null);
            }
        }
    }

    /// <summary>
    /// delegate call back method
    /// which invokes the when the DisConnectComplete event raised
    /// </summary>
    /// <param name="connect">IConnection interface</param>
    /// <param name="dwRequestID">dwRequestID</param>
    /// <param name="prCode"></param>
    public void OnDisconnectComplete(IConnection connect, uint dwRequestID, int prCode)
    {
        if (disconnected != null)
        {
            disconnected.Invoke(this, null);
        }
    }

    /// <summary>
    /// delegate call
    /// which invokes the when the connectStateChange event raised
    /// </summary>
    /// <param name="connect">IConnection interface</param>
    public void OnConnectStateChange(IConnection connect)
    {

    }

    /// <summary>
    /// delegate call
    /// which invokes the when the OnVoiceCallStateChange event raised
    /// </summary>
    /// <param name="connect">IConnection interface</param>
    public void OnVoiceCallStateChange(IConnection connect)
    {

    }

    /// <summary>
    /// returns the interface manager instance
    /// </summary>
    /// <returns></returns>
    private static IMbnInterfaceList GetMbnInterfaceManager()
    {
        return m_pMbnManager as IMbnInterfaceList;
    }

    /// <summary>
    /// adds call back method to interface manager instance
    /// </summary>
    /// <param name="netProvider">IMbnInterfaceList interface</param>
    private void ListenTo(IMbnInterfaceList netProvider)
    {
        try
        {
            Guid g = typeof(IMbnPinEvents).GUID;
            IConnectionPointSource wmiConCallback;
            ((IConnectionPointContainer)netProvider).FindConnectionPoint(ref g, out wmiConCallback);
            uint nCprsNrA;
            wmiConCallback.Advise(this, out nCprsNrA);
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }
    #endregion

    #region MBN Pin callback
    private static void EnterPin(IMbnInterfaceItem mbnInterface, string pinValue)
    {
        IPin pin = ((IMbnPinHost)mbnInterface).GetPin(MBN_PIN_TYPE.MBN_PIN_TYPE_PIN1);
        uint requestId;
        pin.Enter(pinValue, out requestId);
    }

    public void OnEnterComplete(IPin pin, ref PinInfo pinInfo, uint dwRequestID, int prCode)
    {
        if (m_pinCompeteHandler != null)
        {
            if (0 == prCode)
            {
                m_pinCompeteHandler.Invoke(true, 0);
            }
            else
            {
                m_pinCompeteHandler.Invoke(false, (int)pinInfo.attemptsRemaining);
            }
        }

    }

    internal void SetFirstInterfaceName(string content)
    {
        EnterPin(((IEnumerable)GetMbnInterfaceManager().GetInterfaces()).OfType<IMbnInterfaceItem>().First(), content);
    }

    public void OnChangeComplete(IPin pin, ref PinInfo pinInfo, uint dwRequestID, int prCode)
    {
        Logger.LogMessage("ChangePinComplete");
    }

    public void OnUnblockComplete(IPin pin, ref PinInfo pinInfo, uint dwRequestID, int prCode)
    {
        Logger.LogMessage("UnblockComplete");

    }

    public void OnEnableComplete(IPin pin, ref PinInfo pinInfo, uint dwRequestID, int prCode)
    {
        Logger.LogMessage("EnableComplete");
    }

    public void OnDisableComplete(IPin pin, ref PinInfo pinInfo, uint dwRequestID, int prCode)
    {
        Logger.LogMessage("DisableComplete");
    }
    #endregion

    #region Utilities
    public bool IsConnected()
    {
        try
        {
            IMbnInterfaceList pProvider = GetMbnInterfaceManager();
            if (HasDevice())
            {
                if (pProvider != null)
                {
                    IMbnInterfaceItem[] provider = pProvider.GetInterfaces() as IMbnInterfaceItem[];
                    if (provider != null && provider.Length > 0)
                    {
                        return IsInterfaceConnected(provider[0]);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
        return false;
    }

    /// <summary>
    /// returns the first broadband device
    /// </summary>
    /// <returns></returns>
    public static IDeviceHandle GetDevice()
    {
        try
        {
            IDeviceHandle device = (IDeviceHandle)((IMbnInterfaceItem[])GetMbnInterfaceManager().GetInterfaces())[0];
            return device;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// is the radio of the broadband device on
    /// </summary>
    /// <returns></returns>
    public static bool IsDeviceReady()
    {
        IDeviceHandle device = GetDevice();
        return device != null && device.SoftwareRadioState == MBN_RADIO.MBN_RADIO_ON;
    }

    /// <summary>
    /// is a broadband device present
    /// </summary>
    /// <returns></returns>
    public static bool HasDevice()
    {
        if (GetDevice() != null)
        {
            return true;
        }
        return false;
    }

    #endregion

    public delegate void PinEnteredHandler(bool success, int retryCount);
}

internal struct ConnectionHandle
{
    public int Id;
    public IntPtr Handle;

    private void Clear()
    {
        Id = 0;
        Handle = IntPtr.Zero;
    }
}
