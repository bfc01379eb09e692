namespace SureLockWin8.Common.Rotation_Settings
{
    /// <summary>
    /// Results of a display settings change.
    /// </summary>
    enum DisplayChangeResult
    {
        /// <summary>
        /// The dual-view setting could not be changed (an example might be that CDS_UPDATEREGISTRY was not specified).
        /// </summary>
        BadDualView = -6,
        /// <summary>
        /// An invalid parameter was passed. This can include an invalid flag or combination of flags.
        /// </summary>
        BadParam = -5,
        /// <summary>
        /// Windows XP: The settings change was unsuccessful because the system is DualView capable.
        /// </summary>
        BadFlags = -4,
        /// <summary>
        /// The settings change was unsuccessful because the system is unable to write to the registry.
        /// </summary>
        NotUpdated = -3,
        /// <summary>
        /// The graphics mode for the current screen cannot be changed.
        /// </summary>
        BadMode = -2,
        /// <summary>
        /// The settings change was unsuccessful.
        /// </summary>
        Failed = -1,
        /// <summary>
        ///  The settings change was successful.
        /// </summary>
        Successful = 0,
        /// <summary>
        /// The computer must be restarted in order for the graphics mode to work.
        /// </summary>
        Restart = 0x00000001
    }
}
