/// <summary>
/// Texts of the keyboard shortcuts page (KeyboardShortcutsViewModel).
/// </summary>
public static class Resources
{
    public const string KeyboardShortcut_Title = "Keyboard Shortcuts";
    public const string KeyboardShortcut_Error_Title = "Keyboard Shortcuts";
    public const string KeyboardShortcut_Error_appNotFound = "Please add an allowed application first: a shortcut launches an allowed application.";
    public const string KeyboardShortcut_BasicMessageBoxTitle = "Licensed Feature";
    public const string KeyboardShortcut_UnableToAddAnyMore = "The free version of SureLock allows only 2 keyboard shortcuts. Please activate SureLock to add more.";
    public const string KeyboardShortcut_Error_NoItems = "There are no keyboard shortcuts.";
    public const string KeyboardShortcut_Error_NoItemsSelected = "Please select a keyboard shortcut.";
    public const string KeyboardShortcut_Error_MultipleItems = "Please select only one keyboard shortcut to edit at a time.";
    public const string KeyboardShortcut_Message_RemoveConfirm_SingleShortcut = "Are you sure to remove the selected keyboard shortcut?";
    public const string KeyboardShortcut_Message_RemoveConfirm_MultipleShortcut = "Are you sure to remove the selected keyboard shortcuts?";
}
