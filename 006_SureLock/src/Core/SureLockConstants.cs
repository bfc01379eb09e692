/// <summary>
/// SureLock's named constants.
/// </summary>
public static class SureLockConstants
{
    public const string STRING_FONTTYPE_VERDANA = "Verdana";

    // passphrase of the passcodes that GetPasscode gives and ResetPassword takes
    public const string PASSCODE_KEY = "SureLockPasscode";

    public const string SUREFOX_EXE = "SureFox.exe";

    // the ReleaseAll script (ScriptLauncher): a batch file beside the exe that checks its caller and runs ReleaseAll.exe
    public const string STRING_FORMAT_PATH_WITH_TWO_STRING = "{0}\\{1}";
    public const string STRING_RELEASEALL_EXECUTABLE_DIRECTORY = "ReleaseAll.bat";
    public const string STRING_RELEASEALL_FILE_NAME = "ReleaseAll.exe";
    public const string FORMAT_TWO_STRING = "/c \"\"{0}\" \"{1}\"\"";
    public const string STRING_FOR_GENERATING_CLOUDID = "%TEMP%\\ReleaseAll";
    public const string STRING_CMD_PATH = "cmd.exe";
    public const string STRING_CALLER_SIGNATURE_CHECK_FORMAT = "{0}\\{1}";
    public const string STRING_HASH_ALGORITHM = "SHA256";
    public const string STRING_ENABLE_DELAYED_EXPANSION = "setlocal EnableDelayedExpansion\r\n";
    public const string STRING_ECHO_OFF = "@echo off\r\n";
    public const string FORMAT_SETTING_VARIABLE = "set CALLER={0}\r\n";
    public const string STRING_CHECK_SIGNATURE_FORMAT = "if /i not \"%USERDOMAIN%\\%USERNAME%\"==\"{0}\" exit /b 1\r\n";
    // runs ReleaseAll.exe only while certutil gives the hash ({2}) it had when the script was written
    public const string STRING_RELEASE_ALL_PATH_FORMAT = "set HASH=\r\nfor /f \"skip=1 delims=\" %%h in ('certutil -hashfile \"{0}\" {1}') do if not defined HASH set \"HASH=%%h\"\r\nif /i not \"!HASH: =!\"==\"{2}\" exit /b 1\r\n\"{0}\" \"%~1\"\r\n";
    public const string STRING_ROD_CMD = "endlocal\r\n";
    public const string STRING_DELETE_COMMAND_TO_DELETE_RELEASEALLDIR = "/c rd /s /q \"{0}\"";

    // browsers that ProcessKiller closes (process names without ".exe")
    public const string PROCESS_NAME_CHROME = "chrome";
    public const string PROCESS_NAME_FIREFOX = "firefox";
}
