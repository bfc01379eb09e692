using System;
using System.Data.SQLite;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Enum;
using Utility.Logger;
using Utility.Model;

/// <summary>
/// Exposes observable properties and command handling logic over SureLockAnalytics Model
/// </summary>
public sealed class AnalyticsSettingsViewModel : ViewModelBase
{
    /// <summary>
    /// <see cref="AddCompleted"/>
    /// </summary>
    EventHandler OnProcessCompleted;

    /// <summary>
    /// Title of the main menu before this screen was opened
    /// </summary>
    string _title;

    /// <summary>
    /// Hold refernce to main menu view model
    /// </summary>
    private MainMenuViewModel _reference;

    private double _settingsListHeight;
    private MessageBoxViewModel _messageBoxViewModel;
    private string _daysofWeek;
    private string _exportData;
    private string _clearData;
    private string _scheduleExportSummaryText;
    private string _scheduleExportTypeSummaryText;
    private string _exportAndClearSummaryText;
    private string _scheduleExportTimeText;
    private bool _clearnEnable;
    private string _analyticsBkgColor;
    private string _scheduleExportBkgColor;
    private string _scheduleExportTypeBkgColor;
    private string _scheduleExspt;
    private string _scheduleExsptType;
    private string _analytics;
    private bool _analyticsEnable;
    private bool _scheduleExportEnable;
    private bool _scheduleExportTypeEnable;
    private DaysSettingsViewModel _daysOfWeekViewModel;
    private ScheduleTimeViewModel _timePickerViewModel;
    private ExportViewModel2 _exportAnalyticsViewModel;
    private ExportSettingsViewModel _scheduleExportViewModel;
    private RelayCommand _sureLockAnalytics;
    private RelayCommand _exportAnalytics;
    private RelayCommand _clearAnalytics;
    private RelayCommand _scheduleExport;
    private RelayCommand _scheduleExportSettings;
    private RelayCommand _exportAt;
    private RelayCommand _daysOfWeek;
    private ICommand _clearAnalyticsAfterExport;
    private RelayCommand _done;
    private Visibility _messageBoxViewVisibility = Visibility.Collapsed;
    private Visibility _scheduleExportVisible = Visibility.Collapsed;
    /// <summary>
    /// Public field behind ParentEnabled; writing it directly raises no change notification.
    /// </summary>
    public bool parentEnabled = true;
    /// <summary>
    /// These start values use the same keys as the disabled branch of UpdateClearAnalyticsSection,
    /// so the section looks disabled before Initialize runs.
    /// </summary>
    private string _clearTextColor = StringTable.GetString(-586884439);
    private string _clearnBkgColor = StringTable.GetString(-586884457);
    private Visibility _timePickerVisible = Visibility.Collapsed;
    private Visibility _daysOfWeekVisibile = Visibility.Collapsed;
    private Visibility _analyticsExportVisible = Visibility.Collapsed;

    /// <summary>
    /// Initializes the analytics settings view model
    /// </summary>
    /// <param name="rootModel">Object of <see cref="RootModel"/></param>
    /// <param name="mainMenu">Main menu whose title is shown while this screen is open</param>
    public AnalyticsSettingsViewModel(RootModel rootModel, MainMenuViewModel mainMenu)
    {
        // The title is captured before Initialize overwrites it, so Handle_Done can restore it.
        this._title = mainMenu.TitleText;
        this._reference = mainMenu;
        this.rootModel = rootModel;
        Initialize();
        // SystemEvents is static and keeps a reference to this instance until Handle_Done removes
        // the handler.
        SystemEvents.DisplaySettingsChanged += new EventHandler(HandleDisplaySettingsChanged);
    }

    /// <summary>
    /// Registers for completion event
    /// </summary>
    /// <param name="_event">Pass an EventHandler</param>
    public void AddCompleted(EventHandler _event)
    {
        // Same compare-and-swap subscribe loop as the other dialogs: retry until the field still
        // holds the snapshot the new list was built from.
        EventHandler handler = this.OnProcessCompleted;
        EventHandler assumed;
        do
        {
            assumed = handler;
            EventHandler newHandler = (EventHandler)Delegate.Combine(assumed, _event);
            handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.OnProcessCompleted, newHandler, assumed);
        } while (handler != assumed);
    }

    /// <summary>
    /// Unregisters for completion event
    /// </summary>
    /// <param name="_event">Pass an EventHandler</param>
    public void RemoveCompleted(EventHandler _event)
    {
        // Same loop with Delegate.Remove; removing an unregistered handler leaves the list
        // unchanged.
        EventHandler handler = this.OnProcessCompleted;
        EventHandler assumed;
        do
        {
            assumed = handler;
            EventHandler newHandler = (EventHandler)Delegate.Remove(assumed, _event);
            handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.OnProcessCompleted, newHandler, assumed);
        } while (handler != assumed);
    }

    /// <summary>
    /// Handling display settings change
    /// </summary>
    private void HandleDisplaySettingsChanged(object sender, EventArgs e)
    {
        UpdateSettingsListHeight();
    }

    /// <summary>
    /// Scales the settings list height to the primary screen height
    /// </summary>
    private void UpdateSettingsListHeight()
    {
        double screenHeight = SystemParameters.PrimaryScreenHeight;
        // Scales a 650-unit list against a 768-high reference screen, e.g. a height of 1080 gives
        // 1080 * 650 / 768 ≈ 914.06.
        SettingsListHeight = screenHeight * 650d / 768d;
    }

    /// <summary>
    /// Sets the title and the initial state of all sections
    /// </summary>
    private void Initialize()
    {
        if (this._reference != null)
        {
            this._reference.TitleText = StringTable.GetString(-586910432);
        }
        UpdateSettingsListHeight();
        // The analytics section goes first. The schedule section then needs both checkboxes on,
        // and the days summary checks the same pair.
        UpdateAnalyticsSection(sureLockAnalyticsCheckBox);
        UpdateScheduleExportSection(sureLockAnalyticsCheckBox && scheduleExportCheckBox);
        // This runs before UpdateClearAnalyticsSection, so the record count read there reflects
        // whatever this call writes.
        AnalyticsExporter.RecordLaunch(this.rootModel, StringTable.GetString(-586910432), string.Empty);
        UpdateClearAnalyticsSection();
        UpdateDaysofWeekSummary(this.rootModel.ssModel.AnalyticsModel.daysofWeek);
    }

    /// <summary>
    /// Deletes the analytics data from the database
    /// </summary>
    public static void ClearAnalyticsData()
    {
        // A connection is opened and closed per call; exceptions from Open or ExecuteNonQuery
        // propagate to the caller.
        SQLiteConnection connection = new SQLiteConnection(StringTable.GetString(-586879579));
        connection.Open();
        new SQLiteCommand(StringTable.GetString(-586910391), connection).ExecuteNonQuery();
        connection.Close();
    }

    /// <summary>
    /// Deletes the analytics data and refreshes the "Clear Analytics" section
    /// </summary>
    public void ClearAndRefreshAnalytics()
    {
        ClearAnalyticsData();
        UpdateClearAnalyticsSection();
    }

    /// <summary>
    /// Enables "Clear Analytics" only when analytics is on and the database holds records
    /// </summary>
    private void UpdateClearAnalyticsSection()
    {
        // Both conditions are needed. The record count is queried again on every refresh, not
        // cached.
        if (this.rootModel.ssModel.AnalyticsModel.EnableAnalytics && AnalyticsExporter.GetRecordCount() > 0)
        {
            this.clearAnalyticsEnable = true;
            this.clearAnalyticsBackgroundColor = StringTable.GetString(-586875701);
            this.clearAnalyticsTextColor = StringTable.GetString(-586884475);
            return;
        }
        this.clearAnalyticsEnable = false;
        this.clearAnalyticsBackgroundColor = StringTable.GetString(-586884457);
        this.clearAnalyticsTextColor = StringTable.GetString(-586884439);
    }

    /// <summary>
    /// Sets the state of the "SureLock Analytics" section
    /// </summary>
    /// <param name="isEnabled">Whether analytics is enabled</param>
    private void UpdateAnalyticsSection(bool isEnabled)
    {
        if (isEnabled)
        {
            this.analyticsSectionEnable = true;
            this.analyticsSectionBackgroundColor = StringTable.GetString(-586875701);
            this.analyticsSectionTextColor = StringTable.GetString(-586884475);
            this.ExportAnalyticsDataSummary = StringTable.GetString(-586910240);
            this.ClearAnalyticsDataSummary = StringTable.GetString(-586910700);
            this.ScheduleExportSummary = StringTable.GetString(-586910647);
            return;
        }
        this.analyticsSectionEnable = false;
        this.analyticsSectionBackgroundColor = StringTable.GetString(-586884457);
        this.analyticsSectionTextColor = StringTable.GetString(-586884439);
        this.ExportAnalyticsDataSummary = StringTable.GetString(-586910603);
        this.ClearAnalyticsDataSummary = StringTable.GetString(-586910603);
        this.ScheduleExportSummary = StringTable.GetString(-586910603);
    }

    /// <summary>
    /// Sets the state of the "Schedule Export" sections
    /// </summary>
    /// <param name="isEnabled">Whether scheduled export is enabled</param>
    private void UpdateScheduleExportSection(bool isEnabled)
    {
        if (isEnabled)
        {
            // The getter of scheduleExportTime reads ExportAt from the model while both checkboxes
            // are on, so this assignment mainly raises its change notification.
            this.scheduleExportTime = this.rootModel.ssModel.AnalyticsModel.ExportAt;
            UpdateDaysofWeekSummary(this.rootModel.ssModel.AnalyticsModel.daysofWeek);
            this.ScheduleExportTypeSummary = StringTable.GetString(-586910552);
            this.scheduleExportTypeEnable = true;
            this.scheduleExportTypeBackgroundColor = StringTable.GetString(-586875701);
            this.scheduleExportTypeTextColor = StringTable.GetString(-586884475);
            this.ExportAndClearSummary = StringTable.GetString(-586910501);
            // Inside an enabled schedule, the export-settings section also requires ExportTo to be
            // Local. The export-type section stays enabled either way.
            if (this.rootModel.ssModel.AnalyticsModel.ExportTo == ExportType.Local)
            {
                this.scheduleExportSectionEnable = true;
                this.scheduleExportSectionBackgroundColor = StringTable.GetString(-586875701);
                this.scheduleExportSectionTextColor = StringTable.GetString(-586884475);
                return;
            }
            this.scheduleExportSectionEnable = false;
            this.scheduleExportSectionBackgroundColor = StringTable.GetString(-586884457);
            this.scheduleExportSectionTextColor = StringTable.GetString(-586884439);
            return;
        }
        // Disabled path: time, days, type and export-and-clear summaries all fall back to the same
        // placeholder key, and both sub-sections are greyed out.
        this.scheduleExportTime = StringTable.GetString(-586908920);
        UpdateDaysofWeekSummary(this.rootModel.ssModel.AnalyticsModel.daysofWeek);
        this.ScheduleExportTypeSummary = StringTable.GetString(-586908920);
        this.scheduleExportSectionEnable = false;
        this.scheduleExportSectionBackgroundColor = StringTable.GetString(-586884457);
        this.scheduleExportSectionTextColor = StringTable.GetString(-586884439);
        this.ExportAndClearSummary = StringTable.GetString(-586908920);
        this.scheduleExportTypeEnable = false;
        this.scheduleExportTypeBackgroundColor = StringTable.GetString(-586884457);
        this.scheduleExportTypeTextColor = StringTable.GetString(-586884439);
    }

    /// <summary>
    /// Builds the "DaysofWeek" summary text from the selected days
    /// </summary>
    /// <param name="days">Selected days of week</param>
    private void UpdateDaysofWeekSummary(DaysofWeekModel days)
    {
        // A real days summary is built only when analytics and scheduled export are both on.
        // Otherwise the shared placeholder text is shown.
        if (sureLockAnalyticsCheckBox && scheduleExportCheckBox)
        {
            // All days unchecked gets its own text. This also means the loop below appends at
            // least once, so LastIndexOf finds a separator.
            if (!days.Sunday && !days.Monday && !days.Tuesday && !days.Wednesday && !days.Thursday && !days.Friday && !days.Saturday)
            {
                this.daysofWeekSummary = StringTable.GetString(-586908896);
                return;
            }

            string separator = StringTable.GetString(-586880128);
            // Every public property of DaysofWeekModel is read and cast to bool, so a non-bool
            // public property would throw InvalidCastException. The property name itself is the
            // displayed day text.
            PropertyInfo[] properties = days.GetType().GetProperties();
            this.daysofWeekSummary = string.Empty;
            foreach (PropertyInfo property in properties)
            {
                if ((bool)property.GetValue(days, null))
                {
                    this.daysofWeekSummary += property.Name + separator;
                }
            }

            // Drop the trailing separator and format the remaining ones
            int lastIndex = this.daysofWeekSummary.LastIndexOf(separator);
            StringBuilder builder = new StringBuilder(this.daysofWeekSummary);
            // Only the first character of the trailing separator is overwritten with a space. The
            // remaining separators are replaced next.
            builder[lastIndex] = ' ';
            this.daysofWeekSummary = builder.ToString();
            // The separator is passed as a regex pattern, so its characters are read as regex
            // syntax, not as literal text.
            this.daysofWeekSummary = Regex.Replace(this.daysofWeekSummary, separator, StringTable.GetString(-586908840));
            return;
        }
        this.daysofWeekSummary = StringTable.GetString(-586908920);
    }

    /// <summary>
    /// Get or Set SettingsListHeight
    /// </summary>
    public double SettingsListHeight
    {
        get
        {
            return this._settingsListHeight;
        }
        set
        {
            this._settingsListHeight = value;
            this.OnPropertyChanged(StringTable.GetString(-586884308));
        }
    }

    /// <summary>
    /// Set MessageBoxView model
    /// </summary>
    public MessageBoxViewModel messageBoxViewModel
    {
        get
        {
            return this._messageBoxViewModel;
        }
        set
        {
            // Every assignment hooks the handler onto the new instance. A new message box model is
            // created on each Clear Analytics click.
            this._messageBoxViewModel = value;
            // Sets Event Handling
            this._messageBoxViewModel.AddChangedHandler(new EventHandler<EventArgs>(this.HandleMessageBoxViewCompleted));
            this.OnPropertyChanged(StringTable.GetString(-586884938));
        }
    }

    /// <summary>
    /// Handling MessageBoxView
    /// </summary>
    /// <param name="sender">Object of MessageBoxView</param>
    /// <param name="e">Empty Arguments</param>
    private void HandleMessageBoxViewCompleted(object sender, EventArgs e)
    {
        //Clear the data and refresh "Clear Analytics" section
        ClearAndRefreshAnalytics();
        //Handling Visibility of MessageBoxView
        this.MessageBoxVisible = Visibility.Collapsed;
        //Handling Parent window visibility
        this.ParentEnabled = true;
    }

    /// <summary>
    /// Gets or Sets Visibility of MessageBoxView
    /// </summary>
    public Visibility MessageBoxVisible
    {
        get
        {
            return this._messageBoxViewVisibility;
        }
        set
        {
            this._messageBoxViewVisibility = value;
            this.OnPropertyChanged(StringTable.GetString(-586885008));
        }
    }

    /// <summary>
    /// Gets or Sets Visibility of ScheduleExportView
    /// </summary>
    public Visibility ScheduleExportVisible
    {
        get
        {
            return this._scheduleExportVisible;
        }
        set
        {
            this._scheduleExportVisible = value;
            this.OnPropertyChanged(StringTable.GetString(-586908847));
        }
    }

    /// <summary>
    /// Gets or Sets Parent visibility
    /// </summary>
    public Boolean ParentEnabled
    {
        get
        {
            return this.parentEnabled;
        }
        set
        {
            this.parentEnabled = value;
            this.OnPropertyChanged(StringTable.GetString(-586895978));
        }
    }

    /// <summary>
    /// Gets or Sets "DaysofWeek" Summary text
    /// </summary>
    public String daysofWeekSummary
    {
        get
        {
            return this._daysofWeek;
        }
        set
        {
            this._daysofWeek = value;
            this.OnPropertyChanged(StringTable.GetString(-586908811));
        }
    }

    /// <summary>
    /// Gets or Sets "ExportAnalytics" Summary text
    /// </summary>
    public String ExportAnalyticsDataSummary
    {
        get
        {
            return this._exportData;
        }
        set
        {
            this._exportData = value;
            this.OnPropertyChanged(StringTable.GetString(-586908771));
        }
    }

    /// <summary>
    /// Gets or Sets "Clear Analytics" Summary text
    /// </summary>
    public String ClearAnalyticsDataSummary
    {
        get
        {
            return this._clearData;
        }
        set
        {
            this._clearData = value;
            this.OnPropertyChanged(StringTable.GetString(-586908742));
        }
    }

    /// <summary>
    /// Gets or Sets "ScheduleExport" Summary text
    /// </summary>
    public String ScheduleExportSummary
    {
        get
        {
            return this._scheduleExportSummaryText;
        }
        set
        {
            this._scheduleExportSummaryText = value;
            this.OnPropertyChanged(StringTable.GetString(-586908710));
        }
    }

    /// <summary>
    /// Gets or Sets "ScheduleExport Type" Summary text
    /// </summary>
    public String ScheduleExportTypeSummary
    {
        get
        {
            return this._scheduleExportTypeSummaryText;
        }
        set
        {
            this._scheduleExportTypeSummaryText = value;
            this.OnPropertyChanged(StringTable.GetString(-586908674));
        }
    }

    /// <summary>
    /// Gets or Sets "Export and Clear" Summary text
    /// </summary>
    public String ExportAndClearSummary
    {
        get
        {
            return this._exportAndClearSummaryText;
        }
        set
        {
            this._exportAndClearSummaryText = value;
            this.OnPropertyChanged(StringTable.GetString(-586909154));
        }
    }

    /// <summary>
    /// Gets or Sets "Clear Analytics" TextColor
    /// </summary>
    public String clearAnalyticsTextColor
    {
        get
        {
            return this._clearTextColor;
        }
        set
        {
            this._clearTextColor = value;
            this.OnPropertyChanged(StringTable.GetString(-586909150));
        }
    }

    /// <summary>
    /// Gets or Sets "Schedule Export" time text
    /// </summary>
    public String scheduleExportTime
    {
        get
        {
            // The getter ignores the backing field: while both checkboxes are on it returns
            // ExportAt from the model, otherwise the placeholder.
            if (sureLockAnalyticsCheckBox && scheduleExportCheckBox)
            {
                return this.rootModel.ssModel.AnalyticsModel.ExportAt;
            }
            return StringTable.GetString(-586908920);
        }
        set
        {
            this._scheduleExportTimeText = value;
            this.OnPropertyChanged(StringTable.GetString(-586909116));
        }
    }

    /// <summary>
    /// Gets or Sets "Clear Analytics" BackgroundColor
    /// </summary>
    public String clearAnalyticsBackgroundColor
    {
        get
        {
            return this._clearnBkgColor;
        }
        set
        {
            this._clearnBkgColor = value;
            this.OnPropertyChanged(StringTable.GetString(-586909075));
        }
    }

    /// <summary>
    /// Gets or Sets "Clear Analytics" enable
    /// </summary>
    public Boolean clearAnalyticsEnable
    {
        get
        {
            return this._clearnEnable;
        }
        set
        {
            this._clearnEnable = value;
            this.OnPropertyChanged(StringTable.GetString(-586909047));
        }
    }

    /// <summary>
    /// Gets or Sets "SureLock Analytics" BackgroundColor
    /// </summary>
    public String analyticsSectionBackgroundColor
    {
        get
        {
            return this._analyticsBkgColor;
        }
        set
        {
            this._analyticsBkgColor = value;
            this.OnPropertyChanged(StringTable.GetString(-586909012));
        }
    }

    /// <summary>
    /// Gets or Sets "Schedule Export" BackgroundColor
    /// </summary>
    public String scheduleExportSectionBackgroundColor
    {
        get
        {
            return this._scheduleExportBkgColor;
        }
        set
        {
            this._scheduleExportBkgColor = value;
            this.OnPropertyChanged(StringTable.GetString(-586908986));
        }
    }

    /// <summary>
    /// Gets or Sets "Schedule Export" Type BackgroundColor
    /// </summary>
    public String scheduleExportTypeBackgroundColor
    {
        get
        {
            return this._scheduleExportTypeBkgColor;
        }
        set
        {
            this._scheduleExportTypeBkgColor = value;
            this.OnPropertyChanged(StringTable.GetString(-586908931));
        }
    }

    /// <summary>
    /// Gets or Sets "Schedule Export" TextColor
    /// </summary>
    public String scheduleExportSectionTextColor
    {
        get
        {
            return this._scheduleExspt;
        }
        set
        {
            this._scheduleExspt = value;
            this.OnPropertyChanged(StringTable.GetString(-586909419));
        }
    }

    /// <summary>
    /// Gets or Sets "Schedule Export type" TextColor
    /// </summary>
    public String scheduleExportTypeTextColor
    {
        get
        {
            return this._scheduleExsptType;
        }
        set
        {
            this._scheduleExsptType = value;
            this.OnPropertyChanged(StringTable.GetString(-586909362));
        }
    }

    /// <summary>
    /// Gets or Sets "SureLock Analytics" TextColor
    /// </summary>
    public String analyticsSectionTextColor
    {
        get
        {
            return this._analytics;
        }
        set
        {
            this._analytics = value;
            this.OnPropertyChanged(StringTable.GetString(-586909332));
        }
    }

    /// <summary>
    /// Gets or Sets "SureLock Analytics" enable
    /// </summary>
    public Boolean analyticsSectionEnable
    {
        get
        {
            return this._analyticsEnable;
        }
        set
        {
            this._analyticsEnable = value;
            this.OnPropertyChanged(StringTable.GetString(-586909300));
        }
    }

    /// <summary>
    /// Gets or Sets "Schedule Export" enable
    /// </summary>
    public Boolean scheduleExportSectionEnable
    {
        get
        {
            return this._scheduleExportEnable;
        }
        set
        {
            this._scheduleExportEnable = value;
            this.OnPropertyChanged(StringTable.GetString(-586909295));
        }
    }

    /// <summary>
    /// Gets or Sets "Schedule Export" type enable
    /// </summary>
    public Boolean scheduleExportTypeEnable
    {
        get
        {
            return this._scheduleExportTypeEnable;
        }
        set
        {
            this._scheduleExportTypeEnable = value;
            this.OnPropertyChanged(StringTable.GetString(-586909233));
        }
    }

    /// <summary>
    /// Gets or Sets Visibility of TimePicker
    /// </summary>
    public Visibility TimePickerVisible
    {
        get
        {
            return this._timePickerVisible;
        }
        set
        {
            this._timePickerVisible = value;
            this.OnPropertyChanged(StringTable.GetString(-586909202));
        }
    }

    /// <summary>
    /// Gets or Sets DaysOfWeek Visibility
    /// </summary>
    public Visibility DaysOfWeekVisibile
    {
        get
        {
            return this._daysOfWeekVisibile;
        }
        set
        {
            this._daysOfWeekVisibile = value;
            this.OnPropertyChanged(StringTable.GetString(-586909194));
        }
    }

    /// <summary>
    /// Gets or Sets AnalyticsExport View Visibility
    /// </summary>
    public Visibility exportAnalyticsVisible
    {
        get
        {
            return this._analyticsExportVisible;
        }
        set
        {
            this._analyticsExportVisible = value;
            this.OnPropertyChanged(StringTable.GetString(-586909665));
        }
    }

    /// <summary>
    /// Gets or Sets DaysOfWeek Vmodel
    /// </summary>
    public DaysSettingsViewModel daysofWeekViewModel
    {
        get
        {
            return this._daysOfWeekViewModel;
        }
        set
        {
            this._daysOfWeekViewModel = value;
            // Each Days dialog instance gets its own completion handler, attached when it is
            // assigned.
            this._daysOfWeekViewModel.AddCompleted(new EventHandler<EventArgs>(this.HandledaysOfWeekViewCompleted));
            this.OnPropertyChanged(StringTable.GetString(-586909664));
        }
    }

    /// <summary>
    /// Gets or sets time picker view model
    /// </summary>
    public ScheduleTimeViewModel timePickerViewModel
    {
        get
        {
            return this._timePickerViewModel;
        }
        set
        {
            this._timePickerViewModel = value;
            // Sets Event Handling
            this._timePickerViewModel.AddUpdatedHandler(new EventHandler<EventArgs>((object sender, EventArgs e) =>
            {
                // This is the key the scheduleExportTime setter raises, so the view reads the
                // updated ExportAt from the model again after the picker changes it.
                this.OnPropertyChanged(StringTable.GetString(-586909116));
                this.ParentEnabled = true;
                this.TimePickerVisible = Visibility.Collapsed;
            }));
            this.OnPropertyChanged(StringTable.GetString(-586909626));
        }
    }

    /// <summary>
    /// Handling DaysofWeekView
    /// </summary>
    /// <param name="sender">Object of DaysOfWeek</param>
    /// <param name="e">Empty Args</param>
    void HandledaysOfWeekViewCompleted(object sender, EventArgs e)
    {
        //Handling DaysofWeekVisibility
        UpdateDaysofWeekSummary(this.rootModel.ssModel.AnalyticsModel.daysofWeek);
        this.DaysOfWeekVisibile = Visibility.Collapsed;
    }

    // Handle ExportAnalytics View
    public ExportViewModel2 exportAnalyticsViewModel
    {
        get
        {
            return this._exportAnalyticsViewModel;
        }
        set
        {
            this._exportAnalyticsViewModel = value;
            // Sets Event Handling
            this._exportAnalyticsViewModel.AddClosedHandler(new EventHandler(HandleExportAnalyticsViewOnCancel));
            this.OnPropertyChanged(StringTable.GetString(-586909588));
        }
    }

    /// <summary>
    /// Gets or sets the ScheduleExportViewModel
    /// </summary>
    public ExportSettingsViewModel scheduleExportViewModel
    {
        get
        {
            return this._scheduleExportViewModel;
        }
        set
        {
            this._scheduleExportViewModel = value;
            // Sets Event Handling
            this._scheduleExportViewModel.AddExportConfirmedHandler(new EventHandler<EventArgs>(HandleScheduleExportViewDoneClicked));
            this.OnPropertyChanged(StringTable.GetString(-586909553));
        }
    }

    /// <summary>
    /// Handling ScheduleExport View
    /// </summary>
    /// <param name="sender">Object of ScheduleExportView</param>
    /// <param name="e">Empty Arguments</param>
    private void HandleScheduleExportViewDoneClicked(Object sender, EventArgs e)
    {
        bool isExportAt = this.rootModel.ssModel.AnalyticsModel.ScheduleExport;
        UpdateScheduleExportSection(isExportAt);
        this.ScheduleExportVisible = Visibility.Collapsed;
        //Handling Parent window visibility
        this.ParentEnabled = true;
    }

    /// <summary>
    /// Handling ExportAnalytics View
    /// </summary>
    /// <param name="sender">Object of ExportAnalytics View</param>
    /// <param name="e">Empty Arguments</param>
    private void HandleExportAnalyticsViewOnCancel(Object sender, EventArgs e)
    {
        //Handling Visibility of HandleExportAnalytics View
        this.exportAnalyticsVisible = Visibility.Collapsed;
        //Handling Parent window visibility
        this.ParentEnabled = true;
    }

    /// <summary>
    /// Gets an ICommand for SureLockAnalytics CheckBox
    /// </summary>
    public ICommand ListView_SureLockAnalytics
    {
        get
        {
            // Commands are created lazily once and reused for every binding.
            if (this._sureLockAnalytics == null)
                this._sureLockAnalytics = new RelayCommand(delegate(object param) { Handle_SureLockAnalytics(); });
            return this._sureLockAnalytics;
        }
    }

    /// <summary>
    /// Handling SureLockAnalytics checkbox
    /// </summary>
    private void Handle_SureLockAnalytics()
    {
        // Toggling goes through the property setter, which writes the model and refreshes the
        // dependent sections.
        sureLockAnalyticsCheckBox = !sureLockAnalyticsCheckBox;
    }

    /// <summary>
    /// Gets an ICommand for ExportAnalytics 
    /// </summary>
    public ICommand ListView_ExportAnalytics
    {
        get
        {
            if (this._exportAnalytics == null)
                this._exportAnalytics = new RelayCommand(delegate(object param) { Handle_ExportAnalytics(); });
            return this._exportAnalytics;
        }
    }

    /// <summary>
    /// Handling ExportAnalytics
    /// </summary>
    private void Handle_ExportAnalytics()
    {
        //Handling Parent window visibility
        this.ParentEnabled = false;
        // A fresh export view model per click. Its closed handler collapses the view and
        // re-enables the parent.
        this.exportAnalyticsViewModel = new ExportViewModel2(this.rootModel);
        this.exportAnalyticsVisible = Visibility.Visible;
        //Launch touch keyboard
        WindowManager.LaunchTouchKeyboard(this.rootModel);
    }

    /// <summary>
    /// Gets an ICommand for ClearAnalytics
    /// </summary>
    public ICommand ListView_ClearAnalytics
    {
        get
        {
            if (this._clearAnalytics == null)
                this._clearAnalytics = new RelayCommand(Handle_ClearAnalytics);
            return this._clearAnalytics;
        }
    }

    /// <summary>
    /// Handling clear analytics
    /// </summary>
    private void Handle_ClearAnalytics()
    {
        // Start and end of the clear flow are logged around the record count and the message box
        // setup.
        Logger.LogMessage(StringTable.GetString(-586909551));
        //Get total records in the database
        int totalRecords = AnalyticsExporter.GetRecordCount();
        //Whether the Analytics screen has been opened
        bool isAnalyticsScreenOpened = AnalyticsExporter.IsAnalyticsScreenOpened();

        //Show message box according to the record in the database(totalRecords holds total records in the database)
        ShowMessageBoxOnClearAnalyticsClick(isAnalyticsScreenOpened, totalRecords);
        Logger.LogMessage(StringTable.GetString(-586909514));
    }

    /// <summary>
    /// Showing Message box
    /// </summary>
    /// <param name="isAnalyticsScreenOpened">Analytics screen opened or not</param>
    /// <param name="totalRecords">Total records in the database</param>
    private void ShowMessageBoxOnClearAnalyticsClick(bool isAnalyticsScreenOpened, int totalRecords)
    {
        //Initialize MessageBoxView Model
        this.messageBoxViewModel = new MessageBoxViewModel();
        //Set Title of Message Box
        this.messageBoxViewModel.Title = StringTable.GetString(-586910432);

        //Scenario-1) If Analytics screen is opened atleast for once
        if (isAnalyticsScreenOpened)
        {
            //When only record of Analytics screen where launched then present another message 
            if (totalRecords == 1)
            {
                // Exactly one record after the screen was opened gets its own message. Any other
                // count is inserted into the text between two fixed parts.
                this.messageBoxViewModel.Message = StringTable.GetString(-586909473);
            }
            else
            {
                //Set Message in the Message Box 
                this.messageBoxViewModel.Message = StringTable.GetString(-586909472) + totalRecords + StringTable.GetString(-586909456);
            }
        }
        //Scenario-2) Analytics screen was never opened
        else
        {
            // Never-opened path: the message does not include the record count.
            this.messageBoxViewModel.Message = StringTable.GetString(-586907876);
        }

        //Show confirmation message on Clear Analytics Click
        this.messageBoxViewModel.Message += StringTable.GetString(-586907860);

        //Set Parent window Enabled to false
        this.ParentEnabled = false;
        //Show confirmation message on Clear Analytics Click
        this.MessageBoxVisible = Visibility.Visible;
    }

    /// <summary>
    /// Gets an ICommand for ScheduleExport
    /// </summary>
    public ICommand ListView_ScheduleExport
    {
        get
        {
            if (this._scheduleExport == null)
                this._scheduleExport = new RelayCommand(delegate(object param) { Handle_ScheduleExport(); });
            return this._scheduleExport;
        }
    }

    /// <summary>
    /// Gets an ICommand for ScheduleExport settings
    /// </summary>
    public ICommand ListView_ScheduleExportSettings
    {
        get
        {
            if (this._scheduleExportSettings == null)
                this._scheduleExportSettings = new RelayCommand(Handle_ScheduleExportSettings);
            return this._scheduleExportSettings;
        }
    }

    /// <summary>
    /// Handling ScheduleExport
    /// </summary>
    private void Handle_ScheduleExport()
    {
        scheduleExportCheckBox = !scheduleExportCheckBox;
    }

    /// <summary>
    /// Handling ScheduleExport settings
    /// </summary>
    private void Handle_ScheduleExportSettings()
    {
        //Handling Parent window visibility
        this.ParentEnabled = false;
        // A fresh settings view model per click. HandleScheduleExportViewDoneClicked refreshes the
        // sections and re-enables the parent.
        this.scheduleExportViewModel = new ExportSettingsViewModel(this.rootModel);
        this.ScheduleExportVisible = Visibility.Visible;
    }

    /// <summary>
    /// Gets an ICommand for ExportAt
    /// </summary>
    public ICommand ListView_ExportAt
    {
        get
        {
            if (this._exportAt == null)
                this._exportAt = new RelayCommand(Handle_ExportAt);
            return this._exportAt;
        }
    }

    /// <summary>
    /// Handling ExportAt TimePicker
    /// </summary>
    private void Handle_ExportAt()
    {
        //Handling Parent window visibility
        this.ParentEnabled = false;
        //TimePickerView Model
        ScheduleTimeViewModel timePicker = new ScheduleTimeViewModel(this.rootModel, 2);
        timePicker.Title = StringTable.GetString(-586907844);
        // Set user's previously selected time value in the Timepicker control.
        try
        {
            // A null or empty ExportAt leaves the picker at its default. A value DateTime.Parse
            // rejects is logged and swallowed, so the picker still opens.
            if (!string.IsNullOrEmpty(this.rootModel.ssModel.AnalyticsModel.ExportAt))
            {
                // Convert time string back to DateTime object to set
                timePicker.Time = DateTime.Parse(this.rootModel.ssModel.AnalyticsModel.ExportAt);
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }

        // Assigned after Time is set; the setter attaches the update handler that closes the
        // picker.
        this.timePickerViewModel = timePicker;
        //Handling Visibility
        this.TimePickerVisible = Visibility.Visible;
    }

    /// <summary>
    /// Gets an ICommand for DaysOfWeek
    /// </summary>
    public ICommand ListView_DaysOfWeek
    {
        get
        {
            if (this._daysOfWeek == null)
                this._daysOfWeek = new RelayCommand(delegate(object param) { Handle_DaysOfWeek(); });
            return this._daysOfWeek;
        }
    }

    /// <summary>
    /// Handling DaysOfWeek
    /// </summary>
    private void Handle_DaysOfWeek()
    {
        this.daysofWeekViewModel = new DaysSettingsViewModel(this.rootModel, this._reference, true);
        this.DaysOfWeekVisibile = Visibility.Visible;
    }

    /// <summary>
    /// Gets an ICommand for ClearAnalyticsAfterExport CheckBox
    /// </summary>
    public ICommand ListView_ClearAnalyticsAfterExport
    {
        get
        {
            if (this._clearAnalyticsAfterExport == null)
                this._clearAnalyticsAfterExport = new RelayCommand(delegate(object param) { Handle_ClearAnalyticsAfterExport(); });
            return this._clearAnalyticsAfterExport;
        }
    }

    /// <summary>
    /// Handling ClearAnalyticsAfterExport
    /// </summary>
    private void Handle_ClearAnalyticsAfterExport()
    {
        clearAnalyticsCheckBox = !clearAnalyticsCheckBox;
    }

    /// <summary>
    /// Gets an ICommand for Done Click Button
    /// </summary>
    public ICommand ListView_Done
    {
        get
        {
            if (this._done == null)
                this._done = new RelayCommand(Handle_Done);
            return this._done;
        }
    }

    /// <summary>
    /// Handling Done click
    /// </summary>
    private void Handle_Done()
    {
        // The model is saved before completion listeners run, so they act on the saved state.
        AppHelpers.SaveModelToFile(this.rootModel, String.Empty, false);

        //Handling Title text
        if (this._reference != null)
        {
            //Revert to old title
            this._reference.TitleText = this._title;
        }

        //Handling completion
        if (this.OnProcessCompleted != null)
        {
            // Listeners receive null EventArgs, not EventArgs.Empty.
            OnProcessCompleted.Invoke(this, null);
        }

        // A new delegate for the same target and method compares equal, so this removes the
        // handler added in the constructor.
        SystemEvents.DisplaySettingsChanged -= new EventHandler(HandleDisplaySettingsChanged);
    }

    /// <summary>
    /// Gets or Sets status of SureLockAnalytics CheckBox
    /// If true=>SureLockAnalytics Checkbox is checked
    /// If false=>SureLockAnalytics Checkbox is unchecked
    /// </summary>
    public Boolean sureLockAnalyticsCheckBox
    {
        get
        {
            return this.rootModel.ssModel.AnalyticsModel.EnableAnalytics;
        }
        set
        {
            // Writes straight into the model; the change is saved to file only in Handle_Done.
            this.rootModel.ssModel.AnalyticsModel.EnableAnalytics = value;
            UpdateAnalyticsSection(value);
            // Runs after the model write, because the clear section reads EnableAnalytics again.
            UpdateClearAnalyticsSection();
            //if Analytics is enabled and export is on then enable export related options
            UpdateScheduleExportSection(value && scheduleExportCheckBox);
            this.OnPropertyChanged(StringTable.GetString(-586907828));
        }
    }

    /// <summary>
    /// Gets or Sets status of ScheduleExport CheckBox
    /// If true=>ScheduleExport Checkbox is checked
    /// If false=>ScheduleExport Checkbox is unchecked
    /// </summary>
    public Boolean scheduleExportCheckBox
    {
        get
        {
            return this.rootModel.ssModel.AnalyticsModel.ScheduleExport;
        }
        set
        {
            this.rootModel.ssModel.AnalyticsModel.ScheduleExport = value;
            UpdateScheduleExportSection(value);
            this.OnPropertyChanged(StringTable.GetString(-586907796));
        }
    }

    /// <summary>
    /// Gets or Sets status of ClearAnalyticsAfterExport CheckBox
    /// If true=>ClearAnalyticsAfterExport Checkbox is checked
    /// If false=>ClearAnalyticsAfterExport Checkbox is unchecked
    /// </summary>
    public Boolean clearAnalyticsCheckBox
    {
        get {
            return this.rootModel.ssModel.AnalyticsModel.ClearDataAfterExport; 
        }
        set {
            this.rootModel.ssModel.AnalyticsModel.ClearDataAfterExport = value; 
            this.OnPropertyChanged(StringTable.GetString(-586907791)); 
        }
    }

    /// <summary>
    /// These adapters let RelayCommand's object-parameter delegate call the parameterless handlers.
    /// </summary>
    void Handle_ClearAnalytics(object param) { Handle_ClearAnalytics(); }
    void Handle_ScheduleExportSettings(object param) { Handle_ScheduleExportSettings(); }
    void Handle_ExportAt(object param) { Handle_ExportAt(); }
    void Handle_Done(object param) { Handle_Done(); }
}
