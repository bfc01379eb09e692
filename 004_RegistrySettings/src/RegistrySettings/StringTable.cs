using System.Collections.Generic;

namespace RegistrySettings
{
    /// <summary>
    /// Strings of Start Kiosk: its verbs (as SureLockAPI sends them), its window, and the registry key and
    /// value names that SettingsWindow loads and StartKiosk.SessionSettings saves.
    /// </summary>
    public static class StringTable
    {
        private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
        {
            { 1835064986, "/src/RegistrySettings/SettingsWindow.xaml" },
            { 1835064963, "Start" },
            { 1835064983, "Reboot" },
            { 1835064846, @"SOFTWARE\selriRen\Start Kiosk" },
            { 1835064460, "UserName" },
            { 1835064919, "Password" },
            { 1835064920, "Domain" },
            { 1835064894, "." },
            { 1835064878, "RebootOnStart" },
            { 1835064206, "True" },
            { 1835063929, "False" },
            { 1835064939, @"SOFTWARE\selriRen\Start Kiosk\Account" },
            { 1835065259, "IsAdmin" },
            { 1835065290, "0" },
            { 1835065298, "1" },
        };

        public static string bn(int id)
        {
            return strings[id];
        }
    }
}
