/// <summary>
/// Texts of the kiosk menu dialogs.
/// </summary>
public static class Universal
{
    public const string INVALID_VALUE = "Please enter value between 1 and 8";
    public const string WARNING = "Warning";
    public const string UNIVERSAL_RECOVER_OR_ACTIVATE_SURELOCK = "Please activate SureLock to reset the password with a passcode.";
    public const string KIOSK_SURELOCK_SETTINGS_CLOSED = "PasswordViewModel2 - admin password prompt cancelled";
}
