using Microsoft.Win32;
using RegistrySettings;
using StartKiosk;
using System.IO;
using Xunit;

namespace SureLock.Tests
{
    public class StartKioskTests
    {
        [Fact]
        public void Start_RunsSureLockStartBesideIt_AndRebootAlsoRestartsWindows()
        {
            // SureLockAPI sends "Start Kiosk.exe Start" and "Start Kiosk.exe Start Reboot"
            Assert.Equal(new[] { "Start", "Reboot" }, new[] { RegistrySettings.StringTable.bn(1835064963), RegistrySettings.StringTable.bn(1835064983) });

            var start = Assert.Single(StartupOptions.Commands(false));
            Assert.Equal(Path.Combine(Path.GetDirectoryName(typeof(StartupOptions).Assembly.Location), "SureLock.exe"), start.FileName);
            Assert.Equal("Start", start.Arguments);

            var reboot = StartupOptions.Commands(true);
            Assert.Equal(2, reboot.Length);
            Assert.Equal("Start", reboot[0].Arguments);
            Assert.Equal("shutdown.exe", reboot[1].FileName);
            Assert.Equal("/r /t 0", reboot[1].Arguments);
        }

        [Fact]
        public void Save_WritesTheValuesTheSettingsWindowLoadsAsChecked()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\SureLock.Tests\Start Kiosk"))
            using (var account = key.CreateSubKey("Account"))
            {
                SessionSettings.Save(key, account, "kiosk", "secret", "DOMAIN", true, false);
                Assert.Equal("kiosk", key.GetValue(RegistrySettings.StringTable.bn(1835064460)));
                Assert.Equal("secret", PasswordCrypto.Crypt((string)key.GetValue(RegistrySettings.StringTable.bn(1835064919)), true));
                Assert.Equal("DOMAIN", key.GetValue(RegistrySettings.StringTable.bn(1835064920)));
                // the window checks the option on "1" and the start option on "True"
                Assert.Equal(RegistrySettings.StringTable.bn(1835065298), account.GetValue(RegistrySettings.StringTable.bn(1835065259)));
                Assert.Equal("False", key.GetValue(RegistrySettings.StringTable.bn(1835064878)));
            }
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\SureLock.Tests");
        }
    }
}
