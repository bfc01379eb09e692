using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Utility.Common;

/// <summary>
/// Collects visible, titled top-level windows and groups their handles by lowercased process module
/// name.
/// </summary>
public sealed class WindowEnumerator
{
    #region imports

    [DllImport("USER32.DLL")]
    private static extern bool EnumWindows(EnumWindowsCallback lpEnumFunc, int lParam);
    private delegate bool EnumWindowsCallback(IntPtr hWnd, int parameter);

    #endregion

    /// <summary>
    /// To get the visible native windows grouped by process module name
    /// </summary>
    /// <returns></returns>
    public static IDictionary<String, List<IntPtr>> GetWindowsByProcess()
    {
        var hshell = Win32.GetShellWindow();//get the window handle of the launcher
        Dictionary<String, List<IntPtr>> procs = new Dictionary<string, List<IntPtr>>();
        // The callback returns true on every path, so the enumeration never stops early. The
        // result dictionary is filled synchronously before EnumWindows returns.
        EnumWindows(new EnumWindowsCallback((IntPtr hWnd, int lParam) =>
        {
            if (hWnd == hshell) //do not count the launcher
                return true;

            if (!Win32.IsWindowVisible(hWnd)) //if not visible return truw
                return true;
            // Windows with no title text are left out.
            if (Win32.GetWindowTextLength(hWnd) == 0) //if title length is ZERO
                return true;

            uint pid;
            Win32.GetWindowThreadProcessId(hWnd, out pid);//get hte THREAD PID

            String p;
            try
            {
                // Module names are lowercased so keys for the same executable merge regardless of
                // case.
                p = Process.GetProcessById((int)pid).MainModule.ModuleName.ToLower();//get the process Module associated with the THREAD Pid
            }
            catch (System.ComponentModel.Win32Exception) //access denied to the process modules
            {
                // Windows whose process modules cannot be read, or whose process has exited, are
                // skipped rather than reported.
                return true;
            }
            catch (InvalidOperationException) //process has exited
            {
                return true;
            }
            catch (ArgumentException) //process is no longer running
            {
                return true;
            }

            // This uses Contains rather than equality, so any module name containing explorer.exe
            // is excluded.
            if (!p.Contains("explorer.exe"))
            { //do not add explorer

                List<IntPtr> handles = null;
                if (procs.ContainsKey(p))
                {
                    handles = procs[p];
                    handles.Add(hWnd);
                }
                else
                    handles = new List<IntPtr>() { hWnd };
                procs[p] = handles;//save it back
            }

            return true;
        }), 0);
        return procs;
    }
}
