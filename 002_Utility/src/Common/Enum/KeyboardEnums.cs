namespace Utility.Enum
{
    // modifier of a keyboard shortcut (SureLockWin8.Model.KeyboardShortcutModel)
    public enum KeyboardModifiers
    {
        None,
        Alt,
        Control,
        Shift
    }

    // how a filtered key combination is blocked: WindowsHook combinations go to the filter driver (DriverCom)
    public enum KeyboardType
    {
        WindowsHook
    }
}
