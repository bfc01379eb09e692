using System.IO;
using System.Reflection;

namespace Start_Kiosk.Code.File_Operations
{
    /// <summary>
    /// SureLock is installed beside Start Kiosk.
    /// </summary>
    public static class SureLockSettings
    {
        public static string SureLockPath
        {
            get { return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "SureLock.exe"); }
        }

        public static bool IsSureLockInstalled()
        {
            return File.Exists(SureLockPath);
        }
    }
}
