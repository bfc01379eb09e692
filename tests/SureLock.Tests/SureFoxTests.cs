using System;
using System.IO;
using SureFox.Code;
using Xunit;

namespace SureLock.Tests
{
    public class SureFoxTests
    {
        [Fact]
        public void Probe()
        {
            var path = Path.Combine(Path.GetTempPath(), "sf_probe.settings");
            File.WriteAllText(path, "<RootModel><allowedWebsitesModel><allowedWebsites><WebsiteSettingsModel Type=\"HTTP\" URL=\"example.com\" AllowSubDomains=\"true\"/></allowedWebsites></allowedWebsitesModel></RootModel>");
            Settings.SettingsPath = path;
            var s = new Settings(false);
            Assert.Single(s.GetAllowedWebsites(false));
            Assert.True(new URLBlocking(false).IsAllowed(new Uri("http://a.example.com/x")));
        }
    }
}
