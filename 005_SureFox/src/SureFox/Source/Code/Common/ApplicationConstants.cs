/*
 * Holds shared message texts, COM result codes, a browser emulation key and URL scheme prefixes as
 * static members for other code to read.
 */
#region Using

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Utility;
using System.Windows.Media.Animation;

#endregion

namespace SureFox.Code.Common
    {
    public class ApplicationConstants {

        public const string SETTINGS_FILE_NOTFOUND = "Settings file doesn't exist.";
        public const string INVALID_SETTINGS = "Invalid Settings.";
        public const string ERROR_REDIRECTION_MSG = "Invalid URL. Redirecting to Error Page.";
        public const string ERROR = "Error";
        /// <summary>
        /// Format string whose {0} placeholder string.Format fills with a caller-supplied value.
        /// </summary>
        public const string ACCESS_DENIED = "Access Denied for {0}";
        /// <summary>
        /// Internal page that the embedded Internet Explorer control shows when a navigation is
        /// cancelled.
        /// </summary>
        public const string CANCEL_NAV_URI = "res://ieframe.dll/navcancl.htm";
        /// <summary>
        /// Standard COM HRESULT values: not implemented, success, and success with a false result.
        /// </summary>
        public const UInt32 E_NOTIMPL = 0x80004001;
        public const UInt32 S_OK = 0x00000000;
        public const UInt32 S_FALSE = 0x00000001;
        // IE 11 Renderer Support
        public const string BROWSER_EMULATION_KEY = "SureFox.exe";

        #region Public_Properties

        /// <summary>
        /// Scheme prefixes with their separators included; file has three slashes because its host
        /// part is empty.
        /// </summary>
        public static string[] Protocols = new string[]
                        {
                            "http://",
                            "https://",
                            "file:///"
                        };

        #endregion
    }
}
