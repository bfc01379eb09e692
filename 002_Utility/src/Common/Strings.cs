namespace Utility.Common
{
    /// <summary>
    /// Texts of the Utility dialogs that SureLock's pages name as Utility.Common.Strings.
    /// </summary>
    public static class Strings
    {
        // browser default zoom dialog (IconSizeViewModel)
        public const string IconSize = "Default Zoom Level";
    }
}
