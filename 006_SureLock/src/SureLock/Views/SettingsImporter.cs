/*
 * Imports a RootModel from settings XML supplied as a string, a local file, a web address or a
 * cloud response, then applies it and reports the outcome to the importCompleted handlers. Every
 * source ends in ImportSettingsXml, which applies licence data carried in the XML, then converts,
 * deserializes and normalizes the settings. CanApplySettings accepts or rejects the result, and
 * DoWorkAccToPreference acts on that decision. The importError field holds the message sent with
 * the notification and is overwritten along the way, so handlers get whichever message was set
 * last. Web and cloud imports finish in the request callback rather than in the calling method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Threading;
using Utility.Common;
using SureLockWin8.Model;

public sealed class SettingsImporter : ViewModelBase
{
    // Notified when the import is done so that further actions can be taken.
    private SettingsChangeHandler importCompleted;

    // To store the status message and send it with the import notification.
    private string importError;
    private bool isImportingSureMDM = false;

    /// <summary>
    /// Set only while an online activation is pending; ApplyLicenseFromSettings blocks on it, and
    /// OnActivationStatus signals and clears it.
    /// </summary>
    private ManualResetEvent activationWait;

    public SettingsImporter(RootModel rootModel, bool dismissImportWindow, bool isSureMdm = false)
    {
        this.rootModel = rootModel;
        this.IsSureMDM = isSureMdm;
        // The flag only chooses the initial message; the message is set either way before any
        // import starts.
        if (dismissImportWindow)
        {
            this.SetImportError(StringTable.rq(-586881025));
            return;
        }
        this.SetImportError(StringTable.rq(-586881492));
    }

    /// <summary>
    /// Lock-free subscribe: the combined list is stored only if the field still holds the list it
    /// was built from; otherwise the loop retries with the value CompareExchange found.
    /// </summary>
    public void AddImportCompleted(SettingsChangeHandler handler)
    {
        SettingsChangeHandler current = this.importCompleted;
        SettingsChangeHandler previous;
        do
        {
            previous = current;
            SettingsChangeHandler value2 = (SettingsChangeHandler)Delegate.Combine(previous, handler);
            current = System.Threading.Interlocked.CompareExchange<SettingsChangeHandler>(ref this.importCompleted, value2, previous);
        }
        while (current != previous);
    }

    public void RemoveImportCompleted(SettingsChangeHandler handler)
    {
        SettingsChangeHandler current = this.importCompleted;
        SettingsChangeHandler previous;
        do
        {
            previous = current;
            SettingsChangeHandler value2 = (SettingsChangeHandler)Delegate.Remove(previous, handler);
            current = System.Threading.Interlocked.CompareExchange<SettingsChangeHandler>(ref this.importCompleted, value2, previous);
        }
        while (current != previous);
    }

    private string GetImportError()
    {
        return this.importError;
    }

    private void SetImportError(string m)
    {
        this.importError = m;
    }

    public bool IsSureMDM
    {
        get
        {
            return this.isImportingSureMDM;
        }
        set
        {
            this.isImportingSureMDM = value;
        }
    }

    public void LoadSettings(string s)
    {
        this.ImportSettingsXml(s);
    }

    // Import from a file or a web address.
    public void LoadFromPath(string filePath)
    {
        try
        {
            if (Utility.Utils.isFileImport(filePath))
            {
                string settings = File.ReadAllText(filePath);
                this.ImportSettingsXml(settings);
            }
            else
            {
                WebRequestClient httpClient = new WebRequestClient();
                // Returns without waiting; the response text goes to ImportSettingsXml, which
                // handles its own errors, so failures there never reach this method's catch.
                httpClient.GetAsync(filePath, new ResponseCallback(this.ImportSettingsXml));
            }
        }
        catch (Exception ex)
        {
            // Covers failures reading the file or starting the request; handlers get false, a
            // fixed message and no settings.
            Utility.Logger.Logger.LogException(ex);
            if (this.importCompleted != null)
            {
                this.importCompleted(this, false, StringTable.rq(-586881459), null);
            }
        }
    }

    // Import from the cloud.
    public void LoadFromCloud(string url)
    {
        string requestBody = null;
        // A null or blank url starts nothing and raises no notification.
        if (!string.IsNullOrWhiteSpace(url))
        {
            WebRequestClient httpClient = new WebRequestClient();
            requestBody = AppHelpers.BuildRegistrationXml(url.Trim(), this.rootModel);
            // The POST body is registration XML built from the trimmed url and the current model;
            // the reply arrives in DownloadSettingsComplete.
            httpClient.SendPostAsync(ApplicationConstants.CloudGetSettingsUrl, requestBody, new ResponseCallback(this.DownloadSettingsComplete));
        }
    }

    // Import the settings received from the cloud.
    private void DownloadSettingsComplete(string response)
    {
        IEnumerator<XElement> urlEnumerator = null;
        XDocument doc = null;
        // Reset to the generic failure message so that an earlier message does not carry over into
        // this result.
        this.SetImportError(StringTable.rq(-586881025));

        try
        {
            doc = XDocument.Parse(response);
            urlEnumerator = doc.Descendants(StringTable.rq(-586881435)).GetEnumerator();
            try
            {
                // Each matching status element is judged on its own: one whose value equals the
                // expected status imports every settings element in the document, and any other
                // raises a failure. A response with no status elements raises no notification at
                // all.
                while (urlEnumerator.MoveNext())
                {
                    if (urlEnumerator.Current.Value.Equals(StringTable.rq(-586881418), StringComparison.InvariantCultureIgnoreCase))
                    {
                        foreach (XElement element in doc.Descendants(StringTable.rq(-586881395)))
                        {
                            string settings = element.Value;
                            this.ImportSettingsXml(settings);
                        }
                        continue;
                    }
                    if (this.importCompleted != null)
                    {
                        this.importCompleted(this, false, this.GetImportError(), null);
                    }
                }
            }
            finally
            {
                if (urlEnumerator != null)
                {
                    urlEnumerator.Dispose();
                }
            }
        }
        catch (Exception ex)
        {
            Utility.Logger.Logger.LogException(ex);

            // If the whole response equals one specific string-table value, that text becomes the
            // reported message; otherwise the message set at the start is sent.
            if (string.Equals(response, StringTable.rq(-586881112)))
            {
                this.SetImportError(response);
            }
            // Notify error while web request.
            if (this.importCompleted != null)
            {
                this.importCompleted(this, false, this.GetImportError(), null);
            }
        }
    }

    private void ApplyLicenseFromSettings(string settings)
    {
        XAttribute secondaryIdMd5 = null;
        // Parsed outside the try below, so malformed XML throws back to ImportSettingsXml, which
        // reports the failure.
        XDocument doc = XDocument.Parse(settings);

        if (this.rootModel.isLicensed)
        {
            XAttribute licenseStatus = doc.Root.Attribute(StringTable.rq(-586881381));
            if (licenseStatus != null)
            {
                bool status;
                // A missing or unparsable value leaves status false, so the stored activation is
                // loaded only for an explicit true.
                bool.TryParse(licenseStatus.Value, out status);
                if (status)
                {
                    ActivationService activationService = new ActivationService(this.rootModel);
                    activationService.LoadStoredActivation();
                    return;
                }
            }
        }
        else
        {
            try
            {
                secondaryIdMd5 = doc.Root.Attribute(StringTable.rq(-586882427));
                XAttribute preferredId = doc.Root.Attribute(StringTable.rq(-586881373));
                if (preferredId != null)
                {
                    int activationID;
                    // A value that does not parse gives 0, which is still saved as the preferred
                    // ID.
                    int.TryParse(preferredId.Value, out activationID);

                    // Set the new activation ID
                    RootModel.SavePreferredID(activationID);
                    this.rootModel.PreferredActivationID = activationID;
                }

                // If the parameter has a value, check for a valid license.
                if (secondaryIdMd5 != null && !string.IsNullOrWhiteSpace(secondaryIdMd5.Value))
                {
                    string settingsId = MD5.DecryptString(secondaryIdMd5.Value, StringTable.rq(-586881337));
                    ActivationService activation = new ActivationService(this.rootModel);
                    ManualResetEvent wait = new ManualResetEvent(false);
                    // Stored before the listener is added and activation starts, so a status
                    // reported during ActivateOnline can already signal it; a ManualResetEvent
                    // stays set, so WaitOne then returns at once.
                    this.activationWait = wait;
                    activation.AddStatusListener(new ActivationService.StatusChangedHandler(this.OnActivationStatus));
                    activation.ActivateOnline(settingsId, true);
                    // No timeout: the importing thread stays blocked until OnActivationStatus runs
                    // with an ActivationService sender.
                    wait.WaitOne();
                }
            }
            catch (Exception ex)
            {
                // Errors in this branch are logged and swallowed, so the import goes on without a
                // licence change.
                Utility.Logger.Logger.LogException(ex);
            }
        }
    }

    public void ImportSettingsXml(string s)
    {
        bool hasSettingsImported = false;
        try
        {
            s = s.Replace(StringTable.rq(-586881306), String.Empty);
            // Licence data is applied from the text before the backward-compatibility conversion,
            // and before the settings are accepted or rejected.
            this.ApplyLicenseFromSettings(s);
            RootModel oldSettings = new RootModel();

            // Convert settings written by older versions.
            s = Utility.Utils.BackwardCompatibilitySettings(s);

            // De-serialize the XML settings.
            StringReader rdr = new StringReader(s);
            XmlSerializer serializer = new XmlSerializer(typeof(RootModel));
            oldSettings = (RootModel)serializer.Deserialize(rdr);

            SettingsLoader.NormalizeSettings(ref oldSettings);

            hasSettingsImported = this.CanApplySettings(oldSettings);

            // GetImportError is read after CanApplySettings, so any rejection message it set is
            // the one delivered.
            this.DoWorkAccToPreference(hasSettingsImported, oldSettings, this.GetImportError());
        }
        catch (Exception ex)
        {
            Utility.Logger.Logger.LogException(ex);

            // s is compared after the Replace; a null s fails at Replace, matches nothing here,
            // and the current message is reported.
            if (string.Equals(s, StringTable.rq(-586881112)))
            {
                this.SetImportError(s);
            }
            if (this.importCompleted != null)
            {
                this.importCompleted(this, false, this.GetImportError(), null);
            }
        }
    }

    private void OnActivationStatus(object sender, bool result)
    {
        // Only an ActivationService sender unsubscribes and releases the waiting import; the
        // result is recorded on the model in either case.
        if (sender is ActivationService)
        {
            (sender as ActivationService).RemoveStatusListener(new ActivationService.StatusChangedHandler(this.OnActivationStatus));
            if (this.activationWait != null)
            {
                activationWait.Set();
                activationWait = null;
            }
        }

        rootModel.isLicensed = result;
    }

    private bool CanApplySettings(RootModel settings)
    {
        Utility.Logger.Logger.LogMessage(StringTable.rq(-586881282));

        bool hasSettingsImported = false;

        // Rejection messages are checked in order: with 3 allowed apps and 5 allowed websites only
        // the apps message is set, and with at most 2 of each the previous message stays while the
        // result is still false.
        if (this.IsLicensedOrUnmodified(settings))
        {
            hasSettingsImported = true;
        }
        else if (settings.allowedAppsModel.allowedapps.Count > 2)
        {
            this.SetImportError(StringTable.rq(-586881785));
        }
        else if (settings.allowedWebsitesModel.allowedWebsites.Count > 2)
        {
            this.SetImportError(StringTable.rq(-586881719));
        }

        Utility.Logger.Logger.LogMessage(StringTable.rq(-586881649));

        return hasSettingsImported;
    }

    private void DoWorkAccToPreference(bool hasSettingsImported, RootModel settings, string message)
    {
        // Accepted settings take effect at once through SaveKeyboardSettings, the taskbar
        // check-box state, UpdateSystemRequiredState and HideAppsPanelAsync, each given the
        // imported model.
        if (hasSettingsImported)
        {
            KeyboardSettingsViewModel keyboardSettings = new KeyboardSettingsViewModel(settings);
            keyboardSettings.SaveKeyboardSettings();
            SettingsViewModel2 showtaskbarstatus = new SettingsViewModel2(settings);
            showtaskbarstatus.CheckBoxState = settings.ssModel.EnableTaskbar;
            SleepSettingsViewModel sleepSettings = new SleepSettingsViewModel(settings);
            sleepSettings.UpdateSystemRequiredState();
            WindowManager.HideAppsPanelAsync(settings);
        }

        if (this.importCompleted != null)
        {
            // Handlers get the imported model only on success; on failure the settings argument is
            // null.
            if (hasSettingsImported)
            {
                this.importCompleted(this, hasSettingsImported, message, settings);
                return;
            }
            this.importCompleted(this, hasSettingsImported, message, null);
        }
    }
}
