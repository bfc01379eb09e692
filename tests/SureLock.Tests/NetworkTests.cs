using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace SureLock.Tests
{
    public class NetworkTests
    {
        private static readonly XNamespace Wlan = "http://www.microsoft.com/networking/WLAN/profile/v1";

        private static WlanAPI.WLAN_AVAILABLE_NETWORK Entry(string ssid, string profile, uint signal, bool connected = false)
        {
            var bytes = new byte[32];
            Encoding.UTF8.GetBytes(ssid, 0, ssid.Length, bytes, 0);
            return new WlanAPI.WLAN_AVAILABLE_NETWORK
            {
                strProfileName = profile,
                dot11Ssid = new WlanAPI.DOT11_SSID { uSSIDLength = (uint)ssid.Length, ucSSID = bytes },
                wlanSignalQuality = signal,
                bSecurityEnabled = true,
                dot11DefaultAuthAlgorithm = Dot11.AuthAlgorithm.RSNA_PSK,
                dot11DefaultCipherAlgorithm = Dot11.CipherAlgorithm.CCMP,
                dwFlags = connected ? WlanAPI.WLAN_AVAILABLE_NETWORK_CONNECTED : 0,
            };
        }

        [Fact]
        public void WifiList_OneEntryPerNetwork_WithItsProfile_StrongestFirst_HiddenLeftOut()
        {
            var entries = new[]
            {
                Entry("Cafe", "", 40),
                Entry("Home", "", 70),
                Entry("Home", "Home", 70, connected: true),
                Entry("", "", 99),
                Entry("Office", "", 90),
            };

            List<WifiNetwork> networks = NetworkInfo.ToNetworks("Wi-Fi", Guid.Empty, entries);

            Assert.Equal(new[] { "Office", "Home", "Cafe" }, networks.Select(n => n.SSID));
            WifiNetwork home = networks[1];
            Assert.True(home.hasProfile);
            Assert.True(home.isConnected);
            Assert.False(networks[0].hasProfile);
        }

        [Fact]
        public void ProfileXml_HoldsTheSecurityAndKeyOfPasswordWepAndOpenNetworks()
        {
            XElement profile = XElement.Parse(NetworkInfo.GetProfileXml("Tom & Jerry", Dot11.AuthAlgorithm.RSNA_PSK, Dot11.CipherAlgorithm.CCMP, "secret12"));

            Assert.Equal("Tom & Jerry", (string)profile.Element(Wlan + "name"));
            Assert.Equal("Tom & Jerry", (string)profile.Element(Wlan + "SSIDConfig").Element(Wlan + "SSID").Element(Wlan + "name"));
            XElement security = profile.Element(Wlan + "MSM").Element(Wlan + "security");
            Assert.Equal("WPA2PSK", (string)security.Element(Wlan + "authEncryption").Element(Wlan + "authentication"));
            Assert.Equal("AES", (string)security.Element(Wlan + "authEncryption").Element(Wlan + "encryption"));
            Assert.Equal("passPhrase", (string)security.Element(Wlan + "sharedKey").Element(Wlan + "keyType"));
            Assert.Equal("secret12", (string)security.Element(Wlan + "sharedKey").Element(Wlan + "keyMaterial"));

            XElement wep = XElement.Parse(NetworkInfo.GetProfileXml("Old", Dot11.AuthAlgorithm.IEEE80211_Open, Dot11.CipherAlgorithm.WEP104, "abcde"));
            XElement open = XElement.Parse(NetworkInfo.GetProfileXml("Free", Dot11.AuthAlgorithm.IEEE80211_Open, Dot11.CipherAlgorithm.None, null));

            Assert.Equal("networkKey", (string)wep.Descendants(Wlan + "keyType").Single());
            Assert.Equal("WEP", (string)wep.Descendants(Wlan + "encryption").Single());
            Assert.Empty(open.Descendants(Wlan + "sharedKey"));
            Assert.Equal("open", (string)open.Descendants(Wlan + "authentication").Single());
        }

        [Fact]
        public void SimPin_AWrongPinReportsTheAttemptsLeft_ARightOneSucceeds()
        {
            var monitor = (MobileBroadbandMonitor)FormatterServices.GetUninitializedObject(typeof(MobileBroadbandMonitor));
            var results = new List<Tuple<bool, int>>();
            monitor.AddPinEnteredHandler((success, retries) => results.Add(Tuple.Create(success, retries)));
            // MbnApi's types are embedded interop types, not visible here: the callback is called by reflection
            var onEnterComplete = typeof(MobileBroadbandMonitor).GetMethod("OnEnterComplete");
            Type pinInfoType = onEnterComplete.GetParameters()[1].ParameterType.GetElementType();
            object info = Activator.CreateInstance(pinInfoType);
            pinInfoType.GetField("attemptsRemaining").SetValue(info, 2u);

            onEnterComplete.Invoke(monitor, new[] { null, info, 1u, unchecked((int)0x80548212) });
            onEnterComplete.Invoke(monitor, new[] { null, info, 2u, 0 });

            Assert.Equal(new[] { Tuple.Create(false, 2), Tuple.Create(true, 0) }, results);
        }
    }
}
