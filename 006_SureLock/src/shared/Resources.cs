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
    // the allowed applications page (ApplicationSettingsViewModel)
    public const string ApplicationSettings_Title = "Allowed Applications";
    public const string SureLockTitle = "SureLock";
    public const string ConfirmTitle = "Confirm";
    public const string NothingIsSelected = "Nothing is selected. Please select an item.";
    public const string ApplicationSettingsOnlyOneApplication = "Please select only one application to edit.";
    public const string ApplicationSettingsPleaseAddApplicationInAllowedList = "Please add an application in the allowed list.";
    public const string DeleteSelectedItem = "Are you sure to delete the selected item?";
    public const string DeleteSelectedItems = "Are you sure to delete the selected items?";
    public const string AppExistsMessage = "This application already exists in the allowed list.";
    public const string ApplicationSettingsAddDuplicateApp = "{0} is needed to open this item. Do you want to allow it too (hidden on the home screen)?";
}
