/*
 * Serializable model of two task-bar flags, written as XML attributes.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace SureLockWin8.Model
{
    [Serializable]
    public class TaskbarSettingsModel
    {

        /// <summary>
        /// Serialized under the attribute name TaskManager rather than the field name.
        /// </summary>
        [XmlAttribute("TaskManager")]
        public bool ShowTaskManager;

        [XmlAttribute("EndTask")]
        public bool ShowEndTask;
    }
}
