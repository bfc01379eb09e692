/*
 * Activates and deactivates the application licence in two ways: offline, by checking a licence
 * key and renew key against this device's identifiers, or online, by posting an XML request and
 * handling the XML reply. Results go both to the shared RootModel (LicKeyInfo, ActivationCode,
 * LicTill, isLicensed) and to values under the HKLM key ApplicationConstants.RegKey. Callers learn
 * the outcome through two listener lists: status listeners get true or false, and message
 * listeners get a header and a text. Some error paths show a toast when there is no message
 * listener. Online calls run synchronously or asynchronously through WebRequestClient, and both
 * routes end in the same response handlers. CheckStoredLicense re-runs the offline check against
 * each network adapter's MAC until one passes.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Xml;
using Microsoft.Win32;
using System.Management;
using System.Text;
using System.Threading;
using Utility.Common;
using Utility.Logger;

using Utility.License;
using SureLockWin8.Model;

/// <summary>
/// Exposes its inputs and results as bindable properties through OnPropertyChanged, and most of
/// them are backed by RootModel, so instances built with the same RootModel share device and
/// licence state.
/// </summary>
public sealed class ActivationService : ViewModelBase
{
    /// <summary>
    /// Multicast list of status listeners; it is changed only through the compare-and-swap loops
    /// below and is copied to a local before it is invoked.
    /// </summary>
    private StatusChangedHandler statusChanged;
    /// <summary>
    /// Multicast list of message listeners; whether it is null also decides if the response
    /// handlers show a toast instead.
    /// </summary>
    private MessageHandler messageHandler;
    private string lickey;
    /// <summary>
    /// Starts empty, so an online activation that never went through ActivateLicense is validated
    /// with an empty renew key.
    /// </summary>
    private string renewkey = string.Empty;
    private string name;
    private string os;
    private string model;
    /// <summary>
    /// status is true after a successful activation, and false after a failed activation or a
    /// successful deactivation.
    /// </summary>
    public delegate void StatusChangedHandler(object sender, bool status);

    public delegate void MessageHandler(string Header, string description);

    public ActivationService(RootModel rootModel)
    {
        // All device identifiers and licence results are read from and written to this model.
        this.rootModel = rootModel;
    }
    /// <summary>
    /// Adds a listener without a lock. The combined delegate is built from a snapshot, and
    /// CompareExchange installs it only if the field still holds that snapshot; otherwise another
    /// thread changed it in between, and the loop retries with the new value. Adding the same
    /// handler twice makes it run twice.
    /// </summary>
    public void AddStatusListener(StatusChangedHandler handler)
    {
        StatusChangedHandler current;
        StatusChangedHandler updated;
        do
        {
            current = statusChanged;
            updated = (StatusChangedHandler)Delegate.Combine(current, handler);
        }
        while (Interlocked.CompareExchange(ref statusChanged, updated, current) != current);
    }
    /// <summary>
    /// Same retry loop; Delegate.Remove drops the last matching occurrence, leaves the list
    /// unchanged if the handler is absent, and leaves the field null when the only listener is
    /// removed.
    /// </summary>
    public void RemoveStatusListener(StatusChangedHandler handler)
    {
        StatusChangedHandler current;
        StatusChangedHandler updated;
        do
        {
            current = statusChanged;
            updated = (StatusChangedHandler)Delegate.Remove(current, handler);
        }
        while (Interlocked.CompareExchange(ref statusChanged, updated, current) != current);
    }
    /// <summary>
    /// Message listeners use the same lock-free pattern as status listeners.
    /// </summary>
    public void AddMessageListener(MessageHandler handler)
    {
        MessageHandler current;
        MessageHandler updated;
        do
        {
            current = messageHandler;
            updated = (MessageHandler)Delegate.Combine(current, handler);
        }
        while (Interlocked.CompareExchange(ref messageHandler, updated, current) != current);
    }
    public void RemoveMessageListener(MessageHandler handler)
    {
        MessageHandler current;
        MessageHandler updated;
        do
        {
            current = messageHandler;
            updated = (MessageHandler)Delegate.Remove(current, handler);
        }
        while (Interlocked.CompareExchange(ref messageHandler, updated, current) != current);
    }
    /// <summary>
    /// Offline activation: validates the keys locally with Verifier. On success it notifies
    /// listeners, stores KeyInfo and the upgrade date, and persists the renew key; on failure it
    /// reports an error code. Every exception is caught and discarded, so a throw gives the caller
    /// neither a status nor a message.
    /// </summary>
    public void ActivateLicense(string LicKey, string RenewKey)
    {
        try
        {
            // Assigning through the properties raises property-changed notifications for both keys
            // before validation runs.
            this.LicKey = LicKey;
            this.RenewKey = RenewKey;
            bool checkRenewal = false;
            KeyInfo keyInfo = null;
            // Verifier checks the keys against the current MacWifi, MacBluetooth and GUID from
            // RootModel, so these must be set first; keyInfo can be returned even on failure and
            // then carries the error code.
            if (Verifier.IsLicenseValid(LicKey, RenewKey, MacWifi, MacBluetooth, GUID, out checkRenewal, out keyInfo))
            {
                // Listeners hear true before LicKeyInfo is assigned below, so a listener that
                // reads LicKeyInfo inside the callback sees the earlier value.
                NotifyActivationStatus(true);
                ResponseWrapper(ResourceLoader.GetString("KeyHeaderText"), ResourceLoader.GetString("KeyCongrats"));
                rootModel.LicKeyInfo = keyInfo;
                SetFreeUpgradeDate(rootModel.LicKeyInfo.expiryDate);
                // Only the renew key is persisted here; this method does not write the licence key
                // itself.
                UpdateRenewKeyInformation(RenewKey);

            }
            else
            {
                // Code 0 is shown when the verifier returned no KeyInfo.
                int code = 0;
                if (keyInfo != null)
                {
                    code = keyInfo.errorCode;
                }
                ResponseWrapper(ResourceLoader.GetString("LicenseStatusErrorHeader"), string.Format(ResourceLoader.GetString("KeyErrorGeneric"),code));
            }
        }
        catch (Exception)
        {
        }
    }
    /// <summary>
    /// Writes the renew key under ApplicationConstants.RenewKey in the HKLM key, opened for
    /// writing. If the key does not exist, nothing is written. An exception here, such as missing
    /// write access, reaches ActivateLicense's catch and is discarded there.
    /// </summary>
    private void UpdateRenewKeyInformation(string key)
    {
        using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(ApplicationConstants.RegKey, true))
        {
            if (regkey != null)
            {
                regkey.SetValue(ApplicationConstants.RenewKey, key);
                regkey.Close();
            }
        }
    }
    /// <summary>
    /// Online activation. With isSilent true the request is posted asynchronously and
    /// HandleActivationResponse runs later as the callback; otherwise the method blocks for the
    /// reply and handles it before returning.
    /// </summary>
    public void ActivateOnline(string productKey, bool isSilent)
    {
        string response = null;
        try
        {
            WebRequestClient client = new WebRequestClient();
            if (isSilent)
            {
                client.SendPostAsync(ApplicationConstants.ActivationServerUrl, CreateActivationRequest(productKey), new ResponseCallback(HandleActivationResponse));
            }
            else
            {
                response = client.PostAndRead(ApplicationConstants.ActivationServerUrl, CreateActivationRequest(productKey));
                HandleActivationResponse(response);
            }

        }
        catch (Exception ex)
        {

            // The exception's message goes through the same handler as a server reply, so text
            // that XmlContainsElement rejects takes the failure branch: a failure message or
            // toast, then a false status.
            HandleActivationResponse(ex.Message);
        }
    }

    /// <summary>
    /// Handles an activation reply. Text that AppHelpers.XmlContainsElement rejects is reported as
    /// a failure and logged; otherwise each status element chooses between the error branch and the
    /// success branch.
    /// </summary>
    public void HandleActivationResponse(string response)
    {
        if (!AppHelpers.XmlContainsElement(response.Trim()))
        {
            if (messageHandler != null)
            {
                // With a message listener, the header and text go to it; without one, only the
                // text is shown as a toast.
                ResponseWrapper(ResourceLoader.GetString("LicenseStatusErrorHeader"), ResourceLoader.GetString("FailureCallActivationError"));
            }
            else
            {
                Toast.ShowToast(ResourceLoader.GetString("FailureCallActivationError"));
            }
            NotifyActivationStatus(false);
            Logger.LogMessage(response);
            return;
        }
        XDocument xDoc = XDocument.Parse(response);
        //first check for status, if status is ok, fetch for other elements.
        foreach (XElement _StatusElement in xDoc.Descendants(WebConstants.KeyStatus))
        {
            // An error status produces one message and one false status for each pair of
            // description and header elements.
            if (_StatusElement.Value.ToString().Equals(WebConstants.KEY_STATUS_ERROR_VALUE))
            {
                foreach (XElement _DescriptionElement in xDoc.Descendants(WebConstants.KeyStatusDescription))
                {
                    String _ErrorMessage = _DescriptionElement.Value.ToString();
                    foreach (XElement _HeaderElement in xDoc.Descendants(WebConstants.KeyStatusHeader))
                    {
                        // The description text is only the starting value: each header element
                        // replaces it with the error header plus the header text. With no header
                        // element, nothing is shown and no status is sent.
                        _ErrorMessage = ResourceLoader.GetString("LicenseStatusErrorHeader") + ":\n" + _HeaderElement.Value.ToString();
                        if (messageHandler != null)
                        {
                            ResponseWrapper(ResourceLoader.GetString("KeyHeaderText"), _ErrorMessage);
                        }
                        else
                        {
                            Toast.ShowToast(_ErrorMessage);
                        }
                        NotifyActivationStatus(false);
                    }
                }
                // Skips the success path for this status element only; a reply with several status
                // elements is handled once per element.
                continue;
            }
            // Each of these loops keeps the value of the last matching element: licence key and
            // user name go to this instance, the renew key goes into RootModel.ActivationCode.
            foreach (XElement _LicenseElement in xDoc.Descendants(WebConstants.KeyLicense))
            {
                LicKey = (_LicenseElement.Value);
            }

            foreach (XElement _NameElement in xDoc.Descendants(WebConstants.KeyUsername))
            {
                Name = (_NameElement.Value);
            }
            foreach (XElement _RenewKeyElement in xDoc.Descendants(WebConstants.KeyRenewKey))
            {
                rootModel.ActivationCode = (_RenewKeyElement.Value);
            }
            // Validation there uses the LicKey just read and this instance's current RenewKey.
            ProcessActivationSuccred(xDoc, rootModel.ActivationCode);

        }

    }

    /// <summary>
    /// Handles a deactivation reply; unlike activation, the non-XML branch sends no status change.
    /// </summary>
    public void HandleDeactivationResponse(string response)
    {
        string description = null;
        if (!AppHelpers.XmlContainsElement(response.Trim()))
        {
            if (messageHandler != null)
            {
                ResponseWrapper(ResourceLoader.GetString("LicenseStatusErrorHeader"), ResourceLoader.GetString("CallDeactivationError"));
            }
            else
            {
                Toast.ShowToast(ResourceLoader.GetString("CallDeactivationError"));
            }
            Logger.LogMessage(response);
            return;
        }
        XDocument xDoc = XDocument.Parse(response);
        //first check for status, if status is ok, fetch for other elements.
        foreach (XElement _StatusElement in xDoc.Descendants(WebConstants.KeyStatus))
        {
            // description ends up as the text of the last description element, or null if there is
            // none.
            foreach (XElement _DescriptionElement in xDoc.Descendants(WebConstants.KeyStatusDescription))
            {
                description = _DescriptionElement.Value.ToString();
            }

            // Only a valid status clears the stored activation.
            if (_StatusElement.Value.ToString().Equals(WebConstants.KEY_STATUS_VALID_VALUE))
            {
                using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(ApplicationConstants.RegKey, true))
                {
                    try
                    {
                        if (regkey != null)
                        {
                            // The four values are emptied rather than deleted, so
                            // LoadStoredActivation later finds an empty activation code and sends
                            // nothing.
                            regkey.SetValue(WebConstants.KeyRenewKey, string.Empty);
                            regkey.SetValue(ApplicationConstants.LicenseKey, string.Empty);
                            regkey.SetValue(ApplicationConstants.Name, string.Empty);
                            regkey.SetValue(ApplicationConstants.RenewKey, string.Empty);
                        }
                    }
                    finally
                    {
                        if (regkey != null) ((IDisposable)regkey).Dispose();
                    }
                }
                rootModel.ActivationCode = null;
                NotifyActivationStatus(false);
            }

            // The description is shown for every status, successful or not, and can be null.
            ResponseWrapper(ResourceLoader.GetString("DeactStatusHeader"), description);

        }

    }

    /// <summary>
    /// Finishes an online activation: validates the returned licence key, stores KeyInfo whatever
    /// the result, and on success persists the activation and reports it.
    /// </summary>
    private void ProcessActivationSuccred(XDocument doc, string actcode)
    {
        bool checkRenewal = false;
        KeyInfo keyInfo = null;
        bool isValid = Verifier.IsLicenseValid(LicKey, RenewKey, MacWifi, MacBluetooth, GUID, out checkRenewal, out keyInfo);
        // LicKeyInfo is replaced even on failure; the failure text without a renewal flag comes
        // from its ToString.
        rootModel.LicKeyInfo = keyInfo;
        if (isValid)
        {
            using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(ApplicationConstants.RegKey, true))
            {
                if (regkey != null)
                {
                    regkey.SetValue(ApplicationConstants.LicenseKey, LicKey);
                    regkey.SetValue(ApplicationConstants.Name, Name);
                    // The value under WebConstants.KeyRenewKey holds the encrypted activation
                    // code, which Deactivate decrypts with the same key.
                    // ApplicationConstants.RenewKey is a separate value, holds the offline renew
                    // key, and is cleared just below.
                    regkey.SetValue(WebConstants.KeyRenewKey, MD5.EncryptString(actcode, "<ACTIVATION_CODE_KEY>"));
                    // RegKeySentToServer is reset to 0, stored as a DWord.
                    regkey.SetValue(ApplicationConstants.RegKeySentToServer, 0, RegistryValueKind.DWord);
                    regkey.SetValue(ApplicationConstants.RenewKey, string.Empty);
                    regkey.Close();
                }
            }
            // Each description element in the reply becomes one success message.
            foreach (XElement _DescriptionElement in doc.Descendants(WebConstants.KeyStatusDescription))
            {
                ResponseWrapper(ResourceLoader.GetString("KeyHeaderText"), _DescriptionElement.Value.ToString());
            }
            rootModel.licensedTo = rootModel.LicKeyInfo.licensedTo;
            SetFreeUpgradeDate(rootModel.LicKeyInfo.expiryDate);
            NotifyActivationStatus(true);
        }
        else
        {
            // The verifier's checkRenewal flag selects the invalid-or-expired text; otherwise the
            // KeyInfo's own text is shown.
            if (checkRenewal)
            {
                ResponseWrapper(ResourceLoader.GetString("KeyHeaderText"), ResourceLoader.GetString("KeyErrorInvalidOrExpired"));
                NotifyActivationStatus(false);
            }
            else
            {
                ResponseWrapper(ResourceLoader.GetString("KeyHeaderText"), rootModel.LicKeyInfo.ToString());
                NotifyActivationStatus(false);
            }

        }
    }
    /// <summary>
    /// Reads the stored encrypted activation code, owner name and licence key. If all three exist
    /// and the code is non-empty, it sends a synchronous deactivation for them. An empty code, as a
    /// successful deactivation leaves it, stops here.
    /// </summary>
    public void LoadStoredActivation()
    {
        using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(ApplicationConstants.RegKey, true))
        {
            if (regkey != null)
            {
                object ActCodeTemp = regkey.GetValue(WebConstants.KeyRenewKey);
                object OwnerNameTemp = regkey.GetValue(ApplicationConstants.Name);
                object LicenseKeyTemp = regkey.GetValue(ApplicationConstants.LicenseKey);
                regkey.Close();
                if (ActCodeTemp != null && (OwnerNameTemp != null && LicenseKeyTemp!=null ) )
                {
                    if(ActCodeTemp.ToString()!=string.Empty)
                        Deactivate(ActCodeTemp.ToString(), OwnerNameTemp.ToString(), LicenseKeyTemp.ToString(), true);
                }
            }
        }
    }
    /// <summary>
    /// Sends a deactivation request. bootup true blocks for the reply and handles it unless it is
    /// null; false posts asynchronously with HandleDeactivationResponse as the callback.
    /// </summary>
    public void Deactivate(string actCode, string OwnerName, string LicenseKey, bool bootup)
    {
        try
        {
            // If decryption throws, the error is logged and the stored text is sent unchanged.
            string preKey = MD5.DecryptString(actCode, "<ACTIVATION_CODE_KEY>");
            actCode = preKey;
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        WebRequestClient client = new WebRequestClient();
        if (bootup)
        {
            string responseStatus = client.PostAndRead(ApplicationConstants.DeactivationServerUrl, CreateDeactivationRequest(actCode, OwnerName, LicenseKey));
            if (responseStatus != null)
            {
                HandleDeactivationResponse(responseStatus);
            }
        }
        else
        {
            client.SendPostAsync(ApplicationConstants.DeactivationServerUrl, CreateDeactivationRequest(actCode, OwnerName, LicenseKey), new ResponseCallback(HandleDeactivationResponse));
        }
    }
    /// <summary>
    /// Copying the field into a local first means a listener removed on another thread between the
    /// null check and the call cannot leave a null delegate to invoke.
    /// </summary>
    private void NotifyActivationStatus(bool status)
    {
        StatusChangedHandler handler = statusChanged;
        if (handler != null)
        {
            handler(this, status);
        }
    }
    /// <summary>
    /// Formats an expiry date as short month name, day and full year, and stores it through
    /// FreeUpgradeDate into RootModel.LicTill. Year is treated as an offset from 2000. For Month 3
    /// and Day 7 the text starts "Mar 7 "; a month outside 1 to 12 adds no name, so the text begins
    /// with the day.
    /// </summary>
    private void SetFreeUpgradeDate(ShortDate date)
    {
        string _updateDate = string.Empty;
        switch (date.Month)
        {
            case 1:
                _updateDate += "Jan ";
                break;
            case 2:
                _updateDate += "Feb ";
                break;
            case 3:
                _updateDate += "Mar ";
                break;
            case 4:
                _updateDate += "Apr ";
                break;
            case 5:
                _updateDate += "May ";
                break;
            case 6:
                _updateDate += "Jun ";
                break;
            case 7:
                _updateDate += "Jul ";
                break;
            case 8:
                _updateDate += "Aug ";
                break;
            case 9:
                _updateDate += "Sep ";
                break;
            case 10:
                _updateDate += "Oct ";
                break;
            case 11:
                _updateDate += "Nov ";
                break;
            case 12:
                _updateDate += "Dec ";
                break;
        }
        _updateDate = _updateDate + date.Day + " ";
        _updateDate = _updateDate + (2000 + date.Year);
        FreeUpgradeDate = _updateDate;
       
    }
    /// <summary>
    /// Fills OperatingSystem and Model from WMI; when a query returns several objects, the last one
    /// wins. Any exception, including one from a null property value, is logged and leaves the
    /// earlier values in place.
    /// </summary>
    public void LoadSystemInfo()
    {
        try
        {
            //WMI to get the ManagementObject details
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(new SelectQuery("SELECT * FROM Win32_OperatingSystem"));
            foreach (ManagementObject queryObj in searcher.Get())
            {
                OperatingSystem = queryObj["Caption"].ToString();

            }
            searcher =
                new ManagementObjectSearcher(new SelectQuery("SELECT * FROM Win32_ComputerSystemProduct"));
            foreach (ManagementObject queryObj in searcher.Get())
            {
                Model = queryObj["Name"].ToString();
            }
        }
        catch (Exception ex)
        {

            Logger.LogException(ex);
        }


    }
    /// <summary>
    /// Builds the activation request XML from the product key, refreshed system info, device
    /// identifiers and the preferred activation type. If building fails, the error is logged and
    /// null is returned.
    /// </summary>
    private string CreateActivationRequest(string productKey)
    {
        MemoryStream memStream = null;
        string xmlString = null;
        // An all-zero MAC is sent as an empty element.
        string MACcheck = "00-00-00-00-00-00";
        try
        {
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Indent = true;
            memStream = new MemoryStream();
            // Refreshes OS and model before they are written.
            LoadSystemInfo();
            XmlWriter xmlWriter = XmlWriter.Create(memStream, xmlWriterSettings);

            xmlWriter.WriteStartDocument();
            xmlWriter.WriteStartElement(WebConstants.KeyProductActivation);
            // The product key travels in the element named by KeyRenewKey.
            xmlWriter.WriteElementString(WebConstants.KeyRenewKey, productKey);
            xmlWriter.WriteElementString(WebConstants.KeyOS, OperatingSystem);
            xmlWriter.WriteElementString(WebConstants.KeyModel, Model);
            xmlWriter.WriteElementString(WebConstants.KeyMacWiFi, ((MacWifi.Equals(MACcheck)) ? string.Empty : MacWifi));
            xmlWriter.WriteElementString(WebConstants.KeyMacBlueTooth, ((MacBluetooth.Equals(MACcheck)) ? string.Empty : MacBluetooth));
            xmlWriter.WriteElementString(WebConstants.KeyAppID, GUID);
            // PreferredActivationID 2 or 3 selects a named device type; any other value, including
            // 0 or 1, sends the default.
            switch (rootModel.PreferredActivationID)
            {
                case 2:
                    xmlWriter.WriteElementString(WebConstants.KeyType, "Mobile Device Kiosk");
                    break;
                case 3:
                    xmlWriter.WriteElementString(WebConstants.KeyType, "Signage Player");
                    break;
                default:
                    xmlWriter.WriteElementString(WebConstants.KeyType, "Windows Application");
                    break;
            }
            xmlWriter.WriteElementString(WebConstants.KeyVersion, 0.ToString());
            xmlWriter.WriteElementString(WebConstants.KeyPlatform, "Signage Player");
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndDocument();
            // The writer must be flushed before the stream is read, or buffered output may be
            // missing from the bytes.
            xmlWriter.Flush();
            var byteArray = new byte[memStream.Length];
            byteArray = memStream.ToArray();
            xmlString = Encoding.UTF8.GetString(byteArray, 0, byteArray.Length);
            byteArray = null;
            memStream.Flush();
            memStream.Close();
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        return xmlString;
    }

    /// <summary>
    /// Uses the same layout as the activation request, but carries the activation code, owner and
    /// licence key, and has no type or platform elements.
    /// </summary>
    private string CreateDeactivationRequest(string ActCode, string OwnerName, string LicenseKey)
    {
        XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
        string MACcheck = "00-00-00-00-00-00";
        string xmlString = null;
        try
        {
            xmlWriterSettings.Indent = true;
            MemoryStream memStream = new MemoryStream();
            LoadSystemInfo();
            XmlWriter xmlWriter = XmlWriter.Create(memStream, xmlWriterSettings);

            xmlWriter.WriteStartDocument();
            xmlWriter.WriteStartElement(WebConstants.KeyProductActivation);
            xmlWriter.WriteElementString(WebConstants.KeyRenewKey, ActCode);
            xmlWriter.WriteElementString(WebConstants.KeyOS, OperatingSystem);
            xmlWriter.WriteElementString(WebConstants.KeyModel, Model);
            xmlWriter.WriteElementString(WebConstants.KeyMacWiFi, ((MacWifi.Equals(MACcheck)) ? string.Empty : MacWifi));
            xmlWriter.WriteElementString(WebConstants.KeyMacBlueTooth, ((MacBluetooth.Equals(MACcheck)) ? string.Empty : MacBluetooth));
            xmlWriter.WriteElementString(WebConstants.KeyAppID, GUID);
            xmlWriter.WriteElementString(WebConstants.KeyVersion, 0.ToString());
            xmlWriter.WriteElementString(WebConstants.KeyOwner, OwnerName);
            xmlWriter.WriteElementString(WebConstants.KeyLicense, LicenseKey);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndDocument();
            xmlWriter.Flush();
            var byteArray = new byte[memStream.Length];
            byteArray = memStream.ToArray();
            xmlString = Encoding.UTF8.GetString(byteArray, 0, byteArray.Length);
            byteArray = null;
            memStream.Flush();
            memStream.Close();
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        return xmlString;
    }

    //used for invoking response event
    private void ResponseWrapper(string Header = null, string description = null)
    {
        // Copying the field to a local keeps a concurrent removal from nulling it between check
        // and call; with no listener, the message is dropped.
        MessageHandler handler = messageHandler;
        if (handler == null) return;
        handler(Header, description); 
    }

    /// <summary>
    /// Device identifiers are read straight from RootModel; CheckStoredLicense changes them between
    /// attempts.
    /// </summary>
    public string MacWifi
    {
        get { return rootModel.MacWifi; }
    }
    public string MacBluetooth
    {
        get { return rootModel.MacBluetooth; }
    }

    public string GUID
    {
        get { return rootModel.GUID; }
    }

    /// <summary>
    /// Backed by RootModel.LicTill; the notification uses ApplicationConstants.FreeUpgradeDate as
    /// the property name.
    /// </summary>
    public string FreeUpgradeDate
    {
        get { return rootModel.LicTill; }
        set
        {
            rootModel.LicTill = value;
            OnPropertyChanged(ApplicationConstants.FreeUpgradeDate);
        }
    }
    /// <summary>
    /// These properties raise change notifications under constant names from ApplicationConstants
    /// or WebConstants, not under their own names, so bindings must use those values.
    /// </summary>
    public string RenewKey
    {
        get { return renewkey; }
        set
        {
            renewkey = value;
            OnPropertyChanged(ApplicationConstants.RenewKey);
        }
    }
    public string LicKey
    {
        get { return lickey; }
        set
        {
            lickey = value;
            OnPropertyChanged(ApplicationConstants.LicenseKey);
        }
    }
    public string Name
    {
        get { return name; }
        set
        {
            name = value;
            OnPropertyChanged(ApplicationConstants.Name);
        }
    }
    public string OperatingSystem
    {
        get { return os; }
        set
        {
            os = value;
            OnPropertyChanged(WebConstants.KeyOS);
        }
    }
    public string Model
    {
        get { return model; }
        set
        {
            model = value;
            OnPropertyChanged(WebConstants.KeyModel);
        }
    }

    /// <summary>
    /// At start: the licence key stored at activation is checked again (ActivateLicense, through Verifier) against
    /// this device's IDs, as SureFox's DeviceLicense does; isLicensed follows the result.
    /// </summary>
    public void CheckStoredLicense()
    {
        object licKey = null, renewKey = null, guid = null;
        using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(ApplicationConstants.RegKey))
        {
            if (regkey != null)
            {
                licKey = regkey.GetValue(ApplicationConstants.LicenseKey);
                renewKey = regkey.GetValue(ApplicationConstants.RenewKey);
                guid = regkey.GetValue(WebConstants.KeyAppID);
            }
        }
        // Reset first, so every early return leaves the device unlicensed.
        rootModel.isLicensed = false;
        // With no stored licence key, no check runs at all.
        if (licKey == null || licKey.ToString() == string.Empty) return;
        rootModel.LicKey = licKey.ToString();
        rootModel.GUID = guid == null ? string.Empty : guid.ToString();
        var nics = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
        // Wireless adapters supply the Wi-Fi MAC candidates; every other adapter except loopback
        // and tunnel ones supplies candidates for the second identifier, which is stored in
        // MacBluetooth.
        var wifi = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(nics, n => n.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211));
        var other = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(nics, n => !wifi.Contains(n) && n.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback && n.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Tunnel));
        var wifiMacs = Utility.Utils.GetMacAddress(wifi);
        var otherMacs = Utility.Utils.GetMacAddress(other);
        // The temporary listener copies the status sent by ActivateLicense into isLicensed, and
        // that value also ends the loop.
        StatusChangedHandler onStatus = (sender, ok) => rootModel.isLicensed = ok;
        AddStatusListener(onStatus);
        // Tries index-matched pairs, at least once even with no adapters. For example, one Wi-Fi
        // and three other MACs give up to three attempts: (w0, o0), (empty, o1), (empty, o2). Each
        // failed attempt also sends an error message to any message listener.
        for (int i = 0; !rootModel.isLicensed && i < Math.Max(1, Math.Max(wifiMacs.Count, otherMacs.Count)); i++)
        {
            rootModel.MacWifi = i < wifiMacs.Count ? wifiMacs[i] : string.Empty;
            rootModel.MacBluetooth = i < otherMacs.Count ? otherMacs[i] : string.Empty;
            ActivateLicense(rootModel.LicKey, renewKey == null ? string.Empty : renewKey.ToString());
        }
        RemoveStatusListener(onStatus);
        // LicKeyInfo was set by the successful ActivateLicense call inside the loop.
        if (rootModel.isLicensed) rootModel.licensedTo = rootModel.LicKeyInfo.licensedTo;
    }
}
