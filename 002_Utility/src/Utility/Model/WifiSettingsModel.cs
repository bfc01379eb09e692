/*
 * Serializes a single WifiCenter flag, which defaults to false, under an XML root element named
 * WifiSettings.
 */
using System;
using System.Xml.Serialization;

namespace Utility.Model
{
    [Serializable()]
    [XmlRoot("WifiSettings", Namespace = "", IsNullable = true)]
    public class WifiSettingsModel
    {
        bool isWifiCenter = false;
        public bool WifiCenter
        {
            get { return isWifiCenter; }
            set { isWifiCenter = value; }
        }
    }
}
