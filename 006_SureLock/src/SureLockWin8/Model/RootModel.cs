using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Microsoft.Win32;
using Utility.License;
using Utility.Model;

namespace SureLockWin8.Model
{
    /// <summary>
    /// SureLock's settings file (SureLock.settings beside the exe), written with Utility.ObjectXMLSerializer.
    /// SureFox reads the same file: elements SureLockSettings, BrowserSettings and allowedWebsites.
    /// </summary>
    [Serializable]
    public class RootModel
    {
        [XmlElement("SureLockSettings")]
        public SureLockSettingsModel ssModel = new SureLockSettingsModel();

        [XmlElement("BrowserSettings")]
        public BrowserSettingsModel browserSettings = new BrowserSettingsModel();

        [XmlElement("AllowedApplications")]
        public AllowedApplicationsModel allowedAppsModel = new AllowedApplicationsModel();

        [XmlElement("AllowedWebsites")]
        public AllowedWebsitesModel allowedWebsitesModel = new AllowedWebsitesModel();

        [XmlElement("BlockedWebsites")]
        public BlockedWebsitesModel blockedWebsitesModel = new BlockedWebsitesModel();

        [XmlElement("SingleApplicationMode")]
        public SingleApplicationModeModel singleAppModel = new SingleApplicationModeModel();

        [XmlElement("MouseFilteringSettings")]
        public MouseFiltering mouseFiltering = new MouseFiltering();

        [XmlAttribute("PreferredActivationID")]
        public int PreferredActivationID;

        public bool enableAutoImport;
        public int AutoImportSource;
        public int AutoImportInterval;
        public string AutoImportFileName = string.Empty;
        public string AutoImportCloudId = string.Empty;

        [XmlIgnore] public bool isLicensed;
        [XmlIgnore] public KeyInfo LicKeyInfo;
        [XmlIgnore] public string licensedTo;
        [XmlIgnore] public string LicKey;
        [XmlIgnore] public string LicTill;
        [XmlIgnore] public string ActivationCode;
        [XmlIgnore] public bool ExportActivationCode;
        [XmlIgnore] public string MacWifi = string.Empty;
        [XmlIgnore] public string MacBluetooth = string.Empty;
        [XmlIgnore] public string GUID = string.Empty;

        /// <summary>
        /// Raised by Refresh() when a setting that the home screen shows has changed.
        /// </summary>
        public event EventHandler Refreshed;

        public RootModel()
        {
        }

        /// <summary>
        /// The factory settings (what the field initialisers hold).
        /// </summary>
        public RootModel(bool defaults) : this()
        {
        }

        public void Refresh()
        {
            Refreshed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Without a licence the wallpaper is the default one.
        /// </summary>
        public void CheckWallpaper()
        {
            if (!isLicensed)
            {
                var defaults = new SureLockSettingsModel();
                ssModel.Wallpaper = defaults.Wallpaper;
                ssModel.wallSize = defaults.wallSize;
            }
        }

        public static void SavePreferredID(int id)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Utility.Common.ApplicationConstants.RegKey))
            {
                key?.SetValue(StringTable.rq(-586881373), id, RegistryValueKind.DWord);
            }
        }

        [XmlElement("KeyboardFilteringSettings")]
        public KeyboardFiltering keyboardFiltering = new KeyboardFiltering();
    }

    [Serializable]
    public class AllowedApplicationsModel
    {
        [XmlArray("allowedApplications")]
        public ObservableCollection<ApplicationSettingsModel> allowedapps = new ObservableCollection<ApplicationSettingsModel>();
    }

    [Serializable]
    public class AllowedWebsitesModel
    {
        [XmlArray("allowedWebsites")]
        public ObservableCollection<WebsiteSettingsModel> allowedWebsites = new ObservableCollection<WebsiteSettingsModel>();
    }

    [Serializable]
    public class BlockedWebsitesModel
    {
        [XmlArray("blockedWebsites")]
        public ObservableCollection<BlockedUrlSettingsModel> blockedWebsites = new ObservableCollection<BlockedUrlSettingsModel>();
    }
}
