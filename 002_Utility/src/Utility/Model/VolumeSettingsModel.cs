namespace Utility.Model
{
     /// <summary>
    /// VolumeSettings.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlRoot("VolumeSettings", Namespace = "", IsNullable = true)]
    public class VolumeSettingsModel
    {
        /// <summary>
        /// Volume Button.
        /// </summary>
        private bool volumeButton;

        /// <summary>
        /// Minimum Volume Level.
        /// </summary>
        private int minVolumeLevel;

        /// <summary>
        /// Maximum Volume Level.
        /// </summary>
        private int maxVolumeLevel;

        /// <summary>
        /// Mute Button
        /// </summary>
        private bool muteButton;

        /// <summary>
        /// Initialization of members
        /// </summary>
        public VolumeSettingsModel()
        {
            // Set through the properties so a new or partly loaded instance has both flags on and
            // a 0 to 100 range. The setters accept any int, including values outside 0 to 100 or a
            // minimum above the maximum.
            VolumeButton = true;
            MinVolumeLevel = 0;
            MaxVolumeLevel = 100;
            MuteButton = true;
        }

        /// <summary>
        /// Gets or sets volumebutton.
        /// </summary>
        /// <value>VolumeButton. </value>
        public bool VolumeButton
        {
            get { return volumeButton; }
            set { volumeButton = value; }
        }

        /// <summary>
        /// Gets or sets minVolumeLevel.
        /// </summary>
        /// <value>MinVolumeLevel. </value>
        public int MinVolumeLevel
        {
            get { return minVolumeLevel; }
            set { minVolumeLevel = value; }
        }

        /// <summary>
        /// Gets or sets maxVolumeLevel.
        /// </summary>
        /// <value>MaxVolumeLevel. </value>
        public int MaxVolumeLevel
        {
            get { return maxVolumeLevel; }
            set { maxVolumeLevel = value; }
        }

        /// <summary>
        /// Gets or sets muteButton.
        /// </summary>
        /// <value>MuteButton. </value>
        public bool MuteButton
        {
            get { return muteButton; }
            set { muteButton = value; }
        }

    }
}
