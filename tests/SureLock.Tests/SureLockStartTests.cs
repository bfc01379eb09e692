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

        // SettingsLoader.LoadSettings and AppHelpers.SaveModelToFile read the screen size through WPF, which Mono lacks:
        // the file goes through ObjectXMLSerializer<RootModel>, as both of them do.
        [Fact]
        public void SettingsFile_KeepsAppsAndWebsites_AndSureFoxReadsThem()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var model = new RootModel(true);
            model.allowedAppsModel.allowedapps.Add(new ApplicationSettingsModel { Label = "Notepad", ExePath = @"C:\Windows\notepad.exe" });
            model.allowedWebsitesModel.allowedWebsites.Add(new WebsiteSettingsModel { Name = "Example", URL = "example.com", Type = URLType.HTTPS });
            Utility.ObjectXMLSerializer<RootModel>.Save(model, path, Utility.SerializedFormat.XML, false);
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
        public void GetPasscode_GivesThePasscodeThatResetPasswordTakes()
        {
            RootModel model = ModelWithSettings();
            string passcode = al.zk(model, "A1B2C3");

            Assert.Equal(StringTable.rq(-586907039), al.zj(model, passcode, "newpass"));
            Assert.Equal("newpass", MD5.DecryptString(model.ssModel.Password, "sfsen"));
        }

        [Fact]
        public void ResetPassword_RefusesAPasscodeThatGetPasscodeDidNotGive()
        {
            RootModel model = ModelWithSettings();
            string before = model.ssModel.Password;

            Assert.Equal(StringTable.rq(-586906979), al.zj(model, "123456", "newpass"));
            Assert.Equal(before, model.ssModel.Password);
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
