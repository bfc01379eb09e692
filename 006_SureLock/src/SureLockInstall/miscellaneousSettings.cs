/*
 * Holds two settings that XmlSerializer writes as NumberOfTaps and SettingsTimeout elements.
 */
using System;
using System.Xml.Serialization;

namespace SureLockWin8.Model
{
    [Serializable]
    public class MiscellaneousSettingsModel
    {
        [XmlElement("NumberOfTaps")]
        public int NumberOfTaps;
        [XmlElement("SettingsTimeout")]
        public long SettingsTimeout;
    }
}
