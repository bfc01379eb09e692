using System;
using Utility;
using Utility.Model;
using Xunit;

namespace SureLock.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void GetURL_AddsTheSchemeOfTheType()
        {
            Assert.Equal("https://example.com", Utils.GetURL("example.com", URLType.HTTPS));
        }
    }
}
