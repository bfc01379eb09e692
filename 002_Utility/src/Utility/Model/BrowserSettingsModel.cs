/*
 * Root XML object for browser settings: it holds a nested DisplaySettingsModel element and a few
 * flags. The constructor gives the nested model and the agent string default values.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Utility.Model
{
    [Serializable]
    [XmlRoot("BrowserSettings", Namespace = "", IsNullable = true)]
    public class BrowserSettingsModel
    {


        #region variables
        DisplaySettingsModel displaySettingsModel;
        private bool? _useLegacyJS;
        private bool? _savePassword;
        private string _browserAgent;
        private bool? _clearCacheOnExit;
        #endregion
        
        public BrowserSettingsModel()
        {
            // Creates the nested model up front, so it is non-null unless a caller sets it to
            // null.
            this.DisplaySettingsModel = new DisplaySettingsModel();
            BrowserAgent = "Chrome";
        }

        #region XmlElements
        [XmlElement("DisplaySettings")]
        public DisplaySettingsModel DisplaySettingsModel { get { return displaySettingsModel; } set { displaySettingsModel = value; } }
        #endregion

        #region XmlAttributes

        /// <summary>
        /// Each nullable field makes its getter return false until a value is set.
        /// </summary>
        public bool UseLegacyJS { get { return _useLegacyJS.GetValueOrDefault(); } set { _useLegacyJS = value; } }
        public bool SavePassword { get { return _savePassword.GetValueOrDefault(); } set { _savePassword = value; } }
        public string BrowserAgent { get { return _browserAgent; } set { _browserAgent = value; } }
        public bool ClearCacheOnExit { get { return _clearCacheOnExit.GetValueOrDefault(); } set { _clearCacheOnExit = value; } }
        #endregion
    }
}
