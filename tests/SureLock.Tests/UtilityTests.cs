using System;
using System.IO;
using System.Linq;
using Utility;
using Utility.Model;
using Xunit;

namespace SureLock.Tests
{
    public class UtilityTests
    {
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
        public void BackwardCompatibility_RenamesTheOldRoot()
        {
            string converted = Utils.BackwardCompatibilitySettings("<SureLock><Wallpaper>a.png</Wallpaper></SureLock>");
            Assert.Equal("RootModel", System.Xml.Linq.XDocument.Parse(converted).Root.Name.LocalName);
        }
    }
}
