/*
 * Holds two mouse flags, serialized as elements under a MouseFilteringSettings root with no
 * namespace.
 */
using System;
using System.Xml.Serialization;

namespace SureLockWin8.Model
{
    [Serializable]
    [XmlRoot("MouseFilteringSettings", Namespace = "", IsNullable = true)]
    public class MouseFiltering
    {
        [XmlElement("RightMouseButton")]
        public bool rightMouseButton;
        [XmlElement("MouseWheelScroll")]
        public bool mouseWheelScroll;
    }
}
