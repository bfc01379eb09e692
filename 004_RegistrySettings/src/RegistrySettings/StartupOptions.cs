using Start_Kiosk.Code.File_Operations;
using System.Diagnostics;

namespace RegistrySettings
{
    /// <summary>
    /// Start Kiosk.exe Start [Reboot]: starts the kiosk (SureLock.exe Start) and, with Reboot, restarts Windows.
    /// </summary>
    public static class StartupOptions
    {
        public static void Start(bool reboot)
        {
            foreach (var command in Commands(reboot))
            {
                Process.Start(command);
            }
        }

        public static ProcessStartInfo[] Commands(bool reboot)
        {
            var kiosk = new ProcessStartInfo(SureLockSettings.SureLockPath, StringTable.bn(1835064963));
            if (!reboot)
            {
                return new[] { kiosk };
            }
            return new[] { kiosk, new ProcessStartInfo("shutdown.exe", "/r /t 0") { CreateNoWindow = true, UseShellExecute = false } };
        }
    }
}
