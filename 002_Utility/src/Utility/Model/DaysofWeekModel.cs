/*
 * Seven flags, one for each day of the week, for XML storage.
 */
using System;
using System.Xml.Serialization;

namespace Utility.Model
{
    [Serializable]
    [XmlRoot(IsNullable=true)]
    public class DaysofWeekModel
    {
        #region Variables
        private bool _sunday;
        private bool _monday;
        private bool _tuesday;
        private bool _wednesday;
        private bool _thursday;
        private bool _friday;
        private bool _saturday;
        #endregion

        /// <summary>
        /// Leaves all seven days false; XML deserialization needs this parameterless form.
        /// </summary>
        public DaysofWeekModel() { }

        /// <summary>
        /// Arguments run Sunday through Saturday, in the same order as the properties.
        /// </summary>
        public DaysofWeekModel(
            bool sunday,
            bool monday,
            bool tuesday,
            bool wednesday,
            bool thursday,
            bool friday,
            bool saturday)
        {
            Sunday = sunday;
            Monday = monday;
            Tuesday = tuesday;
            Wednesday = wednesday;
            Thursday = thursday;
            Friday = friday;
            Saturday = saturday;
        }

        public bool Sunday
        {
            get { return _sunday; }
            set { _sunday = value; }
        }

        public bool Monday
        {
            get { return _monday; }
            set { _monday = value; }
        }

        public bool Tuesday
        {
            get { return _tuesday; }
            set { _tuesday = value; }
        }

        public bool Wednesday
        {
            get { return _wednesday; }
            set { _wednesday = value; }
        }

        public bool Thursday
        {
            get { return _thursday; }
            set { _thursday = value; }
        }
        public bool Friday
        {
            get { return _friday; }
            set { _friday = value; }
        }

        public bool Saturday
        {
            get { return _saturday; }
            set { _saturday = value; }
        }
    }
}
