/// <summary>
/// SureLock's named constants.
/// </summary>
public static class SureLockConstants
{
    public const string STRING_FONTTYPE_VERDANA = "Verdana";

    // passphrase of the passcodes that GetPasscode gives and ResetPassword takes
    public const string PASSCODE_KEY = "SureLockPasscode";

    public const string SUREFOX_EXE = "SureFox.exe";
}
