namespace Utility.Model
{
    /// <summary>
    /// KeyNodeModel class.
    /// </summary>
    public class KeyNodeModel
    {
        /// <summary>
        /// _Key field.
        /// </summary>
        private string _Key;

        /// <summary>
        /// _Key scancode field.
        /// </summary>
        private ushort _sc;

        /// <summary>
        /// Gets or sets the Key value.
        /// </summary>
        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }

        /// <summary>
        /// Gets or sets the scancode.
        /// </summary>
        public ushort scanCode
        {
            // Stored as given with no range check; any ushort value from 0 to 65535 is accepted.
            get { return _sc; }
            set { _sc = value; }
        }
    }
}
