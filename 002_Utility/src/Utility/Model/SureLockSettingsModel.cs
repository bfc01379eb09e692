using Utility.Enum;

namespace Utility.Model
{
    /// <summary>
    /// SureLockSettings.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlRoot("SureLockSettings", Namespace = "", IsNullable = true)]
    public class SureLockSettingsModel
    {
        /// <summary>
        /// EnableDoubleClick instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("DoubleClick")]
        public bool EnableDoubleClick;

        /// <summary>
        /// Wallpaper Size instance.
        /// </summary>
        private WallpaperSize wallpaperSize;

        /// <summary>
        /// IconRelocation instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("IconRelocation")]
        public bool IconRelocation;

        /// <summary>
        /// EnableTaskbar instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("SureLockTaskbar")]
        public bool EnableTaskbar;

        /// <summary>
        /// TouchKeyboard instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("TouchKeyboard")]
        public TouchKeyboardType TouchKeyboard;

        /// <summary>
        /// Focus Tracking instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("FocusTracking")]
        public bool FocusTracking;

        /// <summary>
        /// UseSmallIcons instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("UseSmallIcons")]
        public bool UseSmallIcons;

        /// <summary>
        /// UseWideIcons instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("UseWideIcons")]
        public bool UseWideIcons;

        /// <summary>
        /// AutoHide instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("AutoHide")]
        public bool AutoHide;

        /// <summary>
        /// Reboot instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Reboot")]
        public bool Reboot;

        /// <summary>
        /// Notification instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Notifications")]
        public bool Notifications;

        /// <summary>
        /// Shutdown instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Shutdown")]
        public bool Shutdown;

        /// <summary>
        /// Logoff instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Logoff")]
        public bool Logoff;

        /// <summary>
        /// WatchDogService instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("WatchDogService")]
        public bool WatchDogService;

        /// <summary>
        /// VolumeSettings instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("VolumeSettings")]
        public VolumeSettingsModel VolumeSettingsModel;

        /// <summary>
        /// TimeoutSettings instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("TimeoutSettings")]
        public TimeoutSettingsModel TimeoutSettingsModel;

        /// <summary>
        /// WifiSettings instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("WifiSettings")]
        public WifiSettingsModel WifiSettingsModel;

        /// <summary>
        /// Brightness Control instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("BrightnessControl")]
        public bool BrightnessControl;

        /// <summary>
        /// Hotspot Settings Model.
        /// </summary>
        [System.Xml.Serialization.XmlElement("HotspotSettings")]
        public HotspotSettingsModel hotspotSettingsModel;

        /// <summary>
        /// AnalyticsModel instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("SureLockAnalyticsSettings")]
        public SureLockAnalyticsModel AnalyticsModel;

        /// <summary>
        /// ScreensaverSettingsModel instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("ScreensaverSettings")]
        public ScreensaverSettingsModel ScreensaverSettingsModel;

        /// <summary>
        /// Wallpaper instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Wallpaper")]
        public string Wallpaper = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\Data\Bg\background.png";

        /// <summary>
        /// EnableDiagnosticLog instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("DiagnosticLog")]
        public bool EnableDiagnosticLog = true;

        /// <summary>
        /// ExportFileName instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("ExportFileName")]
        public string ExportFileName = string.Empty;

        /// <summary>
        /// ImportFileName instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("ImportFileName")]
        public string ImportFileName = string.Empty;

        /// <summary>
        /// LoadingMessage instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("LoadingMessage")]
        public string LoadingMessage = "Loading...";

        /// <summary>
        /// IconSize instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("IconSize")]
        public int IconSize = 50;

        /// <summary>
        /// FontSize instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("FontSize")]
        public double FontSize = 12;

        /// <summary>
        /// FontFamily instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("FontFamily")]
        public string FontFamily = "Font4";

        /// <summary>
        /// FontColor Instance.
        /// </summary>
        public string FontColor = "#FFFFFFFF";

        /// <summary>
        /// MouseScheme instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("MouseScheme")]
        public string MouseScheme = "Sweet";

        /// <summary>
        /// TaskbarColor and FontColor carry no XmlElement attribute, so XmlSerializer writes them
        /// under their field names; renaming either field changes the saved element name, and older
        /// files would then fall back to these defaults.
        /// </summary>
        public string TaskbarColor = "#FF042271";

        /// <summary>
        /// ShowTooltip instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("ShowTooltip")]
        public bool ShowTooltip = true;

        /// <summary>
        /// RequirePasswordonWakeUp instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("RequirePasswordonWakeUp")]
        public bool RequirePasswordonWakeUp = true;

        /// <summary>
        /// Password instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Password")]
        public string Password = Utility.Common.MD5.EncryptString("SureLockpassword", "sfsen");

        /// <summary>
        /// NumberOfTaps instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("NumberOfTaps")]
        public int NumberOfTaps = 5;

        /// <summary>
        /// ProductVersion instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("ProductVersion")]
        public string ProductVersion = Utility.Common.Version.version;

        /// <summary>
        /// An absent CustomView element leaves this as an empty string rather than null.
        /// </summary>
        [System.Xml.Serialization.XmlElement("CustomView")]
        public string CustomView = string.Empty;

        /// <summary>
        /// Initializes a new instance of the SureLockSettings class.
        /// </summary>
        public SureLockSettingsModel()
        {
            // Every nested settings object is created here so a fresh instance has no null
            // children. XmlSerializer calls this constructor before reading, so elements absent
            // from an older file keep these defaults instead of becoming null. Field initializers
            // run before this body, including the Wallpaper path built from the executing
            // assembly's folder and ProductVersion, so a file lacking those elements takes the
            // running build's values.
            this.VolumeSettingsModel = new VolumeSettingsModel();
            this.TimeoutSettingsModel = new TimeoutSettingsModel();
            this.AnalyticsModel = new SureLockAnalyticsModel();
            this.WifiSettingsModel = new WifiSettingsModel();
            this.ScreensaverSettingsModel = new ScreensaverSettingsModel();
            // The field is private; it reaches the XML only through the public wallSize property.
            this.wallpaperSize = WallpaperSize.None;
            // Fields carrying an XmlElement attribute can be renamed without changing saved files,
            // because the attribute string is the element name that is written and read.
            this.hotspotSettingsModel = new HotspotSettingsModel();
        }

        /// <summary>
        /// Gets or sets the wallpaper size.
        /// </summary>
        public WallpaperSize wallSize
        {
            // Written as a wallSize element holding the enum member name; renaming this property
            // or the enum members changes the saved XML, and older files would then load as None.
            get { return this.wallpaperSize; }
            set { this.wallpaperSize = value; }
        }
    }
}
