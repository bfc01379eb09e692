/*
 * Runs the cloud settings screen and its overlays. The existing-cloud-ID command opens an embedded
 * entries panel. The new-cloud-ID command first passes the licence or single-trial check, then
 * posts the settings XML asynchronously and shows a blocking wait dialog. The response is handled
 * on the UI thread, where each returned cloud ID is logged and shown. Every overlay sets
 * ParentEnabled to false when it opens, and its close handler sets it back to true. Done saves the
 * model, puts back the main menu title that the constructor replaced, and raises the close
 * handlers.
 */
using SureLockWin8.Model;
using SureLockWin8.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Xml.Linq;
using Utility.Common;
using Utility.Logger;
using Views;

public sealed class CloudSettingsViewModel : ViewModelBase, IViewModel
{
    #region Fields

    /// <summary>
    /// Filled through AddRefreshed and RemoveRefreshed, and invoked only by RefreshTitle, with a
    /// null EventArgs.
    /// </summary>
    private EventHandler<EventArgs> _closeHandlers;
    /// <summary>
    /// Holds the main menu title from before this screen replaced it. It stays null when the
    /// one-argument constructor is used.
    /// </summary>
    private string _previousTitle;
    private MainMenuViewModel _mainMenuViewModel;
    private ICommand _Listview_ExistingCloudId;
    private ICommand _Listview_NewCloudId;
    private ICommand _done;
    private EntriesViewModel _existingCloudExportViewModel = null;
    private MessageBoxViewModel _messageBoxViewModel = null;
    /// <summary>
    /// Public field that backs LoadingScreenVisible; assigning it directly raises no change
    /// notification.
    /// </summary>
    public Visibility LoadingScreenDefault = Visibility.Collapsed;
    private Visibility _ExistingCloudExportViewVisible = Visibility.Hidden;
    private Visibility _MessageBoxVisible = Visibility.Hidden;
    /// <summary>
    /// Backs ParentEnabled, which starts true and is switched off while any overlay is open.
    /// </summary>
    private bool _enaableParent = true;

    #endregion Fields

    #region Constructor

    /// <summary>
    /// Leaves the main menu reference null, so neither SetCloudSettingsTitle nor RefreshTitle
    /// touches any title.
    /// </summary>
    public CloudSettingsViewModel(RootModel model)
    {
        rootModel = model;
    }

    public CloudSettingsViewModel(RootModel model, MainMenuViewModel mainMenuViewModel)
    {
        rootModel = model;
        // The title must be read before SetCloudSettingsTitle overwrites it, otherwise
        // RefreshTitle would restore "Cloud Settings".
        _previousTitle = mainMenuViewModel.TitleText;
        _mainMenuViewModel = mainMenuViewModel;
        SetCloudSettingsTitle();
    }

    #endregion Constructor

    #region Events

    #region RequestClose

    public void AddRefreshed(EventHandler<EventArgs> value)
    {
        _closeHandlers += value;
    }

    public void RemoveRefreshed(EventHandler<EventArgs> value)
    {
        _closeHandlers -= value;
    }

    #endregion RequestClose

    #endregion Events

    private void SetCloudSettingsTitle()
    {
        if (_mainMenuViewModel != null)
            _mainMenuViewModel.TitleText = "Cloud Settings";
    }

    #region Property

    #region LoadingScreenVisible

    public Visibility LoadingScreenVisible
    {
        get { return LoadingScreenDefault; }
        set
        {
            LoadingScreenDefault = value;
            OnPropertyChanged(@"LoadingScreenVisible");
        }
    }

    #endregion LoadingScreenVisible

    #region Listview_ExistingCloudId

    public ICommand Listview_ExistingCloudId
    {
        get
        {
            if (_Listview_ExistingCloudId == null)
            {
                _Listview_ExistingCloudId = new RelayCommand(Listview_ExistingCloudId_Execute);
            }

            return _Listview_ExistingCloudId;
        }
    }

    #endregion Listview_ExistingCloudId

    #region Listview_NewCloudId

    public ICommand Listview_NewCloudId
    {
        get
        {
            if (_Listview_NewCloudId == null)
            {
                _Listview_NewCloudId = new RelayCommand(Listview_NewCloudId_Execute);
            }

            return _Listview_NewCloudId;
        }
    }

    #endregion Listview_NewCloudId

    #region Done

    public ICommand Done
    {
        get
        {
            if (_done == null)
            {
                _done = new RelayCommand((obj) => Done_Execute());
            }

            return _done;
        }
    }

    #endregion Done

    #region ExistingCloudExportViewVisible

    public Visibility ExistingCloudExportViewVisible
    {
        get { return _ExistingCloudExportViewVisible; }
        set
        {
            _ExistingCloudExportViewVisible = value;
            OnPropertyChanged("ExistingCloudExportViewVisible");
        }
    }

    #endregion ExistingCloudExportViewVisible

    #region existingCloudExportViewModel

    public EntriesViewModel existingCloudExportViewModel
    {
        get
        {
            return this._existingCloudExportViewModel;
        }
        set
        {
            _existingCloudExportViewModel = value;
            // Each assignment subscribes to the new instance's CloseRequested, so the value must
            // not be null.
            _existingCloudExportViewModel.CloseRequested += new EventHandler<EventArgs>(_manageDevicesWindow_RequestClose);
            OnPropertyChanged("existingCloudExportViewModel");
        }
    }

    #endregion existingCloudExportViewModel

    #region MessageBoxVisible

    public Visibility MessageBoxVisible
    {
        get { return _MessageBoxVisible; }
        set
        {
            _MessageBoxVisible = value;
            OnPropertyChanged("MessageBoxVisible");
        }
    }

    #endregion MessageBoxVisible

    #region messageBoxViewModel

    public MessageBoxViewModel messageBoxViewModel
    {
        get
        {
            return this._messageBoxViewModel;
        }
        set
        {
            _messageBoxViewModel = value;
            // Subscribes immediately, so a null value cannot be assigned.
            _messageBoxViewModel.RequestClose += new EventHandler<EventArgs>(_messageBoxWindow_RequestClose);
            OnPropertyChanged("messageBoxViewModel");
        }
    }

    #endregion messageBoxViewModel

    /// <summary>
    /// Runs when either error box closes; it hides the box and gives input back to this screen.
    /// </summary>
    void _messageBoxWindow_RequestClose(object sender, EventArgs e)
    {
        this.MessageBoxVisible = System.Windows.Visibility.Hidden;
        this.ParentEnabled = true;
    }

    #region ShowErrorMessage

    /// <summary>
    /// Shown when the licence or trial check refuses an export, or when the server reports a status
    /// of "failed".
    /// </summary>
    public void ShowErrorMessage()
    {
        MessageBoxViewModel messageBoxViewModel = new MessageBoxViewModel();
        messageBoxViewModel.Title = Res.getAppResString("SLP_DLG_ERROR");
        messageBoxViewModel.Message = Res.getAppResString("SLP_DLG_Setting_configuration_file");
        this.messageBoxViewModel = messageBoxViewModel;
        this.MessageBoxVisible = System.Windows.Visibility.Visible;
        this.ParentEnabled = false;
    }

    #endregion ShowErrorMessage

    #region ShowFailureMessage

    /// <summary>
    /// Used only when handling the server response throws.
    /// </summary>
    public void ShowFailureMessage()
    {
        MessageBoxViewModel messageBoxViewModel = new MessageBoxViewModel();
        messageBoxViewModel.Title = Res.getAppResString("SLP_DLG_ERROR");
        messageBoxViewModel.Message = Res.getAppResString("SLP_DLG_Alert_License");
        this.messageBoxViewModel = messageBoxViewModel;
        this.MessageBoxVisible = System.Windows.Visibility.Visible;
        this.ParentEnabled = false;
    }

    #endregion ShowFailureMessage

    # region ParentEnabled

    public bool ParentEnabled
    {
        get
        {
            return this._enaableParent;
        }
        set
        {
            _enaableParent = value;
            OnPropertyChanged("ParentEnabled");
        }
    }

    # endregion ParentEnabled

    #endregion Property

    #region Wait Dialog

    /// <summary>
    /// ShowDialog blocks this call until the window closes. Its nested message loop still runs the
    /// dispatcher work queued by PutCloudSettingSuccessCallback, which is how the response gets
    /// handled and the window gets closed.
    /// </summary>
    public void ShowWaitDialog()
    {
        DialogWindow waitWindow = new DialogWindow();
        MessageViewModel waitViewModel = new MessageViewModel();
        waitViewModel.Title = "Cloud ID";
        waitViewModel.waitMessage = "Please wait...";
        waitViewModel.Text = "Sending settings to the cloud";
        waitWindow.DataContext = waitViewModel;
        waitWindow.ShowDialog();
    }

    public static void ActivateExistingWindow()
    {
        Logger.LogMessage("Closing the wait dialog");
        // FindWindow is called with a null class name, so the match is by window title alone. When
        // no window has that title, nothing is closed and only the log lines are written.
        IntPtr handle = Win32.FindWindow(null, "SureLockWin8 Loading");
        if (handle != IntPtr.Zero)
        {
            ((MessageViewModel)((DialogWindow)HwndSource.FromHwnd(handle).RootVisual).DataContext).RaiseCloseAsync();
        }
        Logger.LogMessage("Wait dialog closed");
    }

    #endregion Wait Dialog

    #region existingCloudExport

    private void Listview_ExistingCloudId_Execute(object obj)
    {
        ExportExistingCloudId();
    }

    private void ExportExistingCloudId()
    {
        // A fresh EntriesViewModel is created on each call, so no state carries over from an
        // earlier panel.
        EntriesViewModel manageDevicesWindow = new EntriesViewModel(this.rootModel);
        existingCloudExportViewModel = manageDevicesWindow;
        ExistingCloudExportViewVisible = System.Windows.Visibility.Visible;
        ParentEnabled = false;
        WindowManager.LaunchTouchKeyboard(this.rootModel);
    }

    /// <summary>
    /// Raised by the entries panel's CloseRequested. It collapses the panel, whereas the panel's
    /// initial state is Hidden.
    /// </summary>
    void _manageDevicesWindow_RequestClose(object sender, EventArgs e)
    {
        this.ParentEnabled = true;
        this.ExistingCloudExportViewVisible = System.Windows.Visibility.Collapsed;
    }

    #endregion existingCloudExport

    #region Listview_NewCloudId

    private void Listview_NewCloudId_Execute(object obj)
    {
        ExportNewCloudId();
    }

    private void ExportNewCloudId()
    {
        // Proceeds when the model is licensed or the trial marker is consumed now; otherwise only
        // the error box appears.
        if (ConsumeTrialMarker())
        {
            WebRequestClient webRequestClient = new WebRequestClient();
            string settingsXml = AppHelpers.BuildSettingsXml(rootModel, string.Empty, HasActivationCode());
            // The request is started before the blocking wait dialog, so the response callback can
            // close that dialog from inside its message loop.
            webRequestClient.SendPostAsync(ApplicationConstants.CloudPutSettingsUrl, settingsXml, new ResponseCallback(PutCloudSettingSuccessCallback));
            ShowWaitDialog();
            return;
        }
        ShowErrorMessage();
    }

    /// <summary>
    /// Opens the window non-modally; the parent stays disabled until the dialog's closing event
    /// runs _cloudIdDialog_Closing.
    /// </summary>
    public void ShowCloudIdDialog(string newCloudId)
    {
        CloudIdDialogWindow cloudIdDialogWindow = new CloudIdDialogWindow();
        CommandViewModel cloudIdViewModel = new CommandViewModel(rootModel);
        cloudIdViewModel.Message = @"Your cloud ID has been set to " + newCloudId + @". Use it to add devices to your list. Tap save to keep your changes or cancel to ignore the message";
        cloudIdViewModel.CloudId = newCloudId;
        cloudIdViewModel.Title = "Cloud ID";
        cloudIdViewModel.AddClosing(new EventHandler<EventArgs>(_cloudIdDialog_Closing));
        cloudIdDialogWindow.DataContext = cloudIdViewModel;
        this.ParentEnabled = false;
        cloudIdDialogWindow.Show();
    }

    void _cloudIdDialog_Closing(object sender, EventArgs e)
    {
        this.ParentEnabled = true;
    }

    private void PutCloudSettingSuccessCallback(string response)
    {
        // The response callback may arrive off the UI thread. BeginInvoke queues the work on the
        // application dispatcher, where the dialogs and bound properties can be touched.
        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            try
            {
                XDocument xDocument = XDocument.Parse(response);
                // For each status element, "failed" shows the error box and moves on. Any other
                // value shows every cloudid element in the whole document. For example, two
                // non-failed status elements and one cloudid show that ID twice.
                foreach (XElement statusElement in xDocument.Descendants("status"))
                {
                    if (statusElement.Value.ToString().Equals("failed"))
                    {
                        ShowErrorMessage();
                        continue;
                    }
                    foreach (XElement idElement in xDocument.Descendants("cloudid"))
                    {
                        string cloudId = idElement.Value.ToString();
                        // Records the received cloud ID in the event log with the current local
                        // time.
                        SqliteEventLog.WriteLogEntry(cloudId, 0, DateTime.Now);
                        ShowCloudIdDialog(cloudId);
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.LogMessage("Cloud settings export failed: " + exc.StackTrace);
                Logger.LogMessage("Cloud settings export failed: " + exc.Message);
                // Parse errors and anything thrown while showing dialogs end here, and the failure
                // box is shown.
                ShowFailureMessage();
            }
            finally
            {
                // Runs on success, on a failed status and on an exception alike, so the wait
                // dialog is always asked to close.
                ActivateExistingWindow();
            }
        }));
    }

    #endregion Listview_NewCloudId

    #region Done

    private void Done_Execute()
    {
        // Saves the model before restoring the title and notifying listeners, so handlers see the
        // saved state.
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
        RefreshTitle();
    }

    public void RefreshTitle()
    {
        if (_mainMenuViewModel != null)
            _mainMenuViewModel.TitleText = _previousTitle;

        if (_closeHandlers != null)
            _closeHandlers(this, null);
    }

    #endregion Done

    #region Other Functions

    #region ConsumeTrialMarker
    // Validate LicKey, otherwise allow a single trial use
    public Boolean ConsumeTrialMarker()
    {
        // A licensed model is always allowed and never touches the marker file.
        if (rootModel.isLicensed)
        {
            return true;
        }

        string licFilename = System.IO.Path.Combine(Utility.Logger.Logger.GetProgramDataFolder(), "dpmft.dmaf");

        // The first unlicensed call writes the marker and returns true; every later call finds it
        // and returns false. This allows one trial export per program data folder.
        if (!System.IO.File.Exists(licFilename))
        {
            string hash = Logger.ComputeHash("SUREALERT");

            // write to file
            System.IO.File.WriteAllText(licFilename, hash);
            return true;
        }

        return false;
    }
    #endregion

    #endregion Other Functions
}
