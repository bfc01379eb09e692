/*
 * Shared static helpers for the app: building and posting the XML exchanged with a cloud settings
 * service, saving the settings model to disk, checking a password against a stored SHA-256 hash,
 * and reading facts from Windows such as DPI, shortcut targets, file associations, screen
 * orientation and open windows. The two XML builders write the same machine-detail elements, read
 * from an ActivationService after LoadSystemInfo. The settings variant also embeds the serialized
 * model as CDATA, with licence attributes added when it is verified. Other helpers count visible
 * apps and websites in the RootModel, format durations and hex values, and read or write registry
 * values, including drive context-menu entries filled in by a BitLocker scan on a separate thread.
 * Many members that touch the system or parse input catch and log exceptions and return null,
 * empty or a default instead of throwing; no member keeps state between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Win32;
using SureLockWin8.Model;
using Utility;
using Utility.Common;
using Utility.Logger;
using Utility.Model;
using IPersistFile = Utility.Interfaces.IPersistFile;
using IShellLinkW = Utility.Interfaces.IShellLinkW;
using ShellLink = Utility.Common.ShellLink;
using System.Management.Automation;
using System.Reflection;
using System.Drawing;

/// <summary>
/// A static class with no fields, so calls can come in any order; the only state involved lives
/// outside it, in the registry, the settings file and the WPF Application.
/// </summary>
static class AppHelpers
{
    /// <summary>
    /// This function helps us to match password
    /// </summary>
    /// <param name="a_PlainText">pain text without encryption</param>
    /// <param name="a_HashText">cipher text</param>
    /// <returns></returns>
    public static bool VerifySha256Hash(string a_PlainText, string a_HashText)
    {
        // The plain text is encoded as UTF-8 and hashed with SHA-256, and the 32-byte digest is
        // Base64-encoded, which always gives 44 characters. That text is compared ordinally and
        // case-sensitively with the stored text. A null stored text gives false; a null plain text
        // makes GetBytes throw, and nothing here catches it.
        SHA256Managed sha1 = new SHA256Managed();

        byte[] byteValue = Encoding.UTF8.GetBytes(a_PlainText);

        return Convert.ToBase64String(sha1.ComputeHash(byteValue)).Equals(a_HashText);
    }
    /// <summary>
    /// Function returns monitor dpi
    /// </summary>
    /// <returns>monitor scaling value</returns>
    public static double GetDpiScale()
    {
        // Falls back to 1.0 when there is no application or main window yet, or when creating the
        // source fails; the failure is logged, not rethrown.
        double dpi = 1.0;
        try
        {
            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                // A temporary HwndSource is created only to read the composition target's device
                // transform and is disposed at once; M22 is the vertical scale, e.g. 1.0 at 96 DPI
                // and 1.5 at 144 DPI.
                using (var source = new System.Windows.Interop.HwndSource(new System.Windows.Interop.HwndSourceParameters()))
                {
                    var matrix = source.CompositionTarget.TransformToDevice;
                    dpi = matrix.M22;
                }
            }
        }
        catch (Exception ex)
        {            
            Logger.LogException(ex);
        }
        
        return dpi;
    }

    /// <summary>
    /// Fix to Decrease space between application and website tabs
    /// </summary>
    /// <param name="value">dpi value</param>
    public static void SetMinimizedVerticalGap(double value)
    {
        #region METRICS STRUCTURE
        var metrics = new Win32.MinimizedMetrics();
        // cbSize must hold the structure size before the first call, because SystemParametersInfo
        // checks it against the MINIMIZEDMETRICS buffer it fills.
        metrics.cbSize = (uint)Marshal.SizeOf(metrics);
        // Reading the current metrics first means only the vertical gap changes, while width,
        // horizontal gap and arrangement keep their values when the structure is written back.
        Win32.SystemParametersInfo(Win32.SPI.SPI_GETMINIMIZEDMETRICS, metrics.cbSize, ref metrics, 0);
        // The double is truncated toward zero, e.g. 12.7 becomes 12.
        metrics.iVertGap = (int)value;
        // SPIF_SENDWININICHANGE broadcasts the settings change to top-level windows so they pick
        // up the new gap.
        Win32.SystemParametersInfo(Win32.SPI.SPI_SETMINIMIZEDMETRICS, metrics.cbSize, ref metrics, Win32.SPIF.SPIF_SENDWININICHANGE);
        Win32.SystemParametersInfo(Win32.SPI.SPI_GETMINIMIZEDMETRICS, metrics.cbSize, ref metrics, 0);

        #endregion
    }

    /// <summary>
    /// Serializes the settings model into raw xml format
    /// </summary>
    /// <param name="settingsModel">object of the settingsModel</param>
    /// <param name="a_FilePath">path of the file</param>
    /// <param name="isVerified">bool to check file is verified</param>
    /// <returns>Serialized data in Raw XML format</returns>
    public static string BuildSettingsXml(RootModel settingsModel, string a_FilePath, bool isVerified)
    {
        // The model is serialized first. Only when isVerified is true does it then get the licence
        // attributes, and the result becomes the CDATA payload. The path is trimmed of surrounding
        // white space before it is written. A null return means the wrapping step failed and
        // logged its exception.
        string xml = AddLicenceAttributes(ObjectXMLSerializer<RootModel>.Save(settingsModel, null, SerializedFormat.XML, isVerified), settingsModel, isVerified);
        return (BuildSettingsPayloadXml(settingsModel, a_FilePath.Trim(), xml));
    }

    /// <summary>
    /// Wraps the serialized settings together with the machine details into xml
    /// </summary>
    /// <param name="settingsModel">object of the settingsModel</param>
    /// <param name="filePath">path of the file</param>
    /// <param name="payloadXmlData">xml data</param>
    private static string BuildSettingsPayloadXml(RootModel settingsModel, string filePath, string payloadXmlData)
    {
        XmlWriter writer = null;
        string result = null;
        try
        {
            // LoadSystemInfo must run before OperatingSystem and Model are read below, so it is
            // called before any element is written.
            ActivationService machineDetails = new ActivationService(settingsModel);
            XmlWriterSettings settings = new XmlWriterSettings();

            settings.Indent = true;
            // WriteStartDocument still runs, but with OmitXmlDeclaration no XML declaration is
            // emitted, so the output starts directly with the root element.
            settings.OmitXmlDeclaration = true;

            var stream = new MemoryStream();
            machineDetails.LoadSystemInfo();
            writer = XmlWriter.Create(stream, settings);
            writer.WriteStartDocument();
            // Element order: root, file path, then the payload wrapper holding the settings XML as
            // CDATA, then the same machine details BuildRegistrationXml writes. The two outputs
            // differ only by the payload element.
            writer.WriteStartElement(StringTable.rq(-586880011));
            writer.WriteElementString(StringTable.rq(-586890080), filePath);
            writer.WriteStartElement(StringTable.rq(-586881395));
            // The settings XML goes in unescaped as CDATA; XmlWriter rejects text containing the
            // CDATA end marker with an ArgumentException, which the catch logs, leaving the result
            // null.
            writer.WriteCData(payloadXmlData);

            writer.WriteEndElement();
            writer.WriteElementString(StringTable.rq(-586880505), machineDetails.OperatingSystem);
            writer.WriteElementString(StringTable.rq(-586880043), machineDetails.Model);
            // The activation code is sent only for licensed models; otherwise the element is still
            // written, empty, so the receiver always sees the same set of elements.
            if (settingsModel.isLicensed)
            {
                writer.WriteElementString(StringTable.rq(-586882427), settingsModel.ActivationCode);
            }
            else
            {
                writer.WriteElementString(StringTable.rq(-586882427), string.Empty);
            }
            writer.WriteElementString(StringTable.rq(-586890062), string.Empty);
            writer.WriteElementString(StringTable.rq(-586890039), string.Empty);
            writer.WriteElementString(StringTable.rq(-586880484), settingsModel.MacWifi);
            writer.WriteElementString(StringTable.rq(-586880465), settingsModel.MacBluetooth);
            writer.WriteElementString(StringTable.rq(-586880480), settingsModel.GUID);
            // The last element carries the literal text 0.
            writer.WriteElementString(StringTable.rq(-586880417), 0.ToString());
            writer.WriteEndElement();
            writer.WriteEndDocument();

            // Flush pushes buffered output into the MemoryStream before its bytes are copied;
            // without it the copy could be incomplete.
            writer.Flush();

            byte[] bytes = new byte[stream.Length];
            bytes = stream.ToArray();

            // The stream's bytes are decoded as UTF-8 into the returned string.
            result = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            bytes = null;
            stream.Flush();
            stream.Close();

        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        return result;
    }

    /// <summary>
    /// Builds the registration xml with the machine details
    /// </summary>
    /// <param name="filePath">path of the file</param>
    /// <param name="settingsModel">object of the settingsModel</param>
    public static string BuildRegistrationXml(string filePath, RootModel settingsModel)
    {
        string result = null;
        try
        {
            // Same machine-detail block as BuildSettingsPayloadXml, without the payload element;
            // FetchCloudSettings posts this as its request body.
            ActivationService machineDetails = new ActivationService(settingsModel);
            var settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            var stream = new MemoryStream();

            // LoadSystemInfo fills OperatingSystem and Model, so it must precede the writes that
            // read them.
            machineDetails.LoadSystemInfo();

            var writer = XmlWriter.Create(stream, settings);
            writer.WriteStartDocument();

            writer.WriteStartElement(StringTable.rq(-586880011));
            writer.WriteElementString(StringTable.rq(-586890080), filePath);
            writer.WriteElementString(StringTable.rq(-586880505), machineDetails.OperatingSystem);
            writer.WriteElementString(StringTable.rq(-586880043), machineDetails.Model);

            // As in the payload builder, an unlicensed model gets an empty activation code element
            // rather than none.
            if (settingsModel.isLicensed)
            {
                writer.WriteElementString(StringTable.rq(-586882427), settingsModel.ActivationCode);
            }
            else
            {
                writer.WriteElementString(StringTable.rq(-586882427), string.Empty);
            }
            writer.WriteElementString(StringTable.rq(-586890062), string.Empty);
            writer.WriteElementString(StringTable.rq(-586890039), string.Empty);
            writer.WriteElementString(StringTable.rq(-586880484), settingsModel.MacWifi);
            writer.WriteElementString(StringTable.rq(-586880465), settingsModel.MacBluetooth);
            writer.WriteElementString(StringTable.rq(-586880480), settingsModel.GUID);
            writer.WriteElementString(StringTable.rq(-586880417), 0.ToString());
            writer.WriteEndElement();
            writer.WriteEndDocument();

            writer.Flush();

            var bytes = new byte[stream.Length];
            bytes = stream.ToArray();
            result = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            bytes = null;
            stream.Flush();
            stream.Close();
        }
        catch (Exception ex)
        {
            // Any failure, from loading system info to writing, is logged and yields null.
            Logger.LogException(ex);
        }
        return result;
    }

    /// <summary>
    /// Gets the Settings file from the Cloud.        
    /// </summary>
    /// <param name="filePath">path of the file</param>
    /// <param name="settingsModel">object of the settingsModel</param> 
    public static string FetchCloudSettings(string filePath, RootModel settingsModel)
    {
        string result = null;
        try
        {
            // Sends the registration XML to the configured settings URL and parses the reply; a
            // null or malformed reply makes XDocument.Parse throw, which is logged and leaves the
            // result null.
            var cloudActions = new WebRequestClient();
            var getSettingsData = AppHelpers.BuildRegistrationXml(filePath, settingsModel);
            string responseXml = null;

            responseXml = cloudActions.PostAndRead(ApplicationConstants.CloudGetSettingsUrl, getSettingsData);
            var xmlModel = new RootModel();
            var document = XDocument.Parse(responseXml);
            // The payload is taken only if some status element holds the expected value; when
            // several payload elements exist, the inner loop keeps the last one's text.
            foreach (var element in document.Descendants(StringTable.rq(-586881435)))
            {
                if (element.Value.ToString().Equals(StringTable.rq(-586881418)))
                {
                    foreach (var item in document.Descendants(StringTable.rq(-586881395)))
                    {
                        result = item.Value.ToString();
                    }
                }
            }
            // The compatibility conversion runs even when no payload was found, so in that case it
            // receives null.
            result = Utils.BackwardCompatibilitySettings(result);
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        return result;
    }

    /// <summary>
    /// Resolves the Target Path from the ShortCut Path
    /// </summary>
    /// <param name="filePath">ShortCut Path</param>
    public static string ResolveShortcutTarget(string filePath)
    {
        IPersistFile persistFile = null;
        ShellLink lLink = null;
        string result = null;
        try
        {
            // A ShellLink COM object is cast to IPersistFile to load the shortcut from disk and to
            // IShellLinkW to read its target; if either cast yields null, the method returns null
            // without an exception.
            lLink = new ShellLink();
            persistFile = lLink as IPersistFile;

            if (persistFile != null)
            {
                persistFile.Load(filePath, 0);
                // 260 characters matches the Win32 MAX_PATH limit; GetPath writes at most Capacity
                // characters into the builder.
                var lStrTargetPath = new StringBuilder(260);
                var findData = new Win32.WIN32_FIND_DATAW();

                #region Get Target Path

                var shellLink = lLink as IShellLinkW;

                if (shellLink != null)
                {
                    shellLink.GetPath(lStrTargetPath, lStrTargetPath.Capacity, out findData, 0);
                    result = lStrTargetPath.ToString();
                }

                #endregion
            }
        }
        catch (Exception ex)
        {
            // Load or GetPath failures, such as a missing file, are logged and give null.
            Logger.LogException(ex);
        }
        return result;
    }

    /// <summary>
    /// Get the name without extension from the Path
    /// </summary>
    /// <returns>name without extension, or null if there is none</returns>
    public static string ExtractDisplayName(string path)
    {
        // Keeps the text after the last occurrence of the first looked-up separator; when that
        // separator is absent, LastIndexOf returns -1 and Substring(0) keeps the whole path.
        int index = path.LastIndexOf(StringTable.rq(-586890020));
        var fileNameWithExt = path.Substring(index + 1);
        // The name is then cut at the last occurrence of the second looked-up string; with no
        // occurrence the method returns null rather than the uncut name. A null path throws, since
        // nothing here checks or catches it.
        index = fileNameWithExt.LastIndexOf(StringTable.rq(-586878932));
        if (index != -1)
        {
            fileNameWithExt = fileNameWithExt.Remove(index);
            return fileNameWithExt;
        }
        return null;
    }
    /// <summary>
    /// Gets the application associated with the extension 
    /// </summary>
    /// <param name="ext">Extension of the file</param>
    /// <returns>the application associated with the extension</returns>
    public static string GetFileAssociation(string ext)
    {
        string file = null;
        Win32.AssocStr association = Win32.AssocStr.ASSOCSTR_EXECUTABLE;
        uint size = 0;
        // Two-call pattern: with a null buffer, AssocQueryString only reports in size the buffer
        // length needed, in characters including the terminator; size stays 0 when nothing is
        // associated.
        Win32.AssocQueryString(Win32.AssocF.ASSOCF_NOTRUNCATE | Win32.AssocF.ASSOCF_INIT_IGNOREUNKNOWN, association, ext, null, null, ref size);
        if (size != 0)
        {
            // The second call fills a buffer of exactly that size; ASSOCF_NOTRUNCATE makes the API
            // fail rather than return a cut-off string, and ASSOCF_INIT_IGNOREUNKNOWN skips the
            // generic Unknown handler.
            var buffer = new StringBuilder((int)size);
            Win32.AssocQueryString(Win32.AssocF.ASSOCF_NOTRUNCATE | Win32.AssocF.ASSOCF_INIT_IGNOREUNKNOWN, association, ext, null, buffer, ref size);
            file = buffer.ToString();
        }
        // Null only when the size query reported 0.
        return file;
    }

    /// <summary>
    /// Check if the extension is supported by SureLock
    /// </summary>
    /// <param name="fileName">file name</param>
    /// <returns>Boolean value to denote if file is not supported</returns>
    public static bool IsFileAssociationMissing(string fileName)
    {
        // True only when an associated executable exists and its path contains none of the names
        // in ApplicationConstants.FileAssociationApp, compared case-insensitively. An empty name,
        // no association or a matching app all yield false.
        bool isNotAssociatedWithSL = false;
        if (!string.IsNullOrWhiteSpace(fileName))
        {
            string extension = GetFileAssociation(fileName);
            if (!string.IsNullOrWhiteSpace(extension))
            {
                // Example: if the list holds an entry X and the executable path contains x in any
                // casing, Any is true and the flag stays false.
                if (!ApplicationConstants.FileAssociationApp.Any(app => extension.ContainsWithComparison(app, StringComparison.InvariantCultureIgnoreCase)))
                {
                    isNotAssociatedWithSL = true;
                }
            }
        }

        //Log
        if (!isNotAssociatedWithSL)
        {
            // The message is logged whenever the result is false, including for a blank name or a
            // missing association, not only when a listed app matched.
            Logger.LogMessage(string.Format(StringTable.rq(-586890028), fileName));
        }
        return isNotAssociatedWithSL;
    }
    /// <summary>
    /// Checks if string contains substring
    /// </summary>
    /// <param name="source">string</param>
    /// <param name="value">substring</param>
    /// <param name="comparisonType">string comparsion type</param>
    /// <returns>bool</returns>
    public static bool ContainsWithComparison(this string source, string value, StringComparison comparisonType)
    {

        // Null on either side gives false instead of throwing; an empty value gives true, because
        // IndexOf returns 0 for an empty search string.
        return source != null && value != null && source.IndexOf(value, comparisonType) >= 0;
    }
    
    /// <summary>
    /// Function to check screen orientation
    /// If screen is horizontal the function return true else returns false.
    /// </summary>
    /// <returns>boolean</returns>
    public static bool IsLandscapeScreen()
    {
        // Uses the primary screen size in device-independent units; a square screen counts as not
        // landscape and returns false.
        return SystemParameters.PrimaryScreenHeight < SystemParameters.PrimaryScreenWidth;
    }

    /// <summary>
    /// Get first not hidden Application from All Apps
    /// </summary>
    /// <param name="e">locked settings</param>
    /// <returns>First Not hidden Application</returns>
    public static ApplicationSettingsModel GetFirstVisibleApp(RootModel e)
    {
        ApplicationSettingsModel ReturnValue = null;
        // Scans in list order and returns the first entry whose HideIconOnHomeScreen is false, or
        // null when the list is empty or every entry is hidden. Unlike the counting helpers below,
        // it needs the model, allowedAppsModel and the list to be non-null.
        for (int i = 0; i < e.allowedAppsModel.allowedapps.Count; i++)
        {
            if (!(e.allowedAppsModel.allowedapps[i].HideIconOnHomeScreen))
            {
                ReturnValue = e.allowedAppsModel.allowedapps[i];
                break;
            }
        }
        return ReturnValue;
    }



    /// <summary>
    /// Get first not hidden Website from All Websites
    /// </summary>
    /// <param name="e">locked settings</param>
    /// <returns>First Not hidden Website</returns>
    public static WebsiteSettingsModel GetFirstVisibleWebsite(RootModel e)
    {
        WebsiteSettingsModel ReturnValue = null;
        // Same first-match rule as GetFirstVisibleApp, with HideURL as the hidden flag; the model
        // and its website list must be non-null.
        for (int i = 0; i < e.allowedWebsitesModel.allowedWebsites.Count; i++)
        {
            if (!(e.allowedWebsitesModel.allowedWebsites[i].HideURL))
            {
                ReturnValue = e.allowedWebsitesModel.allowedWebsites[i];
                break;
            }
        }
        return ReturnValue;
    }

    /// <summary>
    /// Function to check if only one application/website is allowed
    /// </summary>
    /// <returns></returns>
    public static bool HasSingleHiddenCategory(RootModel model)
    {
        // Both counts skip hidden entries and treat a null model or list as zero items.
        var appItemCount = CountVisibleApps(model);
        var websiteItemCount = CountVisibleWebsites(model);
        // && binds tighter than ||, so this is true for exactly one visible app with no visible
        // website, or exactly one visible website with no visible app; counts of 1 and 1, or 0 and
        // 0, give false.
        return (appItemCount == 1 && websiteItemCount == 0 || websiteItemCount == 1 && appItemCount == 0);
    }

    /// <summary>
    /// Counts allowed apps whose HideIconOnHomeScreen is false; a null model, app model or list
    /// yields 0. ToList copies the entries into a new list so ForEach can run over them.
    /// </summary>
    private static int CountVisibleApps(RootModel model)
    {
        int count = 0;

        if (model != null)
        {
            if (model.allowedAppsModel != null && model.allowedAppsModel.allowedapps != null)
            {
                model.allowedAppsModel.allowedapps.ToList().ForEach(e =>
                {
                    if (!e.HideIconOnHomeScreen)
                    {
                        count++;
                    }
                });
            }
        }

        return count;
    }

    /// <summary>
    /// Counts allowed websites whose HideURL is false, with the same null handling as
    /// CountVisibleApps.
    /// </summary>
    private static int CountVisibleWebsites(RootModel model)
    {
        int count = 0;

        if (model != null)
        {
            if (model.allowedWebsitesModel != null && model.allowedWebsitesModel.allowedWebsites != null)
            {
                model.allowedWebsitesModel.allowedWebsites.ToList().ForEach(e =>
                {
                    if (!e.HideURL)
                    {
                        count++;
                    }
                });
            }
        }

        return count;
    }

    /// <summary>
    /// Check if a Window is Opened
    /// </summary>
    /// <typeparam name="T">Window Type</typeparam>
    /// <param name="screenName">Window Name</param>
    /// <returns>is window opened bool</returns>
    public static bool WindowExists<T>(string screenName) where T : Window
    {
        // With a name, only windows of type T whose Name equals it exactly (ordinal,
        // case-sensitive) count; with a null or empty name, any open window of type T counts.
        if (!string.IsNullOrEmpty(screenName))
            return Application.Current.Windows.OfType<T>().Any(e => e.Name.Equals(screenName));

        return Application.Current.Windows.OfType<T>().Any();
    }

    /// <summary>
    /// Check is Password Window opened
    /// </summary>
    /// <returns>bool</returns>
    public static bool AnyOpenWindowType()
    {
        // True when at least one PasswordWindow3 instance is among the application's open windows.
        return Application.Current.Windows.OfType<Views.PasswordWindow3>().Any();
    }

    /// <summary>
    /// Brings an existing top-level window to the foreground, found by its title alone since the
    /// class name is null; if FindWindow returns zero, nothing happens.
    /// </summary>
    public static void ActivateExistingWindow()
    {
        var windowHandle = Win32.FindWindow(null, StringTable.rq(-586882307));
        if (windowHandle != IntPtr.Zero)
        {
            // The true argument tells SwitchToThisWindow the switch is made as by an Alt+Tab key
            // sequence.
            Win32.SwitchToThisWindow(windowHandle, true);
        }
    }

    /// <summary>
    /// Converts a decimal number string into its hexadecimal literal
    /// </summary>
    /// <param name="value">decimal number</param>
    /// <returns>hexadecimal literal</returns>
    public static string ToHexLiteral(string value)
    {
        string result = string.Empty;
        try
        {
            // The text is parsed as a 32-bit int and then widened to long; input outside the Int32
            // range or non-numeric input throws, is logged, and the method returns an empty
            // string.
            long number = int.Parse(value);
            string hexValue = number.ToString(StringTable.rq(-586888436));
            result = StringTable.rq(-586888444) + hexValue;
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        return result;
    }

    /// <summary>
    /// Converts a hexadecimal literal into a decimal number
    /// </summary>
    /// <param name="value">hexadecimal literal</param>
    /// <returns>decimal number</returns>
    public static decimal ParseHexToDecimal(string value)
    {
        // Every case-insensitive match of the table pattern is removed before parsing.
        // NumberStyles.HexNumber then accepts only hex digits and surrounding white space.
        // Anything else left over throws FormatException, and more than 16 hex digits throw
        // OverflowException; both reach the caller uncaught.
        value = Regex.Replace(value, StringTable.rq(-586888436), string.Empty, RegexOptions.IgnoreCase);
        // The long result is widened to decimal on return; hex values with the top bit set parse
        // as negative numbers, e.g. sixteen F digits give -1.
        return long.Parse(value, NumberStyles.HexNumber);
    }

    /// <summary>
    /// Loads the icon of the given file
    /// </summary>
    /// <param name="filePath">path of the file</param>
    /// <returns>icon image, or null if it cannot be loaded</returns>
    public static ImageSource LoadImageSource(string filePath)
    {
        try
        {
            // Any exception from creating the source or loading the icon is swallowed without
            // logging and yields null.
            var iconSource = new FileIconSource(filePath);
            return iconSource.LoadIcon();
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Writes the serialized settings as an indented XML file with a declaration, adding the
    /// licence attributes when isVerified is true. An empty path falls back to the default location
    /// from ResolveSettingsPath, and failures are logged, not thrown.
    /// </summary>
    internal static void SaveModelToFile(RootModel settingsModel, string filePath, bool isVerified)
    {
        try
        {
            var xmlFilePath = ResolveSettingsPath(filePath);
            FileStream fileStream = null;
            string xmlData;

            var xmlSettingsModel = settingsModel.ssModel;
            // The product version is assigned before serialization starts.
            var productVersion = VersionInfo.GetProductVersion();
            xmlSettingsModel.ProductVersion = productVersion;

            var settingsModelString = AddLicenceAttributes(ObjectXMLSerializer<RootModel>.Save(settingsModel, null, SerializedFormat.XML, isVerified), settingsModel, isVerified);
            xmlData = settingsModelString;
            // FileMode.Create truncates an existing file as soon as the stream opens, before the
            // XML is reparsed below. FileShare.None keeps other openers out while writing, and
            // WriteThrough asks the OS to write through its cache to disk.
            fileStream = new FileStream(xmlFilePath, FileMode.Create, FileAccess.Write, FileShare.None, 1024, FileOptions.WriteThrough);

            using (fileStream)
            {
                var xmlDocument = new XmlDocument();
                // A null XmlResolver stops LoadXml from fetching external DTDs or entities while
                // it reparses the text.
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(xmlData);

                var xmlWriterSettings = new XmlWriterSettings();
                xmlWriterSettings.Indent = true;
                // Reparsing and writing through this XmlWriter reindents the text and writes an
                // XML declaration at the top of the file.
                xmlWriterSettings.OmitXmlDeclaration = false;

                using (var xmlWriter = XmlWriter.Create(fileStream, xmlWriterSettings))
                {
                    // Disposing the writer flushes it into the file stream before the outer using
                    // closes the stream.
                    xmlDocument.Save(xmlWriter);
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    /// <summary>
    /// Only an exact empty string selects the default; null and whitespace-only paths are returned
    /// unchanged. The default is the executing assembly's directory followed by a suffix from the
    /// string table.
    /// </summary>
    internal static string ResolveSettingsPath(string filePath)
    {
        if (filePath != string.Empty)
        {
            return filePath;
        }
        return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + StringTable.rq(-586888419);
    }

    /// <summary>
    /// Check if operating system supports immersive (enhanced) UI experience
    /// </summary>
    /// <returns>Result of the check</returns>
    public static bool IsWindows8OrLater()
    {
        // 6.2.9200 is the Windows 8 release build; any Win32NT version at or above it returns
        // true, and every other platform returns false.
        var minSppVersion = new System.Version(6, 2, 9200, 0);
        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
        {
            if (Environment.OSVersion.Version >= minSppVersion)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// This Method will log off the current user
    /// </summary>
    public static void LogOffWindows()
    {
        // Flags 0 is EWX_LOGOFF: the call starts logging off the interactive user and returns
        // without waiting for it to finish, and its result is not checked.
        Win32.ExitWindowsEx(0, 0);
    }

    /// <summary>
    /// Conversion of unlock time from seconds into a string
    /// </summary>
    /// <param name="seconds">Seconds from which string is to be formed</param>
    /// <returns>string which has the complete unlock time</returns>
    public static string FormatDuration(int seconds)
    {
        // Minutes and Seconds are the components within the hour, but when Hours is non-zero the
        // whole duration is shown as TotalMinutes, truncated. For example, 3700 s gives Hours 1
        // and TotalMinutes 61.67, so 61 with the plural minute suffix, while Minutes is 1 and
        // Seconds is 40.
        var timeSpan = TimeSpan.FromSeconds(seconds);
        var unlockTime = string.Empty;
        if (timeSpan.Hours != 0)
        {
            unlockTime = (int)timeSpan.TotalMinutes + StringTable.rq(-586888414);
        }
        else if (timeSpan.Minutes == 1)
        {
            unlockTime = timeSpan.Minutes + StringTable.rq(-586888398);
        }
        else if (timeSpan.Minutes != 0)
        {
            unlockTime = timeSpan.Minutes + StringTable.rq(-586888414);
        }
        // Seconds take a singular or plural suffix, and the joining table string goes in front
        // only when the minute component is non-zero. Example: 90 s gives 1 with the singular
        // minute suffix, then the joiner, 30 and the plural second suffix.
        if (timeSpan.Seconds != 0)
        {
            if (timeSpan.Seconds == 1)
            {
                if (timeSpan.Minutes != 0)
                {
                    unlockTime = unlockTime + StringTable.rq(-586888379) + timeSpan.Seconds + StringTable.rq(-586888360);
                }
                else
                {
                    unlockTime = unlockTime + timeSpan.Seconds + StringTable.rq(-586888360);
                }
            }
            else if (timeSpan.Seconds != 0)
            {
                if (timeSpan.Minutes != 0)
                {
                    unlockTime = unlockTime + StringTable.rq(-586888379) + timeSpan.Seconds + StringTable.rq(-586888342);
                }
                else
                {
                    unlockTime = unlockTime + timeSpan.Seconds + StringTable.rq(-586888342);
                }
            }
        }
        // TrimEnd drops trailing white space. 0 s gives an empty string, and so does 86400 s,
        // since Hours, Minutes and Seconds are all 0 for a whole day.
        return unlockTime.TrimEnd();
    }
    /// <summary>
    /// Gets all supported font families
    /// </summary>
    /// <returns>List font family</returns>
    public static string[] ReadRegistryAppNames()
    {
        string[] keys = null;
        string[] modifiedKey = null;
        try
        {
            // Opens the HKLM key with read access to its subtree and lists its value names; null
            // means the key is missing or reading failed.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(StringTable.rq(-586888323), RegistryKeyPermissionCheck.ReadSubTree))
            {
                if (key != null)
                {
                    keys = key.GetValueNames();
                    modifiedKey = new string[keys.Length];

                    // Three specific value names are swapped for replacement names from the table,
                    // and every other name passes through unchanged. The output keeps the input's
                    // order and length. GetRegistryValueParts applies the reverse mapping.
                    for (var i = 0; i < keys.Length; i++)
                    {
                        var tempKeyValue = keys[i];
                        if (keys[i].Equals(StringTable.rq(-586888241)))
                        {
                            tempKeyValue = keys[i].Replace(StringTable.rq(-586888241), StringTable.rq(-586888230));
                        }
                        else if (keys[i].Equals(StringTable.rq(-586888220)))
                        {
                            tempKeyValue = keys[i].Replace(StringTable.rq(-586888220), StringTable.rq(-586888207));
                        }
                        else if (keys[i].Equals(StringTable.rq(-586888685)))
                        {
                            tempKeyValue = keys[i].Replace(StringTable.rq(-586888685), StringTable.rq(-586888646));
                        }
                        modifiedKey[i] = tempKeyValue;
                    }
                    return modifiedKey;
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        return null;
    }
    /// <summary>
    /// This function returns the name of the file from the full path of a file
    /// </summary>
    /// <param name="path">Full path of the file</param>
    /// <returns>File Name</returns>
    public static string GetFileNameFromPath(string path)
    {
        string fileName = null;
        try
        {
            if (!string.IsNullOrWhiteSpace(path))
            {
                // Paths ending with the table suffix are first resolved through
                // ResolveShortcutTarget; if that yields null, Split throws, the exception is
                // logged and null is returned.
                if (path.EndsWith(StringTable.rq(-586874944)))
                {
                    path = ResolveShortcutTarget(path);
                }

                const char splitChar = '\\';

                // The last backslash-separated segment is the name; a path ending in a backslash
                // yields an empty string, and a path with no backslash is returned whole.
                var split = path.Split(splitChar);
                fileName = split.GetValue(split.Length - 1).ToString();
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        return fileName;
    }
    /// <summary>
    /// Gets all allowed font family
    /// </summary>
    /// <param name="modifiedKeyName">Modified font name</param>
    /// <returns>list of modified font names</returns>
    public static string[] GetRegistryValueParts(string modifiedKeyName)
    {
        string[] fonts = null;
        string keyName = null;
        try
        {
            // Opens the same key ReadRegistryAppNames lists and maps a display name back to the
            // stored value name, reversing that method's three renames.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(StringTable.rq(-586888323), RegistryKeyPermissionCheck.ReadSubTree))
            {
                if (key != null)
                {
                    keyName = modifiedKeyName;
                    if (modifiedKeyName.Equals(StringTable.rq(-586888230)))
                    {
                        keyName = modifiedKeyName.Replace(StringTable.rq(-586888230), StringTable.rq(-586888241));
                    }
                    else if (modifiedKeyName.Equals(StringTable.rq(-586888207)))
                    {
                        keyName = modifiedKeyName.Replace(StringTable.rq(-586888207), StringTable.rq(-586888220));
                    }
                    else if (modifiedKeyName.Equals(StringTable.rq(-586888646)))
                    {
                        keyName = modifiedKeyName.Replace(StringTable.rq(-586888646), StringTable.rq(-586888685));
                    }

                    // A missing value yields the empty default, which splits into a single empty
                    // element. Otherwise the text is split on commas without trimming, so spaces
                    // after commas stay in the parts.
                    var value = key.GetValue(keyName, string.Empty);

                    if (value != null)
                    {
                        fonts = value.ToString().Split(',');
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        return fonts;
    }
    
    /// <summary>
    /// This function returns the list of all system colors
    /// </summary>
    /// <returns>Observable Collection</returns>
    public static ObservableCollection<string> GetColorNames()
    {
        // DeclaredOnly with Static and Public keeps just the static properties
        // System.Drawing.Color itself declares, which are its named colours; reflection does not
        // guarantee their order.
        PropertyInfo[] properties = typeof(System.Drawing.Color).GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.DeclaredOnly);
        ObservableCollection<string> colorList = new ObservableCollection<string>();
        for (int i = 0; i < properties.Length; i++)
        {
            PropertyInfo info = properties[i];
            if (info != null && !string.IsNullOrWhiteSpace(info.Name))
            {
                colorList.Add(info.Name);
            }
        }
        return colorList;
    }

    /// <summary>
    /// This Function Adds the Keys into Registry.
    /// </summary>
    /// <param name="AutoLogonUserName">Default username</param>
    /// <param name="DropDownAbsolutePath">Absolute path of the dropdown menu</param>
    public static void WriteUserRegistryValues(string AutoLogonUserName, string[] DropDownAbsolutePath)
    {
        try
        {
            // Fifteen value names from the table, matched by index to DropDownAbsolutePath. The
            // array must have at least fifteen entries, or the loop throws after writing the
            // earlier ones and the exception is logged.
            var keyNames = new[] { StringTable.rq(-586888618), StringTable.rq(-586888598), StringTable.rq(-586888607), StringTable.rq(-586888561), 
                StringTable.rq(-586888574), StringTable.rq(-586888558), StringTable.rq(-586888538), StringTable.rq(-586888518), StringTable.rq(-586888525), StringTable.rq(-586888508), StringTable.rq(-586888487), 
                StringTable.rq(-586888472), StringTable.rq(-586888453), StringTable.rq(-586888947), StringTable.rq(-586888929) };
            // CreateSubKey opens the HKCU key with write access, creating it if absent.
            using (var keyWinlogon = Registry.CurrentUser.CreateSubKey(StringTable.rq(-586888942), RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
                if (keyWinlogon != null)
                {
                    for (var i = 0; i < keyNames.Length; i++)
                    {
                        var keyName = keyNames[i];
                        var value = DropDownAbsolutePath[i];
                        keyWinlogon.SetValue(keyName, value, RegistryValueKind.String);
                    }
                    // An empty value name sets the key's default value to AutoLogonUserName.
                    keyWinlogon.SetValue(string.Empty, AutoLogonUserName, RegistryValueKind.String);
                }
            }
            // 0x0057 is SPI_SETCURSORS, which makes Windows reload the system cursors; it runs
            // after the key has been closed.
            const uint SPI_SETCURSORS = 0x0057;
            uint parameter = 0;
            Win32.SystemParametersInfo(SPI_SETCURSORS, 0, ref parameter, 0);
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    /// <summary>
    /// This Function Adds the drive menu keys into Registry.
    /// </summary>
    public static void RegisterDriveMenuEntries()
    {
        try
        {
            // Value Names
            string regKeyValueName = StringTable.rq(-586888855);
            // The same value name and value are written under each key below; Registry.SetValue
            // takes a full key path starting with a root key name and creates missing keys.
            string regKeyValue = StringTable.rq(-586888822);

            #region Registry Key Settins
            string regKey = StringTable.rq(-586888906);
            Registry.SetValue(regKey, regKeyValueName, regKeyValue);

            regKey = StringTable.rq(-586888812);
            Registry.SetValue(regKey, regKeyValueName, regKeyValue);

            regKey = StringTable.rq(-586888764);
            Registry.SetValue(regKey, regKeyValueName, regKeyValue);
            #endregion

            #region Key Settings
            Registry.SetValue(StringTable.rq(-586888719), regKeyValueName, regKeyValue);
            Registry.SetValue(StringTable.rq(-586889157), regKeyValueName, regKeyValue);
            Registry.SetValue(StringTable.rq(-586889110), regKeyValueName, regKeyValue);
            Registry.SetValue(StringTable.rq(-586889059), regKeyValueName, regKeyValue);
            Registry.SetValue(StringTable.rq(-586889012), regKeyValueName, regKeyValue);
            #endregion

            // An empty value name sets that key's default value.
            Registry.SetValue(StringTable.rq(-586888968), string.Empty, StringTable.rq(-586887404));

            // If the HKCR subkey is missing, keyTemp is null and calling OpenSubKey on it throws;
            // the outer catch logs that and the drive scan thread below is never started.
            using (var keyTemp = Registry.ClassesRoot.OpenSubKey(StringTable.rq(-586887389), true))
            {
                using (var keyShell = keyTemp.OpenSubKey(StringTable.rq(-586887375), true))
                {
                    if (keyShell != null)
                    {
                        Registry.SetValue(StringTable.rq(-586887333), regKeyValueName, regKeyValue);
                    }
                }
            }

            // The BitLocker scan runs on a new thread, by default a foreground one. The caller
            // returns at once, but the process stays alive until the scan ends. The thread has its
            // own catch, since its exceptions would not reach the outer one.
            new Thread(() =>
                {
                  try
                  {
                    var driveLst = GetBitlockedDrives().Split(new[] { StringTable.rq(-586890120) }, StringSplitOptions.RemoveEmptyEntries);
                    var drives = new List<string>();

                    for (var i = 0; i < driveLst.Length; i++)
                    {
                        // A table string is stripped from the drive name before it is queried and
                        // registered, but the unmodified name is what goes into the list.
                        var drive = driveLst[i].Replace(StringTable.rq(-586890097), string.Empty);
                        uint iChange;
                        var objBit = new BitlockerUtility.Bitlocker();
                        objBit.IsDriveBitLocked(drive, out iChange);
                        // Status 1 registers one helper executable; status 2 registers another and
                        // also adds the drive to the list; any other status is skipped.
                        switch (iChange)
                        {
                            case 1:
                                RegisterShellCommand(drive, StringTable.rq(-586890108));
                                break;
                            case 2:
                                drives.Add(driveLst[i]);
                                RegisterShellCommand(drive, StringTable.rq(-586890093));
                                break;
                        }
                    }
                    // The joined list of status-2 drives feeds the context-menu registration,
                    // which replaces an empty join with the default string.
                    RegisterShellContextMenu(string.Join(StringTable.rq(-586890120), drives));
                  }
                  catch (Exception ex)
                  {
                      Logger.LogException(ex);
                  }
                }).Start();
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    /// <summary>
    /// Registers the shell context menu entry for the given drives
    /// </summary>
    public static void RegisterShellContextMenu(string disabledDrives)
    {
        // Only an exact empty string gets the default; the result is stored as a named value on
        // the menu key.
        if (disabledDrives == string.Empty)
        {
            disabledDrives = StringTable.rq(-586887289);
        }
        // Creates or opens the menu key under an HKCR subkey, sets its default text and two named
        // values, then adds a command subkey. That subkey's default value is an executable path
        // formatted from the assembly directory. A missing parent key makes this throw to the
        // caller.
        using (var keyTemp = Registry.ClassesRoot.OpenSubKey(StringTable.rq(-586887389), true))
        {
            using (var keySL = keyTemp.CreateSubKey(StringTable.rq(-586887404)))
            {
                keySL.SetValue(string.Empty, StringTable.rq(-586887237));
                keySL.SetValue(StringTable.rq(-586887226), disabledDrives);
                keySL.SetValue(StringTable.rq(-586887210), StringTable.rq(-586887199));
                using (var keyShell = keySL.CreateSubKey(StringTable.rq(-586887182)))
                {
                    var rootPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    var pathToExe = string.Format(StringTable.rq(-586887676), rootPath, StringTable.rq(-586887645));
                    keyShell.SetValue(string.Empty, pathToExe);
                }
            }
        }
    }

    /// <summary>
    /// Registers the command of the given executable for the given name
    /// </summary>
    public static void RegisterShellCommand(string extensionName, string exePath)
    {
        // A table string is stripped from the name before it is used as a subkey name.
        extensionName = extensionName.Replace(StringTable.rq(-586887631), string.Empty);
        string slExePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + StringTable.rq(-586887607) + exePath;
        // Nothing is written unless the helper executable exists next to the running assembly; a
        // missing HKLM parent key throws to the caller.
        if (File.Exists(slExePath))
        {
            using (var keyTemp = Registry.LocalMachine.OpenSubKey(StringTable.rq(-586887592), true))
            {
                using (var keyExten = keyTemp.CreateSubKey(extensionName))
                {
                    using (var keyShell2 = keyExten.CreateSubKey(StringTable.rq(-586887532)))
                    {
                        keyShell2.SetValue(string.Empty, slExePath);
                    }
                }
            }
        }
    }

    /// <summary>
    /// This Function gets the BitLocker drives
    /// </summary>
    private static string GetBitlockedDrives()
    {
        // Starts from the table default, which is also returned when no drive qualifies or the
        // query fails.
        string hardDisks = StringTable.rq(-586887289);
        try
        {
            //Get BitLocked drives
            var objBit = new BitlockerUtility.Bitlocker();
            DriveInfo.GetDrives();
            uint dRetVal;

            // The query is deferred, so Count and string.Join each enumerate it, calling GetDrives
            // and IsDriveBitLocked again for every drive; only the bool result filters, and the
            // status code written to dRetVal is not used.
            var strHardDiskCollection = from dr in DriveInfo.GetDrives()
                                        where objBit.IsDriveBitLocked(dr.Name.Replace(StringTable.rq(-586890097), string.Empty), out dRetVal)
                                        select dr.Name;

            // Matching drive names are joined with the same table separator that
            // RegisterDriveMenuEntries splits on.
            hardDisks = strHardDiskCollection.Count() == 0 ? hardDisks : string.Join(StringTable.rq(-586890120), strHardDiskCollection);
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        return hardDisks;
    }

    /// <summary>
    /// Executes script
    /// </summary>
    /// <param name="script">Given script</param>
    /// <param name="arguments">Values the script reads as $args, never spliced into its text</param>
    /// <returns>Data that is executed</returns>
    public static Collection<PSObject> RunPowerShellScript(string script, params object[] arguments)
    {
        // Each call gets a new PowerShell instance with its own runspace, disposed when the method
        // returns.
        using (PowerShell ps = PowerShell.Create())
        {
            ps.AddScript(script);
            // Arguments are added positionally in the given order, so the script reads them as
            // $args[0], $args[1] and so on.
            foreach (object argument in arguments)
                ps.AddArgument(argument);
            // Invoke runs synchronously; terminating errors throw to the caller, while
            // non-terminating errors go to the instance's error stream, which is not read here.
            Collection<PSObject> PSOutput = ps.Invoke();
            return PSOutput;
        }
    }

    /// <summary>
    /// Validating given data is a valid/invalid settings file
    /// </summary>
    /// <param name="xmlData">Decrypted data</param>
    /// <returns>Boolean (true/false)</returns>
    public static bool XmlContainsElement(string xmlData)
    {
        try
        {
            // True only when the text parses and contains at least one element with the table name
            // at any depth; null, empty or malformed input makes Parse throw and gives false.
            var doc = XDocument.Parse(xmlData);
            return doc.Descendants(StringTable.rq(-586887518)).Any();
        }
        catch (Exception)
        {
            return false;
        }

    }

    // Settings that carry the licence (isVerified: licensed, export of the activation code chosen, code present) hold the
    // licence status and the encrypted activation code as root attributes, where SettingsImporter reads them.
    private static string AddLicenceAttributes(string xml, RootModel settingsModel, bool isVerified)
    {
        // With isVerified false the serializer output is returned as is.
        if (!isVerified)
            return xml;
        XDocument doc = XDocument.Parse(xml);
        // SetAttributeValue adds or replaces, so each attribute appears once on the root; the
        // activation code is encrypted with a key string from the table before it is stored.
        doc.Root.SetAttributeValue(StringTable.rq(-586881381), true);
        doc.Root.SetAttributeValue(StringTable.rq(-586882427), Utility.Common.MD5.EncryptString(settingsModel.ActivationCode, StringTable.rq(-586881337)));
        // XDocument.ToString leaves out any XML declaration and writes the elements indented.
        return doc.ToString();
    }

}
