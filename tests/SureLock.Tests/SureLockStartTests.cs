using System;
using System.IO;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Model;
using Xunit;

namespace SureLock.Tests
{
    public class SureLockStartTests
    {
        private static RootModel ModelWithSettings()
        {
            return new RootModel(true);
        }

        // SettingsLoader.LoadSettings reads the screen size through WPF, which Mono lacks: the file is read back through
        // ObjectXMLSerializer<RootModel>, as it does.
        [Fact]
        public void SettingsFile_KeepsAppsAndWebsites_AndSureFoxReadsThem()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var model = new RootModel(true);
            model.allowedAppsModel.allowedapps.Add(new ApplicationSettingsModel { Label = "Notepad", ExePath = @"C:\Windows\notepad.exe" });
            model.allowedWebsitesModel.allowedWebsites.Add(new WebsiteSettingsModel { Name = "Example", URL = "example.com", Type = URLType.HTTPS });
            AppHelpers.SaveModelToFile(model, path, false);
            try
            {
                RootModel loaded = Utility.ObjectXMLSerializer<RootModel>.Load(path);
                Assert.Equal("Notepad", Assert.Single(loaded.allowedAppsModel.allowedapps).Label);
                Assert.Equal("example.com", Assert.Single(loaded.allowedWebsitesModel.allowedWebsites).URL);

                SureFox.Code.Settings.SettingsPath = path;
                Assert.Equal("Example", Assert.Single(new SureFox.Code.Settings(false).GetAllowedWebsites()).Name);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void StartStrings_AreTheOnesTheOtherProgramsUse()
        {
            // verbs that SureLockAPI falls back to, the licence key that ActivationService writes, SureFox's file name
            Assert.Equal("GetPasscode", ResourceKeys.rl(2096601758));
            Assert.Equal("ResetPassword", ResourceKeys.rl(2096601740));
            Assert.Equal(ApplicationConstants.RegKey, ResourceKeys.rl(2096601973));
            Assert.Equal(ApplicationConstants.LicenseKey, ResourceKeys.rl(2096601721));
            Assert.Equal("\\SureLock.settings", StringTable.rq(-586888419));
        }

        [Fact]
        public void HomeScreen_ShowsTwoAppsAndTwoSitesWithoutLicence_AllWithOne()
        {
            RootModel model = ModelWithSettings();
            for (int i = 0; i < 3; i++)
            {
                model.allowedAppsModel.allowedapps.Add(new ApplicationSettingsModel { Label = "App" + i });
                model.allowedWebsitesModel.allowedWebsites.Add(new WebsiteSettingsModel { Name = "Site" + i });
            }
            Assert.Equal(4, new KioskShell.ShellViewModel(model).HomeScreenItems.Count);
            model.isLicensed = true;
            Assert.Equal(6, new KioskShell.ShellViewModel(model).HomeScreenItems.Count);
        }

        // the launch is seen as its analytics row (SQLite); the start of the missing exe fails and is logged
        [X64Fact]
        public void HomeScreenRebuild_OnlyTheNewViewModelAnswersRefresh_AndStartupAppsStartOnce()
        {
            string previous = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            try
            {
                RootModel model = ModelWithSettings();
                model.ssModel.AnalyticsModel.EnableAnalytics = true;
                model.allowedAppsModel.allowedapps.Add(new ApplicationSettingsModel { Label = "Startup", ExePath = "missing.exe", LaunchAtStarup = true });
                int rebuilds = 0;
                var first = new KioskShell.ShellViewModel(model);
                first.MainWindowCallbackCall(m => rebuilds++);
                first.UpdateAppOnFirstStart();
                first.MainWindowCallbackCall(null); // as the home screen detaches the view model it replaces
                var second = new KioskShell.ShellViewModel(model);
                second.MainWindowCallbackCall(m => rebuilds++);
                second.UpdateAppOnFirstStart();
                model.Refresh();

                Assert.Equal(1, rebuilds);
                Assert.Equal(1, AnalyticsExporter.GetRecordCount());
            }
            finally
            {
                Environment.CurrentDirectory = previous;
            }
        }

        [Fact]
        public void VolumeKeys_StayWithinTheSettingsLimits()
        {
            RootModel model = ModelWithSettings();
            model.ssModel.VolumeSettingsModel.MinVolumeLevel = 10;
            model.ssModel.VolumeSettingsModel.MaxVolumeLevel = 90;
            var shell = new KioskShell.ShellViewModel(model);

            Assert.Equal(90, shell.StepVolume(89, 2));
            Assert.Equal(10, shell.StepVolume(11, -2));
        }

        [Fact]
        public void LicenceAtStart_WithoutStoredKey_IsUnlicensed()
        {
            RootModel model = ModelWithSettings();
            model.isLicensed = true;
            new ActivationService(model).CheckStoredLicense();
            Assert.False(model.isLicensed);
        }
    }
}
