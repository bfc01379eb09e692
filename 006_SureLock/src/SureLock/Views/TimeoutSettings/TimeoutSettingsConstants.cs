/// <summary>
/// Colours and interval words of the timeout and power settings page.
/// </summary>
public static class TimeoutSettingsConstants
{
    public const string ACPREVENT_BACKGROUND_ENABLED = "#FFD2D2D2";
    public const string ACPREVENT_TEXT_ENABLED = "#FF000000";
    public const string SCHEDULEPREVENTSUSPEND_BACKGROUND_DISABLED = "#40CCCCCC";
    public const string SCHEDULEPREVENTSUSPEND_TEXTCOLOR_STRINGDISABLED = "#FF848484";
    public const string MINUTE = " minutes ";
    public const string MINUTE_STRING = " minute ";
    public const string SECOND = " second";
    public const string SECONDS = " seconds";
    public const string AND_INTERVAL = "and ";
    public const string CLOSEAPP_EMPTYAPPS = "None";
    public const string APPLICATIONLISTEMPTY = "No applications or websites allowed";
}
