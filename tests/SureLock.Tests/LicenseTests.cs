using System;
using System.Linq;
using System.Text;
using Utility.License;
using Xunit;

namespace SureLock.Tests
{
    public class LicenseTests
    {
        private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        private static string Encode(byte[] data)
        {
            var sb = new StringBuilder();
            int buffer = 0, bits = 0;
            foreach (byte b in data)
            {
                buffer = (buffer << 8) | b;
                bits += 8;
                while (bits >= 5)
                {
                    bits -= 5;
                    sb.Append(Alphabet[(buffer >> bits) & 31]);
                }
            }
            return sb.ToString();
        }

        // A v4 key text whose bytes pass the integrity check; byte 6 (link) and the last byte (salt) are varied
        // until the text avoids the letters the decoder rewrites (Z, Y, W).
        private static string V4Key(byte[] header, byte[] body)
        {
            for (int variant = 0; variant < 65536; variant++)
            {
                byte[] b = header.Concat(body).ToArray();
                b[6] = (byte)(variant >> 8);
                b[b.Length - 1] = (byte)variant;
                b[0] = 0;
                b[4] = 0;
                b[0] = (byte)KeyVerifier4.getHash(b, 0, 256);
                b[4] = (byte)KeyVerifier4.getHash(b, 1, 256);
                string key = Encode(b);
                if (key.IndexOfAny(new[] { 'Z', 'Y', 'W' }) < 0)
                    return key;
            }
            throw new InvalidOperationException();
        }

        // header: [1] date low, [2] product, [3] date high, [5] licence type, [7] device type << 1
        private static byte[] Header(byte product = 0, byte licenseType = 0, byte deviceFlags = 0)
        {
            return new byte[] { 0, 0x15, product, 0x32, 0, licenseType, 0, deviceFlags };
        }

        // body: 3 signatures of 2 bytes, licensedTo, its length, salt (5 * 4 bytes in all with the header)
        private static byte[] Body(byte signatureByte = 0, string licensedTo = "ACME")
        {
            var name = Encoding.UTF8.GetBytes(licensedTo);
            return Enumerable.Repeat(signatureByte, 6).Concat(name).Concat(new[] { (byte)name.Length, (byte)0 }).ToArray();
        }

        [Theory]
        [InlineData("abcDEF", 1009)]                 // only A-Z and 0-9
        [InlineData("ABCDEFGHABCDEFGHABCDEFGH", 1013)] // integrity bytes do not match
        public void VerifyKey_RejectsMalformedText(string key, int errorCode)
        {
            Assert.Equal(errorCode, KeyVerifier4.verifyKey(key, null, null, 0).errorCode);
            Assert.Equal(errorCode, KeyVerifier2.verifyKey(key, null, 0).errorCode);
        }

        [Fact]
        public void VerifyKey_GivesTheCodeOfEachFailedCheck()
        {
            Assert.Equal(1039, KeyVerifier4.verifyKey(V4Key(Header(licenseType: 9), Body()), null, null, 0).errorCode);
            Assert.Equal(1033, KeyVerifier4.verifyKey(V4Key(Header(product: 3), Body()), null, null, 0).errorCode);
            Assert.Equal(1039, KeyVerifier4.verifyKey(V4Key(Header(deviceFlags: 7 << 1), Body()), null, null, 0).errorCode);
            Assert.Equal(1021, KeyVerifier4.verifyKey(V4Key(Header(), Body()), null, null, 0).errorCode);
            // every bit set passes the Bloom test, and the sparsity rule refuses it
            Assert.Equal(1051, KeyVerifier4.verifyKey(V4Key(Header(), Body(0xFF)), null, null, 0).errorCode);
        }

        [Fact]
        public void VerifyKey_ReadsTheExpiryDateOfTheHeader()
        {
            var info = KeyVerifier4.verifyKey(V4Key(Header(), Body()), null, null, 0);
            // high 0x32, low 0x15: year 0x32 >> 1 = 25, day 1 | (0x32 << 4 & 16) = 1, month 5 (0-based)
            Assert.Equal(new[] { 1, 5, 25 }, new[] { info.expiryDate.Day, info.expiryDate.Month, info.expiryDate.Year });
        }

        [Fact]
        public void IsLicenseValid_RefusesKeysThatFailVerificationAndKeepsTheErrorCode()
        {
            bool expired;
            KeyInfo info;
            Assert.False(Verifier.IsLicenseValid("abc", null, "00-11-22-33-44-55", null, null, out expired, out info));
            Assert.Equal(1009, info.errorCode);
            Assert.False(Verifier.IsLicenseValid(V4Key(Header(), Body(0xFF)), null, "00-11-22-33-44-55", null, null, out expired, out info));
            Assert.False(info.isVerified);
        }

        [Fact]
        public void Base32_DecodesWithOrWithoutPadding()
        {
            Assert.Equal("foobar", Encoding.ASCII.GetString(new Base32().decode(Encoding.ASCII.GetBytes("MZXW6YTBOI======"))));
            Assert.Equal("foobar", Encoding.ASCII.GetString(new Base32().decode(Encoding.ASCII.GetBytes("MZXW6YTBOI"))));
        }

        [Fact]
        public void ShortDate_RefusesOutOfRangeParts()
        {
            Assert.Throws<FormatException>(() => new ShortDate(32, 1, 20));
            Assert.Throws<FormatException>(() => new ShortDate(1, 13, 20));
            Assert.Throws<FormatException>(() => new ShortDate(1, 12, 20, false));
            Assert.Throws<FormatException>(() => new ShortDate(1, 1, 100));
            Assert.Equal("5/0/24", new ShortDate(5, 1, 24).ToString());
        }
    }
}
