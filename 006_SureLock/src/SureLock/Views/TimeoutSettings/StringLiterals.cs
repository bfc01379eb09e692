/// <summary>
/// Property names and texts of the timeout and power settings page (SleepSettingsViewModel).
/// </summary>
public static class StringLiterals
{
    public const string SETTINGSLISTHEIGHT_STRING = "SettingsListHeight";
    public const string SETTINGSLISTHEIGHT_PROPERTY_STRING = "SettingsListHeight";
    public const string LIDCLOSEACTIONSUMMARY_STRING = "lidCloseActionSummary";
    public const string POWERBUTTONACTIONSUMMARY_STRING = "powerButtonActionSummary";
    public const string SLEEPBUTTONACTIONSUMMARY_STRING = "sleepButtonActionSummary";
    public const string IDLETIMEOUT_BACKGROUNDCOLOR_STRING = "IdleTimeoutBackground";
    public const string IDLETIMEOUT_TEXTCOLOR_STRING = "IdleTimeoutTextColor";
    public const string DAYSOFWEEKSUMMARYMESSAGE_STRING = "daysofWeekSummary";
    public const string ACPREVENT_TEXTCOLOR_STRING = "ACPreventTextColor";
    public const string ACPREVENT_BACKGROUNDCOLOR_STRING = "ACPreventBackgroundColor";
    public const string SCHEDULEPREVENTSUSPEND_TEXTCOLOR_STRING = "schedulePreventSuspendTextColor";
    public const string SCHEDULEPREVENT_BACKGROUNDCOLOR_STRING = "schedulePreventSuspendBackgroundColor";
    public const string SCHEDULEPREVENTOPTIONS_TEXTCOLOR_STRING = "schedulePreventSuspendOptionsTextColor";
    public const string SCHEDULEPREVENTOPTIONS_BACKGROUNDCOLOR_STRING = "schedulePreventSuspendOptionsBackgroundColor";
    public const string PARENTENABLED_STRING = "ParentEnabled";
    public const string IDLETIMEOUTENABLED_STRING = "IdleTimeoutEnable";
    public const string CLOSEBACKGROUNDAPPLICATION_STRING = "CloseOpenApplications";
    public const string PREVENTSUSPENDCHECKBOX_STRING = "PreventSuspendCheckbox";
    public const string SCHEDULEPREVENTSUSPENDSUMMARYSTRING = "SchedulePreventSuspendSummary";
    public const string ACPOWERSUMMARYSTRING = "ACPowerSummary";
    public const string POWERSUMMARYSTRING = "CloseApplicationSummary";
    public const string SELECTEDIDLETIMEOUTAPPLICATION_STRING = "idleTimeoutApplication";
    public const string IDLETIMEOUTINTERVAL_STRING = "idleTimeoutInterval";
    public const string IDLETIMEOUTCHECKBOX_STRING = "IdleTimeoutCheckbox";
    public const string ACPREVENTSUSPENDCHECKBOX_STRING = "ACPreventSuspendCheckbox";
    public const string ACPREVENTSUSPENDENABLED_STRING = "ACPreventSuspendEnable";
    public const string SCHEDULEPREVENTSUSPENDENABLED_STRING = "SchedulePreventSuspendEnable";
    public const string SCHEDULEPREVENTSUSPENDOPTIONENABLED_STRING = "SchedulePreventSuspendOptionsEnable";
    public const string SCHEDULEPREVENTSUSPENDCHECKBOX_STRING = "SchedulePreventSuspendCheckbox";
    public const string STARTATTIMESUMMARY_STRING = "startAtTimeSummary";
    public const string ENDATTIMESUMMARY_STRING = "endAtTimeSummary";
    public const string IDLETIMEOUTRAPPLICATIONVISIBLE_STRING = "idleTimeoutApplicationVisible";
    public const string IDLETIMEOUTINTERVALVISIBLE_STRING = "idleTimeoutIntervalVisible";
    public const string TIMEPICKERVISIBLE_STRING = "TimePickerVisible";
    public const string POWERBUTTONRVISIBLE_STRING = "PowerButtonLidVisible";
    public const string DAYSOFWEEKVISIBILE_STRING = "DaysOfWeekVisibile";
    public const string POWERBUTTONLIDVIEWMODEL_STRING = "powerButtonLidViewModel";
    public const string IDLETIMEOUTAPPLICATIONVIEWMODEL_STRING = "idleTimeoutApplicationViewModel";
    public const string IDLETIMEOUTINTERVALVIEWMODEL_STRING = "idleTimeoutIntervalViewModel";
    public const string TIMEPICKERVIEWMODEL_STRING = "timePickerViewModel";
    public const string DAYSOFWEEKVIEWMODEL_STRING = "daysofWeekViewModel";

    public const string NA = "N/A";
    public const string COMMA_STRING = ",";
    public const string STRING_COMMA_SPACE = ", ";
    public const string NODAYS_OF_WEEK = "No days selected";
    public const string CLOSEIDLETIMEOUTAPPLICATION_STRING = "Close open applications on idle timeout";
    public const string TIMEOUTAPPLICATION = "Launch {0} on idle timeout";
    public const string ACPREVENTSUSPEND_STRING = "Prevent sleep when on AC power";
    public const string ACBATTERYPOWER_STRING = "Prevent sleep on AC and battery power";
    public const string TIMEOUT_POWER_NOT_FULL_CONTROL = "Run SureLock as administrator to change this setting";
    public const string SCHEDULE_SUSPEND_AND_BATTERY_POWER = "Prevent sleep at scheduled times only";
    public const string ASAPPAC = "Prevent sleep at all times";
    public const string TIMEOUT_POWER_SETTINGS_STRING = "Timeout and Power Settings";
    public const string STARTATTIME = "Start At";
    public const string ENDATTIME = "End At";
    public const string LIDCLOSEACTIONTITLESTRING = "Lid Close Action";
    public const string POWERBUTTONACTIONTITLESTRING = "Power Button Action";
    public const string SLEEPBUTTONACTIONSTRING = "Sleep Button Action";
}
