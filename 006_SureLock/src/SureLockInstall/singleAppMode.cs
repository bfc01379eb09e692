/*
 * Holds one flag, serialized as SingleAppMode inside a SingleApplicationMode root with no
 * namespace.
 */
using System;
using System.Xml.Serialization;

namespace SureLockWin8.Model
{
    [Serializable]
    [XmlRoot(ElementName = "SingleApplicationMode", Namespace = "", IsNullable = false)]
    public class SingleApplicationModeModel
    {
        [XmlElement("SingleAppMode")]
        public bool SingleAppMode;
    }
}
