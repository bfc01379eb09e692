using System.Collections.Generic;
using System.Diagnostics;

namespace Utility.Common
{
    public static class Extensions
    {
        /// <summary>
        /// Running processes of this process name (without ".exe").
        /// </summary>
        public static IEnumerable<Process> GetRunningProcesses(this string processName)
        {
            return Process.GetProcessesByName(processName);
        }
    }
}
