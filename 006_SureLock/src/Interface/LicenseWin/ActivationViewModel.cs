/*
 * Backs the license screen. It builds an ActivationService against the shared RootModel and
 * listens to the service's status and message callbacks. It turns the license state into button
 * enablement, colours and summary text for binding. Activation, deactivation and preferred-ID
 * actions disable the main grid while an overlay is shown, and the overlay's close path or the
 * closing of the server response box enables it again. GetOfflineSetting must run before
 * RefreshLicenseState, because the offline flag overrides the button state. DoDone is the exit
 * path: it saves the model, restores the caller's title and releases the listeners.
 */
using System;
using System.Windows;
using Utility.Common;
using Utility.Enum;
using Utility.Logger;
using System.Windows.Input;
using Microsoft.Win32;
using SureLockWin8.Model;

public sealed class ActivationViewModel : ViewModelBase, IViewModel
{
    /// <summary>
    /// Raised by RestoreTitleAndComplete when the screen is left; its invocation list is built by
    /// AddCompleted and RemoveCompleted.
    /// </summary>
    private EventHandler<EventArgs> ViewClosedEvent;

    private EventHandler<EventArgs> LicenseClosedEvent;

    /// <summary>
    /// Preferred activation ID as it stood at the end of construction; DoDone saves the ID
    /// separately only if it differs from this.
    /// </summary>
    private int initialPrefID;

    /// <summary>
    /// Optional menu whose TitleText is replaced by "License" and later restored from origText; it
    /// stays null with the single-argument constructor.
    /// </summary>
    private MainMenuViewModel notify;

    private string origText;

    private string activateTextColor;

    private LayoutViewModel accID;

    private Visibility accIDVisible = Visibility.Collapsed;

    private string deactivateTextColor;

    private string activateBG;

    private double settingsListHeight;

    private string deactivateBG;

    private bool enableActivate = true;

    private string preferredActionSummary;

    private bool mainGridEnable;

    private bool enableDeactivate;

    private bool isOfflineWinPhone;

    /// <summary>
    /// Each command is created on the first read of its property and reused after that.
    /// </summary>
    private RelayCommand t_OK;

    private Visibility t_ActivationKey_Visibility = Visibility.Hidden;

    private Visibility t_loadingScreenVisible = Visibility.Hidden;

    private Visibility t_ServerResponse_Visibility = Visibility.Hidden;

    private RelayCommand t_deactivationkey;

    private RelayCommand t_Activationkey;

    private ActivationService t_License;

    private RelayCommand t_PreferredActivationId;

    private ActivationDialogViewModel t_ActivationKeyViewModel;

    private MessageViewModel t_LoadingScreenViewModel;

    private MessageBoxViewModel t_ServerResponseViewModel;

    /// <summary>
    /// Retitles the menu for the screen's lifetime, then creates the service and reads the offline
    /// flag before computing the button state, since RefreshLicenseState reads IsOffline.
    /// </summary>
    public ActivationViewModel(RootModel rootModel, MainMenuViewModel notify)
    {
        this.notify = notify;
        
        if (this.notify != null)
        {
            origText = notify.TitleText;
 
            notify.TitleText = "License";  
        }    
        
        // Called directly, with null arguments, to set the initial list height; the handler
        // ignores both arguments.
        OnDisplaySettingChanged(null, null);
        
        this.MainGridEnable = true;
        
        // Must be assigned before GetLicense, which hands the model to ActivationService.
        this.rootModel = rootModel;

        GetLicense();
       
        GetOfflineSetting();
        
        // Feeds the model's current flag back through RefreshLicenseState so that colours and
        // change notifications are derived from it.
        if(rootModel.isLicensed == false)
        {
            RefreshLicenseState(false);
        }
        else
        {
            RefreshLicenseState(true);
            
        }
        
        // Runs before initialPrefID is captured, so an out-of-range ID that is reset to 0 here
        // becomes the baseline and is not saved again by DoDone.
        UpdatePreferredSummary (rootModel.PreferredActivationID); 
        
        initialPrefID = rootModel.PreferredActivationID;
        
        // Removed again in DoDone.
        Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(OnDisplaySettingChanged);
    }
    
    /// <summary>
    /// Same setup without a menu to retitle and without a display-settings subscription, so the
    /// list height is computed only once, here.
    /// </summary>
    public ActivationViewModel(RootModel rootModel)
    {
        OnDisplaySettingChanged(null, null);

        this.MainGridEnable = true;

        this.rootModel = rootModel;

        GetLicense();

        GetOfflineSetting();

        if (rootModel.isLicensed == false)
        {
            RefreshLicenseState(false);
        }
        else
        {
            RefreshLicenseState(true);

        }

        UpdatePreferredSummary(rootModel.PreferredActivationID);

        initialPrefID = rootModel.PreferredActivationID;
    }

    public void AddCompleted (EventHandler<EventArgs> e)
    {
        // Delegate.Combine appends e to the invocation list; combining with a null list yields e
        // alone.
        ViewClosedEvent = (EventHandler<EventArgs>)EventHandler<EventArgs>.Combine(ViewClosedEvent, e);
    }

    public void RemoveCompleted (EventHandler<EventArgs> e)
    {
        // Delegate.Remove drops the last matching entry and leaves the list unchanged if e is
        // absent; removing the final entry leaves null, which RestoreTitleAndComplete checks for.
        ViewClosedEvent = (EventHandler<EventArgs>)EventHandler<EventArgs>.Remove(ViewClosedEvent, e);
    }
    
    public void AddDismissed (EventHandler<EventArgs> e)
    {
        LicenseClosedEvent = (EventHandler<EventArgs>)EventHandler<EventArgs>.Combine(LicenseClosedEvent, e);
    }

    public void RemoveDismissed (EventHandler<EventArgs> e)
    {
        LicenseClosedEvent = (EventHandler<EventArgs>)EventHandler<EventArgs>.Remove(LicenseClosedEvent, e);
    }

    /// <summary>
    /// Creates a fresh service bound to rootModel, wires its status callback to RefreshLicenseState
    /// and routes its message callback to the server response box.
    /// </summary>
    void GetLicense ()
    {
        License = new ActivationService(rootModel);
        License.AddStatusListener(new ActivationService.StatusChangedHandler(License_UpdateLicenseState));
        License.AddMessageListener(new ActivationService.MessageHandler(License_Completed));
    }

    void OnLicenseDispose()
    {
        if (License != null)
        {
            // Delegates built over the same instance method and target compare equal, so these new
            // instances match the ones added in GetLicense.
            License.RemoveStatusListener(new ActivationService.StatusChangedHandler(License_UpdateLicenseState));
            License.RemoveMessageListener(new ActivationService.MessageHandler(License_Completed));
        }
        License = null;
    }

    /// <summary>
    /// Message callback from the service; ShowServerResponse also hides the loading screen.
    /// </summary>
    void License_Completed(string Title, string Msg)
    {
        
        ShowServerResponse(Title, Msg);
      
    }

    void License_UpdateLicenseState(object sender, bool isLicensed)
    {
        RefreshLicenseState(isLicensed);
    }

    void OnDisplaySettingChanged(object sender, EventArgs e)
    {
        this.UpdateSettingsListHeight();
    }
    
    #region UpdateHeight
    /// <summary>
    /// Scales the list to the primary screen height with a fixed 650/768 ratio; a 1080-pixel-high
    /// screen gives about 914.06.
    /// </summary>
    void UpdateSettingsListHeight()
    {
   
        double screenHeight = System.Windows.SystemParameters.PrimaryScreenHeight;
        
        // ratio of SettingsList Height to Screen Height
        double percent = 650.00 / 768.00;
        
        SettingsListHeight = screenHeight * percent;
    
    }
    
    #endregion
    
    #region GetOfflineSetting
    
    /// <summary>
    /// Sets IsOffline only when both the key and the value exist; otherwise the flag keeps its
    /// default of false. Equals(1) is true only for a boxed Int32 equal to 1, so a string value "1"
    /// does not count.
    /// </summary>
    void GetOfflineSetting()
    {
        RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"Software\selriRen");
        
        if(regKey != null)
        {
            object value = regKey.GetValue("SureLock_DoesOperation");
            
            if(value != null)
            {
                IsOffline = value.Equals(1);
            }
        }
    }
    
    #endregion
    
    #region UpdatePreferredActivationSummary
    
    /// <summary>
    /// Maps the preferred ID to its placeholder summary; any other value, for example 7, is written
    /// back to the model as 0 and shown as "&lt;Device ID&gt;".
    /// </summary>
    public void UpdatePreferredSummary (int prefID)
    {
        switch (prefID)
        {
            case 0: //device_id
                preferredActivationSummary = "<Device ID>";
                break;

            case 1: //key + device_id
                preferredActivationSummary = "<Activation Key>";
                break;

            case 2: //IMEI
                preferredActivationSummary = "<IMEI Number>";
                break;

            case 3:
                preferredActivationSummary = "<Firmware Device ID>";
                break;

            default:
                rootModel.PreferredActivationID = 0;
                preferredActivationSummary = "<Device ID>";
                break;
        }
    }
    #endregion
    
    #region SetLoadingScreenView
    
    /// <summary>
    /// Disables the main grid and shows a "Connecting..." overlay. True picks the license wording
    /// and false the updates wording, which deactivation uses. ShowServerResponse hides the overlay
    /// again.
    /// </summary>
    private void SetLoadingScreenView(bool isLicense)
    {
        this.MainGridEnable = false;
        
        MessageViewModel temp = new MessageViewModel();
        temp.waitMessage = "Connecting...";
        
        if(isLicense)
        {
            temp.Text = "License";
            temp.Title = "Checking license...";
        }
        else
        {
            temp.Text = "Available Updates";
            temp.Title = "Checking for updates...";
        }
        
        LoadingScreenViewModel = temp;
        LoadingScreenVisible = Visibility.Visible;
    }
    #endregion

    /// <summary>
    /// True only for a licensed model whose key info says subscription; in that case the Activate
    /// button stays usable while licensed and reads "Change".
    /// </summary>
    bool IsLicenseTypeActivation()
    {
        if (this.rootModel.isLicensed && this.rootModel.LicKeyInfo != null)
        {
            return this.rootModel.LicKeyInfo.license_Type == LicenseType.SUBSCRIPTION;
        }
        return false;
    }

    #region PropertyDeclarations
    
    /// <summary>
    /// Computed on every read; bindings learn of changes only through the notifications raised at
    /// the end of RefreshLicenseState.
    /// </summary>
    public string ActivateText
    {
        get 
        {
            if (IsLicenseTypeActivation())
                return "Change";
            else
                return "Activate";
        }
    }
    
    public string ActivateSummary
    {
        get 
        {
            if(rootModel.isLicensed)
            {
                return "Manage License";
            }
            else
            {
                return "You are currently using a trial license.";
            }
            
        }
    }
    
    public string ActivateTextColor
    {
        get {return activateTextColor;}
        
        set
        {
            activateTextColor = value;
            
            OnPropertyChanged("ActivateTextColor");
        }
    }
    
    /// <summary>
    /// Each assignment adds a Closed handler to the new instance, so closing the picker runs
    /// accID_Close, which enables the grid again and saves the model.
    /// </summary>
    public LayoutViewModel preferredActionViewModel
    {
        get{return accID;}
        
        set
        {
            accID = value;
            accID.Closed += new EventHandler<EventArgs>(accID_Close);
            
            OnPropertyChanged("preferredActionViewModel");
        }
    }

    public Visibility preferredIdVisible
    {
        get{return accIDVisible;}
        
        set
        {
            accIDVisible = value;
            
            OnPropertyChanged("preferredIdVisible");
        }
    }
    
    public string LicenseText
    {
        get
        {
            if(rootModel.isLicensed)
            {
                string text = "Licensed to ";
                text += rootModel.licensedTo;
                
                return text;
            }
            else
            {
                return "You are currently using a trial license.";
            }
        }
    }
    
    public string DeactivateTextColor
    {
        get{return deactivateTextColor;}
        set
        {
            deactivateTextColor = value;
            
            OnPropertyChanged("DeactivateTextColor");
        }
        
    }
    
    public string ActivateBackground
    {
        get{return activateBG;}
        
        set
        {
            activateBG = value;
            
            OnPropertyChanged("ActivateBackground");
        }
    }
    
    public double SettingsListHeight
    {
        get{return settingsListHeight;}
        
        set
        {
            settingsListHeight = value;
            
            OnPropertyChanged("SettingsListHeight");
        }
    }
    
    public string DeactivateBackground
    {
        get{return deactivateBG;}
        
        set
        {
            deactivateBG = value;
            
            OnPropertyChanged("DeactivateBackground");
        }
    }
    
    public bool EnableActivateButton
    {
        get{return enableActivate;}
        
        set
        {
            enableActivate = value;
            
            OnPropertyChanged("EnableActivateButton");
        }
    }
    
    /// <summary>
    /// Empty when unlicensed, when key info is missing, or when the license type is neither
    /// perpetual nor subscription.
    /// </summary>
    public string AvailableUpdatesMessage
    {
        get
        {
            string temp = string.Empty;
            
            if (rootModel.isLicensed)
            {
                if(rootModel.LicKeyInfo != null)
                {
                    if (rootModel.LicKeyInfo.license_Type == LicenseType.PERPETUAL)
                    {
                        temp = "Buy now to get product updates free of cost until your next license expiration.";
                    }
                    else if (rootModel.LicKeyInfo.license_Type == LicenseType.SUBSCRIPTION)
                    {
                        temp = "Subscribe now to get product updates free of cost until your next service expiration.";
                    }
                }
            }
            
            return temp;
        }
    }
    
    public string preferredActivationSummary
    {
        get{return preferredActionSummary;}
        
        set
        {
            preferredActionSummary = value;
            
            OnPropertyChanged("preferredActivationSummary");
        }
    }
    
    public bool MainGridEnable
    {
        get{return mainGridEnable;}
        
        set
        {
            mainGridEnable = value;
            
            OnPropertyChanged("MainGridEnable");
        }
    }
    
    public bool EnableDeactivateButton
    {
        get{return enableDeactivate;}
        
        set
        {
            enableDeactivate = value;
            
            OnPropertyChanged("EnableDeactivateButton");
        }
    }
    
    public bool IsOffline
    {
        get { return isOfflineWinPhone;}
        
        set
        {
            isOfflineWinPhone = value;

            OnPropertyChanged("IsOffline");
        }
    }

    public string ProductVersion
    {
        get
        {
            return VersionInfo.GetProductVersion();
        }
    }

    /// <summary>
    /// Restores the title saved by the first constructor and raises ViewClosedEvent with null
    /// arguments; DoDone calls it.
    /// </summary>
    public void RestoreTitleAndComplete()
    {
        if (this.notify != null)
        {
            this.notify.TitleText = origText;
        }

        if (ViewClosedEvent != null)
        {
            ViewClosedEvent(this, null);
        }
    }

    #region ICommands
    public ICommand Done
    {
        get 
        {
            if (t_OK == null)
                t_OK = new RelayCommand(param => this.DoDone(param));

            return t_OK; 
        }
    }

    /// <summary>
    /// Saves the model first, then signals completion. The preferred ID goes through
    /// RootModel.SavePreferredID only when it changed since construction. Listeners and the
    /// display-settings subscription are released last; after that License is null, and activation
    /// and deactivation do nothing.
    /// </summary>
    void DoDone(object param)
    {
        AppHelpers.SaveModelToFile (this.rootModel, string.Empty, false);

        this.RestoreTitleAndComplete();

        if (initialPrefID != this.rootModel.PreferredActivationID)
        {
            RootModel.SavePreferredID(this.rootModel.PreferredActivationID);
        }

        OnLicenseDispose();

        Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(OnDisplaySettingChanged);
    }
    
    public Visibility ActivationKeyVisible
    {
        get
        {
            return t_ActivationKey_Visibility;
        }
        
        set
        {
            t_ActivationKey_Visibility = value;
            
            OnPropertyChanged ("ActivationKeyVisible");
        }
    }
    
    public Visibility LoadingScreenVisible
    {
        get
        {
            return t_loadingScreenVisible;
        }
        
        set
        {
            t_loadingScreenVisible = value;
            
            OnPropertyChanged("LoadingScreenVisible");
        }
    }
    
    /// <summary>
    /// Follows the licensed flag and is re-announced by RefreshLicenseState.
    /// </summary>
    public Visibility FreeUpdatesVisibility
    {
        get
        {
            if(rootModel.isLicensed)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }
    }
    
    public Visibility ServerResponseVisible
    {
        get
        {
            return t_ServerResponse_Visibility;
        }
        
        set
        {
            t_ServerResponse_Visibility = value;
            
            OnPropertyChanged ("ServerResponseVisible");
        }
    }

    public ICommand DeactivationKey
    {
        get 
        {
            if (t_deactivationkey == null)
                t_deactivationkey = new RelayCommand(param => this.DoDeactivationKey(param));

            return t_deactivationkey; 
        }
    }

    /// <summary>
    /// Reads the stored name, license key and renewal value from the registry. Only when a
    /// non-empty name exists and the service is still alive does it show the loading screen and ask
    /// the service to deactivate; the outcome comes back through License_Completed. Any exception
    /// is logged and not rethrown.
    /// </summary>
    void DoDeactivationKey(object param)
    {
        try
        {
            using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(ApplicationConstants.RegKey))
            {
                if (registryKey != null)
                {
                    object name = registryKey.GetValue(ApplicationConstants.Name);
                    object licKey = registryKey.GetValue(ApplicationConstants.LicenseKey);
                    object deviceValue = registryKey.GetValue(WebConstants.KeyRenewKey);

                    // All values are already read, so the key is closed before the service call.
                    registryKey.Close();

                    if (name != null && name.ToString() != string.Empty && License != null)
                    {
                        SetLoadingScreenView(false);
                        License.Deactivate(deviceValue.ToString(), name.ToString(), licKey.ToString(), false);
                    }
                }
            }
        }
        catch (Exception exception)
        {
           
            Logger.LogException(exception);
        }
        
    }

    public ICommand ActivationKey
    {
        get
        {
            if (t_Activationkey == null)
                t_Activationkey = new RelayCommand(param => this.DoActivationKey());

            return t_Activationkey;
        }
    }
    
    /// <summary>
    /// Shows the activation dialog and disables the main grid; the dialog passes the entered key to
    /// activationKeyViewModel_PerformAction.
    /// </summary>
    void DoActivationKey()
    {
        
        ActivationKeyVisible = Visibility.Visible;

        ActivationDialogViewModel temp = new ActivationDialogViewModel(this.rootModel, IsLicenseTypeActivation());
        
        // Closing always hides the dialog, but only a close with non-null arguments enables the
        // grid again; a close with null arguments leaves it disabled.
        temp.AddClosed(new EventHandler<EventArgs>((object sender, EventArgs e) => 
            {
                ActivationKeyVisible = Visibility.Hidden;
                if (e != null)
                {
                    this.MainGridEnable = true;
                }
                
            }));
   
        temp.AddActivationHandler(new ViewModelBase.StringHandler(activationKeyViewModel_PerformAction));

        activationKeyViewModel = temp;
        
        MainGridEnable = false; 

        Logger.LogMessage(string.Concat("Activate button clicked"));

        // Hides the apps panel, then launches the touch keyboard with the model.
        WindowManager.HideAppsPanelStateAsync();
        WindowManager.LaunchTouchKeyboard(this.rootModel);
    }

    /// <summary>
    /// Shows the license loading screen. A licensed subscription goes through ActivateLicense with
    /// the current key plus the new one, and every other case goes through ActivateOnline. Nothing
    /// happens once License is null.
    /// </summary>
    void activationKeyViewModel_PerformAction(string key)
    {
        if (License != null)
        {
            SetLoadingScreenView(true);

            if (IsLicenseTypeActivation())
            {
                License.ActivateLicense(this.rootModel.LicKey, key);
            }
            else
            {
                License.ActivateOnline(key, true);
            }
        }
    }

    public ActivationService License
    {
        get
        {
            return t_License;
        }
        
        set
        {
            t_License = value;
        }
    }


    public ICommand PreferredActivationId
    {
        get
        {
            if (t_PreferredActivationId == null)
                t_PreferredActivationId = new RelayCommand(param => this.DoPreferredActivationId());

            return t_PreferredActivationId;
        }
    }
    
    /// <summary>
    /// Opens the preferred-ID picker; its Closed event, wired by the property setter, runs
    /// accID_Close.
    /// </summary>
    void DoPreferredActivationId()
    {
        preferredActionViewModel = new LayoutViewModel(rootModel);
        preferredIdVisible = Visibility.Visible;

        MainGridEnable = false;
    }
    
    /// <summary>
    /// Enables the grid again, hides the picker and refreshes the summary, which resets an
    /// out-of-range ID to 0; it then saves the model immediately rather than waiting for DoDone.
    /// </summary>
    void accID_Close (object sender, EventArgs e)
    {
        this.MainGridEnable = true;
        
        preferredIdVisible = Visibility.Collapsed;
        
        UpdatePreferredSummary (rootModel.PreferredActivationID);
        
        AppHelpers.SaveModelToFile (this.rootModel, string.Empty, false);
    }

    #endregion
    
    #region ServerResponse
    
    /// <summary>
    /// Replaces the loading screen with a message box whose RequestClose goes to Server_Close, and
    /// that handler enables the main grid again.
    /// </summary>
    public void ShowServerResponse (string Title, string Msg)
    {
        LoadingScreenVisible = Visibility.Hidden;
        
        MessageBoxViewModel temp = new MessageBoxViewModel();
        
        temp.RequestClose += new EventHandler<EventArgs>(Server_Close);
        
        temp.Title = Title;
        temp.Message = Msg;
        
        serverResponseViewModel = temp;
        
        ServerResponseVisible = Visibility.Visible;
    }
    
    void Server_Close (object sender, EventArgs e)
    {
        ServerResponseVisible = Visibility.Hidden;
        
        MainGridEnable = true;
    }
    
    /// <summary>
    /// Writes the flag to the model first, because IsLicenseTypeActivation reads it. Activate is
    /// enabled when unlicensed or on a licensed subscription, and Deactivate whenever licensed; a
    /// licensed perpetual key therefore gets Activate disabled and Deactivate enabled.
    /// </summary>
    public void RefreshLicenseState (bool isLicensed)
    {
        rootModel.isLicensed = isLicensed;

        if(IsLicenseTypeActivation() || !isLicensed)
        {
            EnableActivateButton = true;
            
            ActivateBackground = "#FF005599";
            
            ActivateTextColor = "#FFFFFFFF";
        } 
        else
        {
            EnableActivateButton = false;
                
            ActivateBackground = "#FFAAAAAA";
                
            ActivateTextColor = "#FFCBCBCB";
        }

        if (isLicensed)
        {
            EnableDeactivateButton = true;

            DeactivateBackground = "#FF005599";

            DeactivateTextColor = "#FFFFFFFF";
        }
        else
        {
            EnableDeactivateButton = false;

            DeactivateBackground = "#FFAAAAAA";

            DeactivateTextColor = "#FFCBCBCB";
        }
        
        // Runs after both branches so it overrides them: when offline and licensed, both buttons
        // get the disabled state and colours. It has no effect while unlicensed.
        if(IsOffline && rootModel.isLicensed)
        {
            EnableActivateButton = false;
            
            EnableDeactivateButton = false;
            
            ActivateBackground = "#FFAAAAAA";
            
            DeactivateBackground = "#FFAAAAAA";
            
            ActivateTextColor = "#FFCBCBCB";
            
            DeactivateTextColor = "#FFCBCBCB";
         }
        
        rootModel.CheckWallpaper();

        rootModel.Refresh ();

        // These properties have no backing fields, so they are announced here after the model is
        // refreshed.
        OnPropertyChanged("ActivateSummary");
        OnPropertyChanged("ActivateText");
        OnPropertyChanged("LicenseText");
        OnPropertyChanged("FreeUpdatesVisibility");
        OnPropertyChanged("AvailableUpdatesMessage");
    }
    #endregion
    
    public ActivationDialogViewModel activationKeyViewModel
    {
        get
        {
            return t_ActivationKeyViewModel;
        }
        
        set
        {
            t_ActivationKeyViewModel = value;
            
            OnPropertyChanged ("activationKeyViewModel");
        }
    }
    
    public MessageViewModel LoadingScreenViewModel
    {
        get
        {
            return t_LoadingScreenViewModel;
        }
        
        set
        {
            t_LoadingScreenViewModel = value;
            
            OnPropertyChanged ("LoadingScreenViewModel");
        }
    }
    
    public MessageBoxViewModel serverResponseViewModel
    {
        get
        {
            return t_ServerResponseViewModel;
        }
        
        set
        {
            t_ServerResponseViewModel = value;
            
            OnPropertyChanged ("serverResponseViewModel");
        }
    }
    #endregion
}
