namespace Utility
{
    /// <summary>
    /// Where the settings (lockdown profile) files stand: the program's folder.
    /// </summary>
    public static class LockDownProfile
    {
        public static string GetLockDownProfileDirectory()
        {
            return System.AppDomain.CurrentDomain.BaseDirectory;
        }
    }
}
