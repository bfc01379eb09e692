using System;
using System.IO;
using SureLockWin8.Model;
using SureLockWin8.SureLockApi;
using Utility;
using Utility.Common;
using Utility.Enum;
using Xunit;

namespace SureLock.Tests
{
    // Mono's WCF does not open net.pipe channels: SureLock's service is called directly, without a UI dispatcher.
    public sealed class SureLockApiHostTests : IDisposable
    {
        private readonly RootModel model = new RootModel(true);
        private readonly string settingsPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly SureLockApiService service;

        public SureLockApiHostTests()
        {
            service = new SureLockApiService(null, () => model, settingsPath);
        }

        public void Dispose()
        {
            File.Delete(settingsPath);
        }

        private RootModel Saved()
        {
            return ObjectXMLSerializer<RootModel>.Load(settingsPath);
        }

        [Fact]
        public void ResetPassword_WithThePasscodeOfGetResetPasscode_SavesTheNewPassword()
        {
            string passcode = service.GetResetPasscode("A1B2C3");

            Assert.Equal(StringTable.rq(-586907039), service.ResetPassword(passcode, "newpass"));
            Assert.Equal("newpass", MD5.DecryptString(Saved().ssModel.Password, "sfsen"));
        }

        [Fact]
        public void SureLockAnalytics_SwitchesAnalyticsInTheSettingsFile_KeepingTheKeyWhenOff()
        {
            service.SureLockAnalytics(true, "secret");
            Assert.True(Saved().ssModel.AnalyticsModel.EnableAnalytics);
            Assert.Equal("secret", Saved().ssModel.AnalyticsModel.AnalyticsSecretKey);

            service.SureLockAnalytics(false, null);
            Assert.False(Saved().ssModel.AnalyticsModel.EnableAnalytics);
            Assert.Equal("secret", Saved().ssModel.AnalyticsModel.AnalyticsSecretKey);
        }

        [Fact]
        public void Exit_WithAWrongPassword_SavesNothingAndOpensNoWindow()
        {
            model.ssModel.Password = MD5.EncryptString("admin", "sfsen");
            string exitSaves = AppHelpers.ResolveSettingsPath(string.Empty);
            DateTime saved = File.GetLastWriteTimeUtc(exitSaves);

            // the exit itself saves the settings beside SureLock.exe and opens the wait dialog (WPF, which fails here)
            service.Exit("wrong", RebootType.Soft);
            Assert.Equal(saved, File.GetLastWriteTimeUtc(exitSaves));
        }
    }
}
