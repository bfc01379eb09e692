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
    }
}
