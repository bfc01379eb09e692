/// <summary>
/// Texts of SureLock's dialogs, by name.
/// </summary>
public static partial class Strings
{
    public const string kIconSizeStr = "Icon Size";
}
