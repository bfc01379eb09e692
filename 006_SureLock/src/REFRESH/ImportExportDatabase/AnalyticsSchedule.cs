using System;
using System.IO;
using System.Windows.Threading;
using SureLockWin8.Model;
using Utility.Enum;
using Utility.Model;

/// <summary>
/// Scheduled export of SureLock Analytics (Analytics screen: Schedule Export, Export At, Days of Week, Clear after
/// export): once a day at the set time on the set days, the data goes to a text file beside SureLock.exe.
/// </summary>
public static class AnalyticsSchedule
{
    // due once the set time of a set day has passed, if nothing was exported (or SureLock started) since then
    public static bool IsDue(SureLockAnalyticsModel analytics, DateTime now, DateTime lastExport)
    {
        DateTime exportAt;
        if (!analytics.EnableAnalytics || !analytics.ScheduleExport || analytics.ExportTo != ExportType.Local
            || !DateTime.TryParse(analytics.ExportAt, out exportAt))
            return false;
        DateTime today = now.Date + exportAt.TimeOfDay;
        bool day = (bool)typeof(DaysofWeekModel).GetProperty(now.DayOfWeek.ToString()).GetValue(analytics.daysofWeek, null);
        return day && now >= today && lastExport < today;
    }

    public static void Start()
    {
        if (Running.timer != null)
            return;
        Running.lastExport = DateTime.Now;
        Running.timer = new DispatcherTimer { Interval = TimeSpan.FromMinutes(1) };
        Running.timer.Tick += (sender, e) =>
        {
            DateTime now = DateTime.Now;
            RootModel rootModel = SureLockWin8.SureLockApi.SureLockApiListener.RunningModel();
            SureLockAnalyticsModel analytics = rootModel.ssModel.AnalyticsModel;
            if (!IsDue(analytics, now, Running.lastExport))
                return;
            Running.lastExport = now;
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SureLockAnalytics_" + now.ToString("yyyyMMdd_HHmm") + ".txt");
            if (AnalyticsExporter.ExportPasswordFile(rootModel, file) && analytics.ClearDataAfterExport)
                AnalyticsSettingsViewModel.ClearAnalyticsData();
        };
        Running.timer.Start();
    }

    private static class Running
    {
        public static DispatcherTimer timer;
        public static DateTime lastExport;
    }
}
