/*
 * Backs the timeout and power settings screen: it exposes bindable check states, summary strings,
 * colors and enable flags computed from rootModel.ssModel.TimeoutSettingsModel, and writes the
 * lid, power-button and sleep-button actions into the active Windows power scheme. Toggling a row
 * goes through a checkbox setter, which first restyles the dependent rows with the Apply*State
 * methods, then stores the value in the model and raises notifications for the summaries that read
 * it. Detail rows open child view models as popups. The launcher creates the child, assigns it to
 * a property whose setter subscribes to the child's close or choice event, shows it and usually
 * disables the list. The handler then hides it, re-enables the list and refreshes the matching
 * summary. The full constructor swaps the menu title and subscribes to display changes.
 * ListView_DoneExecute saves the model, sets the execution state, restores the title, raises the
 * close event and unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using SureLockWin8.Model;
using System.Windows.Input;
using Utility.Model;
using Utility.Common;
using Utility.Logger;


/// <summary>
/// rootModel, OnPropertyChanged and SetProperty are not declared here and come from ViewModelBase.
/// Every model-backed property reads rootModel.ssModel.TimeoutSettingsModel, so rootModel must be
/// assigned before any binding reads them.
/// </summary>
public sealed class SleepSettingsViewModel : ViewModelBase
{
    #region Private Member Variables
    /// <summary>
    /// Initial colors for the idle timeout row; the full constructor's ApplyIdleTimeoutState call
    /// overwrites them with TimeoutSettingsConstants values before the view can bind.
    /// </summary>
    private String idleTimeoutBackgroundColor = "#FFD2D2D2";
    private String idleTimeoutTextColorStr = "#FF000000";
    /// <summary>
    /// Menu title captured in the full constructor and written back by ListView_DoneExecute,
    /// because the constructor replaces the menu title while this screen is open.
    /// </summary>
    private string parentTitle;
    /// <summary>
    /// Multicast close callback, changed only through AddFinished and RemoveFinished and invoked
    /// from ListView_DoneExecute.
    /// </summary>
    private EventHandler<EventArgs> _closeRequested;
    private MainMenuViewModel _wizardPageBase;
    /// <summary>
    /// Backing value for SettingsListHeight, recomputed from the primary screen height on
    /// construction and on every display settings change.
    /// </summary>
    private double settingslistheight;
    private string daysOfWeekSummaryMessage;
    private bool parentEnabled = true;
    /// <summary>
    /// Colors for the schedule, schedule-options and AC rows; the Apply*State methods rewrite them
    /// whenever a related checkbox changes.
    /// </summary>
    string schedulePreventSuspendTextColorStr = "#FF000000";
    string schedulePreventSuspendBackgroundColorStr = "#FFD2D2D2";
    string schedulePreventSuspendOptionsTextColorStr = "#FF000000";
    string acPreventSuspendTextColorStr = "#FF000000";
    string schedulePreventSuspendOptionsBackgroundColorStr = "#FFD2D2D2";
    string acPreventSuspendBackgroundColorStr = "#FFD2D2D2";

    #region Idle Timeout private settings

    private bool idleTimeoutEnabled;
    private string idleTimeoutAppName;
    /// <summary>
    /// Holds the formatted text built by SetIdleTimeoutSummaryLabelStrings, not the number of
    /// seconds stored in the model.
    /// </summary>
    private string idleTimeoutIntervalString;
    /// <summary>
    /// Despite its name this backs SchedulePreventSuspendEnable, the enable flag of the schedule
    /// row, not a checked state.
    /// </summary>
    private bool scheduleSuspendCheckBox;
    /// <summary>
    /// Backs SchedulePreventSuspendOptionsEnable; the AC checked value itself lives in the model,
    /// and acPreventSuspendEnabled below backs ACPreventSuspendEnable.
    /// </summary>
    private bool acPreventSuspendCheckBox;
    private bool acPreventSuspendEnabled;
    #endregion


    #region Visibility of pop ups

    /// <summary>
    /// Every popup starts collapsed; a Launch method makes one visible and the popup's close
    /// handler collapses it again.
    /// </summary>
    private Visibility idleTimeoutApplicationPopupVisible = Visibility.Collapsed;
    private Visibility idleTimeoutIntervalPopupVisible = Visibility.Collapsed;
    private Visibility timePickerVisible = Visibility.Collapsed;
    private Visibility powerButtonLidViewVisible = Visibility.Collapsed;
    private Visibility daysOfWeekPopVisible = Visibility.Collapsed;
    #endregion

    #region Commands Binded to some Events
    /// <summary>
    /// Each field is filled on first read by the matching ICommand getter below and reused
    /// afterwards.
    /// </summary>
    RelayCommand _ListView_PreventSuspend;
    RelayCommand _ListView_IdleTimeout;
    RelayCommand _ListView_ACPreventSuspend;
    RelayCommand _ListView_ScheduleSuspend;
    RelayCommand _ListView_StartAt;
    RelayCommand _ListView_EndAt;
    RelayCommand _ListView_DaysOfWeek;
    RelayCommand _ListView_LidAction;
    RelayCommand _ListView_PowerAction;
    RelayCommand _ListView_SleepAction;
    RelayCommand _ListView_IdleTimeoutApplication;
    RelayCommand _ListView_CloseOpenApplications;
    RelayCommand _ListView_Done;
    #endregion

    #region Popup ViewModels      
    /// <summary>
    /// Child view models currently shown as popups; each is replaced by a new instance every time
    /// its popup opens.
    /// </summary>
    PowerOptionsViewModel _powerButtonLidViewModel;
    IdleTimeoutApplicationViewModel _idleTimeoutApplicationViewModel;
    ScreensaverTimeoutViewModel _idleTimeoutIntervalViewModel;
    ScheduleTimeViewModel _timePickerViewModel;
    DaysSettingsViewModel _daysOfWeekViewModel;
    #endregion
    #endregion

    #region Constructor
    /// <summary>
    /// Assigns no model and subscribes nothing, so the model-backed properties have no model to
    /// read until rootModel is set elsewhere.
    /// </summary>
    public SleepSettingsViewModel()
    {

    }

    /// <summary>
    /// wizardPageBase must not be null here: its title is read on the first line, and the later
    /// null check only guards the title write.
    /// </summary>
    public SleepSettingsViewModel(RootModel model, MainMenuViewModel wizardPageBase)
    {
        this.parentTitle = wizardPageBase.TitleText;
        this._wizardPageBase = wizardPageBase;
        // Assigned before the calls below, since each of them reads TimeoutSettingsModel.
        rootModel = model;
        // Restyles the schedule, options and AC rows from the stored PreventSuspend value without
        // going through the setter, so nothing is written back to the model.
        ApplyPreventSuspendState(PreventSuspendCheckbox);
        SetDaysOfWeekSummary(rootModel.ssModel.TimeoutSettingsModel.daysofWeek);
        // Pushes the stored lid, power-button and sleep-button actions into the active power
        // scheme as soon as the screen opens.
        ApplyCurrentPowerPolicies();
        SetIdleTimeoutSummaryLabelStrings();
        ApplyIdleTimeoutState(IdleTimeoutCheckbox);
        SetDynamicHeights();
        if (this._wizardPageBase != null)
        {
            this._wizardPageBase.TitleText = StringLiterals.TIMEOUT_POWER_SETTINGS_STRING;
        }
        // SystemEvents is static, so this subscription keeps the instance reachable until
        // ListView_DoneExecute removes it.
        Microsoft.Win32.SystemEvents.DisplaySettingsChanged += Screen_ResolutionChanged;
    }

    /// <summary>
    /// Lightweight constructor that only re-applies the stored button actions to the power scheme.
    /// It makes no title change, styling or display subscription, and _wizardPageBase stays null.
    /// </summary>
    public SleepSettingsViewModel(RootModel model)
    {
        rootModel = model;
        ApplyCurrentPowerPolicies();
    }

    #endregion

    #region Callback for resolution changed event
    /// <summary>
    /// Recomputing the height on a display change lets the list follow a rotation or resolution
    /// change.
    /// </summary>
    private void Screen_ResolutionChanged(object sender, EventArgs e)
    {
        SetDynamicHeights();
    }
    #endregion


    #region Events-To Open Popup Window for details
    /// <summary>
    /// Adds a close handler without a lock. It reads the current delegate, builds the combined one
    /// and publishes it with Interlocked.CompareExchange. If another thread swapped _closeRequested
    /// in between, it retries, so no concurrent add or remove is lost.
    /// </summary>
    public void AddFinished(EventHandler<EventArgs> closeRequested)
    {
        EventHandler<EventArgs> closeRequestedEventHandler = _closeRequested;
        EventHandler<EventArgs> prevEventHandler;
        do
        {
            prevEventHandler = closeRequestedEventHandler;
            EventHandler<EventArgs> newEventHandler = (EventHandler<EventArgs>)Delegate.Combine(prevEventHandler, closeRequested);
            closeRequestedEventHandler = Interlocked.CompareExchange(ref _closeRequested, newEventHandler, prevEventHandler);
        }
        while ((object)closeRequestedEventHandler != (object)prevEventHandler);
    }

    /// <summary>
    /// Mirror of AddFinished using Delegate.Remove. Removing a handler that was never added leaves
    /// the list unchanged, and removing the last one leaves _closeRequested null.
    /// </summary>
    public void RemoveFinished(EventHandler<EventArgs> closeRequested)
    {
        EventHandler<EventArgs> closeRequestedEventHandler = _closeRequested;
        EventHandler<EventArgs> prevEventHandler;
        do
        {
            prevEventHandler = closeRequestedEventHandler;
            EventHandler<EventArgs> newEventHandler = (EventHandler<EventArgs>)Delegate.Remove(prevEventHandler, closeRequested);
            closeRequestedEventHandler = Interlocked.CompareExchange(ref _closeRequested, newEventHandler, prevEventHandler);
        } while ((object)closeRequestedEventHandler != (object)prevEventHandler);
    }
    #endregion



    #region Set the Dynamic Heights of Timeout/Power Settings
    /// <summary>
    /// Sets the list height as a fixed fraction of the primary screen height: 650/768 in landscape
    /// and 1200/1366 otherwise. For example, a 768-pixel-high landscape screen gives 650 and a
    /// 1366-pixel-high portrait screen gives 1200.
    /// </summary>
    private void SetDynamicHeights()
    {
        if (AppHelpers.IsLandscapeScreen())
        {
            SettingsListHeight = (SystemParameters.PrimaryScreenHeight * 650) / 768;
        }
        else
        {
            SettingsListHeight = (SystemParameters.PrimaryScreenHeight * 1200) / 1366;
        }
        // The setter already raises SETTINGSLISTHEIGHT_PROPERTY_STRING; this also raises
        // SETTINGSLISTHEIGHT_STRING, so bindings on either name refresh.
        OnPropertyChanged(StringLiterals.SETTINGSLISTHEIGHT_STRING);

    }

    /// <summary>
    /// Computed on every read as 99 percent of the primary screen width, e.g. 1366 gives 1352.34;
    /// nothing raises a change notification for it.
    /// </summary>
    public double SettingsListWidth
    {
        get
        {
            return 0.99 * (SystemParameters.PrimaryScreenWidth);
        }
    }

    public double SettingsListHeight
    {
        get
        {
            return settingslistheight;
        }
        set
        {
            settingslistheight = value;
            OnPropertyChanged(StringLiterals.SETTINGSLISTHEIGHT_PROPERTY_STRING);
        }
    }
    #endregion

    #region Set the Schedule Days of Week in ReadOnly TextBox
    /// <summary>
    /// Builds the read-only days text. With the schedule off it shows NA, and with no day set it
    /// shows NODAYS_OF_WEEK. Otherwise it lists the names of the true properties of
    /// DaysofWeekModel.
    /// </summary>
    private void SetDaysOfWeekSummary(DaysofWeekModel daysofWeek)
    {
        if (SchedulePreventSuspendCheckbox)
        {
            if (!(daysofWeek.Sunday || daysofWeek.Monday || daysofWeek.Tuesday || daysofWeek.Wednesday
                || daysofWeek.Thursday || daysofWeek.Friday || daysofWeek.Saturday))
            {
                daysofWeekSummary = StringLiterals.NODAYS_OF_WEEK;
            }
            else
            {
                // Reflection reads every public property of DaysofWeekModel and casts it to bool,
                // so each such property must be a bool, and the property names themselves become
                // the day labels.
                System.Reflection.PropertyInfo[] properties = daysofWeek.GetType().GetProperties();
                this.daysofWeekSummary = string.Empty;
                foreach (System.Reflection.PropertyInfo property in properties)
                {
                    bool booleanvalue;
                    booleanvalue = (bool)property.GetValue(daysofWeek, null);
                    if (booleanvalue == true)
                    {
                        string day = property.Name + StringLiterals.COMMA_STRING;
                        daysofWeekSummary = daysofWeekSummary + day;
                    }
                }
                // Example: with Monday and Friday set, the loop yields Monday, COMMA_STRING,
                // Friday, COMMA_STRING. The character at the last separator's index then becomes a
                // space, and each remaining COMMA_STRING is replaced by STRING_COMMA_SPACE.
                int length = daysofWeekSummary.LastIndexOf(StringLiterals.COMMA_STRING);
                StringBuilder strbuilder = new StringBuilder(daysofWeekSummary);
                strbuilder[length] = ' ';
                daysofWeekSummary = strbuilder.ToString();
                // Regex.Replace treats COMMA_STRING as a regular expression pattern, not as
                // literal text.
                daysofWeekSummary = Regex.Replace(daysofWeekSummary, StringLiterals.COMMA_STRING, StringLiterals.STRING_COMMA_SPACE);
            }
        }
        else
        {
            daysofWeekSummary = StringLiterals.NA;
        }
    }
    #endregion

    #region Timeout Settings(Lid Close Action Property)
    /// <summary>
    /// Reads and writes the model field directly through SetProperty; ApplyCurrentPowerPolicies
    /// later casts this index to uint and writes it to Windows.
    /// </summary>
    public int lidCloseActionSummary
    {
        get
        {
            return rootModel.ssModel.TimeoutSettingsModel.lidCloseAction;
        }
        set
        {
            SetProperty(StringLiterals.LIDCLOSEACTIONSUMMARY_STRING, ref rootModel.ssModel.TimeoutSettingsModel.lidCloseAction, value);
        }
    }
    #endregion

    #region Timeout Settings(Power Button Action Property)

    /// <summary>
    /// Same pattern as lidCloseActionSummary, for the power button action;
    /// powerbuttonaction_CloseRequested writes here.
    /// </summary>
    public int powerButtonActionSummary
    {
        get
        {
            return rootModel.ssModel.TimeoutSettingsModel.powerButtonAction;
        }
        set
        {
            SetProperty(StringLiterals.POWERBUTTONACTIONSUMMARY_STRING, ref rootModel.ssModel.TimeoutSettingsModel.powerButtonAction, value);
        }
    }
    #endregion

    #region Timeout Settings(Sleep Button Action Property)
    /// <summary>
    /// Same pattern for the sleep button; the inline choice handler in LaunchSleepButtonAction
    /// writes here.
    /// </summary>
    public int sleepButtonActionSummary
    {
        get
        {
            return rootModel.ssModel.TimeoutSettingsModel.sleepButtonAction;
        }
        set
        {
            SetProperty(StringLiterals.SLEEPBUTTONACTIONSUMMARY_STRING, ref rootModel.ssModel.TimeoutSettingsModel.sleepButtonAction, value);
        }
    }
    #endregion

    #region Idle Timeout DialogTitle

    /// <summary>
    /// Set only by ApplyIdleTimeoutState, which switches between the enabled and disabled palettes.
    /// </summary>
    public String IdleTimeoutBackground
    {
        get
        {
            return idleTimeoutBackgroundColor;
        }
        set
        {
            idleTimeoutBackgroundColor = value;
            OnPropertyChanged(StringLiterals.IDLETIMEOUT_BACKGROUNDCOLOR_STRING);
        }
    }

    public String IdleTimeoutTextColor
    {
        get
        {
            return idleTimeoutTextColorStr;
        }
        set
        {
            idleTimeoutTextColorStr = value;
            OnPropertyChanged(StringLiterals.IDLETIMEOUT_TEXTCOLOR_STRING);
        }
    }

    /// <summary>
    /// Assigned only by SetDaysOfWeekSummary; reading it never recomputes the text.
    /// </summary>
    public string daysofWeekSummary
    {
        get
        {
            return daysOfWeekSummaryMessage;
        }
        set
        {
            daysOfWeekSummaryMessage = value;
            OnPropertyChanged(StringLiterals.DAYSOFWEEKSUMMARYMESSAGE_STRING);
        }
    }

    #region StartAtTime

    /// <summary>
    /// Computed on each read, so the view refreshes it only when STARTATTIMESUMMARY_STRING is
    /// raised, by the schedule checkbox setter or the time picker's update handler.
    /// </summary>
    public string startAtTimeSummary
    {
        get
        {
            if (SchedulePreventSuspendCheckbox)
            {
                return rootModel.ssModel.TimeoutSettingsModel.StartAt;
            }
            else
            {
                return StringLiterals.NA;
            }
        }
    }
    #endregion

    #region EndAtTime

    /// <summary>
    /// Same rule as startAtTimeSummary, reading EndAt instead.
    /// </summary>
    public string endAtTimeSummary
    {
        get
        {
            if (SchedulePreventSuspendCheckbox)
            {
                return rootModel.ssModel.TimeoutSettingsModel.EndAt;
            }
            else
            {
                return StringLiterals.NA;
            }
        }
    }
    #endregion

    /// <summary>
    /// The AC row colors are written by ApplyAcPreventSuspendState, ApplyPreventSuspendState and
    /// ApplySchedulePreventSuspendOptionsState, so the last of them called decides the final look.
    /// </summary>
    public string ACPreventTextColor
    {
        get
        {
            return acPreventSuspendTextColorStr;
        }
        set
        {
            acPreventSuspendTextColorStr = value;
            OnPropertyChanged(StringLiterals.ACPREVENT_TEXTCOLOR_STRING);
        }
    }

    public string schedulePreventSuspendTextColor
    {
        get
        {
            return schedulePreventSuspendTextColorStr;
        }
        set
        {
            schedulePreventSuspendTextColorStr = value;
            OnPropertyChanged(StringLiterals.SCHEDULEPREVENTSUSPEND_TEXTCOLOR_STRING);
        }
    }


    public string schedulePreventSuspendBackgroundColor
    {
        get
        {
            return schedulePreventSuspendBackgroundColorStr;
        }
        set
        {
            schedulePreventSuspendBackgroundColorStr = value;
            OnPropertyChanged(StringLiterals.SCHEDULEPREVENT_BACKGROUNDCOLOR_STRING);
        }
    }

    public string schedulePreventSuspendOptionsTextColor
    {
        get
        {
            return schedulePreventSuspendOptionsTextColorStr;
        }
        set
        {
            schedulePreventSuspendOptionsTextColorStr = value;
            OnPropertyChanged(StringLiterals.SCHEDULEPREVENTOPTIONS_TEXTCOLOR_STRING);
        }
    }

    public string ACPreventBackgroundColor
    {
        get
        {
            return acPreventSuspendBackgroundColorStr;
        }
        set
        {
            acPreventSuspendBackgroundColorStr = value;
            OnPropertyChanged(StringLiterals.ACPREVENT_BACKGROUNDCOLOR_STRING);
        }
    }

    public string schedulePreventSuspendOptionsBackgroundColor
    {
        get
        {
            return schedulePreventSuspendOptionsBackgroundColorStr;
        }
        set
        {
            schedulePreventSuspendOptionsBackgroundColorStr = value;
            OnPropertyChanged(StringLiterals.SCHEDULEPREVENTOPTIONS_BACKGROUNDCOLOR_STRING);
        }
    }
    /// <summary>
    /// Bound to whether the main list accepts input; most Launch methods set it false while a popup
    /// is open, and the popup's close handler sets it back to true.
    /// </summary>
    public bool ParentEnabled
    {
        get
        {
            return parentEnabled;
        }
        set
        {
            parentEnabled = value;
            OnPropertyChanged(StringLiterals.PARENTENABLED_STRING);
        }
    }
    /// <summary>
    /// Set together with the idle timeout colors by ApplyIdleTimeoutState.
    /// </summary>
    public bool IdleTimeoutEnable
    {
        get
        {
            return idleTimeoutEnabled;
        }
        set
        {
            idleTimeoutEnabled = value;
            OnPropertyChanged(StringLiterals.IDLETIMEOUTENABLED_STRING);
        }
    }
    #endregion

    #region More settings about the application

    /// <summary>
    /// Gets or sets the value for Close background application.
    /// </summary>
    public bool CloseOpenApplications
    {
        get
        {
            return rootModel.ssModel.TimeoutSettingsModel.CloseOpenApplications;
        }
        set
        {
            rootModel.ssModel.TimeoutSettingsModel.CloseOpenApplications = value;
            OnPropertyChanged(StringLiterals.CLOSEBACKGROUNDAPPLICATION_STRING);
        }
    }
    /// <summary>
    /// ApplyPreventSuspendState runs before the model is written. This is harmless because it reads
    /// only the AC and schedule flags, not PreventSuspend. The two summaries that depend on
    /// PreventSuspend are refreshed afterwards.
    /// </summary>
    public bool PreventSuspendCheckbox
    {
        get
        {
            return rootModel.ssModel.TimeoutSettingsModel.PreventSuspend;
        }
        set
        {
            ApplyPreventSuspendState(value);
            SetProperty(StringLiterals.PREVENTSUSPENDCHECKBOX_STRING, ref rootModel.ssModel.TimeoutSettingsModel.PreventSuspend, value);
            OnPropertyChanged(StringLiterals.SCHEDULEPREVENTSUSPENDSUMMARYSTRING);
            OnPropertyChanged(StringLiterals.ACPOWERSUMMARYSTRING);
        }
    }

    /// <summary>
    /// Gets or sets the value for idletimeout Application.
    /// </summary>
    public string idleTimeoutApplication
    {
        // Returns NA while idle timeout is off, but the stored name is kept, so it reappears when
        // idle timeout is switched back on.
        get
        {
            if (IdleTimeoutCheckbox)
            {
                return idleTimeoutAppName;
            }
            else
            {
                return StringLiterals.NA;
            }
        }
        set
        {
            idleTimeoutAppName = value;
            OnPropertyChanged(StringLiterals.SELECTEDIDLETIMEOUTAPPLICATION_STRING);
        }
    }

    /// <summary>
    /// Follows IdleTimeoutCheckbox only; the CloseOpenApplications flag does not change this text.
    /// </summary>
    public string CloseApplicationSummary
    {
        get
        {
            if (IdleTimeoutCheckbox)
            {
                return StringLiterals.CLOSEIDLETIMEOUTAPPLICATION_STRING;
            }
            else
            {
                return StringLiterals.NA;
            }
        }
    }

    /// <summary>
    /// Gets or sets the value for idletimeout Interval summary display.
    /// </summary>
    public string idleTimeoutInterval
    {
        get
        {
            return idleTimeoutIntervalString;
        }
        set
        {
            idleTimeoutIntervalString = value;
            OnPropertyChanged(StringLiterals.IDLETIMEOUTINTERVAL_STRING);
        }
    }


    /// <summary>
    /// Gets or sets the value for idle timeout.
    /// </summary>
    public bool IdleTimeoutCheckbox
    {
        get
        {
            return rootModel.ssModel.TimeoutSettingsModel.IdleTimeout;
        }
        // SetIdleTimeout runs before the model is updated, so turning idle timeout on opens the
        // interval popup first. The checkbox value is stored next, then the application and power
        // summaries are refreshed.
        set
        {
            SetIdleTimeout(value);
            SetProperty(StringLiterals.IDLETIMEOUTCHECKBOX_STRING, ref rootModel.ssModel.TimeoutSettingsModel.IdleTimeout, value);
            OnPropertyChanged(StringLiterals.SELECTEDIDLETIMEOUTAPPLICATION_STRING);
            OnPropertyChanged(StringLiterals.POWERSUMMARYSTRING);
        }
    }

    /// <summary>
    /// Gets or sets the value for prevent suspend on ACPower.
    /// </summary>
    public bool ACPreventSuspendCheckbox
    {
        get
        {
            return rootModel.ssModel.TimeoutSettingsModel.ACPreventSuspend;
        }
        // ApplyAcPreventSuspendState runs while the model still holds the old value. When
        // unchecking, it calls ApplyPreventSuspendState(true), whose !ACPreventSuspendCheckbox
        // test still sees true and skips its own schedule styling. The outer branch has already
        // enabled the schedule row for administrators.
        set
        {
            ApplyAcPreventSuspendState(value);
            SetProperty(StringLiterals.ACPREVENTSUSPENDCHECKBOX_STRING, ref rootModel.ssModel.TimeoutSettingsModel.ACPreventSuspend, value);
            OnPropertyChanged(StringLiterals.ACPOWERSUMMARYSTRING);
        }
    }

    /// <summary>
    /// Enable/Disable the ability to preventsuspendcheckbox in wizard page.
    /// </summary>
    public bool ACPreventSuspendEnable
    {
        get
        {
            return acPreventSuspendEnabled;
        }
        set
        {
            acPreventSuspendEnabled = value;
            OnPropertyChanged(StringLiterals.ACPREVENTSUSPENDENABLED_STRING);
        }
    }

    #region ScheduleSuspendSummary       

    /// <summary>
    /// A non-administrator always gets TIMEOUT_POWER_NOT_FULL_CONTROL. An administrator gets NA
    /// with prevent suspend off; otherwise the AC checkbox picks between ACPREVENTSUSPEND_STRING
    /// and ACBATTERYPOWER_STRING.
    /// </summary>
    public string SchedulePreventSuspendSummary
    {
        get
        {
            // IsAdministrator is queried again on every read of this property.
            var isPrivilege = NativeMethods.IsAdministrator();
            if (isPrivilege)
            {
                if (PreventSuspendCheckbox)
                {
                    if (ACPreventSuspendCheckbox)
                    {
                        return StringLiterals.ACPREVENTSUSPEND_STRING;
                    }
                    else
                    {
                        return StringLiterals.ACBATTERYPOWER_STRING;
                    }
                }
                else
                {
                    return StringLiterals.NA;
                }
            }
            else
            {
                return StringLiterals.TIMEOUT_POWER_NOT_FULL_CONTROL;
            }
        }
    }

    /// <summary>
    /// Enable/Disable the ability to schedulepreventsuspendcheckbox in wizard page.
    /// </summary>
    public bool SchedulePreventSuspendEnable
    {
        get
        {
            return scheduleSuspendCheckBox;
        }
        // Writes from non-administrators are ignored; if no write has passed the check, the flag
        // stays at its default false.
        set
        {
            var condition = NativeMethods.IsAdministrator();
            if (condition)
            {
                scheduleSuspendCheckBox = value;
                OnPropertyChanged(StringLiterals.SCHEDULEPREVENTSUSPENDENABLED_STRING);
            }
        }
    }
    #endregion

    #region ScheduleSuspendOption
    /// <summary>
    /// Gets or sets the value for scheduleprevent suspend option.
    /// </summary>
    public bool SchedulePreventSuspendOptionsEnable
    {
        // Reads the field named acPreventSuspendCheckBox, which holds the options enable flag, not
        // the AC checked value.
        get
        {
            return acPreventSuspendCheckBox;
        }
        set
        {
            acPreventSuspendCheckBox = value;
            OnPropertyChanged(StringLiterals.SCHEDULEPREVENTSUSPENDOPTIONENABLED_STRING);
        }
    }

    #region AC Power Summary
    /// <summary>
    /// Gets the Summary for Ac Power.
    /// </summary>
    public string ACPowerSummary
    {
        // With prevent suspend on, the schedule checkbox picks between
        // SCHEDULE_SUSPEND_AND_BATTERY_POWER and ASAPPAC; with it off, the text is NA. Unlike
        // SchedulePreventSuspendSummary, this property makes no administrator check.
        get
        {
            if (PreventSuspendCheckbox)
            {
                if (SchedulePreventSuspendCheckbox)
                {
                    return StringLiterals.SCHEDULE_SUSPEND_AND_BATTERY_POWER;
                }
                else
                {
                    return StringLiterals.ASAPPAC;
                }
            }
            else
            {
                return StringLiterals.NA;
            }

        }
    }
    #endregion

    public bool SchedulePreventSuspendCheckbox
    {
        get
        {
            return rootModel.ssModel.TimeoutSettingsModel.SchedulePreventSuspend;
        }
        // The options styling gets value && IsAdministrator, so a non-administrator checking the
        // box leaves the options rows disabled. SetDaysOfWeekSummary runs last because it reads
        // the checkbox from the model and would otherwise build the text from the old value.
        set
        {
            ApplySchedulePreventSuspendOptionsState(value && NativeMethods.IsAdministrator());
            SetProperty(StringLiterals.SCHEDULEPREVENTSUSPENDCHECKBOX_STRING, ref rootModel.ssModel.TimeoutSettingsModel.SchedulePreventSuspend, value);
            // These notifications fire before SetDaysOfWeekSummary; its assignment to
            // daysofWeekSummary then raises the days notification again with the new text.
            OnPropertyChanged(StringLiterals.DAYSOFWEEKSUMMARYMESSAGE_STRING);
            OnPropertyChanged(StringLiterals.STARTATTIMESUMMARY_STRING);
            OnPropertyChanged(StringLiterals.ENDATTIMESUMMARY_STRING);
            OnPropertyChanged(StringLiterals.SCHEDULEPREVENTSUSPENDSUMMARYSTRING);
            SetDaysOfWeekSummary(rootModel.ssModel.TimeoutSettingsModel.daysofWeek);
        }
    }
    #endregion
    #endregion

    #region	Visibility of popups
    /// <summary>
    /// The visibility setters only store and notify; the Launch methods and the close handlers
    /// decide when each popup shows.
    /// </summary>
    public Visibility idleTimeoutApplicationVisible
    {
        get
        {
            return idleTimeoutApplicationPopupVisible;
        }
        set
        {
            idleTimeoutApplicationPopupVisible = value;
            OnPropertyChanged(StringLiterals.IDLETIMEOUTRAPPLICATIONVISIBLE_STRING);
        }
    }

    public Visibility idleTimeoutIntervalVisible
    {
        get
        {
            return idleTimeoutIntervalPopupVisible;
        }
        set
        {
            idleTimeoutIntervalPopupVisible = value;
            OnPropertyChanged(StringLiterals.IDLETIMEOUTINTERVALVISIBLE_STRING);
        }
    }

    public Visibility TimePickerVisible
    {
        get
        {
            return timePickerVisible;
        }
        set
        {
            timePickerVisible = value;
            OnPropertyChanged(StringLiterals.TIMEPICKERVISIBLE_STRING);
        }
    }

    public Visibility PowerButtonLidVisible
    {
        get
        {
            return powerButtonLidViewVisible;
        }
        set
        {
            powerButtonLidViewVisible = value;
            OnPropertyChanged(StringLiterals.POWERBUTTONRVISIBLE_STRING);
        }
    }

    public Visibility DaysOfWeekVisibile
    {
        get
        {
            return daysOfWeekPopVisible;
        }
        set
        {
            daysOfWeekPopVisible = value;
            OnPropertyChanged(StringLiterals.DAYSOFWEEKVISIBILE_STRING);
        }
    }
    #endregion

    #region Click Events For the List-view Items
    /// <summary>
    /// Each command getter creates its RelayCommand on first read and caches it in the matching
    /// field, so later reads return the same instance.
    /// </summary>
    public ICommand ListView_PreventSuspend
    {
        get
        {
            if (this._ListView_PreventSuspend == null)
            {
                this._ListView_PreventSuspend = new RelayCommand(this.ListView_PreventSuspendExecute);
            }
            return this._ListView_PreventSuspend;
        }
    }
    public ICommand ListView_IdleTimeout
    {
        get
        {
            if (this._ListView_IdleTimeout == null)
            {
                this._ListView_IdleTimeout = new RelayCommand(this.ListView_IdleTimeoutExecute);
            }
            return this._ListView_IdleTimeout;
        }
    }
    public ICommand ListView_ACPreventSuspend
    {
        get
        {
            if (this._ListView_ACPreventSuspend == null)
            {
                this._ListView_ACPreventSuspend = new RelayCommand(this.ListView_ACPreventSuspendExecute);
            }
            return this._ListView_ACPreventSuspend;
        }
    }


    /// <summary>
    /// The lambda ignores the command parameter and toggles the schedule checkbox through its
    /// setter.
    /// </summary>
    public ICommand ListView_ScheduleSuspend
    {
        get
        {
            if (this._ListView_ScheduleSuspend == null)
            {
                this._ListView_ScheduleSuspend = new RelayCommand((p) => LaunchScheduleSuspend());
            }
            return this._ListView_ScheduleSuspend;
        }
    }

    public ICommand ListView_StartAt
    {
        get
        {
            if (this._ListView_StartAt == null)
            {
                this._ListView_StartAt = new RelayCommand(this.ListView_StartAtExecute);
            }
            return this._ListView_StartAt;
        }
    }


    public ICommand ListView_EndAt
    {
        get
        {
            if (this._ListView_EndAt == null)
            {
                this._ListView_EndAt = new RelayCommand(this.ListView_EndAtExecute);
            }
            return this._ListView_EndAt;
        }
    }

    public ICommand ListView_DaysOfWeek
    {
        get
        {
            if (this._ListView_DaysOfWeek == null)
            {
                this._ListView_DaysOfWeek = new RelayCommand(this.ListView_DaysOfWeekExecute);
            }
            return this._ListView_DaysOfWeek;
        }
    }

    public ICommand ListView_LidAction
    {
        get
        {
            if (this._ListView_LidAction == null)
            {
                this._ListView_LidAction = new RelayCommand(this.ListView_LidActionExecute);
            }
            return this._ListView_LidAction;
        }
    }

    /// <summary>
    /// The lambda ignores the command parameter and opens the power button picker.
    /// </summary>
    public ICommand ListView_PowerAction
    {
        get
        {
            if (this._ListView_PowerAction == null)
            {
                this._ListView_PowerAction = new RelayCommand((p) => LaunchPowerButtonAction());
            }
            return this._ListView_PowerAction;
        }
    }

    public ICommand ListView_SleepAction
    {
        get
        {
            if (this._ListView_SleepAction == null)
            {
                this._ListView_SleepAction = new RelayCommand(this.ListView_SleepActionExecute);
            }
            return this._ListView_SleepAction;
        }
    }
    public ICommand ListView_IdleTimeoutApplication
    {
        get
        {
            if (this._ListView_IdleTimeoutApplication == null)
            {
                this._ListView_IdleTimeoutApplication = new RelayCommand(this.ListView_IdleTimeoutApplicationExecute);
            }
            return this._ListView_IdleTimeoutApplication;
        }
    }
    public ICommand ListView_CloseOpenApplications
    {
        get
        {
            if (this._ListView_CloseOpenApplications == null)
            {
                // Toggles the model flag through the CloseOpenApplications property so its binding
                // refreshes.
                this._ListView_CloseOpenApplications = new RelayCommand((p) => LaunchCloseOpenApplications());
            }
            return this._ListView_CloseOpenApplications;
        }
    }

    public ICommand ListView_Done
    {
        get
        {
            if (this._ListView_Done == null)
            {
                this._ListView_Done = new RelayCommand((p) => ListView_DoneExecute());
            }
            return this._ListView_Done;
        }
    }
    #endregion

    #region PowerButtonLidViewModel
    /// <summary>
    /// Shared by the lid, power-button and sleep-button pickers. Each assignment subscribes to the
    /// new instance's close event. That handler hides the popup, re-enables the list and writes all
    /// three stored actions to the power scheme. value must not be null, since AddClosed is called
    /// on it.
    /// </summary>
    public PowerOptionsViewModel powerButtonLidViewModel
    {
        get
        {
            return _powerButtonLidViewModel;
        }
        set
        {
            _powerButtonLidViewModel = value;
            _powerButtonLidViewModel.AddClosed((sender, e) =>
            {
                PowerButtonLidVisible = Visibility.Collapsed;
                ParentEnabled = true;
                ApplyCurrentPowerPolicies();
            });
            OnPropertyChanged(StringLiterals.POWERBUTTONLIDVIEWMODEL_STRING);
        }
    }
    #endregion

    #region IdleTimeoutApplicationViewModel

    /// <summary>
    /// On close, the summary labels are rebuilt from the model before the list is re-enabled and
    /// the popup hidden, so the application text reflects the new selection.
    /// </summary>
    public IdleTimeoutApplicationViewModel idleTimeoutApplicationViewModel
    {
        get
        {
            return _idleTimeoutApplicationViewModel;
        }
        set
        {
            _idleTimeoutApplicationViewModel = value;
            _idleTimeoutApplicationViewModel.RegisterCloseRequested((sender, e) =>
            {
                SetIdleTimeoutSummaryLabelStrings();
                ParentEnabled = true;
                idleTimeoutApplicationVisible = Visibility.Collapsed;
            });
            OnPropertyChanged(StringLiterals.IDLETIMEOUTAPPLICATIONVIEWMODEL_STRING);
        }
    }
    #endregion

    #region IdleTimeoutIntervalViewModel
    /// <summary>
    /// Subscribes to Applied rather than a close event, so the popup is hidden and the labels
    /// rebuilt only when the child raises Applied.
    /// </summary>
    public ScreensaverTimeoutViewModel idleTimeoutIntervalViewModel
    {
        get
        {
            return _idleTimeoutIntervalViewModel;
        }
        set
        {

            _idleTimeoutIntervalViewModel = value;
            _idleTimeoutIntervalViewModel.Applied += idleTimeoutIntervalViewModel_CloseRequested;
            OnPropertyChanged(StringLiterals.IDLETIMEOUTINTERVALVIEWMODEL_STRING);
        }
    }

    #endregion

    #region TimeViewModel
    /// <summary>
    /// The update handler hides the picker and re-reads the start and end summaries from the model;
    /// it writes no time itself.
    /// </summary>
    public ScheduleTimeViewModel timePickerViewModel
    {
        get
        {
            return _timePickerViewModel;
        }
        set
        {
            _timePickerViewModel = value;
            _timePickerViewModel.AddUpdatedHandler((sender, e) =>
            {
                TimePickerVisible = Visibility.Collapsed;
                ParentEnabled = true;
                OnPropertyChanged(StringLiterals.STARTATTIMESUMMARY_STRING);
                OnPropertyChanged(StringLiterals.ENDATTIMESUMMARY_STRING);
            });
            OnPropertyChanged(StringLiterals.TIMEPICKERVIEWMODEL_STRING);
        }
    }
    #endregion

    #region DaysOfWeekViewModel
    /// <summary>
    /// Registers the named handler daysofWeekViewModel_CloseRequested through AddCompleted.
    /// </summary>
    public DaysSettingsViewModel daysofWeekViewModel
    {
        get
        {
            return _daysOfWeekViewModel;
        }
        set
        {

            _daysOfWeekViewModel = value;
            _daysOfWeekViewModel.AddCompleted(daysofWeekViewModel_CloseRequested);
            OnPropertyChanged(StringLiterals.DAYSOFWEEKVIEWMODEL_STRING);
        }
    }
    #endregion

    /// <summary>
    /// Rebuilds the interval and application labels from the model before hiding the popup and
    /// re-enabling the list.
    /// </summary>
    private void idleTimeoutIntervalViewModel_CloseRequested(object sender, EventArgs e)
    {
        SetIdleTimeoutSummaryLabelStrings();
        idleTimeoutIntervalVisible = Visibility.Collapsed;
        ParentEnabled = true;
    }
    /// <summary>
    /// Rebuilds the days text from the model and hides the popup. LaunchDaysOfWeek never disables
    /// the list, so ParentEnabled is not touched here.
    /// </summary>
    private void daysofWeekViewModel_CloseRequested(object sender, EventArgs e)
    {
        SetDaysOfWeekSummary(rootModel.ssModel.TimeoutSettingsModel.daysofWeek);
        DaysOfWeekVisibile = Visibility.Collapsed;
    }

    #region ClickEvents
    /// <summary>
    /// The toggle helpers go through the checkbox setters, so the styling and summary refresh in
    /// each setter also runs.
    /// </summary>
    private void LaunchACPowerSuspend()
    {
        ACPreventSuspendCheckbox = !ACPreventSuspendCheckbox;
    }

    private void LaunchScheduleSuspend()
    {
        SchedulePreventSuspendCheckbox = !SchedulePreventSuspendCheckbox;
    }

    private void LaunchIdleTimeout()
    {
        IdleTimeoutCheckbox = !IdleTimeoutCheckbox;
    }

    /// <summary>
    /// Called from the IdleTimeoutCheckbox setter. In the on case alone, it opens the interval
    /// popup with a fresh ScreensaverTimeoutViewModel, disables the list and shows the touch
    /// keyboard. Both cases update the idle timeout row styling.
    /// </summary>
    private void SetIdleTimeout(bool val)
    {
        if (val)
        {
            idleTimeoutIntervalViewModel = new ScreensaverTimeoutViewModel(rootModel);
            idleTimeoutIntervalVisible = System.Windows.Visibility.Visible;
            ParentEnabled = false;
            WindowManager.LaunchTouchKeyboard(rootModel);
        }         
        ApplyIdleTimeoutState(val);

    }

    private void LaunchPreventSuspend()
    {
        PreventSuspendCheckbox = !PreventSuspendCheckbox;
    }

    /// <summary>
    /// Opens the time picker for the start time. The list is disabled first, the picker gets 0 as
    /// its second argument, and it is preset from the stored StartAt when that value is not empty.
    /// </summary>
    private void LaunchScheduleStartAt()
    {
        ParentEnabled = false;
        ScheduleTimeViewModel _timepickerviewmodel = new ScheduleTimeViewModel(rootModel, 0);
        _timepickerviewmodel.Title = StringLiterals.STARTATTIME;
        try
        {
            // An empty value keeps the picker's own default time. A string that DateTime.Parse
            // rejects throws, the exception is logged, and the picker still opens.
            if (!String.IsNullOrEmpty(rootModel.ssModel.TimeoutSettingsModel.StartAt))
            {
                _timepickerviewmodel.Time = DateTime.Parse(rootModel.ssModel.TimeoutSettingsModel.StartAt);
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        timePickerViewModel = _timepickerviewmodel;
        TimePickerVisible = System.Windows.Visibility.Visible;
    }

    /// <summary>
    /// Same flow as LaunchScheduleStartAt for EndAt, with the end title and 1 as the second
    /// argument.
    /// </summary>
    private void LaunchScheduleEndAt()
    {
        ParentEnabled = false;
        ScheduleTimeViewModel _timepickerviewmodel = new ScheduleTimeViewModel(rootModel, 1);
        _timepickerviewmodel.Title = StringLiterals.ENDATTIME;
        try
        {
            if (!String.IsNullOrEmpty(rootModel.ssModel.TimeoutSettingsModel.EndAt))
            {
                _timepickerviewmodel.Time = DateTime.Parse(rootModel.ssModel.TimeoutSettingsModel.EndAt);
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        timePickerViewModel = _timepickerviewmodel;
        TimePickerVisible = System.Windows.Visibility.Visible;
    }
    /// <summary>
    /// Passes _wizardPageBase, which is null when the lightweight constructor was used; the list
    /// stays enabled while this popup is visible.
    /// </summary>
    private void LaunchDaysOfWeek()
    {
        DaysSettingsViewModel _daysofweekviewmodel = new DaysSettingsViewModel(rootModel, _wizardPageBase);
        daysofWeekViewModel = _daysofweekviewmodel;
        DaysOfWeekVisibile = Visibility.Visible;
    }

    /// <summary>
    /// The picker starts from the stored lid index. A choice writes lidCloseActionSummary, and the
    /// close handler added by the powerButtonLidViewModel setter later pushes it to Windows.
    /// </summary>
    private void LaunchPowerButtonLidAction()
    {
        PowerOptionsViewModel _powerbuttonlidviewmodel = new PowerOptionsViewModel(rootModel, rootModel.ssModel.TimeoutSettingsModel.lidCloseAction);
        _powerbuttonlidviewmodel.Title = StringLiterals.LIDCLOSEACTIONTITLESTRING;
        _powerbuttonlidviewmodel.AddChoiceSelected(lidcloseaction_CloseRequested);
        powerButtonLidViewModel = _powerbuttonlidviewmodel;
        PowerButtonLidVisible = Visibility.Visible;
        ParentEnabled = false;
    }

    /// <summary>
    /// Same flow as the lid picker, preset from and writing back the power button action.
    /// </summary>
    private void LaunchPowerButtonAction()
    {
        PowerOptionsViewModel _powerbuttonlidviewmodel = new PowerOptionsViewModel(rootModel, rootModel.ssModel.TimeoutSettingsModel.powerButtonAction);
        _powerbuttonlidviewmodel.Title = StringLiterals.POWERBUTTONACTIONTITLESTRING;
        _powerbuttonlidviewmodel.AddChoiceSelected(powerbuttonaction_CloseRequested);
        powerButtonLidViewModel = _powerbuttonlidviewmodel;
        PowerButtonLidVisible = Visibility.Visible;
        ParentEnabled = false;
    }

    /// <summary>
    /// A new application view model is built each time; its setter subscribes the close handler
    /// that rebuilds the labels.
    /// </summary>
    private void LaunchIdleTimeoutApplication()
    {
        ParentEnabled = false;
        IdleTimeoutApplicationViewModel _idletimeoutapplicationviewmodel = new IdleTimeoutApplicationViewModel(rootModel);
        idleTimeoutApplicationViewModel = _idletimeoutapplicationviewmodel;
        idleTimeoutApplicationVisible = Visibility.Visible;
    }

    private void LaunchCloseOpenApplications()
    {
        CloseOpenApplications = !CloseOpenApplications;

    }
    /// <summary>
    /// Same flow as the lid picker, but with an inline handler that writes
    /// sleepButtonActionSummary.
    /// </summary>
    private void LaunchSleepButtonAction()
    {
        PowerOptionsViewModel _sleepbuttonlidviewmodel = new PowerOptionsViewModel(rootModel, rootModel.ssModel.TimeoutSettingsModel.sleepButtonAction);
        _sleepbuttonlidviewmodel.Title = StringLiterals.SLEEPBUTTONACTIONSTRING;
        _sleepbuttonlidviewmodel.AddChoiceSelected((int e) =>
        {
            this.sleepButtonActionSummary = e;
        });
        powerButtonLidViewModel = _sleepbuttonlidviewmodel;
        PowerButtonLidVisible = Visibility.Visible;
        ParentEnabled = false;
    }

    /// <summary>
    /// Stores the picked index in the model through the property setter; the power scheme is
    /// updated later by the popup's close handler.
    /// </summary>
    private void lidcloseaction_CloseRequested(int lidCloseaction)
    {
        lidCloseActionSummary = lidCloseaction;
    }

    private void powerbuttonaction_CloseRequested(int powerbuttonaction)
    {
        powerButtonActionSummary = powerbuttonaction;
    }

    /// <summary>
    /// Finishing order: the model is saved, the execution state derived from the saved flags is
    /// applied, and the menu title is restored. Listeners are then told the screen closed, with
    /// null event args, and the static display subscription is removed last.
    /// </summary>
    private void ListView_DoneExecute()
    {
        AppHelpers.SaveModelToFile(rootModel, String.Empty, false);
        UpdateSystemRequiredState();
        if (this._wizardPageBase != null)
        {
            this._wizardPageBase.TitleText = this.parentTitle;
        }
        // No close handler may have been registered, so the delegate is checked before it is
        // invoked.
        if (_closeRequested != null)
        {
            _closeRequested(this, null);
        }
        Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= Screen_ResolutionChanged;
    }
    #endregion

    /// <summary>
    /// Enabled rows use the ACPREVENT_* constants and disabled rows the
    /// SCHEDULEPREVENTSUSPEND_*DISABLED constants; every Apply*State method shares this pair of
    /// palettes.
    /// </summary>
    public void ApplyIdleTimeoutState(bool val)
    {
        if (val)
        {
            this.IdleTimeoutBackground = TimeoutSettingsConstants.ACPREVENT_BACKGROUND_ENABLED;
            this.IdleTimeoutTextColor = TimeoutSettingsConstants.ACPREVENT_TEXT_ENABLED;
            IdleTimeoutEnable = true;
        }
        else
        {
            this.IdleTimeoutBackground = TimeoutSettingsConstants.SCHEDULEPREVENTSUSPEND_BACKGROUND_DISABLED;
            this.IdleTimeoutTextColor = TimeoutSettingsConstants.SCHEDULEPREVENTSUSPEND_TEXTCOLOR_STRINGDISABLED;
            IdleTimeoutEnable = false;
        }
    }

    /// <summary>
    /// Keeps the AC and schedule rows mutually exclusive. Checking AC disables the schedule row and
    /// enables the AC row. Unchecking disables the AC row, enables the schedule row for
    /// administrators and reapplies the prevent-suspend styling.
    /// </summary>
    public void ApplyAcPreventSuspendState(bool val)
    {
        if (val)
        {
            this.schedulePreventSuspendBackgroundColor = TimeoutSettingsConstants.SCHEDULEPREVENTSUSPEND_BACKGROUND_DISABLED;
            this.schedulePreventSuspendTextColor = TimeoutSettingsConstants.SCHEDULEPREVENTSUSPEND_TEXTCOLOR_STRINGDISABLED;
            SchedulePreventSuspendEnable = false;
            this.ACPreventBackgroundColor = TimeoutSettingsConstants.ACPREVENT_BACKGROUND_ENABLED;
            this.ACPreventTextColor = TimeoutSettingsConstants.ACPREVENT_TEXT_ENABLED;
            ACPreventSuspendEnable = true;
        }
        else
        {
            if (NativeMethods.IsAdministrator())
            {
                this.schedulePreventSuspendBackgroundColor = TimeoutSettingsConstants.ACPREVENT_BACKGROUND_ENABLED;
                this.schedulePreventSuspendTextColor = TimeoutSettingsConstants.ACPREVENT_TEXT_ENABLED;
                SchedulePreventSuspendEnable = true;
            }
            this.ACPreventBackgroundColor = TimeoutSettingsConstants.SCHEDULEPREVENTSUSPEND_BACKGROUND_DISABLED;
            this.ACPreventTextColor = TimeoutSettingsConstants.SCHEDULEPREVENTSUSPEND_TEXTCOLOR_STRINGDISABLED;
            ACPreventSuspendEnable = false;
            this.ApplyPreventSuspendState(true);
        }
    }

    /// <summary>
    /// With prevent suspend on, the schedule row is enabled only for administrators while AC is
    /// unchecked, and the options and AC rows follow the schedule checkbox. With it off, every
    /// dependent row is greyed and disabled.
    /// </summary>
    public void ApplyPreventSuspendState(bool val)
    {
        if (val)
        {
            if (!ACPreventSuspendCheckbox && NativeMethods.IsAdministrator())
            {
                SchedulePreventSuspendEnable = true;
                this.schedulePreventSuspendTextColor = TimeoutSettingsConstants.ACPREVENT_TEXT_ENABLED;
                this.schedulePreventSuspendBackgroundColor = TimeoutSettingsConstants.ACPREVENT_BACKGROUND_ENABLED;
            }
            // This call also decides the AC row: enabled options mean a disabled AC row, and the
            // reverse.
            ApplySchedulePreventSuspendOptionsState(SchedulePreventSuspendCheckbox && NativeMethods.IsAdministrator());
        }
        else
        {
            this.schedulePreventSuspendBackgroundColor = TimeoutSettingsConstants.SCHEDULEPREVENTSUSPEND_BACKGROUND_DISABLED;
            this.schedulePreventSuspendTextColor = TimeoutSettingsConstants.SCHEDULEPREVENTSUSPEND_TEXTCOLOR_STRINGDISABLED;
            this.schedulePreventSuspendOptionsBackgroundColor = TimeoutSettingsConstants.SCHEDULEPREVENTSUSPEND_BACKGROUND_DISABLED;
            this.schedulePreventSuspendOptionsTextColor = TimeoutSettingsConstants.SCHEDULEPREVENTSUSPEND_TEXTCOLOR_STRINGDISABLED;
            this.ACPreventBackgroundColor = TimeoutSettingsConstants.SCHEDULEPREVENTSUSPEND_BACKGROUND_DISABLED;
            this.ACPreventTextColor = TimeoutSettingsConstants.SCHEDULEPREVENTSUSPEND_TEXTCOLOR_STRINGDISABLED;
            ACPreventSuspendEnable = false;
            SchedulePreventSuspendEnable = false;
            SchedulePreventSuspendOptionsEnable = false;
        }
    }

    /// <summary>
    /// The options rows and the AC row always end in opposite enabled states.
    /// </summary>
    public void ApplySchedulePreventSuspendOptionsState(bool val)
    {
        if (val)
        {
            this.schedulePreventSuspendOptionsBackgroundColor = TimeoutSettingsConstants.ACPREVENT_BACKGROUND_ENABLED;
            this.schedulePreventSuspendOptionsTextColor = TimeoutSettingsConstants.ACPREVENT_TEXT_ENABLED;
            SchedulePreventSuspendOptionsEnable = true;
            this.ACPreventBackgroundColor = TimeoutSettingsConstants.SCHEDULEPREVENTSUSPEND_BACKGROUND_DISABLED;
            this.ACPreventTextColor = TimeoutSettingsConstants.SCHEDULEPREVENTSUSPEND_TEXTCOLOR_STRINGDISABLED;
            ACPreventSuspendEnable = false;
        }
        else
        {
            this.schedulePreventSuspendOptionsBackgroundColor = TimeoutSettingsConstants.SCHEDULEPREVENTSUSPEND_BACKGROUND_DISABLED;
            this.schedulePreventSuspendOptionsTextColor = TimeoutSettingsConstants.SCHEDULEPREVENTSUSPEND_TEXTCOLOR_STRINGDISABLED;
            SchedulePreventSuspendOptionsEnable = false;
            this.ACPreventBackgroundColor = TimeoutSettingsConstants.ACPREVENT_BACKGROUND_ENABLED;
            this.ACPreventTextColor = TimeoutSettingsConstants.ACPREVENT_TEXT_ENABLED;
            ACPreventSuspendEnable = true;
        }
    }

    /// <summary>
    /// Writes 1 as the lid, power-button and sleep-button index and drops the system and display
    /// requirements; the return values of the power calls are not examined.
    /// </summary>
    public void ResetPowerPolicies()
    {
        SetLidCloseAction(1);
        SetPowerButtonAction(1);
        SetSleepButtonAction(1);
        SetExecutionState(false);
    }

    /// <summary>
    /// Casts the stored int indexes to uint; whether each write succeeded is not examined here.
    /// </summary>
    public void ApplyCurrentPowerPolicies()
    {
        SetLidCloseAction((uint)lidCloseActionSummary);
        SetPowerButtonAction((uint)powerButtonActionSummary);
        SetSleepButtonAction((uint)sleepButtonActionSummary);
    }

    /// <summary>
    /// Only one combination requests continuous system and display: prevent suspend on, with both
    /// schedule and AC off. Every other combination clears the request. For example, PreventSuspend
    /// true with ACPreventSuspend true gives false.
    /// </summary>
    public void UpdateSystemRequiredState()
    {
        if (PreventSuspendCheckbox && !SchedulePreventSuspendCheckbox && !ACPreventSuspendCheckbox)
        {
            SetExecutionState(true);
        }
        else if (PreventSuspendCheckbox && SchedulePreventSuspendCheckbox && !ACPreventSuspendCheckbox)
        {
            SetExecutionState(false);
        }
        else if (PreventSuspendCheckbox && ACPreventSuspendCheckbox && !SchedulePreventSuspendCheckbox)
        {
            SetExecutionState(false);
        }
        else
        {
            SetExecutionState(false);
        }
    }
    #region Some Event-To display in List-View

    /// <summary>
    /// Invoked synchronously on the application dispatcher so every set and clear happens on the UI
    /// thread, because execution state requests apply to the calling thread. Any exception,
    /// including one from a missing Application.Current, is logged and swallowed.
    /// </summary>
    public static void SetExecutionState(bool setval)
    {
        try
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => {
                Logger.LogMessage("SetListViewItemsToFalseSetting" + setval.ToString());
                if (setval)
                {
                    // With ES_CONTINUOUS, the system and display requirements stay in force until
                    // the next call; passing ES_CONTINUOUS alone clears them.
                    NativeMethods.PlainSetSuspendState(NativeMethods.EXECUTION_STATE.ES_CONTINUOUS | NativeMethods.EXECUTION_STATE.ES_SYSTEM_REQUIRED | NativeMethods.EXECUTION_STATE.ES_DISPLAY_REQUIRED);
                }
                else
                    NativeMethods.PlainSetSuspendState(NativeMethods.EXECUTION_STATE.ES_CONTINUOUS);
            }));
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
      
    }

    /// <summary>
    /// Reads the active scheme GUID and writes ACValue as both the AC and DC index of the
    /// power-button setting. It then re-activates the scheme so the change takes effect. The result
    /// is true only if all four calls return ERROR_SUCCESS, and the &amp;&amp; chain stops at the
    /// first failure.
    /// </summary>
    public bool SetPowerButtonAction(uint ACValue)
    {
        IntPtr ActivePowerSchemeGUID = IntPtr.Zero;
        IntPtr SubGUID = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
        IntPtr SettingGUID = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
        // The buffer named SubGUID gets the button-action GUID and SettingGUID gets the button
        // subgroup. The writes below pass SettingGUID in the subgroup slot and SubGUID in the
        // setting slot, so the pairs line up despite the names.
        Marshal.StructureToPtr(ApplicationConstants.PBUTTONACTION, SubGUID, true);
        Marshal.StructureToPtr(ApplicationConstants.GUID_SYSTEM_BUTTON_SUBGROUP, SettingGUID, true);
        if (NativeMethods.PowerGetActiveScheme(IntPtr.Zero, ref ActivePowerSchemeGUID) == (uint)ProcessExitCode.ERROR_SUCCESS)
        {
            if ((NativeMethods.PowerWriteACValueIndex(IntPtr.Zero, ActivePowerSchemeGUID, SettingGUID, SubGUID, (uint)ACValue) == (uint)ProcessExitCode.ERROR_SUCCESS)
                && (NativeMethods.PowerWriteDCValueIndex(IntPtr.Zero, ActivePowerSchemeGUID, SettingGUID, SubGUID, (uint)ACValue) == (uint)ProcessExitCode.ERROR_SUCCESS)
                && (NativeMethods.PowerSetActiveScheme(IntPtr.Zero, ActivePowerSchemeGUID) == (uint)ProcessExitCode.ERROR_SUCCESS)
                )
                //power configured
                return true;
        }
        return false;
    }

    /// <summary>
    /// Same sequence for the sleep button; here the buffer names match their argument slots, with
    /// SubGUID holding the subgroup.
    /// </summary>
    public bool SetSleepButtonAction(uint ACValue)
    {
        IntPtr ActivePowerSchemeGUID = IntPtr.Zero;
        IntPtr SubGUID = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
        IntPtr SettingGUID = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
        Marshal.StructureToPtr(ApplicationConstants.GUID_SYSTEM_BUTTON_SUBGROUP, SubGUID, true);
        Marshal.StructureToPtr(ApplicationConstants.GUID_SLEEPBUTTON_ACTION, SettingGUID, true);

        if (NativeMethods.PowerGetActiveScheme(IntPtr.Zero, ref ActivePowerSchemeGUID) == (uint)ProcessExitCode.ERROR_SUCCESS)
        {
            if ((NativeMethods.PowerWriteACValueIndex(IntPtr.Zero, ActivePowerSchemeGUID, SubGUID, SettingGUID, (uint)ACValue) == (uint)ProcessExitCode.ERROR_SUCCESS)
                && (NativeMethods.PowerWriteDCValueIndex(IntPtr.Zero, ActivePowerSchemeGUID, SubGUID, SettingGUID, (uint)ACValue) == (uint)ProcessExitCode.ERROR_SUCCESS)
                && (NativeMethods.PowerSetActiveScheme(IntPtr.Zero, ActivePowerSchemeGUID) == (uint)ProcessExitCode.ERROR_SUCCESS)
                )
            {
                //power configured
                return true;
            }

        }
        return false;
    }

    /// <summary>
    /// Same sequence for the lid close action, with the same swapped buffer names as
    /// SetPowerButtonAction.
    /// </summary>
    public bool SetLidCloseAction(uint ACValue)
    {
        IntPtr ActivePowerSchemeGUID = IntPtr.Zero;
        IntPtr SubGUID = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
        IntPtr SettingGUID = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
        Marshal.StructureToPtr(ApplicationConstants.GUID_LIDCLOSE_ACTION, SubGUID, true);
        Marshal.StructureToPtr(ApplicationConstants.GUID_SYSTEM_BUTTON_SUBGROUP, SettingGUID, true);
        if (NativeMethods.PowerGetActiveScheme(IntPtr.Zero, ref ActivePowerSchemeGUID) == (uint)ProcessExitCode.ERROR_SUCCESS)
        {
            //configuring for power button action on lid close
            if ((NativeMethods.PowerWriteACValueIndex(IntPtr.Zero, ActivePowerSchemeGUID, SettingGUID, SubGUID, (uint)ACValue) == (uint)ProcessExitCode.ERROR_SUCCESS)
                && (NativeMethods.PowerWriteDCValueIndex(IntPtr.Zero, ActivePowerSchemeGUID, SettingGUID, SubGUID, (uint)ACValue) == (uint)ProcessExitCode.ERROR_SUCCESS)
                && (NativeMethods.PowerSetActiveScheme(IntPtr.Zero, ActivePowerSchemeGUID) == (uint)ProcessExitCode.ERROR_SUCCESS)
                )
            {
                //power configured
                return true;
            }

        }
        return false;
    }

    #endregion
    #region SomeEvents-ListViewExecute
    /// <summary>
    /// These handlers adapt RelayCommand's object parameter, which they ignore, to the
    /// parameterless Launch methods.
    /// </summary>
    private void ListView_PreventSuspendExecute(Object obj)
    {
        this.LaunchPreventSuspend();
    }

    private void ListView_IdleTimeoutExecute(Object obj)
    {
        this.LaunchIdleTimeout();
    }

    private void ListView_ACPreventSuspendExecute(Object obj)
    {
        this.LaunchACPowerSuspend();
    }

    private void ListView_StartAtExecute(Object obj)
    {
        this.LaunchScheduleStartAt();
    }

    private void ListView_EndAtExecute(Object obj)
    {
        this.LaunchScheduleEndAt();
    }

    private void ListView_DaysOfWeekExecute(Object obj)
    {
        this.LaunchDaysOfWeek();
    }

    private void ListView_LidActionExecute(Object obj)
    {
        this.LaunchPowerButtonLidAction();
    }
    private void ListView_SleepActionExecute(Object obj)
    {
        this.LaunchSleepButtonAction();
    }
    private void ListView_IdleTimeoutApplicationExecute(Object obj)
    {
        this.LaunchIdleTimeoutApplication();
    }
    #endregion

    #region Methods To set the Label Strings

    /// <summary>
    /// Formats the stored idle interval, in seconds, into idleTimeoutInterval and picks the idle
    /// application label. Any nonzero hour switches to total minutes: 3725 seconds is 1 h 2 min 5
    /// s, giving 62 plus MINUTE, then AND_INTERVAL, 5 and SECONDS. 90 seconds gives 1 plus
    /// MINUTE_STRING, AND_INTERVAL, 30 and SECONDS, and 0 leaves the text empty.
    /// </summary>
    private void SetIdleTimeoutSummaryLabelStrings()
    {
        TimeSpan idletimeout = TimeSpan.FromSeconds(rootModel.ssModel.TimeoutSettingsModel.idleTimeoutInterval);
        idleTimeoutInterval = String.Empty;

        if (idletimeout.Hours != 0)
        {
            // TotalMinutes is truncated to an int, so leftover seconds appear only through the
            // seconds branch below.
            idleTimeoutInterval = (int)idletimeout.TotalMinutes + TimeoutSettingsConstants.MINUTE;
        }
        else if (idletimeout.Minutes == 1)
        {
            idleTimeoutInterval = idletimeout.Minutes + TimeoutSettingsConstants.MINUTE_STRING;
        }
        else if (idletimeout.Minutes != 0)
        {
            idleTimeoutInterval = idletimeout.Minutes + TimeoutSettingsConstants.MINUTE;
        }
        // AND_INTERVAL is inserted only when the Minutes component is nonzero; a count of 1 takes
        // SECOND and any other count SECONDS, e.g. 45 seconds alone gives 45 plus SECONDS.
        if (idletimeout.Seconds != 0)
        {
            if (idletimeout.Seconds == 1)
            {
                if (idletimeout.Minutes != 0)
                {
                    idleTimeoutInterval = idleTimeoutInterval + TimeoutSettingsConstants.AND_INTERVAL + idletimeout.Seconds + TimeoutSettingsConstants.SECOND;
                }
                else
                {
                    idleTimeoutInterval = idleTimeoutInterval + idletimeout.Seconds + TimeoutSettingsConstants.SECOND;
                }
            }
            else if (idletimeout.Seconds != 0)
            {
                if (idletimeout.Minutes != 0)
                {
                    idleTimeoutInterval = idleTimeoutInterval + TimeoutSettingsConstants.AND_INTERVAL + idletimeout.Seconds + TimeoutSettingsConstants.SECONDS;
                }
                else
                {
                    idleTimeoutInterval = idleTimeoutInterval + idletimeout.Seconds + TimeoutSettingsConstants.SECONDS;
                }
            }
        }
        idleTimeoutInterval = idleTimeoutInterval.TrimEnd();

        // A separate IdleTimeoutApplicationViewModel is built from the model here only to look up
        // the selected application's index and the candidate list.
        IdleTimeoutApplicationViewModel idletimeoutappviewmodel = new IdleTimeoutApplicationViewModel(rootModel);
        int idleappindex = idletimeoutappviewmodel.IdleTimeoutAppCheckVariable();
        List<object> idleapplications = idletimeoutappviewmodel.IdleTimeoutApplications;

        // -1 and -2 are sentinels from IdleTimeoutAppCheckVariable and get fixed texts; any other
        // value is used as an index into IdleTimeoutApplications.
        if (idleappindex == -1)
        {
            idleTimeoutApplication = TimeoutSettingsConstants.CLOSEAPP_EMPTYAPPS;
        }
        else if (idleappindex == -2)
        {
            idleTimeoutApplication = TimeoutSettingsConstants.APPLICATIONLISTEMPTY;
        }
        else
        {
            // Applications show the display name taken from ExePath and websites show their Name;
            // an entry of any other type leaves the previous label in place.
            if (idleapplications[idleappindex] is ApplicationSettingsModel)
            {
                ApplicationSettingsModel app = (ApplicationSettingsModel)idleapplications[idleappindex];
                idleTimeoutApplication = string.Format(StringLiterals.TIMEOUTAPPLICATION, AppHelpers.ExtractDisplayName(app.ExePath));
            }
            else if (idleapplications[idleappindex] is WebsiteSettingsModel)
            {
                WebsiteSettingsModel webapp = (WebsiteSettingsModel)idleapplications[idleappindex];
                idleTimeoutApplication = string.Format(StringLiterals.TIMEOUTAPPLICATION, webapp.Name);
            }
        }
    }


    #endregion
}
