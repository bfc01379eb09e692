/*
 * Validates a license key and extracts its fields into a KeyInfo. verifyKey rejects null or
 * revoked keys and checks the character set. decodeBase32WithIntegrityCheck then maps letters,
 * Base32-decodes the key and tests two checksum bytes. The first five bytes carry the expiry,
 * product and device-type fields; the rest holds three equal signature bit arrays, the licensee
 * name, its length and a salt. checkSignature tests hash-chosen bits in those arrays, first for
 * the name and header, then for the device ID, and each failure sets its own errorCode and returns
 * early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Utility.License
{
    public class KeyVerifier2
    {
        /// <summary>
        /// Any key listed here makes verifyKey return null before any decoding; the static
        /// constructor fills the list with one looked-up entry.
        /// </summary>
        private static List<string> revokedKeys;

        static KeyVerifier2()
        {
            revokedKeys = new List<String>();
            revokedKeys.Add(StringLookup.bx(-1712101632));
        }

        /// <summary>
        /// Returns null only for a null or revoked key; every other outcome is a KeyInfo whose
        /// errorCode, isValidKey and isVerified show how far the checks got. A null deviceID can
        /// still set isValidKey, but it leaves errorCode 1063.
        /// </summary>
        public static KeyInfo verifyKey(String key, String deviceID, int productID)
        {
            if (key == null || revokedKeys.Contains(key)) return null;

            KeyInfo info = new KeyInfo();

            for (int i = 0; i < key.Length; i++)
            {
                // Only uppercase letters and digits pass; lowercase or separators give 1009 before
                // any decoding.
                if (!Char.IsUpper(key.ElementAt(i)) && !Char.IsDigit(key.ElementAt(i)))
                {
                    info.errorCode = 1009;
                    return info;
                }
            }
            byte[] decodedBits = decodeBase32WithIntegrityCheck(key);
            if (decodedBits == null)
            {
                info.errorCode = 1013;
                return info;
            }

            // The integrity check has already zeroed bytes 0 and 4, and those zeros stay in
            // keyInformation when it is hashed as a signature key.
            byte[] keyInformation = subsetBits(decodedBits, 0, 5);
            byte[] encrytedBits = subsetBits(decodedBits, 5, decodedBits.Length - 5);

            // Decode key information
            info.expiryDate = GetExpiryDate(new byte[] { keyInformation[3], keyInformation[1] });
            // Bytes 3 and 1 supply the packed expiry; out-of-range fields throw FormatException
            // from the ShortDate constructor instead of giving null.
            if (info.expiryDate == null)
            {
                info.errorCode = 1031;
                return info;
            }

            // Byte 2 packs the product code in its low nibble and the device ID type in its high
            // nibble; 0x21 gives product 1 and type value 2.
            int[] ids = getIDs(keyInformation[2]);
            info.productCode = ids[0];
            if (info.productCode != productID)
            {
                info.errorCode = 1033;
                return info;
            }

            if (System.Enum.IsDefined(typeof(Enum.DeviceIDType), ids[1]))
            {
                info.type = (Enum.DeviceIDType)ids[1];
            }
            else
            {
                info.errorCode = 1039;
                return info;
            }

            // The remaining bytes are read from the end: the last is the salt, the one before it
            // the name length n, the n bytes before that the UTF-8 licensee name, and everything
            // in front the signatures. With 23 bytes and n = 6, the name is bytes 15 to 20 and the
            // signatures are bytes 0 to 14.
            info.salt = encrytedBits[encrytedBits.Length - 1];
            
            int strLength = encrytedBits[encrytedBits.Length - 2];
            byte[] decStr = subsetBits(encrytedBits, encrytedBits.Length - 2 - strLength, strLength);

            info.licensedTo = new UTF8Encoding().GetString(decStr);
            if (info.licensedTo.Length < 1)
            {
                info.errorCode = 1049;
                return info;
            }

            byte[] signatures = subsetBits(encrytedBits, 0, encrytedBits.Length - 2 - strLength);
            // The signature area must split into three equal arrays, for example 15 bytes into
            // three 40-bit arrays; any other length gives 1019.
            if (signatures.Length % 3 == 0)
            {
                int length = signatures.Length / 3;
                byte[] sign1 = subsetBits(signatures, 0, length);
                byte[] sign2 = subsetBits(signatures, length, length);
                byte[] sign3 = subsetBits(signatures, length * 2, length);

                // The name, wrapped on both sides in the same looked-up string, and the five
                // header bytes must each hit set bits, so a changed name or header field fails
                // with 1021.
                byte[][] keys = { new UTF8Encoding().GetBytes(StringLookup.bx(-1712101584) + new UTF8Encoding().GetString(decStr) + StringLookup.bx(-1712101584)), keyInformation };
                if (checkSignature(sign1, sign2, sign3, keys))
                {
                    // The device count is the third array's length minus two, so 5-byte arrays
                    // give 3.
                    info.nDevices = sign3.Length - 2;
                    // security is 100 times one minus the product of the three set-bit ratios, and
                    // it must reach 99.8, so the product can be at most 0.002. Three half-filled
                    // arrays give 0.125 and 87.5, which fails with 1051.
                    float size = countBits(sign1) / (sign1.Length * 8.0f);
                    size *= countBits(sign2) / (sign2.Length * 8.0f);
                    size *= countBits(sign3) / (sign3.Length * 8.0f);
                    info.security = (1 - size) * 100;
                    if (info.security < 99.8)
                    {
                        info.errorCode = 1051;
                        return info;
                    }
                    
                    info.isValidKey = true;

                    // Check MAC
                    if (deviceID != null)
                    {
                        // The device ID is tested as a separate key against the same three arrays.
                        // A miss gives 1061 while isValidKey stays true.
                        byte[][] macKeys = { new UTF8Encoding().GetBytes(deviceID) };
                        if (checkSignature(sign1, sign2, sign3, macKeys))
                        {
                            info.isVerified = true;
                        }
                        else
                        {
                            info.errorCode = 1061;
                            info.isVerified = false;
                        }
                    }
                    else
                    {
                        info.errorCode = 1063;
                        info.isVerified = false;
                    }

                    return info;
                }
                else
                {
                    info.errorCode = 1021;
                    return info;
                }
            }
            info.errorCode = 1019;
            return info;

        }

        /// <summary>
        /// Applies fixed replacements (four looked-up pairs, then Z to F, Y to L and W to R) and
        /// accepts only lengths with remainder 0, 2, 4, 5 or 7 mod 8; any other length gives null.
        /// Padding is counted from the original length, so when the replacements keep the length
        /// only remainder 4 is padded: a 12-character key gets four copies of a looked-up string.
        /// </summary>
        private static byte[] decodeBase32(String str)
        {
            String temp = str.Replace(StringLookup.bx(-1712101592), StringLookup.bx(-1712101600)).Replace(StringLookup.bx(-1712101543), StringLookup.bx(-1712101551)).Replace(StringLookup.bx(-1712101561), StringLookup.bx(-1712101505)).Replace(StringLookup.bx(-1712101518), StringLookup.bx(-1712101526)).Replace('Z', 'F').Replace('Y', 'L').Replace('W', 'R');
            int balance = temp.Length % 8;
            if (balance == 0 || balance == 2 || balance == 4 || balance == 5 || balance == 7)
            {
                int pad = (str.Length % 8);
                String padding = String.Empty;
                if (pad == 6 || pad == 4 || pad == 3 || pad == 1)
                {
                    for (int i = 0; i < pad; i++) padding += StringLookup.bx(-1712101474);
                }

                return new Base32().decode(new UTF8Encoding().GetBytes(temp + padding));
            }

            // GENERAL ERROR
            return null;
        }

        /// <summary>
        /// Fields go to ShortDate by position: the high nibble of bits[1], plus bit 0 of bits[0] as
        /// bit 4, becomes Day; the low nibble of bits[1] becomes Month; the top seven bits of
        /// bits[0] become Year. For {0x2B, 0x35} that gives Day 19, Month 5 and Year 21.
        /// </summary>
        private static ShortDate GetExpiryDate(byte[] bits)
        {
            ShortDate date = null;
            if (bits != null)
            {
                if (bits.Length == 2)
                {
                    int dd = ((bits[0] >> 1) & 127);
                    int yy = (bits[1] & 15);
                    int mm = ((bits[1] >> 4) & 15 | (bits[0] << 4) & 16);
                    date = new ShortDate(mm, yy, dd, false);
                }
            }
            return date;

        }

        /// <summary>
        /// Counts set bits by shifting right until the byte is zero; 0xB4 gives 4.
        /// </summary>
        private static int countBits(byte s)
        {
            int size = 0;
            while (s != 0)
            {
                size += (s & 1);
                s = (byte)((s >> 1) & 127);
            }
            return size;
        }

        private static int countBits(byte[] s)
        {
            int size = 0;
            foreach (byte a in s)
            {
                size += countBits(a);
            }
            return size;
        }

        /// <summary>
        /// Maps key bytes to an index from 0 to sizeInBits - 1 using SHA-512, SHA-256 or MD5 for
        /// algorithm 0, 1 or 2. The first eight hash bytes are reversed, read as an Int64 and
        /// reduced modulo sizeInBits after taking the absolute value. The checksums and
        /// checkSignature both depend on this exact mapping.
        /// </summary>
        public static int getHash(byte[] key, int algorithm, int sizeInBits)
        {
            byte[] hashValue = null;
            switch (algorithm)
            {
                case 0:
                    hashValue = new SHA512Managed().ComputeHash(key);
                    break;
                case 1:
                    hashValue = new SHA256Managed().ComputeHash(key);
                    break;
                case 2:
                    hashValue = new MD5CryptoServiceProvider().ComputeHash(key);
                    break;
                default:
                    hashValue = new byte[0];
                    break;
            }
            Array.Reverse(hashValue, 0, 8);
            return Math.Abs((int)(Math.Abs(BitConverter.ToInt64(hashValue, 0)) % sizeInBits));
        }

        /// <summary>
        /// GET PRODUCT AND DEVICE ID TYPE
        /// </summary>
        /// <param name="bits"></param>
        /// <returns></returns>
        private static int[] getIDs(byte bits)
        {
            int[] arr = new int[2];
            arr[0] = bits & 15;
            arr[1] = ((bits >> 4) & 15);
            return arr;
        }

        /// <summary>
        /// GET BASE 32 BIT KEY, WITH INTEGRITY CHECK, GET GENERATED KEY
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private static byte[] decodeBase32WithIntegrityCheck(String key)
        {
            if (key != null)
            {
                byte[] decodedBits = decodeBase32(key);
                if (decodedBits != null)
                {
                    // Byte 4 is zeroed and must equal the SHA-256 index modulo 256. Byte 0 is then
                    // zeroed and must equal the SHA-512 index of the array with both bytes
                    // cleared, so the checks must run in this order.
                    if (decodedBits.Length > 5)
                    {
                        int store;
                        store = decodedBits[4];
                        decodedBits[4] = 0;
                        if (store < 0) store += 256;
                        if (getHash(decodedBits, 1, 256) == store)
                        {
                            store = decodedBits[0];
                            decodedBits[0] = 0;
                            if (store < 0) store += 256;

                            if (getHash(decodedBits, 0, 256) == store) return decodedBits;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Works like a Bloom filter: for every key, the SHA-512, SHA-256 and MD5 indices must each
        /// land on a set bit of sign1, sign2 and sign3. One clear bit for any key fails the whole
        /// check, and an empty key list passes.
        /// </summary>
        private static bool checkSignature(byte[] sign1, byte[] sign2, byte[] sign3, byte[][] keys)
        {
            foreach (byte[] key in keys)
            {
                if (!checkBit(sign1, getHash(key, 0, sign1.Length * 8)) ||
                    !checkBit(sign2, getHash(key, 1, sign2.Length * 8)) ||
                    !checkBit(sign3, getHash(key, 2, sign3.Length * 8)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Bits are numbered least significant first, so index 13 tests bit 5 of byte 1; an index
        /// outside the array gives false.
        /// </summary>
        private static bool checkBit(byte[] bitSet, int index)
        {
            if (index >= 0 && index < (bitSet.Length * 8))
            {
                int subscript = index / 8;
                int position = index % 8;
                if ((bitSet[subscript] & (byte)(1 << position)) == 0)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The range must lie inside bitSet, otherwise the copy throws and verifyKey does not catch
        /// it.
        /// </summary>
        private static byte[] subsetBits(byte[] bitSet, int start, int length)
        {
            byte[] retBits = new byte[length];
            for (int i = start; i < start + length; i++)
            {
                retBits[i - start] = bitSet[i];
            }
            return retBits;
        }
    }
}
