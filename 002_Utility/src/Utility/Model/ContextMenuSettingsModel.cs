/*
 * Five context menu flags, each turned on by the parameterless constructor.
 */
using System.Xml.Serialization;

namespace Utility.Model
{
    public class ContextMenuSettingsModel
    {


        /// <summary>
        /// Every flag starts as true, so one left out of the data being loaded stays enabled when
        /// the object is filled after construction, as XML deserialization does.
        /// </summary>
        public ContextMenuSettingsModel()
        {
            Refresh = true;
            Stop = true;
            Back = true;
            Forward = true;
            Home = true;
        }
        private bool refresh;

        public bool Refresh
        {
            get { return refresh; }
            set { refresh = value; }
        }

        private bool stop;

        public bool Stop
        {
            get { return stop; }
            set { stop = value; }
        }

        private bool back;

        public bool Back
        {
            get { return back; }
            set { back = value; }
        }

        private bool forward;

        public bool Forward
        {
            get { return forward; }
            set { forward = value; }
        }

        private bool home;

        public bool Home
        {
            get { return home; }
            set { home = value; }
        }
    }
}
