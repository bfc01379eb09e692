using System;
using System.IO;
using System.Reflection;
using System.Windows;
using Microsoft.Win32;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Logger;

// Helpers of KioskApplication's start, under the names its calls use (no copy of them exists in the sources).

/// <summary>
/// Runs when SureLock is set as the Windows shell.
/// </summary>
public static class ShellStart
{
    /// <summary>
    /// Started by Winlogon as the shell, SureLock starts in System32: work from the exe's folder.
    /// </summary>
    public static void UseExeFolder()
    {
        Environment.CurrentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
    }
}

/// <summary>
/// Terminal-services session policy that SureLock stores at start (HKLM policy DWORDs fResetBroken and
/// fSingleSessionPerUser).
/// </summary>
public sealed class SessionPolicy
{
    private readonly int resetBroken;
    private readonly int singleSession;

    public SessionPolicy(int resetBroken, int singleSession)
    {
        this.resetBroken = resetBroken;
        this.singleSession = singleSession;
    }

    public int ResetBroken() { return resetBroken; }

    public int SingleSessionPerUser() { return singleSession; }
}

/// <summary>
/// Session handling: the policy to store at start, and what to undo when the user logs off or shuts down.
/// </summary>
public static class SessionHandler
{
    /// <summary>
    /// A broken remote session is ended, and each user has one session only (none runs behind the kiosk).
    /// </summary>
    public static SessionPolicy StartPolicy()
    {
        return new SessionPolicy(1, 1);
    }

    /// <summary>
    /// Logoff or shutdown: give the Windows taskbar back.
    /// </summary>
    public static void GiveTaskbarBack()
    {
        DisplayManager.ShowTaskbar(true);
    }
}

/// <summary>
/// Session monitor: locks the kiosk again when the session is unlocked or reconnected.
/// </summary>
public sealed class SessionMonitor
{
    public void Start()
    {
        SystemEvents.SessionSwitch += (sender, e) =>
        {
            if (e.Reason == SessionSwitchReason.SessionUnlock || e.Reason == SessionSwitchReason.ConsoleConnect)
            {
                Application.Current?.Dispatcher.BeginInvoke(new Action(() => Application.Current.MainWindow?.Activate()));
            }
        };
    }
}

/// <summary>
/// The Windows taskbar and the display.
/// </summary>
public static class DisplayManager
{
    public static void ShowTaskbar(bool show)
    {
        IntPtr taskbar = Win32.FindWindow(Constants.SYSTEM_TRAY_WND_CLASS_NAME, null);
        if (taskbar != IntPtr.Zero)
        {
            Win32.ShowWindow(taskbar, show ? ApplicationConstants.SW_SHOW : ApplicationConstants.SW_HIDE);
        }
    }

    /// <summary>
    /// Hides the Windows taskbar (SureLock's own taskbar setting is off).
    /// </summary>
    public static void HideTaskbar()
    {
        ShowTaskbar(false);
    }

    /// <summary>
    /// The display changes while Windows logs off or shuts down: then the taskbar is given back.
    /// </summary>
    public static void CheckForOSGoingToShutsownOrBeingLogOff()
    {
        if (SystemParameters.PrimaryScreenWidth == 0 || Application.Current == null)
        {
            ShowTaskbar(true);
        }
    }

    public static KioskShell.MainWindow GetShellRoot()
    {
        return Application.Current?.MainWindow as KioskShell.MainWindow;
    }
}

/// <summary>
/// The command-line verbs GetPasscode and ResetPassword (also what the ISureLock host answers).
/// </summary>
public static class PasscodeVerbs
{
    /// <summary>
    /// GetPasscode: the passcode that resets the admin password, for the code the device shows (PasscodeHelper.GetCode).
    /// </summary>
    public static string GetPasscode(RootModel rootModel, string code)
    {
        if (string.IsNullOrWhiteSpace(code))
        {
            return StringTable.rq(-586907071);
        }
        return MD5.EncryptString(code.Trim(), SureLockConstants.PASSCODE_KEY);
    }

    /// <summary>
    /// ResetPassword: sets the admin password when the passcode is one that GetPasscode gave.
    /// </summary>
    public static string ResetPassword(RootModel rootModel, string passcode, string newPassword)
    {
        // the passcode is read back as on the device's passcode reset (PasscodeHelper.CodeOfPasscode)
        string code = new PasscodeHelper().CodeOfPasscode(passcode);
        if (string.IsNullOrWhiteSpace(code) || string.IsNullOrEmpty(newPassword))
        {
            return StringTable.rq(-586906979);
        }
        rootModel.ssModel.Password = MD5.EncryptString(newPassword, StringTable.rq(-586882713));
        return StringTable.rq(-586907039);
    }
}

/// <summary>
/// Keeps the home screen in front of the desktop.
/// </summary>
public sealed class Watchdog
{
    public static readonly Watchdog WatchdogInstance = new Watchdog();

    private System.Windows.Threading.DispatcherTimer timer;

    public void StartWatchdog()
    {
        if (timer != null) return;
        timer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };
        timer.Tick += (sender, e) =>
        {
            Window window = Application.Current?.MainWindow;
            if (window != null && window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }
        };
        timer.Start();
    }
}
