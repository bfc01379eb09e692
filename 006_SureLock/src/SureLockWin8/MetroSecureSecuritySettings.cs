namespace KeySureSecure
{
    /// <summary>
    /// Folder the export dialog opens in.
    /// </summary>
    public static class MetroSecureSecuritySettings
    {
        public static string xmlPath = Utility.Common.Constants.DefaultSettingPath;
    }
}
