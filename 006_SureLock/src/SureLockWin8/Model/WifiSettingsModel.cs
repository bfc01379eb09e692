/*
 * XML model rooted at WifiSettings with a single WifiCenter flag.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using SureLockUtility.Common;

namespace SureLockWin8.Model
{
    [Serializable]
    [XmlRoot("WifiSettings", Namespace = "", IsNullable = true)]
    public class WifiSettingsModel
    {
        public bool WifiCenter { get; set; }
    }
}
