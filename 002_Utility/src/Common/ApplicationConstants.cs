namespace Utility.Common
{
    public static class ApplicationConstants
    {
        public const string CheckInternetServer = "http://www.msftconnecttest.com/connecttest.txt";
        public static readonly string[] NtpServers = { "time.windows.com", "pool.ntp.org" };

        // SureLock (HKLM key of its licence values, servers, file associations)
        public const string RegKey = @"Software\selriRen\SureLock";
        public const string LicenseKey = "LicKey";
        public const string RenewKey = "RenewKey";
        public const string Name = "Name";
        public const string RegKeySentToServer = "RegKeySentToServer";
        public const string FreeUpgradeDate = "FreeUpgradeDate";
        public static string ActivationServerUrl { get { return ServerUrl + "/surelock/activate"; } }
        public static string DeactivationServerUrl { get { return ServerUrl + "/surelock/deactivate"; } }
        public static string CloudGetSettingsUrl { get { return ServerUrl + "/surelock/cloud/getsettings"; } }
        public static readonly string[] FileAssociationApp = { "rundll32.exe", "explorer.exe" };
        public const string MINIMIZE_PasswordKey = "sfsen";
        // Licence and cloud settings servers: appSettings key ServerUrl of the exe's config (SureLock.exe.config), else this machine.
        public static string ServerUrl = System.Configuration.ConfigurationManager.AppSettings["ServerUrl"] ?? "http://localhost";
        public static string CloudPutSettingsUrl { get { return ServerUrl + "/surelock/cloud/putsettings"; } }

        // SureLock's application editor and app picker
        public const string AppMessageError = "Please specify the path of the application.";
        public const string AppMessageInvalidPath = "The application path is invalid.";
        public const string MessageTitle = "SureLock Settings";
        public const string LNK_EXT = ".lnk";
        public static readonly string[] FileExtensions = { ".exe", ".msi", ".bat", ".cmd" };
        public static readonly string[] SYSTEM_APPS =
        {
            @"C:\Windows\System32\notepad.exe", @"C:\Windows\System32\calc.exe", @"C:\Windows\System32\mspaint.exe",
            @"C:\Windows\System32\osk.exe", @"C:\Program Files\Windows NT\Accessories\wordpad.exe"
        };
        public static readonly string[] AppsListExceptions = { @"C:\Windows\explorer.exe" };

        // SureLock's mobile hotspot where the Wi-Fi hosted network is unavailable: PowerShell scripts beside SureLock.exe
        public static readonly string HotspotStartScript = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "StartHotspot.ps1");
        public static readonly string HotspotStopScript = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "StopHotspot.ps1");
        public static readonly string HotspotConnectionStatus = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "HotspotStatus.ps1");

        // SureLock taskbar: its window title (SureLock's own window is APP_NAME), the windows it leaves out, power GUIDs
        public const string SSWINDOWNAME = "SureLock Taskbar";
        public const string APP_NAME = "SureLock";
        public const int SW_SHOW = 5;
        public const int SW_HIDE = 0;
        public static System.Guid GUID_BATTERY_PERCENTAGE_REMAINING = new System.Guid("A7AD8041-B45A-4CAE-87A3-EECBB468A9E1");
        public static readonly string[] WhiteListWindows = { "Program Manager", APP_NAME, SSWINDOWNAME, "Start", "Settings" };
        public static readonly string[] BlackListApps = { "SureLock.exe", "explorer.exe", "TextInputHost.exe", "ShellExperienceHost.exe", "SearchUI.exe" };
        public static readonly string[] ExcludeWindowClasses = { "Shell_TrayWnd", "Progman", "WorkerW", "Windows.UI.Core.CoreWindow" };
        public static readonly System.Guid SUB_VIDEO = new System.Guid("7516B95F-F776-4464-8C53-06167F40CC99");
        public static readonly System.Guid VIDEO_BRIGHTNESS = new System.Guid("ADED5E82-B909-4619-9949-F5D71DAC0BCB");
        public const string READ_BRIGHTNESS_FAIL = "BrightnessViewModel - reading the display brightness failed";
        public const string WRITE_BRIGHTNESS_FAIL = "BrightnessViewModel - writing the display brightness failed";
        public const string PROPERTY_NAME = "Value";
        // SureLock's exit (LockdownViewModel): the values it removes or resets and the programs it runs
        public const string SURELOCK = "SureLock";
        public const string FALSE = "False";
        public const string SURELOCK_AUTOUPDATER_SERVICE = "SureLockAutoUpdater";
        public const string AUTOUPDATER_REGKEY1 = @"Software\selriRen\SureLock\AutoUpdater";
        public const string REGVALUE_AUTOUPDATER_LASTCHECK = "LastCheck";
        public const int REGVALUE_AUTOUPDATER_LASTCHECK_POSTUPDATE = 0;
        public const string RUNKEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        public const string SURETAP_LM_SUBKEY = RegKey;
        public const string ALT_RESTART_CONFIG_PATH = "AltRestartConfigPath";
        public const string RESTART_CONFIG_PATH = "RestartConfigPath";
        public const string WINDOWS_REBOOTKEYNAME = "RebootPending";
        public const string WINDOWS_REBOOTKEYTYPE = "RebootType";
        public const string WINDOWS_REBOOTKEYVALUE = "0";
        public const string RUNSURETAP = "RunSureLock";
        public const string RUNSURETAPKEY = "SureLockExited";
        public const string SW_LM_SUBKEY_VERS_64 = @"SOFTWARE\WOW6432Node\selriRen\SureLock";
        public const string PROTECTED_WINDOW_UTILITY = "ProtectedWindowUtility";
        public const string WINDOWSSERVICING_REG_CONTAINER = @"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce";
        public const string WINDOWSSERVICING_REG_ENTRY = "SureLock";
        public const string TASKKILL = "taskkill.exe";
        public const string TASKKILL_ARGS = "/f /im SureFox.exe";
        public const string SHUTDOWN = "shutdown.exe";
        public const string SHUTDOWNSWITCH = "/r /t 0";
        public const string ENABLE_LOCKDOWN_MESSAGE = "SureLock is restoring the Windows settings.";
        // title of the wait dialog (Views.DialogWindow), which FindWindow looks for
        public const string MSWINDOWS_MOUDLE_INSTALLER = "SureLockWin8 Loading";
        // BitLocker unlock dialog (BitlockerUnlockViewModel): Bitlocker.UnlockDrive/AutoUnlockDrive gave 0, or 2 (the
        // drive unlocked but automatic unlocking could not be turned on)
        public const string BITLOCKER_FAILED = "The drive could not be unlocked. Check the password and try again.";
        public const string BITLOCKER_ALREADY_UNLOCKED = "The drive is unlocked, but it could not be set to unlock automatically.";
        // power scheme settings of the power, sleep and lid buttons (winnt.h)
        public static readonly System.Guid GUID_SYSTEM_BUTTON_SUBGROUP = new System.Guid("4f971e89-eebd-4455-a8de-9e59040e7347");
        public static readonly System.Guid PBUTTONACTION = new System.Guid("7648efa3-dd9c-4e3e-b566-50f929386280");
        public static readonly System.Guid GUID_SLEEPBUTTON_ACTION = new System.Guid("96996bc0-ad50-47ec-923b-6f41874dd9eb");
        public static readonly System.Guid GUID_LIDCLOSE_ACTION = new System.Guid("5ca83367-6e45-459f-a27b-476b1d01c936");
    }
}
