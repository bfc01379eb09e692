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
        public const string ActivationServerUrl = "http://localhost/surelock/activate";
        public const string DeactivationServerUrl = "http://localhost/surelock/deactivate";
        public const string CloudGetSettingsUrl = "http://localhost/surelock/cloud/getsettings";
        public static readonly string[] FileAssociationApp = { "rundll32.exe", "explorer.exe" };
        public const string MINIMIZE_PasswordKey = "sfsen";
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
    }
}
