namespace SureLockWin8.Common.Rotation_Settings
{
    /// <summary>
    /// These are screen orientations
    /// </summary>
    enum Orientation
    {
        /// <summary>
        /// Default Display.
        /// </summary>
        Default = 0,
        /// <summary>
        /// Clockwise rotate 90 degree.
        /// </summary>
        Clockwise90 = 1,
        /// <summary>
        /// Clockwise rotate 180 degree.
        /// </summary>
        Clockwise180 = 2,
        /// <summary>
        /// Clockwise rotate 270 degree.
        /// </summary>
        Clockwise270 = 3
    }
}
