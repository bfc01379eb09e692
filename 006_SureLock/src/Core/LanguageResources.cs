namespace LanguageResources
{
    /// <summary>
    /// Texts of the cloud export dialogs.
    /// </summary>
    public static partial class LanguageResources
    {
        public static string WaitingTitle { get { return "Please Wait"; } }
        public static string PleaseWaitMsg { get { return "Please wait..."; } }
        public static string WaitingMessage { get { return "Exporting the settings to the cloud."; } }
        public static string InvalidId { get { return "Invalid Cloud ID."; } }
        public static string ErrorMsgTitle { get { return "Error"; } }
        public static string ExportSuccess { get { return "The settings have been exported to the cloud."; } }
        public static string SaveMsgTitle { get { return "Cloud Export"; } }
        public static string IDEmptyError { get { return "Please enter a Cloud ID."; } }
    }
}
