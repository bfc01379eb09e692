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
        public void ResetPassword_TakesOnlyThePasscodeOfGetResetPasscode_AndSavesTheNewPassword()
        {
            string before = model.ssModel.Password;
            Assert.Equal(StringTable.rq(-586906979), service.ResetPassword("123456", "newpass"));
            Assert.Equal(before, model.ssModel.Password);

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
    }
}
