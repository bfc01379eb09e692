using SureLockWin8.Model;
using Xunit;

namespace SureLock.Tests
{
    public class SettingsMenuTests
    {
        // The admin password check itself (PasswordViewModel2.CheckPassword) cannot run here: the class holds its
        // passcode window (App.Views.LockWindow) in a field, and Mono has no PresentationFramework to load it.
        [Fact]
        public void PasscodeReset_TheDeviceTakesThePasscodeThatGetPasscodeGivesForItsCode()
        {
            string code = PasscodeHelper.egy(6);
            Assert.Equal(code, PasscodeHelper.egy(6)); // the code shown is the one checked

            string passcode = al.zk(new RootModel(true), code);
            Assert.Equal(code.Substring(0, 3), new PasscodeHelper().egx(passcode));
            Assert.Null(new PasscodeHelper().egx("123456"));

            PasscodeHelper.ehb("used");
            Assert.NotEqual(code, PasscodeHelper.egy(6));
        }
    }
}
