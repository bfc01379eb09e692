using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using SureLockWin8.Model;
using Utility.Model;

/// <summary>
/// Applies the timeout and power settings while SureLock runs: on idle timeout the open applications are closed
/// (when set) and the idle timeout application or website (or the home screen) comes up; sleep is prevented at all
/// times, on AC power only, or at the scheduled times of the selected days.
/// </summary>
public static class TimeoutTrigger
{
    // once each time the idle time passes the idle timeout
    public static bool ShouldFire(TimeoutSettingsModel settings, TimeSpan idle, bool fired)
    {
        return settings.IdleTimeout && !fired && idle.TotalSeconds >= settings.idleTimeoutInterval;
    }

    // the allowed application or website chosen in IdleTimeoutApplicationViewModel; null: the home screen
    public static object GetIdleTimeoutItem(RootModel rootModel)
    {
        var choice = new IdleTimeoutApplicationViewModel(rootModel);
        int index = choice.IdleTimeoutAppCheckVariable();
        return index >= 0 ? choice.IdleTimeoutApplications[index] : null;
    }

    // SureLock launches the allowed applications and SureFox for the allowed websites
    public static bool IsLaunchedBySureLock(RootModel rootModel, string path)
    {
        return path.Equals(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SureLockConstants.SUREFOX_EXE), StringComparison.OrdinalIgnoreCase)
            || rootModel.allowedAppsModel.allowedapps.Any(app => path.Equals(Environment.ExpandEnvironmentVariables(app.ExePath ?? string.Empty), StringComparison.OrdinalIgnoreCase));
    }

    public static bool PreventsSleep(TimeoutSettingsModel settings, DateTime now, bool onAC)
    {
        if (!settings.PreventSuspend || (settings.ACPreventSuspend && !onAC))
            return false;
        TimeSpan start, end, time = now.TimeOfDay;
        if (!settings.SchedulePreventSuspend)
            return true;
        if (!TimeSpan.TryParse(settings.StartAt, out start) || !TimeSpan.TryParse(settings.EndAt, out end))
            return false;
        // a window past midnight belongs to the day it starts on
        DateTime day = start > end && time < end ? now.AddDays(-1) : now;
        bool inWindow = start <= end ? time >= start && time < end : time >= start || time < end;
        return inWindow && (bool)typeof(DaysofWeekModel).GetProperty(day.DayOfWeek.ToString()).GetValue(settings.daysofWeek, null);
    }

    public static void Start()
    {
        if (Running.timer != null)
            return;
        Running.timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        Running.timer.Tick += (sender, e) =>
        {
            // the home screen's current view model (it is rebuilt after the settings change)
            var shell = (KioskShell.ShellViewModel)SureLockWin8.SureLockApi.SureLockApiListener.HomeScreen.DataContext;
            RootModel rootModel = shell.bll;
            TimeoutSettingsModel settings = rootModel.ssModel.TimeoutSettingsModel;
            NativeMethods.PlainSetSuspendState(PreventsSleep(settings, DateTime.Now, SystemParameters.PowerLineStatus == PowerLineStatus.Online)
                ? NativeMethods.EXECUTION_STATE.ES_CONTINUOUS | NativeMethods.EXECUTION_STATE.ES_SYSTEM_REQUIRED | NativeMethods.EXECUTION_STATE.ES_DISPLAY_REQUIRED
                : NativeMethods.EXECUTION_STATE.ES_CONTINUOUS);
            TimeSpan idle = IdleTime.GetIdleTime();
            if (ShouldFire(settings, idle, Running.fired))
            {
                if (settings.CloseOpenApplications)
                    CloseOpenApplications(rootModel);
                object item = GetIdleTimeoutItem(rootModel);
                if (item != null) shell.LaunchAppsFromWebPage(item); else shell.showMainWindow();
            }
            Running.fired = idle.TotalSeconds >= settings.idleTimeoutInterval;
        };
        Running.timer.Start();
    }

    private static void CloseOpenApplications(RootModel rootModel)
    {
        foreach (Process process in Process.GetProcesses())
        {
            try
            {
                if (IsLaunchedBySureLock(rootModel, process.MainModule.FileName))
                    process.Kill();
            }
            catch (Exception)
            {
                // system processes do not give their MainModule
            }
        }
    }

    private static class Running
    {
        public static DispatcherTimer timer;
        public static bool fired;
    }
}
