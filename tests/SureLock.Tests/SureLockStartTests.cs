using System.Runtime.Serialization;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Model;
using Xunit;

namespace SureLock.Tests
{
    // RootModel holds Utility.Model.WebsiteSettingsModel, whose ImageSource member does not load under Mono:
    // the model is made without its constructor here, with the settings the verbs use.
    public class SureLockStartTests
    {
        private static RootModel ModelWithSettings()
        {
            var model = (RootModel)FormatterServices.GetUninitializedObject(typeof(RootModel));
            model.ssModel = new SureLockSettingsModel();
            return model;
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
