using System.Collections.Generic;

/// <summary>
/// Texts of SureLock's dialogs by resource key (getAppResString).
/// </summary>
public static class Res
{
    private static readonly Dictionary<string, string> strings = new Dictionary<string, string>
    {
        { "SLP_DLG_ERROR", "Error" },
        { "SLP_DLG_Enter_Valid_Hexadecimal_Number", "Please enter a valid hexadecimal number." },
    };

    public static string getAppResString(string key)
    {
        return strings[key];
    }
}
