using System.Collections.Generic;

/// <summary>
/// Application texts by resource key (licence and cloud dialogs).
/// </summary>
public static partial class Res
{
    private static readonly Dictionary<string, string> strings = new Dictionary<string, string>
    {
        { "SLP_DLG_ERROR", "Error" },
        { "SLP_DLG_Select_License_Key", "Please enter the license key." },
        { "SLP_DLG_Enter_Valid_Hexadecimal_Number", "Please enter a valid hexadecimal number." },
    };

    public static string getAppResString(string key)
    {
        return strings[key];
    }
}
