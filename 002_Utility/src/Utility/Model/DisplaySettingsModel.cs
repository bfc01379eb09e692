namespace Utility.Model
{
    /// <summary>
    /// Display Settings.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlRoot(IsNullable = true)]
    public class DisplaySettingsModel
    {
        /// <summary>
        /// DisplayStettings constructor.
        /// </summary>
        public DisplaySettingsModel()
        {
            // Defaults for a new instance; they stay for any value absent from deserialized XML.
            // SecurityWarning is not set here, so it starts false.
            TitleBar = true;
            LoadProgress = true;
            NavigationURL = true;
            ToastMessage = true;
            FullScreen = true;
            Toolbar = false;
            ContextMenu = true;
            // Created here so ContextMenuSettings is never null on a new instance.
            ContextMenuSettings = new ContextMenuSettingsModel();
            EnableZoom = true;
            EnableNetworkDetect = true;
            EnableTabBrowsing = false;
            AllowAllWebsites = false;
            NumberOfTabs = 8;
            DefaultZoomLevel = 100;
        }

        /// <summary>
        /// Context Menu.
        /// </summary>
        public bool ContextMenu { get; set; }

        /// <summary>
        /// TitleBar.
        /// </summary>
        public bool TitleBar { get; set; }

        /// <summary>
        /// LoadProgress.
        /// </summary>
        public bool LoadProgress { get; set; }

        /// <summary>
        /// Navigation URL.
        /// </summary>
        public bool NavigationURL { get; set; }

        /// <summary>
        /// Toast Message for URL empty alert.
        /// </summary>
        public bool ToastMessage { get; set; }

        /// <summary>
        /// Security Warning.
        /// </summary>
        public bool SecurityWarning { get; set; }

        /// <summary>
        /// FullScreen.
        /// </summary>
        public bool FullScreen { get; set; }

        /// <summary>
        /// Toolbar.
        /// </summary>
        public bool Toolbar { get; set; }

        /// <summary>
        /// Enable Zoom.
        /// </summary>
        public bool EnableZoom { get; set; }

        /// <summary>
        /// Default Zoom Level.
        /// </summary>
        public int DefaultZoomLevel { get; set; }

        /// <summary>
        /// Enable Network Detect.
        /// </summary>
        public bool EnableNetworkDetect { get; set; }

        /// <summary>
        /// Enable tab browsing.
        /// </summary>
        public bool EnableTabBrowsing { get; set; }

        /// <summary>
        /// Allow specific websites.
        /// </summary>
        public bool AllowAllWebsites { get; set; }

        /// <summary>
        /// Number of tabs that can be opened.
        /// </summary>
        public int NumberOfTabs { get; set; }

        /// <summary>
        /// Context Menu settings.
        /// </summary>
        public ContextMenuSettingsModel ContextMenuSettings { get; set; }
    }

    /// <summary>
    /// Wifi SSID and Password.
    /// </summary>
    [System.Serializable]
    public class HotspotSettingsModel
    {
        /// <summary>
        /// Hotspot Constructor.
        /// </summary>
        public HotspotSettingsModel()
        {
            // Empty strings rather than null, so both values are present on a new instance.
            SSID = string.Empty;
            Password = string.Empty;
        }

        /// <summary>
        /// SSID property.
        /// </summary>
        [System.Xml.Serialization.XmlElement("SSID")]
        public string SSID { get; set; }

        /// <summary>
        /// Password.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Password")]
        public string Password { get; set; }
    }
}
