/// <summary>
/// Texts of the kiosk menu dialogs.
/// </summary>
public static class Universal
{
    public const string INVALID_VALUE = "Please enter value between 1 and 8";
    public const string WARNING = "Warning";
}
