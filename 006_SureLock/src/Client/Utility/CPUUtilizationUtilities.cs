/*
 * Finds running processes by two configured names and terminates them, logging one message for
 * each process killed. Each kill method first asks whether any matching process exists, then
 * queries the process list again and kills every process in that second result.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Utility.Logger;

public sealed class ProcessKiller
{
    /// <summary>
    /// Returns an array of processes whose name matches the configured launcher name, or an empty
    /// array when none is running.
    /// </summary>
    public static IEnumerable<Process> GetLauncherProcesses()
    {
        return Process.GetProcessesByName(SureLockConstants.PROCESS_NAME_CHROME);
    }

    public static IEnumerable<Process> GetHelperProcesses()
    {
        return Process.GetProcessesByName(SureLockConstants.PROCESS_NAME_FIREFOX);
    }

    // Kill chrome app
    public static void KillLauncherProcesses()
    {
        if (GetLauncherProcesses().Any())
        {
            // This enumerates a new query rather than the result checked above, so a process that
            // started or exited in between is included or skipped accordingly.
            foreach (Process process in GetLauncherProcesses())
            {
                // The log line is written only after Kill returns, so a process whose Kill throws
                // is not logged and the remaining processes are not visited.
                process.Kill();
                const string LOG_MESSAGE = "'chrome.exe' process killed";
                Logger.LogMessage(LOG_MESSAGE);
            }
        }
    }

    // Kill Firefox app
    public static void KillHelperProcesses()
    {
        if (GetHelperProcesses().Any())
        {
            foreach (Process process in GetHelperProcesses())
            {
                process.Kill();
                const string LOG_MESSAGE = "'firefox.exe' process killed";
                Logger.LogMessage(LOG_MESSAGE);
            }
        }
    }
}
