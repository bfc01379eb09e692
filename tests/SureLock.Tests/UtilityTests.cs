using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Utility;
using Utility.Model;
using Xunit;

namespace SureLock.Tests
{
    public class UtilityTests
    {
        private static T RoundTrip<T>(T model)
        {
            var serializer = new XmlSerializer(typeof(T));
            var writer = new StringWriter();
            serializer.Serialize(writer, model);
            return (T)serializer.Deserialize(new StringReader(writer.ToString()));
        }

        [Fact]
        public void GetURL_AddsTheSchemeOfTheTypeOnlyWhereMissing()
        {
            Assert.Equal("https://example.com", Utils.GetURL("example.com", URLType.HTTPS));
            Assert.Equal("http://example.com", Utils.GetURL("example.com", URLType.HTTP));
            Assert.Equal("file:///C:/page.html", Utils.GetURL("C:/page.html", URLType.FILE));
            Assert.Equal("http://example.com/a", Utils.GetURL("http://example.com/a", URLType.HTTPS));
            Assert.Null(Utils.GetURL(" ", URLType.HTTP));
        }

        [Fact]
        public void ImportSource_IsFileOrHttp()
        {
            Assert.True(Utils.isHttpImport("HTTPS://host/settings.xml"));
            Assert.False(Utils.isFileImport("http://host/settings.xml"));
            Assert.True(Utils.isFileImport(@"C:\settings.xml"));
            Assert.False(Utils.isFileImport(""));
            Assert.False(Utils.isHttpImport(null));
        }

        [Fact]
        public void GetTimeSpan_NamesMinutesOrSeconds()
        {
            Assert.Equal("5 Minutes", Utils.GetTimeSpan(300));
            Assert.Equal("1 Minute", Utils.GetTimeSpan(60));
            Assert.Equal("30 Seconds", Utils.GetTimeSpan(30));
        }

        [Fact]
        public void DaysOfWeek_AnyDaySelected()
        {
            Assert.False(Utils.IsAnyDaySelected(new DaysofWeekModel()));
            Assert.True(Utils.IsAnyDaySelected(new DaysofWeekModel(false, false, false, false, false, false, true)));
        }

        [Fact]
        public void SureLockSettings_RoundTripThroughXml()
        {
            var model = new SureLockSettingsModel { EnableTaskbar = true };
            model.TimeoutSettingsModel.IdleTimeout = true;
            model.TimeoutSettingsModel.daysofWeek.Monday = true;
            model.AnalyticsModel.ExportAt = "10:30";
            var copy = RoundTrip(model);
            Assert.True(copy.EnableTaskbar);
            Assert.True(copy.TimeoutSettingsModel.IdleTimeout);
            Assert.True(copy.TimeoutSettingsModel.daysofWeek.Monday);
            Assert.Equal("10:30", copy.AnalyticsModel.ExportAt);
            Assert.Equal(model.Password, copy.Password);
        }

        [Fact]
        public void BrowserSettings_RoundTripThroughXml()
        {
            var model = new BrowserSettingsModel { BrowserAgent = "Kiosk", ClearCacheOnExit = true };
            var copy = RoundTrip(model);
            Assert.Equal("Kiosk", copy.BrowserAgent);
            Assert.True(copy.ClearCacheOnExit);
        }

        [Fact]
        public void BackwardCompatibility_RenamesTheOldRoot()
        {
            string converted = Utils.BackwardCompatibilitySettings("<SureLock><Wallpaper>a.png</Wallpaper></SureLock>");
            Assert.Equal("RootModel", System.Xml.Linq.XDocument.Parse(converted).Root.Name.LocalName);
        }
    }
}
