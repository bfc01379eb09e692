/*
 * Kills every running process named Taskbar or FullScreen, logging one message per process killed.
 */
using Utility.Logger;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace SureLockWin8.Common
{
    public class ProcessList
    {
        /// <summary>
        /// Each read queries the system afresh, so the Any check and the loop below see separate
        /// snapshots.
        /// </summary>
        public static IEnumerable<Process> TaskbarProcesses
        {
            get { return Process.GetProcessesByName("Taskbar"); }
        }

        public static IEnumerable<Process> FullScreenProcesses
        {
            get { return Process.GetProcessesByName("FullScreen"); }
        }

        public static void KillTaskbarProcessIfPresent()
        {
            if (TaskbarProcesses.Any())
            {
                foreach (Process process in TaskbarProcesses)
                {
                    // Kill does not wait for the exit, so the process may still be running when
                    // this returns.
                    process.Kill();
                    Logger.LogMessage("Killed SureLock Taskbar");
                }
            }
        }

        public static void KillFullScreenProcessIfPresent()
        {
            if (FullScreenProcesses.Any())
            {
                foreach (Process process in FullScreenProcesses)
                {
                    process.Kill();
                    Logger.LogMessage("Killed Fullscreen application");
                }
            }
        }
    }
}
