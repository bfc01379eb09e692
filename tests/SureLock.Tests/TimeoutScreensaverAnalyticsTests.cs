using System;
using System.IO;
using System.Runtime.InteropServices;
using SureLockWin8.Model;
using SureLockWin8.View;
using Utility.Enum;
using Utility.Model;
using Xunit;

namespace SureLock.Tests
{
    public class TimeoutScreensaverAnalyticsTests
    {
        // IdleTimeoutViewModel and ScreensaverMediaEditViewModel answer through WPF message boxes, which Mono lacks.
        [Fact]
        public void ScheduleTime_SavesTheTimeOfDayAsHourAndMinuteInTheFieldItWasOpenedFor()
        {
            var model = new RootModel();
            var endAt = new ScheduleTimeViewModel(model, 1) { Time = new DateTime(2024, 5, 6, 7, 5, 59) };
            endAt.Done.Execute(null);
            var exportAt = new ScheduleTimeViewModel(model, 2) { Time = new DateTime(2024, 5, 6, 21, 30, 0) };
            exportAt.Done.Execute(null);

            Assert.Equal("07:05", model.ssModel.TimeoutSettingsModel.EndAt);
            Assert.Null(model.ssModel.TimeoutSettingsModel.StartAt);
            Assert.Equal("21:30", model.ssModel.AnalyticsModel.ExportAt);
        }

        [Fact]
        public void IdleTimeout_OpensInSecondsUnlessWholeMinutes_AndSetsTheScreensaverTimeoutWhenScreensaverIsOff()
        {
            var model = new RootModel();
            model.ssModel.TimeoutSettingsModel.idleTimeoutInterval = 90;
            var viewModel = new ScreensaverTimeoutViewModel(model);
            Assert.True(viewModel.secondCheckbox);
            Assert.Equal(90, viewModel.Interval);

            model.ssModel.ScreensaverSettingsModel.EnableScreenSaver = false;
            viewModel.secondCheckbox = false;
            viewModel.minuteCheckbox = true;
            viewModel.Interval = 3;
            viewModel.OK.Execute(null);

            Assert.Equal(180, model.ssModel.TimeoutSettingsModel.idleTimeoutInterval);
            Assert.Equal(180, model.ssModel.ScreensaverSettingsModel.ScreensaverTimeout);
            Assert.True(new ScreensaverTimeoutViewModel(model).minuteCheckbox);
        }

        [Fact]
        public void MediaList_SelectAllFollowsTheItemsTicked()
        {
            var model = new RootModel();
            var list = model.ssModel.ScreensaverSettingsModel.ScreensaverMedia.screensaverMediaModel;
            list.Add(new ScreensaverMediaModel { MediaPath = "a.jpg" });
            list.Add(new ScreensaverMediaModel { MediaPath = "b.jpg" });
            var page = new ScreensaverMediaPage(model);

            page.SelectedMedia = list[0];
            Assert.False(page.SelectAll);
            page.SelectedMedia = list[1];
            Assert.True(page.SelectAll);
            page.SelectedMedia = list[1];
            Assert.False(page.SelectAll);

            // unticking a saved item after Select All clears Select All (Remove would otherwise clear the whole list)
            page.SelectAll = true;
            page.SelectAll_Click.Execute(null);
            list[0].SelectedMediaProp = false;
            list[0].ClickCommand.Execute(null);
            Assert.False(page.SelectAll);
        }

        [Fact]
        public void AnalyticsExportDialog_CancelKeepsTheSavedChoice_OkSavesTheNewOne()
        {
            var model = new RootModel();
            model.ssModel.AnalyticsModel.AnalyticsSecretKey = "key";
            var dialog = new ExportSettingsViewModel(model) { exportType = (int)ExportType.SureLock_Server, SecretKeyTextBox = "other" };
            dialog.Cancel_Click.Execute(null);
            Assert.Equal(ExportType.Local, model.ssModel.AnalyticsModel.ExportTo);
            Assert.Equal("key", model.ssModel.AnalyticsModel.AnalyticsSecretKey);

            dialog.Ok_Click.Execute(null);
            Assert.Equal(ExportType.SureLock_Server, model.ssModel.AnalyticsModel.ExportTo);
            Assert.Equal("other", model.ssModel.AnalyticsModel.AnalyticsSecretKey);
        }

        [Fact]
        public void Screensaver_StartsOnceIdleForItsTimeout_WhenEnabledWithSomethingToPlay()
        {
            var settings = new ScreensaverSettingsModel { EnableScreenSaver = true, ScreensaverTimeout = 60 };
            settings.ScreensaverMedia.screensaverMediaModel.Add(new ScreensaverMediaModel { MediaPath = "a.jpg" });

            Assert.False(ScreensaverTrigger.ShouldStart(settings, TimeSpan.FromSeconds(59), false));
            Assert.True(ScreensaverTrigger.ShouldStart(settings, TimeSpan.FromSeconds(60), false));
            Assert.False(ScreensaverTrigger.ShouldStart(settings, TimeSpan.FromSeconds(600), true));
            settings.ScreensaverMedia.screensaverMediaModel.Clear();
            Assert.False(ScreensaverTrigger.ShouldStart(settings, TimeSpan.FromSeconds(60), false));
            settings.UseSystemWallpaper = true;
            Assert.True(ScreensaverTrigger.ShouldStart(settings, TimeSpan.FromSeconds(60), false));
            settings.EnableScreenSaver = false;
            Assert.False(ScreensaverTrigger.ShouldStart(settings, TimeSpan.FromSeconds(60), false));
        }

        [X64Fact]
        public void Analytics_RecordsLaunchesOnlyWhileEnabled_AndExportsThemToAFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string previous = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                var model = new RootModel();
                AnalyticsExporter.RecordLaunch(model, "Notepad", @"C:\Windows\notepad.exe");
                Assert.Equal(0, AnalyticsExporter.GetRecordCount());

                model.ssModel.AnalyticsModel.EnableAnalytics = true;
                AnalyticsExporter.RecordLaunch(model, "Notepad", @"C:\Windows\notepad.exe");
                Assert.False(AnalyticsExporter.IsAnalyticsScreenOpened());
                AnalyticsExporter.RecordLaunch(model, StringTable.GetString(-586910432), "");
                Assert.True(AnalyticsExporter.IsAnalyticsScreenOpened());

                string file = Path.Combine(folder, "analytics.txt");
                Assert.True(AnalyticsExporter.ExportPasswordFile(model, file));
                string[] lines = File.ReadAllLines(file);
                Assert.Equal(3, lines.Length);
                Assert.StartsWith("Notepad\tC:\\Windows\\notepad.exe\t", lines[1]);
                Assert.Equal(2, AnalyticsExporter.GetRecordCount());
                Assert.False(AnalyticsExporter.ExportPasswordFile(model, Path.Combine(folder, "missing", "a.txt")));
            }
            finally
            {
                Environment.CurrentDirectory = previous;
            }
        }

        // pages whose constructor reads the screen size (WPF); SettingsViewModel2 and AnalyticsSettingsViewModel hold WPF-typed
        // fields, which Mono cannot load, so their toggles and the confirmed clearing are not tested here
        private static T WithoutScreen<T>(RootModel model) where T : ViewModelBase
        {
            var viewModel = (T)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(T));
            viewModel.rootModel = model;
            return viewModel;
        }

        [Fact]
        public void Days_EditTheAnalyticsScheduleOrTheTimeoutSchedule()
        {
            var model = new RootModel();
            var days = WithoutScreen<DaysSettingsViewModel>(model);
            days.UseAnalytics = true;
            days.ListView_Monday.Execute(null);
            days.UseAnalytics = false;
            days.ListView_Friday.Execute(null);

            Assert.True(model.ssModel.AnalyticsModel.daysofWeek.Monday);
            Assert.False(model.ssModel.TimeoutSettingsModel.daysofWeek.Monday);
            Assert.True(model.ssModel.TimeoutSettingsModel.daysofWeek.Friday);
            Assert.False(model.ssModel.AnalyticsModel.daysofWeek.Friday);
        }

        [Fact]
        public void AnalyticsSchedule_ExportsOnceAfterTheSetTime_OnTheSetDaysOnly()
        {
            var analytics = new RootModel().ssModel.AnalyticsModel;
            analytics.EnableAnalytics = analytics.ScheduleExport = true;
            analytics.ExportAt = "21:30";
            analytics.daysofWeek.Monday = true;
            var monday = new DateTime(2024, 5, 6);

            Assert.False(AnalyticsSchedule.IsDue(analytics, monday.AddHours(21), monday));
            Assert.True(AnalyticsSchedule.IsDue(analytics, monday.AddHours(21.5), monday));
            Assert.False(AnalyticsSchedule.IsDue(analytics, monday.AddHours(22), monday.AddHours(21.6)));
            Assert.False(AnalyticsSchedule.IsDue(analytics, monday.AddDays(1).AddHours(22), monday));
            analytics.ScheduleExport = false;
            Assert.False(AnalyticsSchedule.IsDue(analytics, monday.AddHours(21.5), monday));
        }

        [Fact]
        public void IdleTimeout_FiresOnceAfterTheInterval_ClosesWhatSureLockLaunched_AndBringsUpTheChosenSite()
        {
            var model = new RootModel();
            var settings = model.ssModel.TimeoutSettingsModel;
            settings.IdleTimeout = true;
            settings.idleTimeoutInterval = 120;
            Assert.False(TimeoutTrigger.ShouldFire(settings, TimeSpan.FromSeconds(119), false));
            Assert.True(TimeoutTrigger.ShouldFire(settings, TimeSpan.FromSeconds(120), false));
            Assert.False(TimeoutTrigger.ShouldFire(settings, TimeSpan.FromSeconds(600), true));

            model.allowedAppsModel.allowedapps.Add(new ApplicationSettingsModel { ExePath = @"C:\Apps\kiosk.exe" });
            Assert.True(TimeoutTrigger.IsLaunchedBySureLock(model, @"c:\apps\KIOSK.exe"));
            Assert.True(TimeoutTrigger.IsLaunchedBySureLock(model, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SureFox.exe")));
            Assert.False(TimeoutTrigger.IsLaunchedBySureLock(model, @"C:\Windows\explorer.exe"));

            Assert.Null(TimeoutTrigger.GetIdleTimeoutItem(model));
            var site = new WebsiteSettingsModel { Name = "Home", URL = "http://localhost/", IsIdleTimeoutWebsite = true };
            model.allowedWebsitesModel.allowedWebsites.Add(site);
            Assert.Same(site, TimeoutTrigger.GetIdleTimeoutItem(model));
        }

        [Fact]
        public void PreventSleep_InsideTheScheduleOnTheSelectedDays_OrOnACPowerWhenSoSet()
        {
            var settings = new RootModel().ssModel.TimeoutSettingsModel;
            var monday = new DateTime(2024, 5, 6);
            Assert.False(TimeoutTrigger.PreventsSleep(settings, monday, true));
            settings.PreventSuspend = true;
            Assert.True(TimeoutTrigger.PreventsSleep(settings, monday, false));

            settings.SchedulePreventSuspend = true;
            settings.StartAt = "22:00";
            settings.EndAt = "06:00";
            settings.daysofWeek.Monday = true;
            Assert.True(TimeoutTrigger.PreventsSleep(settings, monday.AddHours(23), true));
            Assert.True(TimeoutTrigger.PreventsSleep(settings, monday.AddHours(29), true));
            Assert.False(TimeoutTrigger.PreventsSleep(settings, monday.AddHours(21), true));
            Assert.False(TimeoutTrigger.PreventsSleep(settings, monday.AddHours(5), true));
            Assert.False(TimeoutTrigger.PreventsSleep(settings, monday.AddHours(47), true));

            settings.ACPreventSuspend = true;
            Assert.False(TimeoutTrigger.PreventsSleep(settings, monday.AddHours(23), false));
        }
    }

    // SQLite's native library ships here for x64 Linux only (README): elsewhere the test is reported as skipped.
    public sealed class X64FactAttribute : FactAttribute
    {
        public X64FactAttribute()
        {
            if (RuntimeInformation.ProcessArchitecture != Architecture.X64)
                Skip = "SQLite's native library is shipped for x64 only";
        }
    }
}
