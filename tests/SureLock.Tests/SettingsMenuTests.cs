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
            string code = PasscodeHelper.GetCode(6);
            Assert.Equal(code, PasscodeHelper.GetCode(6)); // the code shown is the one checked

            string passcode = PasscodeVerbs.GetPasscode(new RootModel(true), code);
            Assert.Equal(code.Substring(0, 3), new PasscodeHelper().CodeOfPasscode(passcode));
            Assert.Null(new PasscodeHelper().CodeOfPasscode("123456"));

            PasscodeHelper.CodeUsed("used");
            Assert.NotEqual(code, PasscodeHelper.GetCode(6));
        }
    }
}
