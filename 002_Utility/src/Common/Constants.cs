namespace Utility.Common
{
    public static class Constants
    {
        // Settings XML of older versions (Utils.BackwardCompatibilitySettings)
        public const string ROOT = "SureLock";
        public const string RootElement = "RootModel";
        public const string LAYER1_IS_VOL_DISABLED = "IsVolumeDisabled";
        public const string LAYER1 = "VolumeDisabled";
        public const string LAYER2_IS_VOL_DISABLED = "IsVolumeSettings";
        public const string LAYER2 = "VolumeSettings";
        public const string VolumeNode = "VolumeSettings";
        public const string VolumeElement = "VolumeSettings";
        public const string VolumeDisabled = "VolumeDisabled";
        public const string IsScrollLocktToggleOn = "IsScrollLockToggleOn";
        public const string IsScrollLocktToggleOnVal = "false";
        public const string ScrollBarColor = "ScrollBarColor";
        public const string ScrollBarColorVal = "#FF000000";
        public const string BackOpacity = "BackOpacity";
        public const string BackOpacityVal = "0";
        public const string BackOpacityMax = "1";
        public const string ElementPattern = @"<\?xml[^>]*\?>";

        public const string HTTP = "http";
        public const string HTTP_PREFIX = "http://";
        public const string HTTPS_PREFIX = "https://";
        public const string FILE_PREFIX = "file:///";

        public const string MINUTES_TIMESLOT = "{0} {1}";
        public const string MINUTES_STRING = "Minutes";
        public const string SINGLE_MINUTES_STRING = "Minute";
        public const string SECONDS_STRING = "Seconds";

        public const string SYSTEM_TRAY_WND_CLASS_NAME = "Shell_TrayWnd";
        public const string KBD_WND_CLASS_NAME = "IPTip_Main_Window";
        public const string ON_SCREEN_KEYBOARD = "On-Screen Keyboard";
        public const string ON_SCREEN_KEYBOARD_PROCESS = "osk.exe";
        public const string EXE_EXTENSION = ".exe";
        public const string ON_SCREEN_KEYBOARD_PATH = @"C:\Windows\System32\osk.exe";
        public const string TOUCH_KEYBOARD_PATH = @"C:\Program Files\Common Files\microsoft shared\ink\TabTip.exe";
        public const string DefaultSettingPath = @"C:\Users";
        // Screensaver media list (ScreensaverMediaPage)
        public const string Duplicate_Media = "File already exists.";
        public const string Msg_Title = "Error";
        public const string Edit_Media_Error = "Please select a Media.";
        public const string Edit_Selection_Error = "Please select only one Media.";
        public const string Missing_Media = "Please add a Media.";
        public const string RemoveSingle = "Do you want to delete the selected item?";
        public const string RemovePlural = "Do you want to delete the selected items?";
        public const string Confirm_Delete = "Confirmation";
    }
}
