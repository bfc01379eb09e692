/*
 * Reads the settings XML file beside the executable and turns its sections into models: the
 * allowed and blocked website lists, the browser settings and the password tap count. Each call
 * reloads and reparses the file, so results follow its current contents. When the licensed flag
 * given at construction is false, both website lists are cut to their first two entries. Asking
 * for visible websites also drops hidden entries and copies font and icon values from the
 * SureLockSettings element onto each remaining entry.
 */
using SureFox.Code.Logger;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Xml.Serialization;
using Utility;
using Utility.Model;

namespace SureFox.Code
{
    public class Settings
    {
        /// <summary>
        /// SureLock's settings file, beside SureFox.exe (kept out of App so that no WPF type is loaded to read it).
        /// </summary>
        public static string SettingsPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\SureLock.settings";
        /// <summary>
        /// Gets or sets the IsLicensed.
        /// </summary>
        private bool IsLicensed { get; set; }

        public Settings(bool isLicensed)
        {
            IsLicensed = isLicensed;
        }

        /// <summary>
        /// Tests the index against the visible list, the same list GetAllowedWebsite uses. With
        /// three visible sites, indexes 0 to 2 give true and 3 gives false. A missing file or
        /// section gives false.
        /// </summary>
        public bool IsValid(int index)
        {
            bool isValid = false;
            ObservableCollection<WebsiteSettingsModel> allowedWebsites = GetAllowedWebsites(true);
            if (allowedWebsites != null)
            {
                isValid = index < allowedWebsites.Count;
            }
            return isValid;
        }

        /// <summary>
        /// Provide error redirection URL 
        /// </summary>
        public WebsiteSettingsModel ErrorRedirectionWebsite()
        {
            // Searches every entry, hidden ones included, but only the first two when unlicensed.
            // The first entry with ErrorRedirection set wins, and null is returned if there is
            // none.
            ObservableCollection<WebsiteSettingsModel> allowedWebsites = GetAllowedWebsites(false);
            if (allowedWebsites != null && allowedWebsites.Count > 0)
            {
                try
                {
                    return allowedWebsites.Where(x => x.ErrorRedirection == true).FirstOrDefault();
                }
                catch (Exception ex)
                {
                    Logger.Logger.LogException(ex);
                }
            }
            return null;
        }

        /// <summary>
        /// Get the allowed website with specified index.
        /// </summary>
        /// <param name="index">Index</param>
        public WebsiteSettingsModel GetAllowedWebsite(int index)
        {
            // The index counts positions in the visible list, after the unlicensed cap and hidden
            // entries are applied. An out-of-range index is logged and gives null.
            ObservableCollection<WebsiteSettingsModel> allowedWebsites = GetAllowedWebsites(true);
            if (allowedWebsites != null && allowedWebsites.Count > 0)
            {
                try
                {
                    return allowedWebsites.ElementAt(index);
                }
                catch (Exception ex)
                {
                    Logger.Logger.LogException(ex);
                }
            }
            return null;
        }

        /// <summary>
        /// Get the browser settings.
        /// </summary>
        public BrowserSettingsModel GetBrowserSettings()
        {
            try
            {
                // A missing file, a missing section and a logged parse error all give null.
                if (File.Exists(SettingsPath))
                {
                    XDocument xDocument = XDocument.Load(SettingsPath);
                    // Descendants searches the whole tree, so the first BrowserSettings element at
                    // any depth is used.
                    var browserSettings = xDocument.Root.Descendants().Where(x => x.Name == "BrowserSettings").FirstOrDefault();
                    if (browserSettings != null)
                    {
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(BrowserSettingsModel));
                        return xmlSerializer.Deserialize(browserSettings.CreateReader()) as BrowserSettingsModel;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Logger.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Get Allowed Websites 
        /// If The Visible flag is true,it will fetch only visible items
        /// if the visible flag is false,it will fetch all items
        /// </summary>
        public ObservableCollection<WebsiteSettingsModel> GetAllowedWebsites(bool visible = false)
        {
            // There is no catch here, so XML or deserialization errors reach the caller.
            if (File.Exists(SettingsPath))
            {
                XDocument xDocument = XDocument.Load(SettingsPath);
                var allowedWebsites = xDocument.Root.Descendants().Where(x => x.Name == "allowedWebsites").FirstOrDefault();
                var surelockSettings = xDocument.Root.Descendants().Where(x => x.Name == "SureLockSettings").FirstOrDefault();
                if (allowedWebsites != null)
                {
                    // The root override lets the allowedWebsites element itself be read as the
                    // collection.
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(ObservableCollection<WebsiteSettingsModel>), new XmlRootAttribute("allowedWebsites"));
                    ObservableCollection<WebsiteSettingsModel> websites = xmlSerializer.Deserialize(allowedWebsites.CreateReader()) as ObservableCollection<WebsiteSettingsModel>;

                    // The cap comes before the hidden filter, so an unlicensed copy shows two
                    // sites at most, or fewer if either is hidden. For example, entries A
                    // (hidden), B and C leave only B.
                    if (!IsLicensed)
                    {
                        websites = new ObservableCollection<WebsiteSettingsModel>(websites.Take(2));
                    }

                    if (visible)
                    {
                        // The visible path needs a SureLockSettings element. Without one,
                        // surelockSettings is null and CreateReader throws.
                        XmlSerializer surelock = new XmlSerializer(typeof(SureLockSettingsModel), new XmlRootAttribute("SureLockSettings"));
                        SureLockSettingsModel surelockSettingsModel = surelock.Deserialize(surelockSettings.CreateReader()) as SureLockSettingsModel;

                        //New collection created here, to display only visible items.
                        websites = new ObservableCollection<WebsiteSettingsModel>(websites.Where(x => x.HideURL == false).Select(x => x));
                        // The font and icon values are written onto the entries of the new
                        // collection, which is the one returned.
                        SetDisplayProperties(ref websites, surelockSettingsModel);
                    }

                    return websites;
                }
            }
            return null;
        }

        /// <summary>
        /// Get the blocked websites (the first two when unlicensed)
        /// </summary>
        public ObservableCollection<BlockedUrlSettingsModel> GetBlockedWebsites()
        {
            if (File.Exists(SettingsPath))
            {
                XDocument xDocument = XDocument.Load(SettingsPath);
                var blockedWebsites = xDocument.Root.Descendants().Where(x => x.Name == "blockedWebsites").FirstOrDefault();
                if (blockedWebsites != null)
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(ObservableCollection<BlockedUrlSettingsModel>), new XmlRootAttribute("blockedWebsites"));
                    var websites = xmlSerializer.Deserialize(blockedWebsites.CreateReader()) as ObservableCollection<BlockedUrlSettingsModel>;
                    // The same two-entry cap as the allowed list applies when unlicensed.
                    return IsLicensed ? websites : new ObservableCollection<BlockedUrlSettingsModel>(websites.Take(2));
                }
            }
            return null;
        }

        /// <summary>
        /// Get Password Taps
        /// </summary>
        public static int GetPasswordCount()
        {
            if (File.Exists(SettingsPath))
            {
                XDocument xDocument = XDocument.Load(SettingsPath);
                var numberOfTaps = xDocument.Root.Descendants().Where(x => x.Name == "NumberOfTaps").FirstOrDefault();
                if (numberOfTaps != null)
                {
                    // int.Parse throws on a non-numeric value, and nothing here catches it.
                    return int.Parse(numberOfTaps.Value);
                }
            }
            // Returns 5 when the file or the element is missing.
            return 5; // Default
        }

        /// <summary>
        /// This method helps to font family,font size,font color from surelock settings
        /// </summary>
        private void SetDisplayProperties(ref ObservableCollection<WebsiteSettingsModel> websites, SureLockSettingsModel surelockSettings)
        {
            // Null or empty lists are left unchanged.
            if (websites != null && websites.Count > 0)
            {
                for (int i = 0; i < websites.Count; i++)
                {
                    WebsiteSettingsModel website = websites[i];
                    SetFontProperties(ref website, surelockSettings);
                    SetIconProperties(ref website, surelockSettings);
                }
            }
        }

        /// <summary>
        /// Overwrites each site's font size, family and colour with the shared values.
        /// </summary>
        private void SetFontProperties(ref WebsiteSettingsModel website, SureLockSettingsModel surelockSettings)
        {
            //Here Website is intialized with Surelock settings
            website.FontSize = surelockSettings.FontSize;
            website.FontFamily = surelockSettings.FontFamily;
            website.FontColor = surelockSettings.FontColor;
        }

        /// <summary>
        /// Only the icon size is taken from the shared settings.
        /// </summary>
        private void SetIconProperties(ref WebsiteSettingsModel website, SureLockSettingsModel surelockSettings)
        {
            //Here Website is intialized with Surelock settings
            website.IconSize = surelockSettings.IconSize;
        }
    }
}
