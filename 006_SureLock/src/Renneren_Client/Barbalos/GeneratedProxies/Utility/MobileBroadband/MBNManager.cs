/*
 * Controls a mobile broadband device through the Windows Mobile Broadband COM API: it switches the
 * radio, lists connection profiles, connects, disconnects, reads signal strength and enters a SIM
 * PIN. Constructing an instance creates the interface manager COM object, stores it in a static
 * field used by every method, and subscribes that instance to PIN events. Until an instance
 * exists, the static radio and network helpers return null, false or an empty list. Connect,
 * Disconnect and PIN entry send asynchronous requests. Their results come back through the COM
 * callback methods, which raise ConnectionSuccessful, ConnectionFailed, ConnectionDisconnected or
 * PinUnlockStatus.
 */
using System;
using System.Xml;
using MbnApi;
using Utility.Logger;
using System.Collections.ObjectModel;
using SureLockWin8.Model;
using System.Linq;

namespace SureLockWin8.Utils.MobileBroadband
{
    public class MBNManager : IMbnConnectionEvents, IMbnPinEvents
    {
        /// <summary>
        /// Signature for PinUnlockStatus: sucess is true when PIN entry succeeded; remainingAtempts
        /// is 0 on success and is otherwise the count the device reports.
        /// </summary>
        public delegate void PinUnlockHandler(bool sucess, int remainingAtempts);
      
        // MBNIF Event Interface objects.
        static MbnInterfaceManager mbnInfMgr;
        /// <summary>
        /// Connection point and cookie of the current IMbnConnectionEvents subscription made by
        /// Connect, kept so the next Connect can unadvise it before advising again.
        /// </summary>
        private IConnectionPoint connectionEventsPoint;
        private uint connectionEventsCookie;
        
        /// <summary>
        /// These events are raised with this manager as sender and null event args, either from the
        /// completion callbacks or directly when the state already matches the request.
        /// </summary>
        public event EventHandler<EventArgs> ConnectionSuccessful;
        public event EventHandler<EventArgs> ConnectionFailed;
        public event EventHandler<EventArgs> ConnectionDisconnected;
        public event PinUnlockHandler PinUnlockStatus;

        public MBNManager() 
        {
            // Replaces the static interface manager shared by all instances and static methods, so
            // the most recently constructed instance's object is the one used everywhere; then
            // subscribes this instance to PIN events on it.
            mbnInfMgr = (MbnInterfaceManager)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("BDFEE05B-4418-11DD-90ED-001C257CCFF1")));
            SubscribeToPinEvents(getIMbnInterfaceManager());
        }
        
        /// <summary>
        /// Sets the software radio state of the first interface on or off. The request id is
        /// discarded, so completion is not tracked. A missing radio is silently skipped, and errors
        /// are logged.
        /// </summary>
        public static void toggleBroadband(bool enable)
        {            
            try
            {
                IMbnRadio broadband = getMobileRadio();
                if (broadband != null)
                {
                    uint requestId;
                    MBN_RADIO value = MBN_RADIO.MBN_RADIO_OFF;
                    if (enable)
                    {
                        value = MBN_RADIO.MBN_RADIO_ON;
                    }
                    broadband.SetSoftwareRadioState(value, out requestId);
                }              
            }
            catch(Exception ex)
            {
                Logger.LogException(ex);
            }      
        }

        /// <summary>
        /// Adds one entry per connection profile for each interface that has subscriber
        /// information. When an interface has no profiles and the device is PIN-locked, it adds a
        /// single placeholder entry with the locked flag set. Returns an empty collection when no
        /// radio is present.
        /// </summary>
        public static ObservableCollection<MobileBroadbandModel> GetAvailableNetworks()
        {
            ObservableCollection<MobileBroadbandModel> network = new ObservableCollection<MobileBroadbandModel>();
            IMbnInterfaceManager IMgr = getIMbnInterfaceManager();
            if (isBroadbandPresent() && IMgr != null)
            {
                IMbnInterface[] IFaces = IMgr.GetInterfaces() as IMbnInterface[];
                if (IFaces != null && IFaces.Length != 0)
                {
                    foreach (IMbnInterface face in IFaces)
                    {
                        if (face.GetSubscriberInformation() != null)
                        {
                            // A new profile manager COM object is created for each interface that
                            // has subscriber information.
                            Type Mgr = Type.GetTypeFromCLSID(new Guid("BDFEE05A-4418-11DD-90ED-001C257CCFF1"));
                            IMbnConnectionProfileManager connMgr = (MbnConnectionProfileManager)Activator.CreateInstance(Mgr) as IMbnConnectionProfileManager;
                            if (connMgr != null)
                            {                               
                                string str = string.Empty;
                                try
                                {
                                    IMbnConnectionProfile[] pfiles = connMgr.GetConnectionProfiles(IFaces[0]) as IMbnConnectionProfile[];
                                    if (pfiles != null && pfiles.Length != 0)
                                    {
                                        foreach (IMbnConnectionProfile profile in pfiles)
                                        {
                                            string profileInfo = profile.GetProfileXmlData();
                                            XmlDocument doc = new XmlDocument();
                                            doc.LoadXml(profileInfo);
                                            // The profile name is read from MBNProfile/Name in the
                                            // profile XML; if either element is missing, the
                                            // indexer yields null and the resulting exception is
                                            // handled by the catch below.
                                            str = doc["MBNProfile"]["Name"].InnerText;
                                            
                                            // The connected flag is taken from the interface, not
                                            // the profile, so every profile of an activated
                                            // interface is reported as connected.
                                            bool connected = GetConnectionStatus(face);                                               
                                            network.Add(new MobileBroadbandModel(str, connected, false));
                                        }
                                    }
                                    else
                                    {
                                        if (face.GetReadyState() == MBN_READY_STATE.MBN_READY_STATE_DEVICE_LOCKED)
                                        {
                                            network.Add(new MobileBroadbandModel("Device Locked",false,true));
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Errors whose message contains "Element not found" are
                                    // dropped without logging; any other error is logged. Either
                                    // way, processing of this interface's remaining profiles
                                    // stops.
                                    if (!ex.Message.Contains("Element not found"))
                                    {
                                        Logger.LogException(ex);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            return network;
        }

        /// <summary>
        /// Requests a disconnect on every interface that is activated or activating, and raises
        /// ConnectionDisconnected at once for interfaces already idle, so listeners get the event
        /// either way. Sent requests report back through OnDisconnectComplete, which needs the
        /// connection-event subscription that only Connect makes. COM errors here are not caught
        /// and reach the caller.
        /// </summary>
        internal void Disconnect()
        {
            IMbnInterfaceManager ormi_Disconnect = getIMbnInterfaceManager();
            if (ormi_Disconnect != null)
            {
                IMbnInterface[] ormiInterfaces_Disconnect = ormi_Disconnect.GetInterfaces() as IMbnInterface[];
                if (ormiInterfaces_Disconnect != null && ormiInterfaces_Disconnect.Length != 0)
                {
                    foreach (IMbnInterface iface_Disconnect in ormiInterfaces_Disconnect)
                    {
                        IMbnConnection ormiConnection_Disconnect = iface_Disconnect.GetConnection();
                        MBN_ACTIVATION_STATE state;
                        string profileName = string.Empty;    //output perameter, empty in this case.                        
                        ormiConnection_Disconnect.GetConnectionState(out state, out profileName);
                        if (state == MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_ACTIVATED || state == MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_ACTIVATING)
                        {                                                       
                            uint requestId;
                            ormiConnection_Disconnect.Disconnect(out requestId);
                        }
                        else if (ConnectionDisconnected != null)
                        {
                            ConnectionDisconnected(this, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Connects the first interface in profile mode. If that interface is already activated or
        /// activating, ConnectionSuccessful is raised at once. Otherwise a connect request is sent
        /// and its outcome arrives in OnConnectComplete. Errors are logged.
        /// </summary>
        internal void Connect(string profileName)
        {
            try
            {
                IMbnInterfaceManager ormi = getIMbnInterfaceManager();
                if (ormi != null)
                {
                    IMbnInterface[] ormiInterfaces = ormi.GetInterfaces() as IMbnInterface[];
                    if (ormiInterfaces != null && ormiInterfaces.Length != 0)
                    {
                        MbnConnectionManager cm = (MbnConnectionManager)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("BDFEE05C-4418-11DD-90ED-001C257CCFF1"))); //? http://msdn.microsoft.com/library/windows/desktop/dd585999%28v=vs.85%29.aspx
                        Guid iid = typeof(MbnApi.IMbnConnectionEvents).GUID;
                        IConnectionPoint cp;
                        cm.FindConnectionPoint(ref iid, out cp);
                        uint pdwCookie;
                        // The earlier subscription is dropped before advising again, so repeated
                        // Connect calls leave a single registration and callbacks are not
                        // delivered twice. The field is cleared before Unadvise, so a throwing
                        // Unadvise does not leave the old point stored.
                        if (connectionEventsPoint != null)
                        {
                            IConnectionPoint previousPoint = connectionEventsPoint;
                            connectionEventsPoint = null;
                            previousPoint.Unadvise(connectionEventsCookie);
                        }
                        cp.Advise(this, out pdwCookie);
                        connectionEventsPoint = cp;
                        connectionEventsCookie = pdwCookie;
                        IMbnConnection ormiConnection = ormiInterfaces[0].GetConnection();
                        if (ormiConnection != null)
                        {

                            MBN_ACTIVATION_STATE cstate;
                            string connectProfilename = string.Empty;
                            ormiConnection.GetConnectionState(out cstate, out connectProfilename);
                            if (cstate != MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_ACTIVATED && cstate != MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_ACTIVATING)
                            {
                                if (string.IsNullOrEmpty(connectProfilename))  //applicable only for sprint services
                                {
                                    connectProfilename = profileName;    //if no profile is attached with mbn interface then use the profileName discovered from the connection profile manager class.
                                }
                                uint reqId;
                                ormiConnection.Connect(MBN_CONNECTION_MODE.MBN_CONNECTION_MODE_PROFILE, connectProfilename, out reqId);

                            }
                            else
                            {
                                // Reached for the activating state too, so a connect already in
                                // progress is reported as successful without sending a second
                                // request.
                                if (ConnectionSuccessful != null)
                                {
                                    ConnectionSuccessful(this, null);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Returns true only for MBN_ACTIVATION_STATE_ACTIVATED. The activating state, a null
        /// interface or connection, and any COM error all give false.
        /// </summary>
        public static bool GetConnectionStatus(IMbnInterface imbnInterface)
        {
            bool isConnected = false;
            try
            {
               
                
                if (imbnInterface != null)
                {

                    IMbnConnection mbnconnection = imbnInterface.GetConnection();
                    if (mbnconnection != null)
                    {
                        MBN_ACTIVATION_STATE cstate;
                        string connectProfilename;
                        mbnconnection.GetConnectionState(out cstate, out connectProfilename);
                        isConnected = cstate == MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_ACTIVATED;
                    }
                }
            }
            catch (Exception)
            {
                isConnected = false;
            }
            return isConnected;
        }

        /// <summary>
        /// Checks the first interface only. Returns false when no radio is present or on a logged
        /// error.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                try
                {
                    IMbnInterfaceManager ormi = getIMbnInterfaceManager();
                    if (isBroadbandPresent() && ormi != null)
                    {
                        IMbnInterface[] ormiInterfaces = ormi.GetInterfaces() as IMbnInterface[];
                        if (ormiInterfaces != null && ormiInterfaces.Length != 0)
                        {
                            return GetConnectionStatus(ormiInterfaces[0]);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
                return false;
            }
           
        }
        
        /// <summary>
        /// Treats the first interface as the radio. A null manager, an empty interface list or a
        /// failed cast all throw inside the try and yield null, which isBroadbandPresent reads as
        /// no hardware.
        /// </summary>
        public static IMbnRadio getMobileRadio()
        {
            try
            {
                return (IMbnRadio)((IMbnInterface[])getIMbnInterfaceManager().GetInterfaces()).ElementAt(0);
            }
            catch (Exception)
            {                
                return null;
            }
        }

        public static bool isBroadbandEnabled()
        {
            IMbnRadio broadband = getMobileRadio();
            // Only the software radio state is checked.
            return broadband != null && broadband.SoftwareRadioState == MBN_RADIO.MBN_RADIO_ON;
        }

        public static bool isBroadbandPresent()
        {
            if (getMobileRadio() != null)
            {
                return true;
            }
            return false;
        }

        //This method is called by broadband device when connect is set.
        public void OnConnectComplete(IMbnConnection newConnection, uint requestID, int status)
        {           
            // Any status other than MBN_STATUS_SUCCESS raises ConnectionFailed, and the status
            // code itself is not passed on.
            if (status == MbnStatusCodes.MBN_STATUS_SUCCESS)
            {
                if (ConnectionSuccessful != null)
                {
                    ConnectionSuccessful(this, null);
                }
            }
            else
            {
                if (ConnectionFailed != null)
                {
                    ConnectionFailed(this, null);
                }
            }
        }

        /// <summary>
        /// Reads the first interface's raw signal value and scales it to a percentage: 18 gives
        /// 18/24*100 = 75, and 30 gives 125, which is capped at 100. Returns 0 when there are no
        /// interfaces or on a logged error.
        /// </summary>
        public  int GetSignalStrength()
        {
            int nSignal = 0;
            try
            {
                IMbnInterfaceManager mbnMgr = getIMbnInterfaceManager();
                if (mbnMgr != null)
                {
                    IMbnInterface[] ormiInterfaces = mbnMgr.GetInterfaces() as IMbnInterface[];
                    if (ormiInterfaces != null && ormiInterfaces.Length != 0)
                    {
                        IMbnSignal mbnSignal = ormiInterfaces[0] as IMbnSignal;

                        // The value is round-tripped through a string, and nSignal stays 0 if
                        // parsing fails. If the interface is not an IMbnSignal, the as-cast gives
                        // null, and the resulting exception is logged by the catch below.
                        int.TryParse(mbnSignal.GetSignalStrength().ToString(), out nSignal);
                        // Convert.ToInt32 rounds to the nearest integer, with halves going to the
                        // even number; a raw value of 1 gives 4.1666, which becomes 4.
                        nSignal = Convert.ToInt32((nSignal / 24f) * 100);
                        if (nSignal > 100)  //100% is max
                            nSignal = 100;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            return nSignal;            
        }
       
        //This method is called by broadband device when disconnect is set.
        public void OnDisconnectComplete(IMbnConnection newConnection, uint reqeustID, int status)
        {           
            // Raised for every status value, and the status is not passed on.
            if(ConnectionDisconnected != null)
            {
                ConnectionDisconnected(this, null);
            }
        }

        //This method is called when there is status change.
        public void OnConnectStateChange(IMbnConnection newConnection)
        {
        }

        /// <summary>
        /// Left empty, so connection state changes and voice call changes raise no event.
        /// </summary>
        public void OnVoiceCallStateChange(IMbnConnection newConnection)
        {
        }
       

        /// <summary>
        /// Returns the shared manager, or null if no MBNManager has been constructed yet.
        /// </summary>
        static IMbnInterfaceManager getIMbnInterfaceManager()
        {
            IMbnInterfaceManager mbninterfacemanager = mbnInfMgr as IMbnInterfaceManager;
            return mbninterfacemanager;
        }

        /// <summary>
        /// Registers this instance for IMbnPinEvents through the manager's connection point.
        /// Failures, including a null manager, are logged, and construction continues.
        /// </summary>
        private void SubscribeToPinEvents(IMbnInterfaceManager interfacemanager)
        {
            try
            {
                Guid iid = typeof(IMbnPinEvents).GUID;
                IConnectionPoint cp;
                ((IConnectionPointContainer)interfacemanager).FindConnectionPoint(ref iid, out cp);

                uint pdwCookie;
                cp.Advise(this, out pdwCookie);

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Enters the PIN as PIN1 on the given interface; the result arrives asynchronously in
        /// OnEnterComplete.
        /// </summary>
        static void EnterPin(IMbnInterface mbnInterface, string pin)
        {
            uint requestId;
            IMbnPin mbnpin = ((IMbnPinManager)mbnInterface).GetPin(MBN_PIN_TYPE.MBN_PIN_TYPE_PIN1);
            mbnpin.Enter(pin, out requestId);
        }


        //This method is called by broadband device when enter pin is set.
        public void OnEnterComplete(IMbnPin pin, ref MBN_PIN_INFO pinInfo, uint requestID, int status)
        {
            // The result is dropped when nobody is subscribed. On failure, the remaining-attempts
            // count comes from pinInfo.
            if (PinUnlockStatus != null)
            {
                if (status == MbnStatusCodes.MBN_STATUS_SUCCESS)
                {
                    PinUnlockStatus(true, 0);
                }
                else
                {
                    PinUnlockStatus(false, (int)pinInfo.attemptsRemaining);
                } 
            }
        }

        /// <summary>
        /// Uses the first interface. With no interfaces, First throws InvalidOperationException;
        /// nothing here catches errors, so they reach the caller.
        /// </summary>
        internal void EnterPinCode(string pin)
        {
            IMbnInterfaceManager ormi = getIMbnInterfaceManager();
            EnterPin(ormi.GetInterfaces().OfType<IMbnInterface>().First(),pin);            
        }
        /// <summary>
        /// The change, unblock, enable and disable PIN callbacks only log their own name; they
        /// exist to complete IMbnPinEvents.
        /// </summary>
        public void OnChangeComplete(IMbnPin pin, ref MBN_PIN_INFO pinInfo, uint requestID, int status)
        {
            Logger.LogMessage("OnChangeComplete");
        }
        public void OnUnblockComplete(IMbnPin pin, ref MBN_PIN_INFO pinInfo, uint requestID, int status)
        {
            Logger.LogMessage("OnUnblockComplete");
        }
        public void OnEnableComplete(IMbnPin pin, ref MBN_PIN_INFO pinInfo, uint requestID, int status)
        {
            Logger.LogMessage("OnEnableComplete");
        }
        public void OnDisableComplete(IMbnPin pin, ref MBN_PIN_INFO pinInfo, uint requestID, int status)
        {
            Logger.LogMessage("OnDisableComplete");
        }
    }
}
