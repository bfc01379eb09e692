namespace Utility.Enum
{
    // what SureLock's one-line input dialog (SettingsDialogViewModel) edits
    public enum ViewType
    {
        IconSize,
        UserAgent,
        LoadingMessage,
        MinVolume,
        MaxVolume,
        Dashboard
    }
}
