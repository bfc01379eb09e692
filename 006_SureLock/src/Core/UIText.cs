using System.Collections.Generic;

namespace Utility.ModelObjects
{
    /// <summary>
    /// Texts of the settings menu dialogs, by resource key.
    /// </summary>
    public static partial class UIText
    {
        private static readonly Dictionary<string, string> strings = new Dictionary<string, string>
        {
            { "Menu_SettingsExport", "Export Settings" },
            { "Menu_SettingsExported", " : settings exported successfully." },
            { "Menu_ErrorWritingExportFile", "Error writing the export file." },
            { "Menu_BlankSettingsFile", "Please enter the name of the settings file." },
            { "Menu_SureLockSettingsFile", "SureLock Settings (.settings)|*.settings" },
            { "Menu_File", "File " },
            { "Menu_WarningOverwriteSettingsFile", " already exists. Do you want to overwrite it?" },
            { "AdvancedSettings_SureLockImport", "Auto Import Cloud ID" },
            { "AdvancedSettings_EnterCloudID", "Please enter a Cloud ID." },
        };

        public static string __GetString(string key)
        {
            return strings[key];
        }
    }
}
