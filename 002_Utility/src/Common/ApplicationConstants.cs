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

        // SureLock's mobile hotspot where the Wi-Fi hosted network is unavailable: PowerShell scripts beside SureLock.exe
        public static readonly string HotspotStartScript = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "StartHotspot.ps1");
        public static readonly string HotspotStopScript = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "StopHotspot.ps1");
        public static readonly string HotspotConnectionStatus = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "HotspotStatus.ps1");
    }
}
