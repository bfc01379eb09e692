using System.Xml.Serialization;
using Utility.Enum;

namespace Utility.Model
{
    /// <summary>
    /// Analytics settings (SureLockSettings/SureLockAnalyticsSettings).
    /// </summary>
    [System.Serializable]
    public class SureLockAnalyticsModel
    {
        [XmlElement("EnableAnalytics")]
        public bool EnableAnalytics;

        [XmlElement("ExportTo")]
        public ExportType ExportTo;

        [XmlElement("AnalyticsSecretKey")]
        public string AnalyticsSecretKey;

        [XmlElement("ScheduleExport")]
        public bool ScheduleExport;

        [XmlElement("ExportAt")]
        public string ExportAt;

        [XmlElement("ClearDataAfterExport")]
        public bool ClearDataAfterExport;

        [XmlElement("DaysOfWeek")]
        public DaysofWeekModel daysofWeek = new DaysofWeekModel();
    }
}
