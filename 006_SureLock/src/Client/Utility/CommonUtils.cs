/*
 * Loads the settings model from an XML file, replaces out-of-range or missing values with
 * defaults, and writes the corrected model back through AppHelpers. NormalizeSettings runs the
 * checks in a fixed order, and icon and font normalization runs first. Once normalized, those
 * values are copied onto every allowed app and website. Each check edits the shared RootModel in
 * place, and none of them reassigns the reference passed by ref. ComputeScaledValue is a separate
 * helper that scales a base size of 20 by a percentage.
 */
using System;
using System.Collections.ObjectModel;

using SureLockWin8.Model;
using Utility;
using Utility.Logger;
using Utility.Model;

public sealed class SettingsLoader
{
    /// <summary>
    /// Loads the configuration file and ensures default settings are applied in case of invalid values
    /// </summary>
    /// <param name="configFilePath"></param>
    public static RootModel LoadSettings(string configFilePath)
    {
        // Deserializes the file, then normalizes the model before saving it, so the stored
        // settings already hold the corrected values the caller receives.
        RootModel rootModel = Utility.ObjectXMLSerializer<RootModel>.Load(configFilePath);

        SettingsLoader.NormalizeSettings(ref rootModel);
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);

        return rootModel; 
    }

    /// <summary>
    /// Check for appropriate model values
    /// </summary>
    /// <param name="rootModel"></param>
    private static void VerifyTaskbarModelDefaults(ref RootModel rootModel)
    {
        // Accepts a tab count from 1 to 8. For example, 0 or 12 both become 8, while 5 is kept.
        if (rootModel.browserSettings != null && rootModel.browserSettings.DisplaySettingsModel != null)
        {
            if (rootModel.browserSettings.DisplaySettingsModel.NumberOfTabs < 1)
            {
                rootModel.browserSettings.DisplaySettingsModel.NumberOfTabs = 8;
            }
            else if (rootModel.browserSettings.DisplaySettingsModel.NumberOfTabs > 8)
            {
                rootModel.browserSettings.DisplaySettingsModel.NumberOfTabs = 8;
            }
        }
    }

    private static void VerifyDefaultsForTaps(ref RootModel rootModel)
    {
        if (rootModel.ssModel != null)
        {
            // Accepts 4 to 60 taps. A value of 3 or 61 is replaced by 5, which lies inside that
            // range.
            if (rootModel.ssModel.NumberOfTaps < 4 || rootModel.ssModel.NumberOfTaps > 60)
            {
                rootModel.ssModel.NumberOfTaps = 5;
            }
        }
    }

    // Update font properties for all icons
    public static void PropagateIconSettings(ref RootModel rootModel)
    {
        // Normalization runs before the copy loop, so the font family, font size and icon size
        // pushed to each item are the already corrected values.
        NormalizeFontAndIconSize(ref rootModel);

        // Update icon size
        if (rootModel.ssModel.IconSize != 0)
        {
            // Overwrites any per-item icon size, font size, font family and font colour with the
            // global values. Only the list entries are touched, not the lists themselves.
            foreach (ApplicationSettingsModel applications in rootModel.allowedAppsModel.allowedapps)
            {
                applications.IconSize = rootModel.ssModel.IconSize;
                applications.FontSize = rootModel.ssModel.FontSize;
                applications.FontFamily = rootModel.ssModel.FontFamily;
                applications.FontColor = rootModel.ssModel.FontColor;
            }

            foreach (WebsiteSettingsModel website in rootModel.allowedWebsitesModel.allowedWebsites)
            {
                website.IconSize = rootModel.ssModel.IconSize;
                website.FontSize = rootModel.ssModel.FontSize;
                website.FontFamily = rootModel.ssModel.FontFamily;
                website.FontColor = rootModel.ssModel.FontColor;
            }
        }
    }

    public static void ClampScreensaverTimeout(ref RootModel rootModel)
    {
        if (rootModel != null && rootModel.ssModel != null)
        {
            // Caps the screensaver timeout at the idle timeout, so the screensaver never waits
            // longer than the idle interval. For example, 600 against an idle interval of 300
            // becomes 300.
            if (rootModel.ssModel.ScreensaverSettingsModel.ScreensaverTimeout > rootModel.ssModel.TimeoutSettingsModel.idleTimeoutInterval)
            {
                rootModel.ssModel.ScreensaverSettingsModel.ScreensaverTimeout = rootModel.ssModel.TimeoutSettingsModel.idleTimeoutInterval;
            }
        }
    }
    /// <summary>
    /// Check for appropriate model values
    /// </summary>
    /// <param name="rootModel"></param>
    public static void NormalizeSettings(ref RootModel rootModel)
    {
        // Runs the checks in sequence on the same model. Each later check sees the values
        // corrected by the earlier ones.
        SettingsLoader.PropagateIconSettings(ref rootModel);
        SettingsLoader.VerifyDefaultsForTaps(ref rootModel);
        SettingsLoader.VerifyTaskbarModelDefaults(ref rootModel);
        SettingsLoader.ClampScreensaverTimeout(ref rootModel);
        SettingsLoader.CheckBrowserModelDefaults(ref rootModel);
        SettingsLoader.CheckDefaultForScreensaverType(ref rootModel);
        SettingsLoader.CheckVolumeSettings(ref rootModel);
    }

    private static void CheckVolumeSettings(ref RootModel rootSettingsModel)
    {
        const int DEFAULT_MIN_VOLUME_LIMIT = 0;
        const int DEFAULT_MAX_VOLUME_LIMIT = 100;

        if (rootSettingsModel.ssModel != null)
        {
            // Both limits are read before either is changed, so the max-below-min test below
            // compares against the original minimum.
            int minVolumeLimit = rootSettingsModel.ssModel.VolumeSettingsModel.MinVolumeLevel;
            int maxVolumeLimit = rootSettingsModel.ssModel.VolumeSettingsModel.MaxVolumeLevel;

            // Check if min and max volume limit in range or not
            bool isMinVolumeLimitInRange = Utility.Utils.IsValidRange(minVolumeLimit);
            bool isMaxVolumeLimitInRange = Utility.Utils.IsValidRange(maxVolumeLimit);

            {
                if (!isMinVolumeLimitInRange)
                {
                    rootSettingsModel.ssModel.VolumeSettingsModel.MinVolumeLevel = DEFAULT_MIN_VOLUME_LIMIT;
                }

                // The maximum is reset to 100 when it is invalid or below the minimum. For
                // example, with min 50 and max 20 the maximum becomes 100 and the minimum stays
                // 50.
                if (!isMaxVolumeLimitInRange || maxVolumeLimit < minVolumeLimit)
                {
                    rootSettingsModel.ssModel.VolumeSettingsModel.MaxVolumeLevel = DEFAULT_MAX_VOLUME_LIMIT;
                }
            }
        }
    }

    private static void CheckDefaultForScreensaverType(ref RootModel rootSettingsModel)
    {
        // Copies the single screensaver path into the media list only when a path is set and the
        // list is empty. A list that already has entries is left unchanged.
        if (!string.IsNullOrWhiteSpace(rootSettingsModel.ssModel.ScreensaverSettingsModel.ScreensaverPath) && rootSettingsModel.ssModel.ScreensaverSettingsModel.ScreensaverMedia.screensaverMediaModel.Count == 0)
        {
            rootSettingsModel.ssModel.ScreensaverSettingsModel.ScreensaverMedia.screensaverMediaModel.Add(new ScreensaverMediaModel() { MediaPath = rootSettingsModel.ssModel.ScreensaverSettingsModel.ScreensaverPath });
        }
    }

    public static void NormalizeFontAndIconSize(ref RootModel rootModel)
    {
        // Collects the names of the font families installed on the system. A configured family not
        // among them is replaced by the STRING_FONTTYPE_VERDANA constant.
        var fontFamilies = new ObservableCollection<string>();
        foreach (var font in System.Drawing.FontFamily.Families)
        {
            fontFamilies.Add(font.Name);
        }

        // Update FontFamily
        if (!fontFamilies.Contains(rootModel.ssModel.FontFamily))
        {
            rootModel.ssModel.FontFamily = SureLockConstants.STRING_FONTTYPE_VERDANA;
        }

        // Update font size 
        if (rootModel.ssModel.FontSize < 10 || rootModel.ssModel.FontSize > 600)
        {
            rootModel.ssModel.FontSize = 12;
        }

        // Validation of icon size
        try
        {
            // An icon size of 0 is treated as unset and becomes 50.
            if (rootModel.ssModel.IconSize == 0)
            {
                rootModel.ssModel.IconSize = 50;    // set default link icon height
            }
            
            // Verify icon size
            if(rootModel.ssModel.IconSize > System.Windows.SystemParameters.PrimaryScreenWidth * 0.8)
            {
                rootModel.ssModel.IconSize = Convert.ToInt32(System.Windows.SystemParameters.PrimaryScreenWidth * 0.8);
            }
        }
        catch (Exception exception)
        {
            Logger.LogException(exception);
        }
    }

    /// <summary>
    /// Adjust the variable font size according to screen resolution
    /// </summary>
    /// <param name="fontSize">FontSize set by user</param>
    /// <returns>variable Font Size according to screen resolution as per user setting</returns>
    public static int ComputeScaledValue(int fontSize)
    {
        // Treats fontSize as a percentage of a base size of 20 using integer arithmetic. For
        // example, 50 gives 10, 100 gives 20, 150 gives 30, 200 gives 40, 400 gives 80, and 33
        // gives 660/100, which truncates to 6. The explicit cases give the same results as the
        // general formula. Any exception is logged and 12 is returned.
        int variableFontSize = 20; // default size
        try
        {
            if (fontSize <= 100)
            {
                switch (fontSize)
                {
                    case 50:
                        variableFontSize = 10;
                        break;
                    case 100:
                        break;
                    default:
                        variableFontSize = variableFontSize * fontSize / 100;
                        break;
                }
            }
            else
            {
                switch (fontSize)
                {
                    case 200:
                        variableFontSize = variableFontSize * 2;
                        break;
                    case 400:
                        variableFontSize = variableFontSize * 4;
                        break;
                    default:
                        variableFontSize = variableFontSize * fontSize / 100;
                        break;
                }
            }

            return variableFontSize;
        }
        catch (Exception exception)
        {
            Logger.LogException(exception);
            return 12;
        }
    }

    private static void CheckBrowserModelDefaults(ref RootModel rootModel)
    {
        if (rootModel != null && rootModel.browserSettings != null && rootModel.browserSettings.DisplaySettingsModel != null)
        {
            // Zoom levels from 10 to 1000 are kept, and any other level becomes 100.
            if (rootModel.browserSettings.DisplaySettingsModel.DefaultZoomLevel < 10 || rootModel.browserSettings.DisplaySettingsModel.DefaultZoomLevel > 1000)
            {
                rootModel.browserSettings.DisplaySettingsModel.DefaultZoomLevel = 100;
            }
        }
    }
}
