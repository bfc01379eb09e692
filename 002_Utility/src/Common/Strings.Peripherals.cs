namespace Utility.Common
{
    /// <summary>
    /// SureLock's dialog texts (partial: each settings page adds its own in its own file).
    /// </summary>
    public static partial class Strings
    {
        // keyboard shortcut editor (KeyboardShortcutEditViewModel)
        public const string kAllFieldsRequiredStr = "Please fill in all the fields.";
        public const string kInvalidHexCodeForScanCodeStr = "Please enter a valid hexadecimal scan code.";
        public const string kSureLockErrorTitleStr = "SureLock - Error";
        public const string kAddBtn = "Add";
        public const string kSaveBtn = "Save";

        // browser default zoom dialog (IconSizeViewModel)
        public const string IconSize = "Default Zoom Level";
    }
}
