namespace Utility.Enum
{
    /// <summary>
    /// The setting that SureLock's text input dialog (SettingsDialogViewModel) edits.
    /// </summary>
    public enum ViewType
    {
        IconSize,
        UserAgent,
        LoadingMessage,
        MinVolume,
        MaxVolume
    }
}
