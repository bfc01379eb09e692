using System;
using System.IO;
using System.Reflection;
using System.Threading;
using SureFox.Code;
using SureFox.Code.Common;
using Xunit;

namespace SureLock.Tests
{
    // Settings.SettingsPath is static: xunit runs the tests of one class one after the other.
    [Collection("SureLock.settings")]
    public class SureFoxTests
    {
        private static void WriteSettings(string allowed, string extra = "")
        {
            var path = Path.Combine(Path.GetTempPath(), "SureFoxTests", "SureLock.settings");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "<RootModel><SureLockSettings><FontSize>20</FontSize><NumberOfTaps>7</NumberOfTaps></SureLockSettings>"
                + "<allowedWebsitesModel><allowedWebsites>" + allowed + "</allowedWebsites></allowedWebsitesModel>" + extra + "</RootModel>");
            Settings.SettingsPath = path;
        }

        private static string Site(string url, string attributes = "AllowSubDomains=\"true\"")
        {
            return "<WebsiteSettingsModel Type=\"HTTP\" URL=\"" + url + "\" " + attributes + " />";
        }

        [Fact]
        public void URLBlocking_AllowsListedHostsTheirSubdomainsAndOnlyThisPage()
        {
            WriteSettings(Site("example.com") + Site("www.other.org", "AllowSubDomains=\"false\"") + Site("site.net/page", "AllowOnlyThis=\"true\""));
            var blocking = new URLBlocking(true);
            Assert.True(blocking.IsAllowed(new Uri("http://mail.example.com/inbox")));
            Assert.True(blocking.IsAllowed(new Uri("https://www.other.org/a")));
            Assert.True(blocking.IsAllowed(new Uri("about:blank")));
            Assert.True(blocking.IsAllowed(new Uri("http://www.site.net/page/")));
            Assert.False(blocking.IsAllowed(new Uri("http://site.net/other")));
            Assert.False(blocking.IsAllowed(new Uri("http://evilexample.com/")));
            Assert.False(blocking.IsAllowed(new Uri("http://sub.other.org/")));
            Assert.False(blocking.IsAllowed(new Uri("http://unlisted.net/")));
        }

        [Fact]
        public void URLBlocking_RefusesBlockedWebsitesAndTheirSubdomains()
        {
            WriteSettings(Site("example.com"), "<blockedWebsitesModel><blockedWebsites><BlockedUrlSettingsModel Type=\"HTTP\" URL=\"ads.example.com\" /></blockedWebsites></blockedWebsitesModel>");
            var blocking = new URLBlocking(true);
            Assert.False(blocking.IsAllowed(new Uri("http://ads.example.com/x")));
            Assert.False(blocking.IsAllowed(new Uri("http://img.ads.example.com/")));
            Assert.True(blocking.IsAllowed(new Uri("http://mail.example.com/")));
        }

        [Fact]
        public void Settings_UnlicensedKeepsOnlyTheFirstTwoWebsites()
        {
            WriteSettings(Site("a.com") + Site("b.com", "HideURL=\"true\"") + Site("c.com"));
            Assert.Equal(3, new Settings(true).GetAllowedWebsites().Count);
            Assert.Equal(2, new Settings(true).GetAllowedWebsites(true).Count);
            var unlicensed = new Settings(false);
            Assert.Equal(2, unlicensed.GetAllowedWebsites().Count);
            var visible = Assert.Single(unlicensed.GetAllowedWebsites(true));
            Assert.Equal("a.com", visible.URL);
            Assert.Equal(20, visible.FontSize);
            Assert.False(unlicensed.IsValid(1));
            Assert.False(new URLBlocking(false).IsAllowed(new Uri("http://c.com/")));
        }

        [Fact]
        public void HandleClicks_CountsOnlyQuickTaps()
        {
            var tapCount = typeof(Utils).GetProperty("TapCount", BindingFlags.NonPublic | BindingFlags.Static);
            Utils.NumberOfTaps = 5;
            Thread.Sleep(700);
            Utils.HandleClicks();
            Utils.HandleClicks();
            Assert.Equal(2, tapCount.GetValue(null));
            Thread.Sleep(700);
            Utils.HandleClicks();
            Assert.Equal(1, tapCount.GetValue(null));
        }
    }
}
