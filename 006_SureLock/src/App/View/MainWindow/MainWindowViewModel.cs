/*
 * Runs the settings main menu for the shared root model. Each menu command builds a new child view
 * model on that model and stores it in a property. Storing it subscribes HideAllPanels to the
 * child's completion event, and then the command shows the matching panel. HideAllPanels closes
 * every panel, re-enables the menu list and re-raises the properties derived from the model. The
 * menu area's height follows display changes through a SystemEvents subscription, and the Done
 * command removes that subscription. Done also saves the model, registers drive menu entries and
 * raises the finished and closed events. An import that saves replaces the root model and passes
 * the new one on to the root-model handlers.
 */
#region

using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using SureLockWin8.Model;
using Utility;
using Utility.Common;
using Utility.Logger;

#endregion

public sealed class MainMenuViewModel : ViewModelBase, IViewModel
{
    private EventHandler<EventArgs> _changed;
    private ViewModelBase.RootModelHandler _rootModelChanged;
    private EventHandler<EventArgs> _closed;
    private EventHandler<EventArgs> _finished;
    private double _settingsListHeight;
    private string _titleText = ResourceLoader.GetString("DefaultProductName");

    /// <summary>
    /// UpdateListViewHeights runs before rootModel is set because it only reads screen values.
    /// InitializeDataModels must run after the assignment, since the bindings it refreshes read
    /// rootModel.
    /// </summary>
    public MainMenuViewModel(RootModel sgModel)
    {
        UpdateListViewHeights();
        rootModel = sgModel;
        InitializeDataModels();
        // SystemEvents is static, so this subscription keeps the instance reachable until
        // ListView_Done_Executed removes it.
        SystemEvents.DisplaySettingsChanged += SystemEventsOnDisplaySettingsChanged;
    }

    public void AddChangedHandler(EventHandler<EventArgs> handler)
    {
        _changed += handler;
    }

    public void RemoveChangedHandler(EventHandler<EventArgs> handler)
    {
        _changed -= handler;
    }

    public void AddRootModelHandler(ViewModelBase.RootModelHandler handler)
    {
        _rootModelChanged += handler;
    }

    public void RemoveRootModelHandler(ViewModelBase.RootModelHandler handler)
    {
        _rootModelChanged -= handler;
    }

    public void AddClosedHandler(EventHandler<EventArgs> handler)
    {
        _closed += handler;
    }

    public void RemoveClosedHandler(EventHandler<EventArgs> handler)
    {
        _closed -= handler;
    }

    public void AddFinishedHandler(EventHandler<EventArgs> handler)
    {
        _finished += handler;
    }

    public void RemoveFinishedHandler(EventHandler<EventArgs> handler)
    {
        _finished -= handler;
    }

    private void SystemEventsOnDisplaySettingsChanged(object sender, EventArgs eventArgs)
    {
        UpdateListViewHeights();
    }

    /// <summary>
    /// The height scales with the primary screen height. Landscape uses 650/768, so 1080 gives 1080
    /// * 650 / 768 = 914.0625. Portrait uses 1200/1366, so 1920 gives about 1686.68. The values are
    /// doubles, so nothing is rounded.
    /// </summary>
    private void UpdateListViewHeights()
    {
        if (AppHelpers.IsLandscapeScreen())
        {
            SettingsListHeight = SystemParameters.PrimaryScreenHeight * 650 / 768;
        }
        else
        {
            SettingsListHeight = SystemParameters.PrimaryScreenHeight * 1200 / 1366;
        }
    }


    public double SettingsListHeight
    {
        get { return _settingsListHeight; }
        set
        {
            _settingsListHeight = value;
            OnPropertyChanged("SettingsListHeight");
        }
    }

    public string TitleText
    {
        get { return _titleText; }
        set
        {
            _titleText = value;
            OnPropertyChanged("TitleText");
        }
    }

    private ApplicationSettingsViewModel _allowedApplicationViewModel;

    /// <summary>
    /// Each child setter below subscribes HideAllPanels on the value it is given, so closing the
    /// child closes every panel. The value must not be null, because the setter uses it before
    /// raising the notification.
    /// </summary>
    public ApplicationSettingsViewModel allowedApplicationViewModel
    {
        get { return _allowedApplicationViewModel; }
        set
        {
            _allowedApplicationViewModel = value;
            _allowedApplicationViewModel.SubscribeFinished(HideAllPanels);
            OnPropertyChanged(StringTable.rq(-586902799));
        }
    }

    private WebsiteSettingsViewModel _allowedWebsiteViewModel;

    public WebsiteSettingsViewModel allowedWebsiteViewModel
    {
        get { return _allowedWebsiteViewModel; }
        set
        {
            _allowedWebsiteViewModel = value;
            _allowedWebsiteViewModel.AddFinishedHandler(HideAllPanels);
            OnPropertyChanged(StringTable.rq(-586903249));
        }
    }

    private BlockedWebsitesViewModel _blockedWebsiteViewModel;

    public BlockedWebsitesViewModel blockedWebsiteViewModel
    {
        get { return _blockedWebsiteViewModel; }
        set
        {
            _blockedWebsiteViewModel = value;
            _blockedWebsiteViewModel.Changed += HideAllPanels;
            OnPropertyChanged(StringTable.rq(-586903247));
        }
    }

    /// <summary>
    /// This is true only when all websites are allowed, so the blocked-websites entry is usable
    /// only in that mode. Like the other properties computed from the model, it is refreshed only
    /// through InitializeDataModels.
    /// </summary>
    public bool EnableBlockedWebsites
    {
        get { return rootModel.browserSettings.DisplaySettingsModel.AllowAllWebsites; }
    }

    public string BlockedWebsitesBackground
    {
        get
        {
            // Returns an ARGB colour string that binds as a shaded background when the entry is
            // not usable.
            return rootModel.browserSettings.DisplaySettingsModel.AllowAllWebsites
                ? "Transparent"
                : "#40CCCCCC";
        }
    }

    private SettingsViewModel2 _surelockSettingsViewModel;

    public SettingsViewModel2 surelockSettingsViewModel
    {
        get { return _surelockSettingsViewModel; }
        set
        {
            _surelockSettingsViewModel = value;
            _surelockSettingsViewModel.AddClosedHandler(HideAllPanels);
            OnPropertyChanged(StringTable.rq(-586903213));
        }
    }

    private SettingsViewModel _importExportSettingsViewModel;

    public SettingsViewModel importExportSettingsViewModel
    {
        get { return _importExportSettingsViewModel; }
        set
        {
            _importExportSettingsViewModel = value;
            _importExportSettingsViewModel.AddClosed(HideAllPanels);
            // A save from this child hands a new root model to UpdateModelRoot. From then on, the
            // menu and its root-model subscribers use that model.
            _importExportSettingsViewModel.AddSaved(UpdateModelRoot);
            OnPropertyChanged(StringTable.rq(-586903181));
        }
    }

    private BrowserSettingsViewModel _browserSettingsViewModel;

    public BrowserSettingsViewModel browserSettingsViewModel
    {
        get { return _browserSettingsViewModel; }
        set
        {
            // This setter and the peripheral one detach HideAllPanels from the previous instance
            // before subscribing the new one. The other child setters do not detach the earlier
            // instance.
            if (_browserSettingsViewModel != null)
            {
                _browserSettingsViewModel.RemoveFinished(HideAllPanels);
            }
            _browserSettingsViewModel = value;
            _browserSettingsViewModel.AddFinished(HideAllPanels);
            OnPropertyChanged(StringTable.rq(-586903121));
        }
    }

    private ListViewModel _peripheralSettingsViewModel;

    public ListViewModel peripheralSettingsViewModel
    {
        get { return _peripheralSettingsViewModel; }
        set
        {
            if (_peripheralSettingsViewModel != null)
            {
                _peripheralSettingsViewModel.RemoveFinished(HideAllPanels);
            }
            _peripheralSettingsViewModel = value;
            _peripheralSettingsViewModel.AddFinished(HideAllPanels);
            OnPropertyChanged(StringTable.rq(-586903090));
        }
    }

    private LockdownViewModel _exitPromptViewModel;

    public LockdownViewModel exitPromptViewModel
    {
        // Each read builds a new LockdownViewModel on the current root model and subscribes
        // HideAllPanels to it. The view therefore gets a fresh prompt whenever the binding reads
        // this property.
        get
        {
            _exitPromptViewModel = new LockdownViewModel(rootModel);
            _exitPromptViewModel.AddCompletedHandler(HideAllPanels);
            return _exitPromptViewModel;
        }
    }

    private bool _mainMenuListEnable = true;

    public bool MainMenuListEnable
    {
        get { return _mainMenuListEnable; }
        set
        {
            _mainMenuListEnable = value;
            OnPropertyChanged(StringTable.rq(-586903060));
        }
    }

    public string AboutIcon
    {
        get
        {
            return rootModel.isLicensed
                ? "pack://application:,,,/Resources/info2.png"
                : "pack://application:,,,/Resources/infonew.png";
        }
    }

    public string LicenseText
    {
        // Empty when the product is unlicensed. Otherwise a localized prefix is joined directly to
        // the licensee name, with no separator added here.
        get { return rootModel.isLicensed ? ResourceLoader.GetString("LicensedTo") + rootModel.licensedTo : ""; }
    }

    /// <summary>
    /// Raises change notifications for the properties computed from rootModel, so bindings read the
    /// model again. This includes one notification whose name is looked up from the string table.
    /// </summary>
    private void InitializeDataModels()
    {
        OnPropertyChanged("EnableBlockedWebsites");
        OnPropertyChanged("BlockedWebsitesBackground");
        OnPropertyChanged("AboutIcon");
        OnPropertyChanged(StringTable.rq(-586884423));
    }

    /// <summary>
    /// Replaces the model and passes the new one to every root-model handler. The properties
    /// computed from the model are not re-raised here, so they update on the next
    /// InitializeDataModels call, for example from HideAllPanels.
    /// </summary>
    public void SetRootModel(RootModel newRootModel)
    {
        rootModel = newRootModel;
        if (_rootModelChanged != null)
        {
            _rootModelChanged(newRootModel);
        }
    }

    private void UpdateModelRoot(RootModel rootModel)
    {
        SetRootModel(rootModel);
    }

    private ActivationViewModel _aboutViewModel;

    public ActivationViewModel aboutViewModel
    {
        get { return _aboutViewModel; }
        set
        {
            _aboutViewModel = value;
            _aboutViewModel.AddCompleted(HideAllPanels);
            OnPropertyChanged(StringTable.rq(-586903414));
        }
    }

    /// <summary>
    /// Every child's completion event ends here. InitializeDataModels runs first, so changes a
    /// panel made to the model, such as AllowAllWebsites, show up in the menu as it becomes active
    /// again.
    /// </summary>
    public void HideAllPanels(object sender, EventArgs eventArgs)
    {
        InitializeDataModels();
        AllowedWebsiteVisible = false;
        BlockedWebsiteVisible = false;
        AllowedApplicationVisible = false;
        SureLockSettingsVisible = false;
        ImportExportVisible = false;
        AboutVisible = false;
        ExitVisible = false;
        PeripheralSettingsVisible = false;
        BrowserSettingsVisible = false;
        MainMenuListEnable = true;
    }

    private bool _allowedApplicationVisible;

    /// <summary>
    /// Most visibility setters raise a notification only when the value actually changes.
    /// </summary>
    public bool AllowedApplicationVisible
    {
        get { return _allowedApplicationVisible; }
        set
        {
            if (_allowedApplicationVisible != value)
            {
                _allowedApplicationVisible = value;
                OnPropertyChanged("AllowedApplicationVisible");
            }
        }
    }

    private bool _allowedWebsiteVisible;

    public bool AllowedWebsiteVisible
    {
        get { return _allowedWebsiteVisible; }
        set
        {
            if (_allowedWebsiteVisible != value)
            {
                _allowedWebsiteVisible = value;
                OnPropertyChanged("AllowedWebsiteVisible");
            }
        }
    }

    private bool _blockedWebsiteVisible;

    public bool BlockedWebsiteVisible
    {
        get { return _blockedWebsiteVisible; }
        set
        {
            if (_blockedWebsiteVisible != value)
            {
                _blockedWebsiteVisible = value;
                OnPropertyChanged("BlockedWebsiteVisible");
            }
        }
    }

    private bool _sureLockSettingsVisible;

    public bool SureLockSettingsVisible
    {
        get { return _sureLockSettingsVisible; }
        set
        {
            if (_sureLockSettingsVisible != value)
            {
                _sureLockSettingsVisible = value;
                OnPropertyChanged("SureLockSettingsVisible");
            }
        }
    }

    private bool _importExportVisible;

    public bool ImportExportVisible
    {
        get { return _importExportVisible; }
        set
        {
            if (_importExportVisible != value)
            {
                _importExportVisible = value;
                OnPropertyChanged("ImportExportVisible");
            }
        }
    }
    private bool _browserSettingsVisible;

    /// <summary>
    /// Unlike most of the other visibility flags, this one and PeripheralSettingsVisible raise a
    /// notification on every set, even when the value is unchanged.
    /// </summary>
    public bool BrowserSettingsVisible
    {
        get { return _browserSettingsVisible; }
        set
        {
            _browserSettingsVisible = value;
            OnPropertyChanged("BrowserSettingsVisible");
        }
    }

    private bool peripheralSettingsVisible;

    public bool PeripheralSettingsVisible
    {
        get { return peripheralSettingsVisible; }
        set
        {
            peripheralSettingsVisible = value;
            OnPropertyChanged("PeripheralSettingsVisible");
        }
    }

    private bool _exitVisible;

    public bool ExitVisible
    {
        get { return _exitVisible; }
        set
        {
            if (_exitVisible != value)
            {
                _exitVisible = value;
                OnPropertyChanged("ExitVisible");
            }
        }
    }

    private bool _aboutVisible;

    public bool AboutVisible
    {
        get { return _aboutVisible; }
        set
        {
            if (_aboutVisible != value)
            {
                _aboutVisible = value;
                OnPropertyChanged("AboutVisible");
            }
        }
    }


    /// <summary>
    /// Every command property builds its RelayCommand on first read and caches it in its field, so
    /// later reads return the same instance. The command parameter is ignored.
    /// </summary>
    public ICommand ListView_AllowedWebsites
    {
        get { return _listView_AllowedWebsites ?? (_listView_AllowedWebsites = new RelayCommand(Execute_ListView_AllowedWebsites)); }
    }

    /// <summary>
    /// The view model is assigned before the panel is made visible, so the panel binds to a child
    /// whose HideAllPanels subscription is already in place.
    /// </summary>
    private void ListView_AllowedWebsites_Executed()
    {
        var viewModel = new WebsiteSettingsViewModel(rootModel, this);
        allowedWebsiteViewModel = viewModel;
        AllowedWebsiteVisible = true;
    }

    public ICommand ListView_BlockedWebsites
    {
        get { return _listView_BlockedWebsites ?? (_listView_BlockedWebsites = new RelayCommand(Execute_ListView_BlockedWebsites)); }
    }

    private void ListView_BlockedWebsites_Executed()
    {
        var viewModel = new BlockedWebsitesViewModel(rootModel, this);
        blockedWebsiteViewModel = viewModel;
        BlockedWebsiteVisible = true;
    }

    public ICommand ListView_AllowedApps
    {
        get { return _listView_AllowedApps ?? (_listView_AllowedApps = new RelayCommand(Execute_ListView_AllowedApps)); }
    }

    private void ListView_AllowedApps_Executed()
    {
        var viewModel = new ApplicationSettingsViewModel(rootModel, this);
        allowedApplicationViewModel = viewModel;
        AllowedApplicationVisible = true;
    }

    public ICommand ListView_BrowserSettings
    {
        get { return _listView_BrowserSettings ?? (_listView_BrowserSettings = new RelayCommand(Execute_ListView_BrowserSettings)); }
    }

    private void ListView_BrowserSettings_Executed()
    {
        var viewModel = new BrowserSettingsViewModel(rootModel, this);
        browserSettingsViewModel = viewModel;
        BrowserSettingsVisible = true;
    }

    public ICommand ListView_SureLockSettings
    {
        get { return _listView_SureLockSettings ?? (_listView_SureLockSettings = new RelayCommand(Execute_ListView_SureLockSettings)); }
    }

    private void ListView_SureLockSettings_Executed()
    {
        var viewModel = new SettingsViewModel2(rootModel, this);
        surelockSettingsViewModel = viewModel;
        SureLockSettingsVisible = true;
    }

    public ICommand ListView_ImportExport
    {
        get { return _listView_ImportExport ?? (_listView_ImportExport = new RelayCommand(Execute_ListView_ImportExport)); }
    }

    private void ListView_ImportExport_Executed()
    {
        var viewModel = new SettingsViewModel(rootModel, this);
        importExportSettingsViewModel = viewModel;
        ImportExportVisible = true;
    }

    public ICommand ListView_PeripheralSettings
    {
        get { return _listView_PeripheralSettings ?? (_listView_PeripheralSettings = new RelayCommand(param => ListView_PeripheralSettings_Executed())); }
    }

    private void ListView_PeripheralSettings_Executed()
    {
      var viewModel = new ListViewModel(rootModel, this);
        peripheralSettingsViewModel = viewModel;
        PeripheralSettingsVisible = true;
    }

    public ICommand ListView_Exit
    {
        get { return _listView_Exit ?? (_listView_Exit = new RelayCommand(param => ListView_Exit_Executed())); }
    }

    /// <summary>
    /// No child is built here. The panel gets its view model by reading exitPromptViewModel. Only
    /// this command disables the menu list, and HideAllPanels enables it again when the prompt
    /// completes.
    /// </summary>
    private void ListView_Exit_Executed()
    {
        ExitVisible = true;
        MainMenuListEnable = false;
    }

    public ICommand ListView_About
    {
        get { return _listView_About ?? (_listView_About = new RelayCommand(param => ListView_About_Executed())); }
    }

    private void ListView_About_Executed()
    {
        var viewModel = new ActivationViewModel(rootModel, this);
        aboutViewModel = viewModel;
        AboutVisible = true;
    }

    public ICommand ListView_Done
    {
        get { return _listView_Done ?? (_listView_Done = new RelayCommand(Execute_ListView_Done)); }
    }

    /// <summary>
    /// The order matters. The menu list is disabled first so no other entry can start. The model is
    /// saved and drive entries are registered before the finished and closed subscribers run. The
    /// window manager gets the root model and then the apps panel state. The display-settings
    /// subscription is removed last, so this instance stops reacting to screen changes.
    /// </summary>
    private void ListView_Done_Executed()
    {
        Logger.LogMessage($"{nameof(MainMenuViewModel)} {nameof(ListView_Done)} {nameof(ListView_Done_Executed)}");
        MainMenuListEnable = false;
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
        AppHelpers.RegisterDriveMenuEntries();
        if (_finished != null)
        {
            _finished(this, null);
        }
        // The flag is static on ViewModelBase, so it is set for every view model and not only this
        // menu.
        ViewModelBase.trialNoticeShown = true;
        RaiseClosed();
        WindowManager.UpdateRootAsync(rootModel);

        Logger.LogMessage($"{nameof(MainMenuViewModel)} {nameof(ListView_Done)} {nameof(ListView_Done_Executed)} after ButtonStartSettingUtil.HandleLogoffButton");
        WindowManager.ShowAppsPanelStateAsync();

        SystemEvents.DisplaySettingsChanged -= SystemEventsOnDisplaySettingsChanged;

        Logger.LogMessage($"{nameof(MainMenuViewModel)} {nameof(ListView_Done)} {nameof(ListView_Done_Executed)} after SystemEvents.DisplaySettingsChanged -= SystemEventsOnDisplaySettingsChanged");
    }

    /// <summary>
    /// Public so callers outside this class can close the menu. Subscribers receive null event
    /// arguments.
    /// </summary>
    public void RaiseClosed()
    {
        if (_closed != null)
        {
            _closed(this, null);
        }
    }

    private RelayCommand _listView_AllowedWebsites;
    private RelayCommand _listView_BlockedWebsites;
    private RelayCommand _listView_AllowedApps;
    private RelayCommand _listView_BrowserSettings;
    private RelayCommand _listView_SureLockSettings;
    private RelayCommand _listView_ImportExport;
    private RelayCommand _listView_PeripheralSettings;
    private RelayCommand _listView_Exit;
    private RelayCommand _listView_About;
    private RelayCommand _listView_Done;

    /// <summary>
    /// Each wrapper drops the command parameter and calls the matching handler with no arguments.
    /// </summary>
    private void Execute_ListView_AllowedWebsites(object obj)
    {
        ListView_AllowedWebsites_Executed();
    }

    private void Execute_ListView_BlockedWebsites(object obj)
    {
        ListView_BlockedWebsites_Executed();
    }

    private void Execute_ListView_AllowedApps(object obj)
    {
        ListView_AllowedApps_Executed();
    }

    private void Execute_ListView_BrowserSettings(object obj)
    {
        ListView_BrowserSettings_Executed();
    }

    private void Execute_ListView_SureLockSettings(object obj)
    {
        ListView_SureLockSettings_Executed();
    }

    private void Execute_ListView_ImportExport(object obj)
    {
        ListView_ImportExport_Executed();
    }

    private void Execute_ListView_Done(object obj)
    {
        ListView_Done_Executed();
    }
}
