using System;

namespace Utility.Model
{
    /// <summary>
    /// ScreensaverSettings.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlRoot(IsNullable = true)]
    public class ScreensaverSettingsModel
    {
        /// <summary>
        /// EnableScreenSaver instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("EnableScreensaver")]
        public bool EnableScreenSaver;

        /// <summary>
        /// UseSystemWallpaper instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("UseSystemWallpaper")]
        public bool UseSystemWallpaper;

        /// <summary>
        /// Screensaver media instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("ScreensaverMedia")]
        public ScreensaverMediaModelBase ScreensaverMedia;

        /// <summary>
        /// Screensaver Path instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("ScreensaverPath")]
        public string ScreensaverPath = string.Empty;

        /// <summary>
        /// Screensaver Timeout instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("ScreensaverTimeout")]
        public int ScreensaverTimeout = 10;

        /// <summary>
        /// Random Play Media instance.
        /// </summary>
        [System.Xml.Serialization.XmlElement("PlayRandomMedia")]
        public bool PlayRandomMedia = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreensaverSettingsModel"/> class.
        /// </summary>
        public ScreensaverSettingsModel()
        {
            // The media list is created here so it is not null after construction. XmlSerializer
            // also runs this constructor before reading, so elements missing from a file keep the
            // initializer values: timeout 10, random play on, empty path.
            this.ScreensaverMedia = new ScreensaverMediaModelBase();
        }
    }
}
