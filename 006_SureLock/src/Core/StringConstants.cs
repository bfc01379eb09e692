/// <summary>
/// Texts of SureLock's icon font, tap count and wallpaper dialogs.
/// </summary>
public static class StringConstants
{
    public const string ErrorMessageHeader = "SureLock - Error";

    public const string TapsErrorMessage = "Number of taps should be a number between 4 and 60.";

    public const string FontErrorMessage = "Font size should be a number between 10 and 600.";

    public const string NoColorSelected = "Select a font color from the list.";

    public const string FallBackFontFamily = SureLockConstants.STRING_FONTTYPE_VERDANA;

    public const string FallBackMessage = "Font settings could not be applied: falling back to the default font.";

    // default wallpaper folder beside SureLock.exe (SureLockSettingsModel.Wallpaper)
    public const string WallpaperFolderName = @"\Data\Bg";
}
