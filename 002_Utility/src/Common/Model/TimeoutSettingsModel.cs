using System.Xml.Serialization;

namespace Utility.Model
{
    /// <summary>
    /// Idle timeout and power settings (SureLockSettings/TimeoutSettings).
    /// </summary>
    [System.Serializable]
    public class TimeoutSettingsModel
    {
        [XmlElement("IdleTimeout")]
        public bool IdleTimeout;

        [XmlElement("IdleTimeoutInterval")]
        public int idleTimeoutInterval = 300;

        [XmlElement("CloseOpenApplications")]
        public bool CloseOpenApplications;

        [XmlElement("PreventSuspend")]
        public bool PreventSuspend;

        [XmlElement("ACPreventSuspend")]
        public bool ACPreventSuspend;

        [XmlElement("SchedulePreventSuspend")]
        public bool SchedulePreventSuspend;

        [XmlElement("StartAt")]
        public string StartAt;

        [XmlElement("EndAt")]
        public string EndAt;

        [XmlElement("DaysOfWeek")]
        public DaysofWeekModel daysofWeek = new DaysofWeekModel();

        [XmlElement("LidCloseAction")]
        public int lidCloseAction;

        [XmlElement("PowerButtonAction")]
        public int powerButtonAction;

        [XmlElement("SleepButtonAction")]
        public int sleepButtonAction;
    }
}
