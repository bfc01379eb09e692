/*
 * Backs a settings screen that edits one shared RootModel and opens each sub-task (export, cloud
 * export, import, cloud import, advanced settings, reset, and the auto-import file, cloud id,
 * source and interval pickers) as an overlay dialog. Each command builds a fresh child view model
 * and assigns it through a property whose setter subscribes this class to the child's completion
 * events. The command then shows the overlay and usually sets ParentEnabled to false, and the
 * completion handler hides the overlay and re-enables the parent. The auto-import checkbox drives
 * two steps in a fixed order: ApplyAutoImportColors persists the flag, then
 * UpdateAutoImportControl picks which of the file and cloud rows is highlighted and enabled. The
 * Done command notifies Saved subscribers with the current model, writes it to file, raises Closed
 * and detaches the display-settings listener that Init attached.
 */
using System;
using Utility.Common;
using System.Windows;
using Utility.Logger;
using System.Data.SQLite;
using SureLockWin8.Model;


public sealed class SettingsViewModel : ViewModelBase, IViewModel
{
    
    /// <summary>
    /// Backing delegate for the Closed subscribers; AddClosed and RemoveClosed change it, and
    /// RaiseClosed invokes it.
    /// </summary>
    private EventHandler<EventArgs> DoneEventHandler;
    
    /// <summary>
    /// Backing delegate changed only through AddFinished and RemoveFinished.
    /// </summary>
    private EventHandler<EventArgs> FinishedEventHandler;
    
    /// <summary>
    /// Subscribers to the Saved notification; each receives the current rootModel when Done runs,
    /// after a successful reset, and when cloud import asks for a refresh of the export view.
    /// </summary>
    private ViewModelBase.RootModelHandler SavedEventHandler;
    
    /// <summary>
    /// Null when the one-argument constructor is used; Init and RaiseClosed check for null, but the
    /// child view models receive it unchecked.
    /// </summary>
    private MainMenuViewModel _mainMenuViewModel;
    
    /// <summary>
    /// Title shown before this screen opened; the constructor captures it before Init overwrites
    /// it, and RaiseClosed restores it.
    /// </summary>
    private string _oldTitle;
    
    private double _listViewHeight;
    
    private RelayCommand _exportCommand;
    
    private RelayCommand _cloudExportCommand;
    
    private System.Windows.Input.ICommand _listView_EnableAutoImport;
    
    private bool _autoImportVisible;
    
    private System.Windows.Input.ICommand _listView_ConfigureAutoImportCloudId;
    
    private System.Windows.Input.ICommand _listView_AutoImport;
    
    private System.Windows.Input.ICommand _listview_AdvancedSettings;
    
    private System.Windows.Input.ICommand _listview_AutoImportFrom;
    
    private bool _autoImportIntervalVisible;
    
    private System.Windows.Input.ICommand _listView_AutoImportInterval;
    
    private string _listViewBackGroundColor;

    private string _autoImportFileBackground;

    private string _autoImportCloudBackground;

    private string _autoImportFileTextColor;

    private string _autoImportCloudTextColor;

    /// <summary>
    /// Default cloud summary text; the successful-reset path puts this same value back.
    /// </summary>
    private string _cloudConfigSummary = StringTable.rq(-586905654);
    
    private string _textColor;

    private bool _checkBoxState;
    
    private bool _autoImportFileEnable;

    private bool _autoImportCloudEnable;

    private Thickness _listViewMargin;
    
    private MessageViewModel _loadingScreenViewModel;
    
    private ExportViewModel4 _exportAdvancedSettings;
    
    private CloudImportViewModel2 _autoImportCloudViewModel;
    
    private Views.ImportSourceViewModel _autoImportSelectionViewModel;
    
    private Visibility _loadingScreenVisible = System.Windows.Visibility.Hidden;
    
    private Visibility _autoImportSelectionViewVisible = System.Windows.Visibility.Collapsed;
    
    private ActionViewModel _resetDialogViewModel;
    
    private ImportViewModel2 importSettingsViewModel23;
    
    /// <summary>
    /// Holds the auto-import file dialog; its setter attaches the close handler that refreshes the
    /// filename binding.
    /// </summary>
    private AutoImportDialog _autoImportFileViewModel;
    
    private ImportSettingsViewModel _autoImportIntervalViewModel;
    
    /// <summary>
    /// Public backing field for exportSettingsViewModel; assigning it directly skips the close
    /// subscription and the change notification.
    /// </summary>
    public ExportViewModel3 exportSettingsVm;
    
    private MessageBoxViewModel _messageBoxViewModel;
    
    private ConfirmationDialogViewModel _warningMessageViewModel;
    
    private SureLockWin8.ViewModel.ImportCloudSettingsViewModel _cloudImportViewModel;
    
    private CloudSettingsViewModel _cloudExportViewModel;
    
    /// <summary>
    /// Public backing field for ParentEnabled; writing it directly raises no change notification.
    /// </summary>
    public bool parentEnabledFlag = true;
    
    private RelayCommand _cloudImport;

    private RelayCommand _import;

    private RelayCommand _reset;

    private bool _successVisible;

    private bool _importSuccessVisible;

    private bool _resetDialogVisible;

    private bool _warningMessageVisible;

    private bool _exportErrorVisible;

    private bool _advancedSettingsVisible;

    private bool _importSettingsVisible;

    private Visibility _messageBoxVisible = System.Windows.Visibility.Hidden;
    
    private Visibility _cloudExportViewVisible = System.Windows.Visibility.Hidden;
    
    private Visibility _cloudImportViewVisible = System.Windows.Visibility.Hidden;
    
    private Visibility _autoImportCloudViewVisible = System.Windows.Visibility.Collapsed;
    
    private bool _exportSettingsVisible;

    private RelayCommand _done;

    /// <summary>
    /// Order matters: rootModel must be set before checkBoxState, because that setter reads and
    /// writes rootModel through ApplyAutoImportColors and UpdateAutoImportControl.
    /// </summary>
    public SettingsViewModel(RootModel aRootModel, MainMenuViewModel mainMenuViewModel)
    {
        this._oldTitle = mainMenuViewModel.TitleText;
        this._mainMenuViewModel = mainMenuViewModel;
        this.rootModel = aRootModel;
        MessageViewModel LoadingScreenViewModel = new MessageViewModel();
        this.LoadingScreenViewModel = LoadingScreenViewModel;
        // Assigning the stored flag back through the setter writes the same value to
        // rootModel.enableAutoImport and sets every colour and row-enable property to match it.
        this.checkBoxState = this.rootModel.enableAutoImport;
        // A stored interval of 0 is treated as unset: for example, an AutoImportInterval of 0
        // becomes 10, written into the model through the autoImportInterval setter, while any
        // non-zero value is kept.
        if (this.rootModel.AutoImportInterval == 0)
        {
            this.autoImportInterval = 10;
        }
        // Init runs last so that the database check and the cloud summary see the fully assigned
        // model.
        this.Init();
    }
    
    /// <summary>
    /// Variant without a main menu: _mainMenuViewModel and _oldTitle stay null, so no title is
    /// changed or restored.
    /// </summary>
    public SettingsViewModel(RootModel aRootModel)
    {
        this.rootModel = aRootModel;
        MessageViewModel LoadingScreenViewModel = new MessageViewModel();
        this.LoadingScreenViewModel = LoadingScreenViewModel;
        this.checkBoxState = this.rootModel.enableAutoImport;
        if (this.rootModel.AutoImportInterval == 0)
        {
            this.autoImportInterval = 10;
        }
        this.Init();
    }
    
    /// <summary>
    /// Lock-free subscribe: reads the current delegate, builds the combined list, and stores it
    /// only if the field still holds what was read; otherwise it retries with the newer value, so
    /// concurrent adds are not lost.
    /// </summary>
    public void AddClosed(EventHandler<EventArgs> value)
    {
        EventHandler<EventArgs> handler;
        EventHandler<EventArgs> tmp = this.DoneEventHandler;
        do {
            handler = tmp;
            EventHandler<EventArgs> newHandler = ((EventHandler<EventArgs>)(System.Delegate.Combine(handler, value)));
            tmp = System.Threading.Interlocked.CompareExchange(ref this.DoneEventHandler, newHandler, handler);
        }
        while ((tmp != handler));
    }

    /// <summary>
    /// Same compare-and-retry loop as AddClosed, but removes the handler; Delegate.Remove returns
    /// the list unchanged when the handler is absent.
    /// </summary>
    public void RemoveClosed(EventHandler<EventArgs> value)
    {
        EventHandler<EventArgs> handler;
        EventHandler<EventArgs> tmp = this.DoneEventHandler;
        do {
            handler = tmp;
            EventHandler<EventArgs> newHandler = ((EventHandler<EventArgs>)(System.Delegate.Remove(handler, value)));
            tmp = System.Threading.Interlocked.CompareExchange(ref this.DoneEventHandler, newHandler, handler);
        }
        while ((tmp != handler));
    }
    
    /// <summary>
    /// Compare-and-retry subscribe for FinishedEventHandler, using the same loop as AddClosed.
    /// </summary>
    public void AddFinished(EventHandler<EventArgs> value)
    {
        EventHandler<EventArgs> handler;
        EventHandler<EventArgs> tmp = this.FinishedEventHandler;
        do {
            handler = tmp;
            EventHandler<EventArgs> newHandler = ((EventHandler<EventArgs>)(System.Delegate.Combine(handler, value)));
            tmp = System.Threading.Interlocked.CompareExchange(ref this.FinishedEventHandler, newHandler, handler);
        }
        while ((tmp != handler));
    }

    /// <summary>
    /// Compare-and-retry unsubscribe for FinishedEventHandler.
    /// </summary>
    public void RemoveFinished(EventHandler<EventArgs> value)
    {
        EventHandler<EventArgs> handler;
        EventHandler<EventArgs> tmp = this.FinishedEventHandler;
        do {
            handler = tmp;
            EventHandler<EventArgs> newHandler = ((EventHandler<EventArgs>)(System.Delegate.Remove(handler, value)));
            tmp = System.Threading.Interlocked.CompareExchange(ref this.FinishedEventHandler, newHandler, handler);
        }
        while ((tmp != handler));
    }

    /// <summary>
    /// Compare-and-retry subscribe for SavedEventHandler; import dialogs opened before a handler is
    /// added do not receive that handler (see importSettingsViewModel).
    /// </summary>
    public void AddSaved(ViewModelBase.RootModelHandler value)
    {
        ViewModelBase.RootModelHandler handler;
        ViewModelBase.RootModelHandler tmp = this.SavedEventHandler;
        do {
            handler = tmp;
            ViewModelBase.RootModelHandler newHandler = ((ViewModelBase.RootModelHandler)(System.Delegate.Combine(handler, value)));
            tmp = System.Threading.Interlocked.CompareExchange(ref this.SavedEventHandler, newHandler, handler);
        }
        while ((tmp != handler));
    }

    /// <summary>
    /// Compare-and-retry unsubscribe for SavedEventHandler.
    /// </summary>
    public void RemoveSaved(ViewModelBase.RootModelHandler value)
    {
        ViewModelBase.RootModelHandler handler;
        ViewModelBase.RootModelHandler tmp = this.SavedEventHandler;
        do {
            handler = tmp;
            ViewModelBase.RootModelHandler newHandler = ((ViewModelBase.RootModelHandler)(System.Delegate.Remove(handler, value)));
            tmp = System.Threading.Interlocked.CompareExchange(ref this.SavedEventHandler, newHandler, handler);
        }
        while ((tmp != handler));
    }
    
    /// <summary>
    /// Sets the margin, makes sure the database object exists, fills the cloud summary, retitles
    /// the main menu if there is one, and starts tracking display changes; an exception from
    /// EnsureDatabase leaves the constructor before the listener is attached.
    /// </summary>
    private void Init()
    {
        this.DefaultValue();
        this.EnsureDatabase();
        this.LoadCloudConfigSummary();
        if (_mainMenuViewModel != null)
        {
            _mainMenuViewModel.TitleText = StringTable.rq(-586905602);
        }
        // This is a static system event, so the handler keeps this instance reachable until
        // Done_Execute removes it.
        Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(this.SystemEvents_DisplaySettingsChanged);
        SetListviewHeight();
    }
    
    private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
    {
        SetListviewHeight();
    }
    
    /// <summary>
    /// Scales the list height with the primary screen height using fixed ratios: in landscape
    /// 655/768 of the height (a 768-pixel screen gives 655, a 1080-pixel screen gives about 921.1),
    /// otherwise 1200/1366 of it (a 1366-pixel screen gives 1200).
    /// </summary>
    private void SetListviewHeight()
    {
        double screenHeight = SystemParameters.PrimaryScreenHeight;
        
        if (AppHelpers.IsLandscapeScreen())
        {
            this.ListViewHeight = screenHeight * 655 / 768;
        }
        
        else
        {                
            this.ListViewHeight = screenHeight * 1200 / 1366;                
        }

        // The ListViewHeight setter has already raised its own notification; this raises one more
        // under a separate key.
        OnPropertyChanged(StringTable.rq(-586906109));
    }
    
    /// <summary>
    /// Sets the summary to a fixed prefix plus the cloud id, but only when the id is non-empty;
    /// with an empty or null id the current summary stays as it is. Exceptions, such as a null
    /// model, are logged and not rethrown.
    /// </summary>
    public void LoadCloudConfigSummary()
    {
        try
        {
            if (!string.IsNullOrEmpty(rootModel.AutoImportCloudId))
            {
                cloudConfigSummary = StringTable.rq(-586906065) + rootModel.AutoImportCloudId;
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }
    
    /// <summary>
    /// Opens a SQLite connection, runs a single non-query command and closes the connection;
    /// failures in Open or ExecuteNonQuery propagate to the caller.
    /// </summary>
    public void EnsureDatabase()
    {
        SQLiteConnection connection = new SQLiteConnection(StringTable.rq(-586879579));
        connection.Open();
        SQLiteCommand command = new SQLiteCommand(StringTable.rq(-586906052), connection);
        command.ExecuteNonQuery();
        connection.Close();
    }
    
    /// <summary>
    /// Computed on each read as 99% of the primary screen width (1920 gives 1900.8); no change
    /// notification is raised for it, even when the display changes.
    /// </summary>
    public double ListViewWidth {
        get {
            return SystemParameters.PrimaryScreenWidth * 0.99;
        }
    }
    
    public double ListViewHeight {
        get {
            return this._listViewHeight;
        }
        set {
            this._listViewHeight = value;
            this.OnPropertyChanged(StringTable.rq(-586905914));
        }
    }
    
    /// <summary>
    /// Sets only the list margin: 5 on the left, top and right, and 0 on the bottom.
    /// </summary>
    private void DefaultValue()
    {
        this.ListViewMargin = new Thickness(5, 5, 5, 0);
    }

    /// <summary>
    /// Restores the menu title before notifying listeners, and sends null EventArgs, so handlers
    /// must not dereference e.
    /// </summary>
    public void RaiseClosed()
    {
        if (_mainMenuViewModel != null)
        {
            _mainMenuViewModel.TitleText = _oldTitle;
        }
        if (DoneEventHandler != null)
        {
            DoneEventHandler(this, null);
        }
    }
    
    /// <summary>
    /// Each command is created the first time its getter is read and then cached, so bindings
    /// always receive the same RelayCommand instance.
    /// </summary>
    public System.Windows.Input.ICommand Export {
        get {
            if ((this._exportCommand == null))
            {
                this._exportCommand = new RelayCommand(new Action<object>(delegate(object obj)
                            {
                                this.Export_Execute();
                            }));
            }
            return this._exportCommand;
        }
    }
    
    public System.Windows.Input.ICommand CloudExport {
        get {
            if ((this._cloudExportCommand == null))
            {
                this._cloudExportCommand = new RelayCommand(new Action<object>(delegate(object obj)
                            {
                                this.OpenCloudExport();
                            }));
            }
            return this._cloudExportCommand;
        }
    }
    
    /// <summary>
    /// Flips the checkbox through the setter, so one execution recolours the list and persists the
    /// new flag.
    /// </summary>
    public System.Windows.Input.ICommand listView_EnableAutoImport {
        get {
            if ((this._listView_EnableAutoImport == null))
            {
                this._listView_EnableAutoImport = new RelayCommand(new Action<object>(delegate(object obj)
                            {
                                this.ToggleAutoImport();
                            }));
            }
            return this._listView_EnableAutoImport;
        }
    }
    
    public bool AutoImportVisible {
        get {
            return this._autoImportVisible;
        }
        set {
            this._autoImportVisible = value;
            this.OnPropertyChanged(StringTable.rq(-586905901));
        }
    }

    public System.Windows.Input.ICommand listView_ConfigureAutoImportCloudId
    {
        get
        {
            if ((this._listView_ConfigureAutoImportCloudId == null))
            {
                this._listView_ConfigureAutoImportCloudId = new RelayCommand(new Action<object>(delegate(object obj)
                {
                    this.listView_ConfigureAutoImportCloudId_Execute();
                }));
            }
            return this._listView_ConfigureAutoImportCloudId;
        }
    }

    /// <summary>
    /// A new cloud-id dialog is created each time; the property setter hooks its completion before
    /// the overlay becomes visible, and the touch keyboard is opened for typing the id.
    /// </summary>
    private void listView_ConfigureAutoImportCloudId_Execute()
    {
        CloudImportViewModel2 _autoImportCloudViewModel = new CloudImportViewModel2(rootModel, _mainMenuViewModel);
        autoImportCloudViewModel = _autoImportCloudViewModel;
        AutoImportCloudViewVisible = System.Windows.Visibility.Visible;
        ParentEnabled = false;
        WindowManager.LaunchTouchKeyboard(rootModel);
    }
    
    public System.Windows.Input.ICommand listView_AutoImport {
        get {
            if ((this._listView_AutoImport == null))
            {
                this._listView_AutoImport = new RelayCommand(new Action<object>(delegate(object obj)
                            {
                                this.ListView_AutoImport_Execute();
                            }));
            }
            return this._listView_AutoImport;
        }
    }
    
    /// <summary>
    /// Disables the parent first, then creates the file dialog and shows it;
    /// autoImportFileViewModel_Done undoes both steps and also hides the keyboard.
    /// </summary>
    private void ListView_AutoImport_Execute()
    {
        this.ParentEnabled = false;
        AutoImportDialog _autoImportFileViewModel = new AutoImportDialog(rootModel);
        autoImportFileViewModel = _autoImportFileViewModel;
        AutoImportVisible = true;
        WindowManager.LaunchTouchKeyboard(rootModel);
    }
    
    public System.Windows.Input.ICommand Listview_AdvancedSettings {
        get {
            if ((this._listview_AdvancedSettings == null))
            {
                this._listview_AdvancedSettings = new RelayCommand(new Action<object>(delegate(object obj)
                            {
                                this.Listview_AdvancedSettings_Execute();
                            }));
            }
            return this._listview_AdvancedSettings;
        }
    }
    
    /// <summary>
    /// Unlike the other dialogs, this one does not launch the touch keyboard;
    /// ExportAdvancedSettings_Done hides it and re-enables the parent.
    /// </summary>
    private void Listview_AdvancedSettings_Execute()
    {
        this.ParentEnabled = false;
        ExportViewModel4 _exportAdvancedSettings = new ExportViewModel4(rootModel, _mainMenuViewModel);
        exportAdvancedSettingsViewModel = _exportAdvancedSettings;
        AdvancedSettingsVisible = true;
    }
    
    public System.Windows.Input.ICommand listview_AutoImportFrom {
        get {
            if ((this._listview_AutoImportFrom == null))
            {
                this._listview_AutoImportFrom = new RelayCommand(new Action<object>(delegate(object obj)
                            {
                                this.OpenAutoImportSelection();
                            }));
            }
            return this._listview_AutoImportFrom;
        }
    }
    
    /// <summary>
    /// Opens the source picker (file or cloud); when it completes,
    /// SureLockRemotePolicyDownloadURL_Done re-reads the mode and recolours the rows.
    /// </summary>
    public void OpenAutoImportSelection()
    {
        this.ParentEnabled = false;
        Views.ImportSourceViewModel _autoImportSelectionViewModel = new Views.ImportSourceViewModel(rootModel);
        autoImportSelectionViewModel = _autoImportSelectionViewModel;
        AutoImportSelectionViewVisible = Visibility.Visible;
    }
    
    public System.Windows.Input.ICommand listView_AutoImportInterval {
        get {
            if ((this._listView_AutoImportInterval == null))
            {
                this._listView_AutoImportInterval = new RelayCommand(new Action<object>(delegate(object obj)
                            {
                                this.ListView_AutoImportInterval_Execute();
                            }));
            }
            return this._listView_AutoImportInterval;
        }
    }
    
    /// <summary>
    /// Opens the interval editor on the shared model; a confirm re-announces the interval, and a
    /// cancel only shows a message box (see autoImportIntervalViewModel).
    /// </summary>
    private void ListView_AutoImportInterval_Execute()
    {
        this.ParentEnabled = false;
        ImportSettingsViewModel _autoImportIntervalViewModel = new ImportSettingsViewModel(rootModel);
        autoImportIntervalViewModel = _autoImportIntervalViewModel;
        AutoImportIntervalVisible = true;
        WindowManager.LaunchTouchKeyboard(rootModel);
    }
    
    public bool AutoImportIntervalVisible {
        get {
            return this._autoImportIntervalVisible;
        }
        set {
            this._autoImportIntervalVisible = value;
            this.OnPropertyChanged(StringTable.rq(-586905861));
        }
    }
    
    /// <summary>
    /// Routing the toggle through checkBoxState reruns all the colour and enable logic rather than
    /// only flipping the field.
    /// </summary>
    public void ToggleAutoImport()
    {
        this.checkBoxState = !this.checkBoxState;
    }
    
    public string ListViewBackGroundColor {
        get {
            return _listViewBackGroundColor;
        }
        set {
            _listViewBackGroundColor = value;
            this.OnPropertyChanged(StringTable.rq(-586906341));
        }
    }
    
    public string AutoImportFileBackground {
        get {
            return _autoImportFileBackground;
        }
        set {
            _autoImportFileBackground = value;
            this.OnPropertyChanged(StringTable.rq(-586906307));
        }
    }
    
    public string AutoImportCloudBackground {
        get {
            return _autoImportCloudBackground;
        }
        set {
            _autoImportCloudBackground = value;
            this.OnPropertyChanged(StringTable.rq(-586906276));
        }
    }
    
    /// <summary>
    /// auto import enable file text
    /// </summary>
    public string AutoImportFileTextColor {
        // The getter returns the value last set by ApplyAutoImportColors or
        // UpdateAutoImportControl; it is null until one of them has run.
        get {
            return this._autoImportFileTextColor;
        }
        set {
            this._autoImportFileTextColor = value;
            this.OnPropertyChanged(StringTable.rq(-586906244));
        }
    }
    
    public string AutoImportCloudTextColor {
        get {
            return this._autoImportCloudTextColor;
        }
        set {
            this._autoImportCloudTextColor = value;
            this.OnPropertyChanged(StringTable.rq(-586906210));
        }
    }
    
    public string cloudConfigSummary {
        get {
            return this._cloudConfigSummary;
        }
        set {
            this._cloudConfigSummary = value;
            this.OnPropertyChanged(StringTable.rq(-586906207));
        }
    }
    
    public string TextColor {
        get {
            return this._textColor;
        }
        set {
            this._textColor = value;
            this.OnPropertyChanged(StringTable.rq(-586906170));
        }
    }
    
    /// <summary>
    /// Raises only the filename notification, so the view re-reads rootModel.AutoImportFileName
    /// after the file dialog has edited the model directly.
    /// </summary>
    public void RefreshAutoImportFile()
    {
        this.OnPropertyChanged(StringTable.rq(-586906154));
    }
    
    /// <summary>
    /// Has no field of its own: it reads the model, and the setter passes the model field by ref to
    /// SetProperty, then raises the same notification again.
    /// </summary>
    public string autoImportFilename {
        get {
            return this.rootModel.AutoImportFileName;
        }
        set {
            this.SetProperty<string>(StringTable.rq(-586906154), ref this.rootModel.AutoImportFileName, value);
            this.OnPropertyChanged(StringTable.rq(-586906154));
        }
    }
    
    /// <summary>
    /// The auto-import source stored in the model; UpdateAutoImportControl treats 0 as file and 1
    /// as cloud.
    /// </summary>
    public int autoImportMode
    {
        get
        {
            return this.rootModel.AutoImportSource;
        }
        set
        {
            this.SetProperty<int>(StringTable.rq(-586906113), ref this.rootModel.AutoImportSource, value);

            this.OnPropertyChanged(StringTable.rq(-586906113));
        }
    }
    
    /// <summary>
    /// Reads and writes the model directly; any notification from the setter comes only from
    /// SetProperty, which is why the confirm and reset handlers raise the interval key themselves.
    /// </summary>
    public int autoImportInterval {
        get {                
            return this.rootModel.AutoImportInterval;
        }
        set {                
            this.SetProperty<int>(StringTable.rq(-586906616), ref this.rootModel.AutoImportInterval, value);
        }
    }
    
    /// <summary>
    /// Enabling sets only the overall text and list colours and leaves the per-row colours to
    /// UpdateAutoImportControl; disabling greys out all six colour properties. The flag is written
    /// to the model last, and UpdateAutoImportControl reads it from there.
    /// </summary>
    public void ApplyAutoImportColors(bool enable)
    {
        if ((enable == true))
        {
            this.TextColor = StringTable.rq(-586884475);
            this.ListViewBackGroundColor = StringTable.rq(-586875701);
        }
        else
        {
            this.TextColor = StringTable.rq(-586884439);
            this.AutoImportCloudTextColor = StringTable.rq(-586884439);
            this.AutoImportFileTextColor = StringTable.rq(-586884439);
            this.ListViewBackGroundColor = StringTable.rq(-586884457);
            this.AutoImportCloudBackground = StringTable.rq(-586884457);
            this.AutoImportFileBackground = StringTable.rq(-586884457);
        }
        this.rootModel.enableAutoImport = enable;
    }
    
    /// <summary>
    /// The branch is chosen from the model's enable flag and the autoImportMode property. Enabled
    /// with mode 0 highlights and enables the file row and dims the cloud row; mode 1 does the
    /// reverse. Any other mode leaves both rows as they were, and disabled dims and disables both
    /// rows.
    /// </summary>
    private void UpdateAutoImportControl(int mode)
    {
        if (this.rootModel.enableAutoImport)
        {
            if ((autoImportMode == 0))
            {
                this.AutoImportCloudTextColor = StringTable.rq(-586884439);
                this.AutoImportFileTextColor = StringTable.rq(-586884475);
                this.AutoImportCloudBackground = StringTable.rq(-586884457);
                this.AutoImportFileBackground = StringTable.rq(-586875701);
                autoImportFileEnable = true;
                autoImportCloudEnable = false;
            }
            else if ((autoImportMode == 1))
            {
                this.AutoImportCloudTextColor = StringTable.rq(-586884475);
                this.AutoImportFileTextColor = StringTable.rq(-586884439);
                this.AutoImportCloudBackground = StringTable.rq(-586875701);
                this.AutoImportFileBackground = StringTable.rq(-586884457);
                autoImportFileEnable = false;
                autoImportCloudEnable = true;
            }
        }
        else
        {
            this.AutoImportCloudTextColor = StringTable.rq(-586884439);
            this.AutoImportFileTextColor = StringTable.rq(-586884439);
            this.AutoImportCloudBackground = StringTable.rq(-586884457);
            this.AutoImportFileBackground = StringTable.rq(-586884457);
            autoImportFileEnable = false;
            autoImportCloudEnable = false;
        }
    }
    
    /// <summary>
    /// Setter order is required: ApplyAutoImportColors stores the flag in the model before
    /// UpdateAutoImportControl reads it. For example, true with mode 1 ends with the cloud row
    /// enabled and the file row disabled.
    /// </summary>
    public bool checkBoxState {
        get {
            return this._checkBoxState;
        }
        set {
            this._checkBoxState = value;
            ApplyAutoImportColors(value);
            UpdateAutoImportControl(this.autoImportMode);
            this.OnPropertyChanged(StringTable.rq(-586906607));
        }
    }
    
    public bool autoImportFileEnable {
        get {
            return this._autoImportFileEnable;
        }
        set {
            this._autoImportFileEnable = value;
            this.OnPropertyChanged(StringTable.rq(-586906563));
        }
    }
    
    public bool autoImportCloudEnable {
        get {
            return this._autoImportCloudEnable;
        }
        set {
            this._autoImportCloudEnable = value;
            this.OnPropertyChanged(StringTable.rq(-586906560));
        }
    }
    
    public Thickness ListViewMargin {
        get {
            return this._listViewMargin;
        }
        set {
            this._listViewMargin = value;
            this.OnPropertyChanged(StringTable.rq(-586906524));
        }
    }
    
    public MessageViewModel LoadingScreenViewModel {
        get {
            return this._loadingScreenViewModel;
        }
        set {
            this._loadingScreenViewModel = value;
            this.OnPropertyChanged(StringTable.rq(-586884793));
        }
    }
    
    /// <summary>
    /// Each assignment adds a Finished handler to the new instance, so this is assigned once per
    /// newly created dialog; a null assignment would throw on the subscription line.
    /// </summary>
    public ExportViewModel4 exportAdvancedSettingsViewModel {
        get {
            return this._exportAdvancedSettings;
        }
        set {
            this._exportAdvancedSettings = value;
            this._exportAdvancedSettings.Finished += new EventHandler<EventArgs>(this.ExportAdvancedSettings_Done);
            this.OnPropertyChanged(StringTable.rq(-586906511));
        }
    }
    
    /// <summary>
    /// Closes the advanced export overlay and re-enables the screen behind it.
    /// </summary>
    private void ExportAdvancedSettings_Done(object sender, EventArgs e)
    {
        this.AdvancedSettingsVisible = false;
        this.ParentEnabled = true;
    }
    
    /// <summary>
    /// Subscribes through AddCompleted; the handler uses whether e is null to decide whether to
    /// refresh the summary.
    /// </summary>
    public CloudImportViewModel2 autoImportCloudViewModel {
        get {
            return this._autoImportCloudViewModel;
        }
        set {
            this._autoImportCloudViewModel = value;
            this._autoImportCloudViewModel.AddCompleted(new EventHandler<EventArgs>(this.AutoImportCloudViewModel_Done));
            this.OnPropertyChanged(StringTable.rq(-586906453));
        }
    }
    
    /// <summary>
    /// Always closes and re-enables the parent; only a non-null e rebuilds the summary from the
    /// model's cloud id, so a null e leaves the previous text shown.
    /// </summary>
    private void AutoImportCloudViewModel_Done(object sender, EventArgs e)
    {
        this.ParentEnabled = true;
        AutoImportCloudViewVisible = System.Windows.Visibility.Collapsed;
        if ((e != null))
        {
            cloudConfigSummary = StringTable.rq(-586906065) + rootModel.AutoImportCloudId;
        }
    }
    
    /// <summary>
    /// The completion of the source picker drives the mode refresh in
    /// SureLockRemotePolicyDownloadURL_Done.
    /// </summary>
    public Views.ImportSourceViewModel autoImportSelectionViewModel {
        get {
            return this._autoImportSelectionViewModel;
        }
        set {
            this._autoImportSelectionViewModel = value;
            this._autoImportSelectionViewModel.AddCompletedListener(new EventHandler<EventArgs>(this.SureLockRemotePolicyDownloadURL_Done));
            this.OnPropertyChanged(StringTable.rq(-586906422));
        }
    }
    
    /// <summary>
    /// Announces the mode key first so bindings re-read the source the picker wrote into the model,
    /// then recolours the rows for that mode before closing the picker.
    /// </summary>
    private void SureLockRemotePolicyDownloadURL_Done(object sender, EventArgs e)
    {
        this.OnPropertyChanged(StringTable.rq(-586906113));
        UpdateAutoImportControl(this.autoImportMode);
        this.ParentEnabled = true;
        AutoImportSelectionViewVisible = System.Windows.Visibility.Collapsed;
    }
    
    public Visibility LoadingScreenVisible {
        get {
            return this._loadingScreenVisible;
        }
        set {
            this._loadingScreenVisible = value;
            this.OnPropertyChanged(StringTable.rq(-586884571));
        }
    }
    
    public Visibility AutoImportSelectionViewVisible {
        get {
            return this._autoImportSelectionViewVisible;
        }
        set {
            this._autoImportSelectionViewVisible = value;
            this.OnPropertyChanged(StringTable.rq(-586906391));
        }
    }
    
    /// <summary>
    /// Two subscriptions: Closed only hides the dialog, while Confirmed hands back a model that
    /// replaces rootModel.
    /// </summary>
    public ActionViewModel resetDialogViewModel {
        get {
            return this._resetDialogViewModel;
        }
        set {
            this._resetDialogViewModel = value;
            this._resetDialogViewModel.AddClosed(new EventHandler<EventArgs>(this.ResetDialogViewModel_Done));
            this._resetDialogViewModel.AddConfirmed(new ViewModelBase.RootModelHandler(this.ResetDialogViewModel_ResetViewModelConfigChanged));
            this.OnPropertyChanged(StringTable.rq(-586904830));
        }
    }
    
    /// <summary>
    /// Adopts the returned model, re-announces the interval, mode and filename bound to it, then
    /// recolours the rows for its mode; the checkbox itself is not re-read here.
    /// </summary>
    private void ResetDialogViewModel_ResetViewModelConfigChanged(RootModel aRootModel)
    {
        this.rootModel = aRootModel;
        Reset_ResetViewModelConfigChanged();
        UpdateAutoImportControl(this.autoImportMode);
    }

    /// <summary>
    /// Raises notifications for interval, mode and filename, because those properties read straight
    /// from rootModel and a swapped model otherwise stays invisible to bindings.
    /// </summary>
    private void Reset_ResetViewModelConfigChanged()
    {
        this.OnPropertyChanged(StringTable.rq(-586906616));
        this.OnPropertyChanged(StringTable.rq(-586906113));
        this.OnPropertyChanged(StringTable.rq(-586906154));
    }
    
    private void ResetDialogViewModel_Done(object sender, EventArgs e)
    {
        this.ResetDialogVisible = false;
        this.ParentEnabled = true;
    }
    
    /// <summary>
    /// Wires the import dialog's lifecycle: Closed hides it but re-enables the parent only when e
    /// is non-null; ImportStarting and ImportFinished show and hide the loading overlay;
    /// StatusChanged opens a message box; AfterImport reloads from the imported model.
    /// </summary>
    public ImportViewModel2 importSettingsViewModel {
        get {
            return this.importSettingsViewModel23;
        }
        set {
            this.importSettingsViewModel23 = value;
            this.importSettingsViewModel23.Closed += (new EventHandler<EventArgs>(delegate(object sender, EventArgs e)
                        {
                            this.ImportSettingsVisible = false;
                            if ((e != null))
                            {
                                this.ParentEnabled = true;
                            }
                        }));
            // Adds the Saved subscriber list as it stands now; delegates are immutable, so
            // handlers added to Saved later are not called on BeforeImport for this instance.
            this.importSettingsViewModel23.BeforeImport += this.SavedEventHandler;
            this.importSettingsViewModel23.AfterImport += new ViewModelBase.RootModelHandler(this.DoneEventArgsHandler);
            this.importSettingsViewModel23.ImportStarting += new EventHandler<EventArgs>(this.ImportSettingsViewModel_ThrowExceptionEventHandler);
            this.importSettingsViewModel23.ImportFinished += (new EventHandler<EventArgs>(delegate(object sender, EventArgs e)
                        {
                            SetLoadingScreen(false, null, null);
                        }));
            this.importSettingsViewModel23.StatusChanged += new ViewModelBase.StringPairHandler(this.ThrowGridMessage);
            this.OnPropertyChanged(StringTable.rq(-586904791));
        }
    }
    
    /// <summary>
    /// Reloads the whole screen from an imported model: the checkbox setter recolours and persists
    /// the flag, the filename and mode are assigned their own values so their setters notify, and
    /// the summary is rebuilt only if the new cloud id is non-empty.
    /// </summary>
    private void DoneEventArgsHandler(RootModel aRootModelCloud)
    {
        this.rootModel = aRootModelCloud;
        checkBoxState = rootModel.enableAutoImport;
        autoImportFilename = rootModel.AutoImportFileName;

        Reset_ResetViewModelConfigChanged();
        autoImportMode = rootModel.AutoImportSource;
        LoadCloudConfigSummary();
    }

    public AutoImportDialog autoImportFileViewModel {
        get {
            return this._autoImportFileViewModel;
        }
        set {
            this._autoImportFileViewModel = value;
            this._autoImportFileViewModel.AddCloseHandler(new EventHandler<EventArgs>(this.autoImportFileViewModel_Done));
            this.OnPropertyChanged(StringTable.rq(-586904757));
        }
    }
    
    /// <summary>
    /// Re-announces the filename the dialog wrote into the model, restores the parent, hides the
    /// dialog and hides the touch keyboard.
    /// </summary>
    private void autoImportFileViewModel_Done(object sender, EventArgs e)
    {
        RefreshAutoImportFile();
        ParentEnabled = true;
        AutoImportVisible = false;
        WindowManager.HideTouchKeyboard();
    }
    
    /// <summary>
    /// Confirmed closes the editor; Cancelled is routed to ThrowGridMessage, which shows a message
    /// box while the interval editor stays visible until it is closed by other means.
    /// </summary>
    public ImportSettingsViewModel autoImportIntervalViewModel {
        get {
            return this._autoImportIntervalViewModel;
        }
        set {
            this._autoImportIntervalViewModel = value;
            this._autoImportIntervalViewModel.Confirmed += new EventHandler<EventArgs>(this.AutoImportIntervalViewModel_Done);
            this._autoImportIntervalViewModel.AddCancelled(new ViewModelBase.StringPairHandler(this.ThrowGridMessage));
            this.OnPropertyChanged(StringTable.rq(-586904723));
        }
    }
    
    /// <summary>
    /// Raises the interval key because the editor changed the model value without going through
    /// this class's setter.
    /// </summary>
    private void AutoImportIntervalViewModel_Done(object sender, EventArgs e)
    {
        this.AutoImportIntervalVisible = false;
        this.ParentEnabled = true;
        this.OnPropertyChanged(StringTable.rq(-586906616));
    }
    
    /// <summary>
    /// The close handler hides both the export overlay and the export error flag.
    /// </summary>
    public ExportViewModel3 exportSettingsViewModel {
        get {
            return this.exportSettingsVm;
        }
        set {
            this.exportSettingsVm = value;
            this.exportSettingsVm.AddCloseHandler(new EventHandler<EventArgs>(this._exportSettingsViewModel_DoneEventHandler));
            this.OnPropertyChanged(StringTable.rq(-586904693));
        }
    }
    
    /// <summary>
    /// Runs when an import starts and shows the loading overlay with fixed text and title until
    /// ImportFinished hides it.
    /// </summary>
    private void ImportSettingsViewModel_ThrowExceptionEventHandler(object sender, EventArgs e)
    {
        this.SetLoadingScreen(true, StringTable.rq(-586904659), StringTable.rq(-586904634));
    }
    
    /// <summary>
    /// Showing builds a new MessageViewModel each time so the text and title are fresh; hiding
    /// changes only the visibility, ignores the two strings and keeps the previous view model.
    /// </summary>
    private void SetLoadingScreen(bool isVisible, string text, string title)
    {
        if (isVisible)
        {
            MessageViewModel loadingScreenVM = new MessageViewModel();
            loadingScreenVM.Text = text;
            loadingScreenVM.Title = title;
            LoadingScreenViewModel = loadingScreenVM;
            LoadingScreenVisible = System.Windows.Visibility.Visible;
        }
        else
        {
            LoadingScreenVisible = System.Windows.Visibility.Hidden;
        }
    }
    
    /// <summary>
    /// Makes the box visible before assigning its view model, and the setter hooks RequestClose.
    /// Closing the box always sets ParentEnabled to true, even though this method never disabled
    /// it.
    /// </summary>
    private void ThrowGridMessage(string message, string title)
    {
        MessageBoxViewModel messageBoxVM = new MessageBoxViewModel();
        messageBoxVM.Message = message;
        messageBoxVM.Title = title;
        MessageBoxVisible = Visibility.Visible;
        messageBoxViewModel = messageBoxVM;
    }
    
    /// <summary>
    /// Each assignment adds a RequestClose handler to the new instance; ThrowGridMessage always
    /// passes a new instance.
    /// </summary>
    public MessageBoxViewModel messageBoxViewModel {
        get {
            return this._messageBoxViewModel;
        }
        set {
            this._messageBoxViewModel = value;
            this._messageBoxViewModel.RequestClose += new EventHandler<EventArgs>(this.messageBoxViewModel_Done);
            this.OnPropertyChanged(StringTable.rq(-586884938));
        }
    }
    
    private void messageBoxViewModel_Done(object sender, EventArgs e)
    {
        this.MessageBoxVisible = System.Windows.Visibility.Collapsed;
        this.ParentEnabled = true;
    }
    
    /// <summary>
    /// Builds a new confirmation dialog with fresh handlers on every read, so whichever instance
    /// the view read last is the one whose confirm or cancel is acted on.
    /// </summary>
    public ConfirmationDialogViewModel warningMessageViewModel {
        get {
            this._warningMessageViewModel = new ConfirmationDialogViewModel(this.rootModel);
            this._warningMessageViewModel.Title = StringTable.rq(-586904624);
            this._warningMessageViewModel.AddCancelledHandler(new EventHandler<EventArgs>(this._warningMessageViewModel_Done));
            this._warningMessageViewModel.AddConfirmedHandler(new EventHandler<EventArgs>(this.WarningMessageViewModel_Reset));
            this._warningMessageViewModel.Message = StringTable.rq(-586904579);
            this._warningMessageViewModel.Confirmation = StringTable.rq(-586905012);
            return this._warningMessageViewModel;
        }
    }
    
    /// <summary>
    /// RefreshImportExportView forwards the model to Saved subscribers, Refresh reloads the whole
    /// screen like an import, and RequestClose hides the overlay.
    /// </summary>
    public SureLockWin8.ViewModel.ImportCloudSettingsViewModel cloudImportViewModel {
        get {
            return this._cloudImportViewModel;
        }
        set {
            this._cloudImportViewModel = value;
            this._cloudImportViewModel.RefreshImportExportView += new ViewModelBase.RootModelHandler(this.refreshAutoImportCloudIdLabelInExportView);
            this._cloudImportViewModel.Refresh += new ViewModelBase.RootModelHandler(this.DoneEventArgsHandler);
            this._cloudImportViewModel.RequestClose += new EventHandler<EventArgs>(this.CloudImportViewModel_DoneClick);
            this.OnPropertyChanged(StringTable.rq(-586904977));
        }
    }
    
    private void CloudImportViewModel_DoneClick(object sender, EventArgs e)
    {
        ParentEnabled = true;
        CloudImportViewVisible = System.Windows.Visibility.Collapsed;
    }
    
    /// <summary>
    /// Adopts the cloud-imported model and passes it to Saved subscribers so other screens can
    /// update their cloud id display.
    /// </summary>
    private void refreshAutoImportCloudIdLabelInExportView(RootModel aRootModel)
    {
        rootModel = aRootModel;

        if (SavedEventHandler != null)
        {
            SavedEventHandler(rootModel);
        }
    }
    
    /// <summary>
    /// Cloud export never disables the parent (see OpenCloudExport), so its Refreshed handler only
    /// hides the overlay.
    /// </summary>
    public CloudSettingsViewModel cloudExportViewModel {
        get {
            return this._cloudExportViewModel;
        }
        set {
            this._cloudExportViewModel = value;
            this._cloudExportViewModel.AddRefreshed(new EventHandler<EventArgs>(this.CloudExportViewModel_DoneClick));
            this.OnPropertyChanged(StringTable.rq(-586904974));
        }
    }
    
    private void CloudExportViewModel_DoneClick(object sender, EventArgs e)
    {
        CloudExportViewVisible = System.Windows.Visibility.Collapsed;
    }
    
    /// <summary>
    /// Cancel path of the reset warning: the screen is re-enabled and nothing in the model changes.
    /// </summary>
    private void _warningMessageViewModel_Done(object sender, EventArgs e)
    {
        this.ParentEnabled = true;
        this.WarningMessageVisible = false;
    }

    /// <summary>
    /// Confirm path: the warning is hidden and a loading overlay shown before the reset coordinator
    /// starts; the overlay stays up until ResetModel_ResetConfigChanged runs.
    /// </summary>
    private void WarningMessageViewModel_Reset(object sender, EventArgs e)
    {
        this.WarningMessageVisible = false;
        SetLoadingScreen(true, StringTable.rq(-586904935), StringTable.rq(-586904624));
        StartupCoordinator _resetModel = new StartupCoordinator(this.rootModel);
        _resetModel.AddCompletedHandler(new ViewModelBase.SettingsChangeHandler(ResetModel_ResetConfigChanged));
        _resetModel.Start();
    }
    
    /// <summary>
    /// Ignores senders that are not a StartupCoordinator. The handler is removed with a new
    /// delegate instance, which works because delegate equality compares target and method.
    /// </summary>
    private void ResetModel_ResetConfigChanged(object sender, bool isResetSucceeded, string errorMessage, RootModel aRootModel)
    {
        if ((sender is StartupCoordinator))
        {
            SetLoadingScreen(false, null, null);
            (sender as StartupCoordinator).RemoveCompletedHandler(new ViewModelBase.SettingsChangeHandler(this.ResetModel_ResetConfigChanged));
            // On failure the model is not replaced, and the error, or a fixed fallback text when
            // errorMessage is null, goes to a message box whose close re-enables the parent.
            if (!isResetSucceeded)
            {
                this.WarningMessageVisible = false;
                ThrowGridMessage(errorMessage ?? "The settings could not be reset.", StringTable.rq(-586904624));
                return;
            }
            
            // On success the reset model replaces the current one, and a result dialog opens whose
            // Closed handler re-enables the parent. The checkbox is re-read, the cloud summary
            // returns to its default text, and Saved subscribers get the new model.
            this.rootModel = aRootModel;
            this.WarningMessageVisible = false;
            ActionViewModel _resetDialogViewModel = new ActionViewModel(this.rootModel);
            resetDialogViewModel = _resetDialogViewModel;
            ResetDialogVisible = true;
            checkBoxState = rootModel.enableAutoImport;
            cloudConfigSummary = StringTable.rq(-586905654);
            if (SavedEventHandler != null)
            {
                SavedEventHandler(rootModel);
            }
        }
    }
    
    /// <summary>
    /// Set to false while any overlay that disables the parent is open, and set back to true by the
    /// matching completion handler.
    /// </summary>
    public bool ParentEnabled {
        get {
            return this.parentEnabledFlag;
        }
        set {
            this.parentEnabledFlag = value;
            this.OnPropertyChanged(StringTable.rq(-586895978));
        }
    }
    
    /// <summary>
    /// Clears both the export overlay and the export error flag, so an export error state does not
    /// carry over to the next export.
    /// </summary>
    private void _exportSettingsViewModel_DoneEventHandler(object sender, EventArgs e)
    {
        this.ExportSettingsVisible = false;
        this.ExportErrorVisible = false;
        this.ParentEnabled = true;
    }
    
    /// <summary>
    /// Opens the cloud export overlay without disabling the parent or launching the keyboard;
    /// CloudExportViewModel_DoneClick only hides it.
    /// </summary>
    public void OpenCloudExport()
    {
        CloudSettingsViewModel cloudExportViewModel = new CloudSettingsViewModel(rootModel, _mainMenuViewModel);
        this.cloudExportViewModel = cloudExportViewModel;
        CloudExportViewVisible = System.Windows.Visibility.Visible;
    }
    
    /// <summary>
    /// Any exception from creating the dialog or launching the keyboard is shown in a message box
    /// with a fixed prefix; if ParentEnabled was already set to false by then, it stays false.
    /// </summary>
    private void Export_Execute()
    {
        try
        {                
            ExportViewModel3 exportViewModel = new ExportViewModel3(rootModel);
            exportSettingsViewModel = exportViewModel;
            ExportSettingsVisible = true;
            
            ParentEnabled = false;
            WindowManager.LaunchTouchKeyboard(rootModel);
            
            return;
        }
        catch (Exception ex)
        {
            MessageBox.Show(StringTable.rq(-586904890) + ex.Message, StringTable.rq(-586882880));
        }
    }
    
    public System.Windows.Input.ICommand CloudImport {
        get {
            if ((this._cloudImport == null))
            {
                this._cloudImport = new RelayCommand(new Action<object>(delegate(object obj)
                            {
                                this.CloudImport_Execute();
                            }));
            }
            return this._cloudImport;
        }
    }
    
    /// <summary>
    /// Opens cloud import over the shared model; its Refresh and RefreshImportExportView events can
    /// replace rootModel while the dialog is open.
    /// </summary>
    private void CloudImport_Execute()
    {
        SureLockWin8.ViewModel.ImportCloudSettingsViewModel cloudImportViewModel = new SureLockWin8.ViewModel.ImportCloudSettingsViewModel(rootModel, _mainMenuViewModel);
        this.cloudImportViewModel = cloudImportViewModel;
        CloudImportViewVisible = System.Windows.Visibility.Visible;            
        ParentEnabled = false;
        WindowManager.LaunchTouchKeyboard(rootModel);
    }
    
    public System.Windows.Input.ICommand Import {
        get {
            if ((this._import == null))
            {
                this._import = new RelayCommand(new Action<object>(delegate(object obj)
                            {
                                this.Import_Execute();
                            }));
            }
            return this._import;
        }
    }
    
    /// <summary>
    /// Same pattern as Export_Execute: the dialog is created and shown, the parent is disabled, the
    /// keyboard is launched, and exceptions end in a message box.
    /// </summary>
    private void Import_Execute()
    {            
        try
        {
            ImportViewModel2 importViewModel = new ImportViewModel2(rootModel);
            importSettingsViewModel = importViewModel;
            ImportSettingsVisible = true;
            
            ParentEnabled = false;
            WindowManager.LaunchTouchKeyboard(rootModel);
            
            return;
        }
        catch (Exception ex)
        {
            MessageBox.Show(StringTable.rq(-586904860) + ex.Message, StringTable.rq(-586882880));
        }
    }
    
    public System.Windows.Input.ICommand Reset {
        get {
            if ((this._reset == null))
            {
                this._reset = new RelayCommand(new Action<object>(delegate(object obj)
                            {
                                this.Reset_Execute();
                            }));
            }
            return this._reset;
        }
    }
    
    /// <summary>
    /// Raises a notification only when the value actually changes; WarningMessageVisible and
    /// AdvancedSettingsVisible notify on every assignment.
    /// </summary>
    public bool SuccessVisible {
        get {
            return this._successVisible;
        }
        set {
            if ((this._successVisible != value))
            {
                this._successVisible = value;
                this.OnPropertyChanged(StringTable.rq(-586905342));
            }
        }
    }
    
    public bool ImportSuccessVisible {
        get {
            return this._importSuccessVisible;
        }
        set {
            if ((this._importSuccessVisible != value))
            {
                this._importSuccessVisible = value;
                this.OnPropertyChanged(StringTable.rq(-586905297));
            }
        }
    }
    
    public bool ResetDialogVisible {
        get {
            return this._resetDialogVisible;
        }
        set {
            if ((this._resetDialogVisible != value))
            {
                this._resetDialogVisible = value;
                this.OnPropertyChanged(StringTable.rq(-586905294));
            }
        }
    }
    
    /// <summary>
    /// Notifies on every assignment, even with an unchanged value, so each show makes the view read
    /// warningMessageViewModel again and get a new dialog.
    /// </summary>
    public bool WarningMessageVisible {
        get {
            return this._warningMessageVisible;
        }
        set {
            this._warningMessageVisible = value;
            this.OnPropertyChanged(StringTable.rq(-586905253));
            
        }
    }
    
    public bool ExportErrorVisible {
        get {
            return this._exportErrorVisible;
        }
        set {
            if ((this._exportErrorVisible != value))
            {
                this._exportErrorVisible = value;
                this.OnPropertyChanged(StringTable.rq(-586905217));
            }
        }
    }
    
    public bool AdvancedSettingsVisible {
        get {
            return this._advancedSettingsVisible;
        }
        set {
            this._advancedSettingsVisible = value;
            this.OnPropertyChanged(StringTable.rq(-586905212));
        }
    }
    
    public bool ImportSettingsVisible {
        get {
            return this._importSettingsVisible;
        }
        set {
            if ((this._importSettingsVisible != value))
            {
                this._importSettingsVisible = value;
                this.OnPropertyChanged(StringTable.rq(-586905178));
            }
        }
    }
    
    public Visibility MessageBoxVisible {
        get {
            return this._messageBoxVisible;
        }
        set {
            this._messageBoxVisible = value;
            this.OnPropertyChanged(StringTable.rq(-586885008));
        }
    }
    
    public Visibility CloudExportViewVisible {
        get {
            return this._cloudExportViewVisible;
        }
        set {
            this._cloudExportViewVisible = value;
            this.OnPropertyChanged(StringTable.rq(-586905142));
        }
    }
    
    public Visibility CloudImportViewVisible {
        get {
            return this._cloudImportViewVisible;
        }
        set {
            this._cloudImportViewVisible = value;
            this.OnPropertyChanged(StringTable.rq(-586905105));
        }
    }
    
    public Visibility AutoImportCloudViewVisible {
        get {
            return this._autoImportCloudViewVisible;
        }
        set {
            this._autoImportCloudViewVisible = value;
            this.OnPropertyChanged(StringTable.rq(-586905104));
        }
    }
    
    public bool ExportSettingsVisible {
        get {
            return this._exportSettingsVisible;
        }
        set {
            if ((this._exportSettingsVisible != value))
            {
                this._exportSettingsVisible = value;
                this.OnPropertyChanged(StringTable.rq(-586905583));
            }
        }
    }
    
    /// <summary>
    /// Only disables the parent and shows the warning; the actual reset starts from
    /// WarningMessageViewModel_Reset after the user confirms.
    /// </summary>
    private void Reset_Execute()
    {      
        ParentEnabled = false;
        WarningMessageVisible = true;           
    }
    
    public System.Windows.Input.ICommand Done {
        get {
            if ((this._done == null))
            {
                this._done = new RelayCommand(new Action<object>(delegate(object obj)
                            {
                                this.Done_Execute();
                            }));
            }
            return this._done;
        }
    }
    
    /// <summary>
    /// Saved subscribers see the model before it is written to file. If SaveModelToFile throws,
    /// Closed is not raised and the display listener stays attached. Removing the handler with a
    /// new delegate works because delegate equality compares target and method.
    /// </summary>
    private void Done_Execute()
    {
        if (SavedEventHandler != null)
        {
            SavedEventHandler(rootModel);
        }
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
        RaiseClosed();
        Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(this.SystemEvents_DisplaySettingsChanged);
    }

}
