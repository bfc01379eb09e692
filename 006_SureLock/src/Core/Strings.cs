/// <summary>
/// Texts of the import and auto-import dialogs (resource class Strings of the readable build).
/// </summary>
public static partial class Strings
{
    public static string default_Filename { get { return @"C:\Users\SureLock.settings"; } }
    public static string txt_TextSurelockFilter { get { return "SureLock Settings (.settings)|*.settings"; } }
    public static string error_NoFileNamed { get { return "Path cannot be empty"; } }
    public static string txt_Failure { get { return "Error"; } }
    public static string txt_Done { get { return "Import Settings"; } }
    public static string txt_ImportSettingsSuccessful { get { return "The file has been imported successfully"; } }
    public static string EnterValidAutoImportFilePath { get { return "Please enter a valid file path or URL to import settings from."; } }
    public static string SpecifiedFileNotExists { get { return "The specified file does not exist."; } }
    public static string Error { get { return "Error"; } }
    public const string kIconSizeStr = "Icon Size";
    public const string txt_TimeoutSettings = "Idle Timeout";
    public const string txt_Error = "Error";
    public const string txt_TimeoutsettingsError = "Timeout Settings Error";
    public const string error_MessageBox_ValueIsInvalid = "Please enter a valid value of at least 10 seconds.";
    public const string error_MessageBox_TimeoutCannotBeMoreThanScreensaverTimeout = "Idle timeout cannot be less than the screensaver timeout ({0}).";

    // keyboard shortcut editor (KeyboardShortcutEditViewModel)
    public const string kAllFieldsRequiredStr = "Please fill in all the fields.";
    public const string kInvalidHexCodeForScanCodeStr = "Please enter a valid hexadecimal scan code.";
    public const string kSureLockErrorTitleStr = "SureLock - Error";
    public const string kAddBtn = "Add";
    public const string kSaveBtn = "Save";
}
