/*
 * Installs a Windows low-level mouse hook and, for each mouse event, either blocks it or passes it
 * on according to the settings in a shared RootModel. InstallMouseHook stores the model in static
 * state and queues the hook registration on the WPF dispatcher, so HookCallback runs on that
 * thread. When auto hide is on, mouse moves show or hide the SureLock window through
 * WindowManager. Right-button and wheel messages are swallowed when their filter flags are set.
 */
using System;
using System.Diagnostics;
using System.Windows;

using SureLockWin8.Model;

using Utility.Common;

/// <summary>
/// Low level mouse hook used for mouse filtering and taskbar auto hide.
/// </summary>
public sealed class MouseHook
{
    private const int WH_MOUSE_LL = 14;

    private static RootModel rootModel;
    private static IntPtr hookHandle = IntPtr.Zero;
    /// <summary>
    /// Kept in a static field so the delegate handed to native code stays reachable, and is not
    /// collected, while the hook is installed.
    /// </summary>
    private static Win32.LowLevelProc hookProc = new Win32.LowLevelProc(HookCallback);

    public static void InstallMouseHook(RootModel pRootModel)
    {
        rootModel = pRootModel;
        // Any earlier hook is removed first, so repeated installs leave one hook. hookHandle is
        // only set once the queued call below runs, so an uninstall made right after install still
        // finds it zero.
        UninstallMouseHook();

        using (Process currentProcess = Process.GetCurrentProcess())
        using (ProcessModule moduleInfo = currentProcess.MainModule)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                hookHandle = Win32.SetWindowsHookEx(WH_MOUSE_LL, hookProc, Win32.GetModuleHandle(moduleInfo.ModuleName), 0u);
            }));
        }
    }

    public static void UninstallMouseHook()
    {
        // The handle is cleared only when unhooking succeeds; a failed call leaves it set so a
        // later call can try again.
        if (hookHandle != IntPtr.Zero && Win32.UnhookWindowsHookEx(hookHandle))
        {
            hookHandle = IntPtr.Zero;
        }
    }

    private static IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
    {
        // A negative nCode must go straight to the next hook. This check also requires
        // mouseFiltering to be non-null before the auto-hide branch below can run.
        if (rootModel != null && rootModel.mouseFiltering != null && nCode >= 0)
        {
            Win32.MouseMessages message = (Win32.MouseMessages)(int)wParam;

            switch (message)
            {
                case Win32.MouseMessages.WM_MOUSEMOVE:
                    if (rootModel.ssModel.AutoHide)
                    {
                        int cursorY = System.Windows.Forms.Cursor.Position.Y;
                        var screenBounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                        double screenHeight = screenBounds.Height;
                        double taskbarHeight = Utility.Utils.GetTaskbarHeight();

                        // With a 1080-pixel-high screen and a 40-pixel taskbar, Y 1079 shows the
                        // window, any Y below 1040 hides it, and 1040 to 1078 leaves it as it is.
                        if (cursorY >= screenHeight - 1d)
                        {
                            WindowManager.ShowSureLockWindow();
                        }

                        if (cursorY < screenHeight - taskbarHeight)
                        {
                            WindowManager.HideSureLockWindow();
                        }
                    }
                    break;

                case Win32.MouseMessages.WM_RBUTTONDOWN:
                case Win32.MouseMessages.WM_RBUTTONUP:
                    if (rootModel.mouseFiltering.rightMouseButton)
                    {
                        // Returning nonzero without calling the next hook drops the message, so
                        // both the press and the release are blocked.
                        return new IntPtr(1);
                    }
                    break;

                case Win32.MouseMessages.WM_MOUSEWHEEL:
                    if (rootModel.mouseFiltering.mouseWheelScroll)
                    {
                        return new IntPtr(1);
                    }
                    break;
            }
        }

        return Win32.CallNextHookEx(hookHandle, nCode, wParam, lParam);
    }
}
