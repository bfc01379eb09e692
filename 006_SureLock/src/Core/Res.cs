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
        { "SLP_DLG_Setting_configuration_file", "Could not export the settings to the cloud." },
        { "SLP_DLG_Alert_License", "Cloud export failed: the server's reply could not be read." },
    };

    public static string getAppResString(string key)
    {
        return strings[key];
    }
}
