using System.Collections.Generic;

/// <summary>
/// The KioskShell string table (ids of the obfuscated build).
/// </summary>
public static class ResourceKeys
{
    private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
    {
        { 2096601547, "KioskApplication - unhandled exception: " },
        { 2096601552, "KioskApplication - exit HandleStartup" },
        { 2096601568, "KioskApplication - stack trace: " },
        { 2096601633, "SureLock" },
        { 2096601689, "ActivationCode" },
        { 2096601706, "SureLock cannot be started on its own. Please start it with Start Kiosk." },
        { 2096601714, "Name" },
        { 2096601721, "LicKey" },
        { 2096601740, "ResetPassword" },
        { 2096601758, "GetPasscode" },
        { 2096601760, "Deactivate" },
        { 2096601796, "KioskApplication - enter HandleStartup" },
        { 2096601818, "fSingleSessionPerUser" },
        { 2096601835, "SureLock.exe" },
        { 2096601855, "Start" },
        { 2096601856, "1" },
        { 2096601864, "SOFTWARE\\Policies\\Microsoft\\Windows NT\\Terminal Services" },
        { 2096601877, "CustomShell" },
        { 2096601896, "fResetBroken" },
        { 2096601930, "KioskApplication - settings loaded" },
        { 2096601940, "KioskApplication - exception: " },
        { 2096601973, "Software\\selriRen\\SureLock" },
        { 2096602021, "KioskApplication - starting" },
    };

    public static string rl(int id) { return strings[id]; }

    public static string GetString(int id) { return strings[id]; }
}
