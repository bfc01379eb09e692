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
        public void URLBlocking_AllowsListedHostsAndTheirSubdomainsOnly()
        {
            WriteSettings(Site("example.com") + Site("www.other.org", "AllowSubDomains=\"false\""));
            var blocking = new URLBlocking(true);
            Assert.True(blocking.IsAllowed(new Uri("http://mail.example.com/inbox")));
            Assert.True(blocking.IsAllowed(new Uri("https://www.other.org/a")));
            Assert.True(blocking.IsAllowed(new Uri("about:blank")));
            Assert.False(blocking.IsAllowed(new Uri("http://evilexample.com/")));
            Assert.False(blocking.IsAllowed(new Uri("http://sub.other.org/")));
            Assert.False(blocking.IsAllowed(new Uri("http://unlisted.net/")));
        }

        [Fact]
        public void URLBlocking_AllowOnlyThisAllowsOnlyThatPage()
        {
            WriteSettings(Site("example.com/page", "AllowOnlyThis=\"true\""));
            var blocking = new URLBlocking(true);
            Assert.True(blocking.IsAllowed(new Uri("http://www.example.com/page/")));
            Assert.False(blocking.IsAllowed(new Uri("http://example.com/other")));
        }

        [Fact]
        public void UrlFilter_SubdomainRuleRefusesLookalikeHostsAndAllowsListedFiles()
        {
            var file = Path.Combine(Path.GetTempPath(), "home.html");
            WriteSettings(Site("example.com") + "<WebsiteSettingsModel Type=\"FILE\" URL=\"" + file + "\" />");
            var filter = new UrlFilter(true);
            Assert.True(filter.IsUrlAllowed(new Uri("http://www.example.com/")));
            Assert.False(filter.IsUrlAllowed(new Uri("http://evilexample.com/")));
            Assert.True(filter.IsUrlAllowed(new Uri(file)));
        }

        [Fact]
        public void UrlFilter_BlockedListBlocksHostAndSubdomainsOnly()
        {
            WriteSettings(Site("example.com"), "<blockedWebsitesModel><blockedWebsites><BlockedUrlSettingsModel Type=\"HTTP\" URL=\"bad.com\" /></blockedWebsites></blockedWebsitesModel>");
            var filter = new UrlFilter(true);
            Assert.False(filter.IsUrlAllowed(new Uri("http://sub.bad.com/x")));
            Assert.True(filter.IsUrlAllowed(new Uri("http://notbad.com/")));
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
        public void Settings_ReadsTabLimitAndTapCount()
        {
            WriteSettings(Site("a.com"), "<BrowserSettings><DisplaySettings><EnableTabBrowsing>true</EnableTabBrowsing><NumberOfTabs>3</NumberOfTabs></DisplaySettings></BrowserSettings>");
            var display = new Settings(false).GetBrowserSettings().DisplaySettingsModel;
            Assert.True(display.EnableTabBrowsing);
            Assert.Equal(3, display.NumberOfTabs);
            Assert.Equal(7, Settings.GetPasswordCount());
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
