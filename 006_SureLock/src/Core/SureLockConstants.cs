/// <summary>
/// SureLock's named constants.
/// </summary>
public static class SureLockConstants
{
    public const string STRING_FONTTYPE_VERDANA = "Verdana";
}
