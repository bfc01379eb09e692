namespace SureLockWin8.Common
{
    public static class Taskbar
    {
        /// <summary>
        /// The taskbar window (null when the taskbar is not shown).
        /// </summary>
        public static object GetTaskbarView()
        {
            return WindowManager.FindAppsWindow();
        }
    }
}
