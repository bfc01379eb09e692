/// <summary>
/// SureLock's UI texts named by key (resource class of the settings dialogs).
/// </summary>
public static class Strings
{
    public const string txt_TimeoutSettings = "Idle Timeout";
    public const string txt_Error = "Error";
    public const string txt_TimeoutsettingsError = "Timeout Settings Error";
    public const string error_MessageBox_ValueIsInvalid = "Please enter a valid value of at least 10 seconds.";
    public const string error_MessageBox_TimeoutCannotBeMoreThanScreensaverTimeout = "Idle timeout cannot be less than the screensaver timeout ({0}).";
}
