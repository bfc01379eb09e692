/*
 * Static helpers for a WPF desktop program. They cover network and NTP time checks, OS, registry
 * and WMI probes, window and process lookups, migration of settings XML, image decoding, and
 * starting or closing a touch or on-screen keyboard. Most methods catch exceptions and return a
 * fallback such as false, null, -1, an empty string or the unchanged input. Keyboard launch chains
 * DefaultKeyboard (which consults TabTipSupported and FindBuildVersion), GetOSKeyboardPath and,
 * for the Default keyboard, RunSendKeys. GetServerDate walks NTP servers through GetNetworkUTCTime
 * and SwapEndianness, and BackwardCompatibilitySettings builds its replacement node with
 * GetVolumeSettingsXml and WriteElement.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using System.Configuration;
using Utility.Common;

using Utility.Logger;
using Utility.Model;
using Utility.Enum;
using System.Security.AccessControl;

namespace Utility
{
    /// <summary>
    /// Has only static members and no fields, so calls share no state and need no particular order.
    /// </summary>
    public class Utils
    {
        

        /// <summary>
        /// Runs the probe on a new thread and reports through the callback rather than a return
        /// value, so the method returns at once. The callback runs on that background thread, and a
        /// caller that updates UI must marshal back itself. The finally block calls it once, with
        /// true only when ApplicationConstants.CheckInternetServer answers with HTTP 200. Timeouts,
        /// name resolution failures and error statuses are logged and give false.
        /// </summary>
        public static void CheckInternetConnection(Action<bool> action)
        {
            new Thread(() =>
            {
                bool result = false;
                try
                {
                    HttpWebRequest request = WebRequest.Create(ApplicationConstants.CheckInternetServer) as HttpWebRequest;
                    // GetResponse throws after 20000 ms (20 seconds) without a response, which
                    // ends in the catch and a false result.
                    request.Timeout = 20000;
                    request.KeepAlive = true;
                    // Disposing the response releases its connection. Any status other than OK
                    // leaves result false.
                    using (var httpWebResponse = (HttpWebResponse)request.GetResponse())
                        if (httpWebResponse != null && httpWebResponse.StatusCode == HttpStatusCode.OK) result = true;
                }
                catch (Exception ex) { Logger.Logger.LogException(ex); }
                finally { action(result); }
            }).Start();
        }

        /// <summary>
        /// Returns false only for a build value strictly between 1703 and 1903. For example, 1803
        /// gives false, while 1703, 1903 and 1607 give true. -1, meaning the value was unreadable,
        /// counts as supported.
        /// </summary>
        public static bool TabTipSupported()
        {
            int buildVersion = FindBuildVersion();
            return (buildVersion == -1 || !(buildVersion > 1703 && buildVersion < 1903));
        }

        /// <summary>
        /// Reads ReleaseId from the CurrentVersion key under HKLM and returns -1 when the key or
        /// value is missing or reading throws. A non-numeric value makes TryParse set buildVersion
        /// to 0 rather than leave -1, and TabTipSupported also treats 0 as supported.
        /// </summary>
        private static int FindBuildVersion()
        {
            Microsoft.Win32.RegistryKey registryKey = null;
            object objValue = null;
            int buildVersion = -1;
            try
            {
                registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");

                if (registryKey == null) return buildVersion;
                objValue = registryKey.GetValue("ReleaseId");
                if (objValue == null) return buildVersion;
                Int32.TryParse(Convert.ToString(objValue), out buildVersion);
            }
            catch (Exception ex) { }

            return buildVersion;
        }

        /// <summary>
        /// Builds a new list on every call, pairing layout-position names with scan codes. Names
        /// are unique, but several codes repeat under different names: 71 serves Top_Home and
        /// Right_Second_Num7, 28 serves both Enter entries, and 72, 73, 75, 77, 79, 80 and 81 are
        /// shared between arrows or navigation keys and keypad entries. Turning the list into a
        /// dictionary keyed by scanCode would therefore drop entries.
        /// </summary>
        public static List<KeyNodeModel> GetKeysList()
        {
            return new List<KeyNodeModel>()
            {
                new KeyNodeModel { Key = "Left_Top_Esc", scanCode = 1},
                new KeyNodeModel { Key = "Top_F1", scanCode = 59},
                new KeyNodeModel { Key = "Top_F2", scanCode = 60},
                new KeyNodeModel { Key = "Top_F3", scanCode = 61},
                new KeyNodeModel { Key = "Top_F4", scanCode = 62},
                new KeyNodeModel { Key = "Top_F5", scanCode = 63},
                new KeyNodeModel { Key = "Top_F6", scanCode = 64},
                new KeyNodeModel { Key = "Top_F7", scanCode = 65},
                new KeyNodeModel { Key = "Top_F8", scanCode = 66},
                new KeyNodeModel { Key = "Top_F9", scanCode = 67},
                new KeyNodeModel { Key = "Top_F10", scanCode = 68},
                new KeyNodeModel { Key = "Top_F11", scanCode = 87},
                new KeyNodeModel { Key = "Top_F12", scanCode = 88},
                new KeyNodeModel { Key = "Top_Insert", scanCode = 82},
                new KeyNodeModel { Key = "Top_Delete", scanCode = 83},
                new KeyNodeModel { Key = "Top_Home", scanCode = 71},
                new KeyNodeModel { Key = "Right_Top_PageUp", scanCode = 73},
                new KeyNodeModel { Key = "Right_Top_PageDown", scanCode = 81},
                new KeyNodeModel { Key = "Right_Top_End", scanCode = 79},
                new KeyNodeModel { Key = "Left_Second_Tilde", scanCode = 41},
                new KeyNodeModel { Key = "Left_Second_Num1", scanCode = 2},
                new KeyNodeModel { Key = "Left_Second_Num2", scanCode = 3},
                new KeyNodeModel { Key = "Left_Second_Num3", scanCode = 4},
                new KeyNodeModel { Key = "Left_Second_Num4", scanCode = 5},
                new KeyNodeModel { Key = "Left_Second_Num5", scanCode = 6},
                new KeyNodeModel { Key = "Left_Second_Num6", scanCode = 7},
                new KeyNodeModel { Key = "Left_Second_Num7", scanCode = 8},
                new KeyNodeModel { Key = "Left_Second_Num8", scanCode = 9},
                new KeyNodeModel { Key = "Left_Second_Num9", scanCode = 10},
                new KeyNodeModel { Key = "Left_Second_Num0", scanCode = 11},
                new KeyNodeModel { Key = "Right_Second_Num7", scanCode = 71},
                new KeyNodeModel { Key = "Right_Second_Num8", scanCode = 72},
                new KeyNodeModel { Key = "Right_Second_Num9", scanCode = 73},
                new KeyNodeModel { Key = "Right_Second_Num4", scanCode = 75},
                new KeyNodeModel { Key = "Right_Second_Num5", scanCode = 76},
                new KeyNodeModel { Key = "Right_Second_Num6", scanCode = 77},
                new KeyNodeModel { Key = "Right_Second_Num1", scanCode = 79},
                new KeyNodeModel { Key = "Right_Second_Num2", scanCode = 80},
                new KeyNodeModel { Key = "Right_Second_Num3", scanCode = 81},
                new KeyNodeModel { Key = "Left_Third_Tab", scanCode = 15},
                new KeyNodeModel { Key = "Left_Third_Q", scanCode = 16},
                new KeyNodeModel { Key = "Left_Third_Enter_First", scanCode = 28},
                new KeyNodeModel { Key = "Left_Third_W", scanCode = 17},
                new KeyNodeModel { Key = "Left_Third_E", scanCode = 18},
                new KeyNodeModel { Key = "Left_Third_R", scanCode = 19},
                new KeyNodeModel { Key = "Left_Third_T", scanCode = 20},
                new KeyNodeModel { Key = "Left_Third_Y", scanCode = 21},
                new KeyNodeModel { Key = "Left_Third_U", scanCode = 22},
                new KeyNodeModel { Key = "Left_Third_I", scanCode = 23},
                new KeyNodeModel { Key = "Left_Third_O", scanCode = 24},
                new KeyNodeModel { Key = "Left_Third_P", scanCode = 25},
                new KeyNodeModel { Key = "Left_Third_LeftBracket", scanCode = 26},
                new KeyNodeModel { Key = "Left_Third_RightBracket", scanCode = 27},
                new KeyNodeModel { Key = "Left_Third_BackSlash", scanCode = 43},
                new KeyNodeModel { Key = "Multimedia_RAlt", scanCode = 56},
                new KeyNodeModel { Key = "Left_Fourth_Caps", scanCode = 58},
                new KeyNodeModel { Key = "Left_Fourth_A", scanCode = 30},
                new KeyNodeModel { Key = "Left_Fourth_S", scanCode = 31},
                new KeyNodeModel { Key = "Left_Fourth_D", scanCode = 32},
                new KeyNodeModel { Key = "Left_Fourth_F", scanCode = 33},
                new KeyNodeModel { Key = "Left_Fourth_G", scanCode = 34},
                new KeyNodeModel { Key = "Left_Fourth_H", scanCode = 35},
                new KeyNodeModel { Key = "Left_Fourth_J", scanCode = 36},
                new KeyNodeModel { Key = "Left_Fourth_K", scanCode = 37},
                new KeyNodeModel { Key = "Left_Fourth_L", scanCode = 38},
                new KeyNodeModel { Key = "Left_Fourth_Semicolon", scanCode = 39},
                new KeyNodeModel { Key = "Left_Fourth_SingleQuote", scanCode = 40},
                new KeyNodeModel { Key = "Left_Fourth_Enter_Second", scanCode = 28},
                new KeyNodeModel { Key = "Left_Fourth_Space", scanCode = 57},
                new KeyNodeModel { Key = "Right_Top_Arrow_Left", scanCode = 75},
                new KeyNodeModel { Key = "Right_Top_Arrow_Right", scanCode = 77},
                new KeyNodeModel { Key = "Right_Top_Arrow_Up", scanCode = 72},
                new KeyNodeModel { Key = "Right_Top_Arrow_Down", scanCode = 80},
            };
        }

        /// <summary>
        /// Formats each interface's physical address as two-digit uppercase hex bytes joined by
        /// dashes. For example, bytes 10 and 171 give 0A-AB. Output follows the order of the input
        /// list, and an interface whose lookup throws is skipped silently. A null list throws to
        /// the caller, since ForEach is called outside any try.
        /// </summary>
        public static List<string> GetMacAddress(List<NetworkInterface> interfaces)
        {
            List<string> macAddress = new List<string>();
            interfaces.ForEach((nic) =>
            {
                try
                {
                    string pHex = string.Join("-", (from z in nic.GetPhysicalAddress().GetAddressBytes() select z.ToString("X2")).ToArray());
                    macAddress.Add(pHex);
                }
                catch (Exception ex) { }
            });

            return macAddress;
        }

        /// <summary>
        /// True only on the NT platform with version 6.1. Any other major or minor number gives
        /// false.
        /// </summary>
        public static bool IsWindows7()
        {
            int nMajor = Environment.OSVersion.Version.Major;
            int nMinor = Environment.OSVersion.Version.Minor;
            return ((Environment.OSVersion.Platform == PlatformID.Win32NT) && (nMajor == 6) && (nMinor == 1));
        }

        /// <summary>
        /// Asks the root\WMI namespace for WmiMonitorBrightness instances and returns true when at
        /// least one exists. A missing class or namespace, or any other query error, is logged and
        /// gives false.
        /// </summary>
        public static bool IsBrightnessSupported()
        {
            ManagementObjectSearcher mos = null;
            SelectQuery query = null;
            // Starts as false rather than null, so reading Value at the end cannot throw even when
            // the query fails before assigning.
            bool? bChanged = false; 
            try 
            {
                var scope = new ManagementScope(@"\\.\root\WMI");
                query = new SelectQuery(@"SELECT * from WmiMonitorBrightness");
                mos = new ManagementObjectSearcher(scope, query);
                // The using block disposes the searcher once the first result has been checked.
                using (mos)
                    bChanged = (mos.Get().OfType<ManagementObject>().FirstOrDefault() != null);
            }
            catch (Exception er)
            {
                Logger.Logger.LogException(er);
            }
            return bChanged.Value;
        }

        /// <summary>
        /// The range is inclusive: 0 and 100 pass, while -1 and 101 fail.
        /// </summary>
        public static bool IsValidRange(int value)
        {
            bool isSucceeded = false;
            if (value >= 0 && value <= 100)
                isSucceeded = true;

            return isSucceeded;
        }

        /// <summary>
        /// Tries each server in ApplicationConstants.NtpServers in order and keeps the first
        /// answer. When none answers, or the list is empty, it falls back to DateTime.Now. The
        /// result is therefore never null despite the nullable type, and it is local time in both
        /// cases because GetNetworkUTCTime converts its answer to local time.
        /// </summary>
        public static DateTime? GetServerDate()
        {
            DateTime? date = null;
            // Each failed server can cost a DNS lookup plus up to the 5-second receive timeout, so
            // the total wait grows with the number of unreachable servers.
            for (int i = 0; i < ApplicationConstants.NtpServers.Length; i++) {
                date = GetNetworkUTCTime(ApplicationConstants.NtpServers[i]);
                if (date.HasValue)
                    break;
                else
                    continue;
            }

            // After this fallback, callers cannot tell a server time from the machine's own clock.
            if (!date.HasValue)
                date = DateTime.Now;

            return date;
        }

        /// <summary>
        /// Reflects over the model's public properties and returns true at the first one whose
        /// value is true. A null model gives false. GetProperties does not promise any particular
        /// order.
        /// </summary>
        public static bool IsAnyDaySelected(DaysofWeekModel daysofWeek)
        {
            bool isAnyMatched = false;

            try
            {
                PropertyInfo[] props = daysofWeek.GetType().GetProperties();
                for (int i = 0; i < props.Length; i++)
                {
                    // The cast is unconditional. A non-bool property reached before any true one
                    // throws, and the swallowed exception leaves the result false.
                    bool value = (bool)props[i].GetValue(daysofWeek, null);
                    if (value)
                    {
                        isAnyMatched = value;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return isAnyMatched;
        }

        /// <summary>
        /// Looks up the property whose name equals today's local DayOfWeek name (Sunday through
        /// Saturday) and returns its bool value. For example, on a Wednesday it returns the
        /// Wednesday property. A missing property of that exact name, a non-bool property or a null
        /// model throws inside the try and gives false.
        /// </summary>
        public static bool IsScheduledOperationPossible(DaysofWeekModel daysofWeek)
        {
            bool isMatched = false;

            try
            {
                Type type = daysofWeek.GetType();
                DateTime now = DateTime.Now;
                DayOfWeek day = now.DayOfWeek;
                isMatched = (bool)type.GetProperty(day.ToString()).GetValue(daysofWeek, null);
            }
            catch (Exception ex)
            {
            }

            return isMatched;
        }

        /// <summary>
        /// True for any non-blank name that does not start with the HTTP or HTTPS prefix, compared
        /// case-insensitively. Blank input gives false here as well as in isFileImport.
        /// </summary>
        public static bool isHttpImport(string fileName)
        {
            if (!string.IsNullOrWhiteSpace(fileName))
                return (!isFileImport(fileName));
            else
                return false;
        }

        /// <summary>
        /// Treats every non-blank name without an HTTP or HTTPS prefix as a file import, including
        /// a bare host name. A blank name is neither a file import nor an HTTP import.
        /// </summary>
        public static bool isFileImport(string fileName)
        {
            if (!string.IsNullOrWhiteSpace(fileName))
                return !(fileName.StartsWith(Constants.HTTP_PREFIX, StringComparison.InvariantCultureIgnoreCase)
                    || fileName.StartsWith(Constants.HTTPS_PREFIX, StringComparison.InvariantCultureIgnoreCase));
            else
                return false;
        }

        /// <summary>
        /// Checks only major 6 and minor 2, without the platform test that IsWindows7 makes.
        /// </summary>
        public static bool IsWindows8()
        {
            System.Version version = Environment.OSVersion.Version;
            int nMajor = version.Major; int nMinor = version.Minor; return ((nMajor == 6) && (nMinor == 2));
        }

        /// <summary>
        /// Writes into two feature-control keys in the 64-bit view of HKLM, using browserEmulation
        /// as the value name in both. The emulation key always gets 11001. The accelerator key gets
        /// 1 only when useLegacyJS is set and IsWindows8 is true, and 0 otherwise. Both
        /// CreateSubKey calls sit before the try, so a lack of write access to HKLM throws to the
        /// caller instead of being logged.
        /// </summary>
        public static void SetBrowserRegistry(bool useLegacyJS, string browserEmulation)
        {
            RegistryKey regBrowserEmulation = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey("SOFTWARE\\Microsoft\\Internet Explorer\\MAIN\\FeatureControl\\FEATURE_BROWSER_EMULATION");
            RegistryKey regLegacyJS = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey("SOFTWARE\\Microsoft\\Internet Explorer\\MAIN\\FeatureControl\\FEATURE_ACCELERATORS");
            bool runningOnWin8 = IsWindows8();
          
            try
            {
                regBrowserEmulation.SetValue(browserEmulation, 11001, RegistryValueKind.DWord);
                if (useLegacyJS && runningOnWin8)
                    regLegacyJS.SetValue(browserEmulation, 1, RegistryValueKind.DWord);
                else
                    regLegacyJS.SetValue(browserEmulation, 0, RegistryValueKind.DWord);
            }
            catch (Exception ex) { Logger.Logger.LogException(ex); } finally { regBrowserEmulation.Close(); }
        }

        /// <summary>
        /// Migrates older settings XML to the current layout. It renames the root and two layer
        /// elements, then replaces the first LAYER2 descendant with a generated volume element. Old
        /// LAYER2 text equal to Constants.BackOpacityVal (case-insensitive) produces a
        /// volume-enabled node, and any other text produces a disabled one. Input that needs no
        /// change still comes back reparsed and reserialized.
        /// </summary>
        public static string BackwardCompatibilitySettings(string settings)
        {
            string convertedSettings;
            try
            {
                XDocument xDocument = XDocument.Parse(settings);
                if (xDocument.Elements(Constants.ROOT).Count() > 0)
                    xDocument.Elements(Constants.ROOT).Single().Name = Constants.RootElement;
                // Count followed by Single means two or more matching children throw, which sends
                // the whole conversion to the fallback and returns the input unchanged.
                if (xDocument.Root.Elements(Constants.LAYER1_IS_VOL_DISABLED).Count() > 0)
                    xDocument.Root.Elements(Constants.LAYER1_IS_VOL_DISABLED).Single().Name = Constants.LAYER1;
                if (xDocument.Root.Elements(Constants.LAYER2_IS_VOL_DISABLED).Count() > 0)
                    xDocument.Root.Elements(Constants.LAYER2_IS_VOL_DISABLED).Single().Name = Constants.VolumeNode;
                // Descendants searches the whole tree, so a LAYER2 at any depth matches, and only
                // the first match is replaced. The renames above have already run at this point.
                if (xDocument.Root.Descendants(Constants.LAYER2).FirstOrDefault() != null)
                {
                    XElement oldNode = xDocument.Root.Descendants(Constants.LAYER2).FirstOrDefault();
                    // Constants.ElementPattern is removed from the generated string before
                    // parsing. If GetVolumeSettingsXml returned null, Regex.Replace throws and the
                    // original settings are returned.
                    XElement volNode = XElement.Parse(
                            Regex.Replace(GetVolumeSettingsXml(oldNode.Value.Equals(Constants.BackOpacityVal, StringComparison.InvariantCultureIgnoreCase) ? false : true),
                                Constants.ElementPattern,
                                string.Empty, RegexOptions.Compiled)
                        );
                    oldNode.ReplaceWith(volNode);
                }

                // XDocument.ToString leaves out any XML declaration the input had.
                convertedSettings = xDocument.ToString();
             }
             catch (Exception ex)
             {
                Logger.Logger.LogException(ex);
                // Parse or rename failures are logged, and the caller gets its input back exactly
                // as given.
                convertedSettings = settings;
             }
            
            return convertedSettings;
        }

        /// <summary>
        /// Writes one volume element with four children into a memory stream and decodes the bytes
        /// as UTF-8. The children are the disabled flag as lowercase true or false, the scroll-lock
        /// toggle, the scroll bar color and the back opacity. Back opacity is BackOpacityVal when
        /// disabled and BackOpacityMax otherwise, so an old LAYER2 holding BackOpacityVal comes out
        /// with BackOpacityMax. Writing errors are logged and return null.
        /// </summary>
        public static string GetVolumeSettingsXml(bool volumeDisabled)
        {
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            XmlWriter xmlWriter = null;
            string xml = null;

            try
            {
                writerSettings.Indent = false;
                // No indentation and no declaration keep the output a single bare element on one
                // line.
                writerSettings.OmitXmlDeclaration = true;
                MemoryStream outputStream = new MemoryStream();
                xmlWriter = XmlWriter.Create(outputStream, writerSettings);
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement(Constants.VolumeElement);
                WriteElement(xmlWriter, Constants.VolumeDisabled, volumeDisabled.ToString().ToLower());
                WriteElement(xmlWriter, Constants.IsScrollLocktToggleOn, Constants.IsScrollLocktToggleOnVal);
                WriteElement(xmlWriter, Constants.ScrollBarColor, Constants.ScrollBarColorVal);
                if (volumeDisabled)
                    WriteElement(xmlWriter, Constants.BackOpacity, Constants.BackOpacityVal);
                else
                    WriteElement(xmlWriter, Constants.BackOpacity, Constants.BackOpacityMax);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndDocument();
                // Flush pushes the writer's buffered output into the stream; reading the stream
                // before this could miss the tail of the XML.
                xmlWriter.Flush();
                byte[] byteArr = new byte[outputStream.Length];
                byteArr = outputStream.ToArray();
                xml = Encoding.UTF8.GetString(byteArr, 0, byteArr.Length);
                outputStream.Close();
                byteArr = null;
            }
            catch (Exception ex)
            {
                Logger.Logger.LogException(ex);
            }
            return xml;
        }

        /// <summary>
        /// Writes one element whose text is nodeValue, escaping characters such as &lt; and &amp;.
        /// Errors are logged here and are not passed back to GetVolumeSettingsXml.
        /// </summary>
        private static void WriteElement(XmlWriter writer, string nodeName, string nodeValue)
        {
            try
            {
                writer.WriteStartElement(nodeName);
                writer.WriteString(nodeValue);
                writer.WriteEndElement();
            }
            catch (Exception ex) { Logger.Logger.LogException(ex); }
        }

        /// <summary>
        /// Uses reflection on non-public WPF members to unregister every tablet device: it reads
        /// StylusLogic from InputManager.Current and repeatedly calls OnTabletRemoved with index 0.
        /// The StylusLogic lookup is outside any try, so an exception there reaches the caller.
        /// Inside the loop, a throwing call ends the loop, so it does not spin when the member
        /// cannot be invoked.
        /// </summary>
        public static void DisableWPFTabletSupport()
        {
            // Get a collection of the tablet devices for this window.  
            TabletDeviceCollection devices = Tablet.TabletDevices;

            if (devices.Count > 0)
            {
                // Call the StylusLogic method on the InputManager.Current instance.

                object stylusLogic = typeof(InputManager).InvokeMember("StylusLogic",
                        BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty,
                                                                null, InputManager.Current, null);

                if (stylusLogic != null)
                {
                    //  Get the type of the stylusLogic returned from the call to StylusLogic.
                    Type stylusLogicType = stylusLogic.GetType();

                    // Loop until there are no more devices to remove.

                    while (devices.Count > 0)
                    {
                        // Remove the first tablet device in the devices collection.
                        try
                        {
                            stylusLogicType.InvokeMember("OnTabletRemoved",
                                BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
                                                            null, stylusLogic, new object[] { (uint)0 });
                        }
                        catch(Exception ex) { break; }
                    }
                }
            }
        }

        /// <summary>
        /// Counts the public properties whose current value is a bool set to true. Unlike
        /// IsAnyDaySelected, non-bool properties are skipped rather than aborting. A null model
        /// gives 0. A getter that throws stops the walk, and the count reached so far is returned,
        /// because i is captured by the lambda.
        /// </summary>
        public static int ContextMenuItemCount(ContextMenuSettingsModel contextMenuSettings)
        {
            int i = 0;
            try
            {
                if (contextMenuSettings != null)
                {
                    contextMenuSettings.GetType().GetProperties().ToList().ForEach(p =>
                    {
                        object Value = p.GetValue(contextMenuSettings, null);
                        if (Value is bool)
                        {
                            if ((bool)Value)
                                i++;
                        }
                    });
                }
            }
            catch (Exception ex) { }
            return i;
        }

        /// <summary>
        /// The StringBuilder capacity of 256 is passed as the buffer size, which caps the length of
        /// the returned class name. Errors are logged and give an empty string.
        /// </summary>
        public static string GetWindowClassName(IntPtr handle)
        {
            string result = String.Empty;
            try
            {
                StringBuilder sb = new StringBuilder(256);
                Win32.GetClassName(handle, sb, sb.Capacity);
                result = sb.ToString();
            }
            catch (Exception ex) { Logger.Logger.LogException(ex); }
            return result;
        }

        /// <summary>
        /// Queries the title length first, then passes nChars + 1 as the buffer size so the
        /// terminating null character fits. A window with no title reports length 0 and yields an
        /// empty string.
        /// </summary>
        public static string GetWindowTitle(IntPtr handle)
        {
            int nChars;
            StringBuilder Buff;
            string result = String.Empty;
            try
            {
                nChars = Win32.GetWindowTextLength(handle);
                Buff = new StringBuilder(nChars);
                Win32.GetWindowText(handle, Buff, nChars + 1);
                result = Buff.ToString();
            }
            catch (Exception ex) { Logger.Logger.LogException(ex); }
            return result;
        }

        /// <summary>
        /// Resolves the process that owns the window and returns its main module file name in
        /// lowercase, such as app.exe. Windows of this program return null unless shouldOveride is
        /// true. A zero handle, a zero process id, or any error such as denied access to another
        /// process's modules also returns null.
        /// </summary>
        public static string GetModuleName(IntPtr handle, bool shouldOveride = false)
        {
            uint procId;
            try
            {
                if (handle != IntPtr.Zero)
                {
                    Win32.GetWindowThreadProcessId(handle, out procId);
                    if (procId != 0)
                    {
                        if (shouldOveride)
                            return Process.GetProcessById((int)procId).MainModule.ModuleName.ToLower();
                        else if (procId != Process.GetCurrentProcess().Id)
                            return Process.GetProcessById((int)procId).MainModule.ModuleName.ToLower();
                    }
                }
            }
            catch (Exception ex) { }
            return null;
        }

        /// <summary>
        /// Finds a window by the title in Constants.SYSTEM_TRAY_WND_CLASS_NAME and returns the
        /// MaxHeight of the WPF Window it hosts. Returns 0 when no such window is found or its root
        /// visual is not a Window.
        /// </summary>
        public static double GetTaskbarHeight()
        {
            IntPtr wihh = Win32.FindWindow(null, Constants.SYSTEM_TRAY_WND_CLASS_NAME);
            if (wihh != IntPtr.Zero)
            {
                Window _wih = HwndSource.FromHwnd(wihh).RootVisual as Window;
                if (_wih != null)
                    return _wih.MaxHeight;
            }
            return 0;
        }
 
        /// <summary>
        /// Decodes image bytes into a BitmapImage and returns null for null or empty input.
        /// CacheOption OnLoad makes EndInit read the whole stream, which is why the MemoryStream
        /// can be disposed straight afterwards. Freeze then makes the image immutable so other
        /// threads can use it.
        /// </summary>
        public static BitmapImage GetBitmapImage(byte[] imageData)
        {
            BitmapImage imgSource = null;
            try
            {
                if (imageData != null && imageData.Length > 0)
                {
                    imgSource = new BitmapImage();
                    using (MemoryStream ms = new MemoryStream(imageData))
                    {
                        ms.Position = 0;
                        imgSource.BeginInit();
                        // PreservePixelFormat keeps the pixel format of the source data instead of
                        // letting WPF choose one.
                        imgSource.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                        imgSource.CacheOption = BitmapCacheOption.OnLoad;
                        imgSource.UriSource = null;
                        imgSource.StreamSource = ms;
                        imgSource.EndInit();
                    }
                    imgSource.Freeze();
                }
            }
            catch (Exception ex) { Logger.Logger.LogException(ex); }
            return imgSource;

        }

        /// <summary>
        /// Blank input returns null. An absolute, well-formed URL that starts with Constants.HTTP
        /// is returned unchanged. Anything else gets the prefix for the given type, so with
        /// URLType.HTTPS a bare host name gains the HTTPS prefix. A type outside the three handled
        /// cases leaves the string as it is.
        /// </summary>
        public static string GetURL(string url, URLType type)
        {
            if (!string.IsNullOrWhiteSpace(url))
            {
                if (!(Uri.IsWellFormedUriString(url, UriKind.Absolute) && url.StartsWith(Constants.HTTP, StringComparison.InvariantCultureIgnoreCase)))
                {
                    switch (type)
                    {
                        case URLType.HTTP: url = Constants.HTTP_PREFIX + url; break;
                        case URLType.HTTPS: url = Constants.HTTPS_PREFIX + url; break;
                        case URLType.FILE: url = Constants.FILE_PREFIX + url; break;
                    }
                }
                return url;
            }
            else
                return null;
        }

        /// <summary>
        /// Sends an NTP client request over UDP port 123 to the first address DNS returns and reads
        /// the server's transmit timestamp from the reply. Bytes 44 to 47 hold the fraction of a
        /// second that goes with the seconds in bytes 40 to 43. The total is added to the NTP epoch
        /// in UTC and then converted to local time. Any failure returns null.
        /// </summary>
        private static DateTime? GetNetworkUTCTime(string ntpServer)
        {
            DateTime? dateTime = null;
            try
            {
                // 48 bytes is the basic NTP packet size, and the same buffer is reused to receive
                // the reply.
                byte[] ntpData = new byte[48];
                // Setting the Leap Indicator, Version Number and Mode values
                ntpData[0] = 0x1B;
                IPAddress[] addresses = Dns.GetHostEntry(ntpServer).AddressList;
                IPEndPoint ipEndPoint = new IPEndPoint(addresses[0], 123);
                Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                socket.Connect(ipEndPoint);
                // Set before Receive, so a silent server makes Receive throw after 5000 ms instead
                // of blocking indefinitely.
                socket.ReceiveTimeout = 5000;
                // Sending the data
                socket.Send(ntpData);
                // Receiving the data
                socket.Receive(ntpData);
                socket.Close();
                // Bytes 40 to 43 Transmit Timestamp, seconds
                const byte serverReplyTime = 40;
                ulong intPart = BitConverter.ToUInt32(ntpData, serverReplyTime);
                ulong fractPart = BitConverter.ToUInt32(ntpData, serverReplyTime + 4);
                // NTP fields are big-endian, while BitConverter reads in machine order, which is
                // little-endian on typical Windows hardware; hence the swap.
                intPart = SwapEndianness(intPart);
                fractPart = SwapEndianness(fractPart);
                // The fraction counts units of 1/2^32 second (0x100000000), and multiplying by
                // 1000 before dividing keeps millisecond precision. For example, intPart 3 and
                // fractPart 0x80000000 give 3000 + 500 = 3500 ms.
                ulong milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);
                //**UTC** time
                var networkDateTime = (new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds((long)milliseconds);
                // ToLocalTime applies the machine's time zone, which matches the Local kind of the
                // DateTime.Now fallback in GetServerDate.
                dateTime = networkDateTime.ToLocalTime();
            }
            catch (Exception ex) { }
            return dateTime;
        }

        /// <summary>
        /// Formats a duration using Constants.MINUTES_TIMESLOT and a unit word. Above 60 seconds
        /// only the Minutes component is shown and leftover seconds are dropped, so 150 gives 2
        /// with MINUTES_STRING. Exactly 60 gives 1 with SINGLE_MINUTES_STRING, and below that the
        /// seconds are shown, so 45 gives 45 with SECONDS_STRING. Minutes excludes whole hours, so
        /// 3660 seconds shows 1.
        /// </summary>
        public static string GetTimeSpan(int seconds)
        {
            var ts = TimeSpan.FromSeconds(seconds);
            if (seconds > 60) return string.Format( Constants.MINUTES_TIMESLOT, ts.Minutes, Constants.MINUTES_STRING);
            else if (seconds == 60) return string.Format(Constants.MINUTES_TIMESLOT, ts.Minutes, Constants.SINGLE_MINUTES_STRING);
            else return string.Format(Constants.MINUTES_TIMESLOT, ts.Seconds, Constants.SECONDS_STRING);
        }


        /// <summary>
        /// Reverses the order of the four low bytes, so 0x11223344 becomes 0x44332211; bits above
        /// the low 32 are ignored.
        /// </summary>
        private static uint SwapEndianness(ulong x)
        {
            return (uint)(((x & 0x000000ff) << 24) +
                            ((x & 0x0000ff00) << 8) +
                            ((x & 0x00ff0000) >> 8) +
                            ((x & 0xff000000) >> 24));
        }

        /// <summary>
        /// Starts a background thread and returns without waiting. The thread resolves the keyboard
        /// type through DefaultKeyboard, does nothing for None, and checks that the executable
        /// exists, logging the path if it does not. OSK is started only when GetRunningProcesses
        /// for its name without the extension yields nothing. Default is always started, and
        /// RunSendKeys follows when its window is missing or lacks the expected style. Errors are
        /// logged.
        /// </summary>
        public static void LaunchKeyboard(TouchKeyboardType touchKeyboardType)
        {
            new Thread(() => {
                try
                {
                    TouchKeyboardType keyboardType = DefaultKeyboard(touchKeyboardType);
                    if (keyboardType != TouchKeyboardType.None)
                    {
                        bool bLaunchStatus = true;
                        string osk = GetOSKeyboardPath(keyboardType);
                        if (File.Exists(osk))
                        {
                            if (keyboardType == TouchKeyboardType.OSK) bLaunchStatus = ((Constants.ON_SCREEN_KEYBOARD_PROCESS.Replace(Constants.EXE_EXTENSION, string.Empty)).GetRunningProcesses().Count() <= 0);
                            if (bLaunchStatus) Process.Start(osk);

                            if (keyboardType == TouchKeyboardType.Default)
                            {
                                try
                                {
                                    IntPtr hWnd = Win32.FindWindow(Constants.KBD_WND_CLASS_NAME, string.Empty);
                                    // The comparison is against the whole extended style value, so
                                    // any other style bit set alongside WS_EX_NOACTIVATE makes
                                    // handleMessage false.
                                    bool handleMessage = Win32.GetWindowLong(hWnd, (int)Win32.GetWindowLongVal.GWL_EXSTYLE) == (int)Win32.GetWindowLongVal.WS_EX_NOACTIVATE;
                                    if (hWnd == IntPtr.Zero || !handleMessage)
                                        Utils.RunSendKeys();
                                }
                                catch (Exception ex)
                                {
                                    Logger.Logger.LogException(ex);
                                }
                            }
                        }
                        else
                            Logger.Logger.LogMessage(string.Format("TouchKeyboard failed launching from the specified path {0}", osk));
                    }
                }
                catch (Exception ex) { Logger.Logger.LogException(ex); }
            }).Start();
        }

        /// <summary>
        /// Sends a close system command to the touch keyboard window, found by class name, and
        /// waits for it to be handled. It then posts a destroy message to the on-screen keyboard
        /// window through SendKeysKeyBoard without waiting. Either window may be absent, in which
        /// case that step does nothing.
        /// </summary>
        public static void HideKeyboard()
        {
            IntPtr wih = IntPtr.Zero;
            try
            {
                wih = Win32.FindWindow(Constants.KBD_WND_CLASS_NAME, string.Empty);
                if (wih != IntPtr.Zero)
                    Win32.SendMessage(wih, (int)Win32.WindowMessagesVal.WM_SYSCOM, (int)Win32.SysCommonVal.SC_CLOSE, 0);

                SendKeysKeyBoard();
            }
            catch (Exception ex) { Logger.Logger.LogException(ex); }
        }

        /// <summary>
        /// Finds the window by the title in Constants.ON_SCREEN_KEYBOARD and posts WM_DESTROY
        /// without waiting for it to be processed.
        /// </summary>
        private static void SendKeysKeyBoard()
        {
            IntPtr hWnd = IntPtr.Zero;
            try
            {
                hWnd = Win32.FindWindow(null, Constants.ON_SCREEN_KEYBOARD);
                if (hWnd != IntPtr.Zero)
                    Win32.PostMessage(hWnd, (uint)Win32.WindowMessagesVal.WM_DESTROY, IntPtr.Zero, IntPtr.Zero);
            }
            catch (Exception ex) { Logger.Logger.LogException(ex); }
        }

        /// <summary>
        /// Only Default is remapped: it stays Default when TabTipSupported is true and becomes OSK
        /// otherwise, for example when ReleaseId is 1803. OSK and None pass through unchanged.
        /// </summary>
        private static TouchKeyboardType DefaultKeyboard(TouchKeyboardType touchKeyboardType)
        {
            TouchKeyboardType keyboardType = touchKeyboardType;
            if (keyboardType==TouchKeyboardType.Default)keyboardType = (TabTipSupported() ? TouchKeyboardType.Default : TouchKeyboardType.OSK);
            return keyboardType;
        }

        /// <summary>
        /// Maps Default and OSK to their configured paths, and any other type to string.Empty.
        /// LaunchKeyboard never passes None, since it filters that out first.
        /// </summary>
        private static string GetOSKeyboardPath(TouchKeyboardType touchKeyboardType)
        {
            string windowsKeyboradPath = string.Empty;
            switch (touchKeyboardType)
            {
                case TouchKeyboardType.Default: windowsKeyboradPath = Constants.TOUCH_KEYBOARD_PATH; break;
                case TouchKeyboardType.OSK: windowsKeyboradPath = Constants.ON_SCREEN_KEYBOARD_PATH; break;
            }
            return windowsKeyboradPath;
        }

        /// <summary>
        /// Creates the TaskbarComObject instance, calls RemoveHelpButton on it with the desktop
        /// window handle, and releases the COM reference straight away; any failure is ignored.
        /// </summary>
        private static void RunSendKeys()
        {
            try
            {
                ITaskbarList iManager = (ITaskbarList)new TaskbarComObject();
                iManager.RemoveHelpButton(Win32.GetDesktopWindow());
                int releaseCorCount = Marshal.ReleaseComObject(iManager);
            }
            catch (Exception ex) { }
        }
 
        /// <summary>
        /// Returns true when WMI lists a Win32_Service named TabletInputService, whether running or
        /// stopped, since the query filters only by name. Query errors are logged and give false.
        /// </summary>
        public static bool IsKeyboardDriverInstalled()
        {
            bool isInstalled = false;
            try
            {
                //To fetch TouchKeyboard and Handwriting Panel Service
                ManagementObjectSearcher moServiceList = new ManagementObjectSearcher("SELECT * FROM Win32_Service WHERE Name = 'TabletInputService'");
                bool isDriverInstalled = (moServiceList.Get().Count > 0);
                isInstalled = isDriverInstalled;
            }
            catch (Exception ex)
            {
                Logger.Logger.LogException(ex);
            }
            return isInstalled;
        }

        /// <summary>
        /// Sets DisableLockWorkstation for the current user only, to 1 when bDisable is true and 0
        /// otherwise; SetValue with an int stores a DWORD. Errors such as missing permissions are
        /// logged and not rethrown.
        /// </summary>
        public static void DisableLockWorkstation(bool bDisable)
        {
            RegistryKey oReg = null;
            try
            {
                // Opens the key writable so SetValue can succeed; if the key does not exist,
                // CreateSubKey creates it with read-write access.
                oReg = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\System", true);
                if (oReg == null)
                    oReg = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\System", RegistryKeyPermissionCheck.ReadWriteSubTree);
                oReg.SetValue("DisableLockWorkstation", bDisable ? 1 : 0);
                oReg.Close();
            }
            catch (Exception ex)
            {
                Logger.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Returns null for a null model; otherwise defers to GetURL(string, URLType), so a blank
        /// URL also yields null.
        /// </summary>
        public static string GetURL(WebsiteSettingsModel website)
        {
            return website == null ? null : GetURL(website.URL, website.Type);
        }
    }
}
