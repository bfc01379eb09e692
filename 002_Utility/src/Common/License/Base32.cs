using System.Collections.Generic;

namespace Utility.License
{
    /// <summary>
    /// RFC 4648 Base32 decoder (alphabet A-Z, 2-7). Lenient: padding and characters outside the alphabet are skipped,
    /// and trailing bits that do not make a whole byte are dropped.
    /// </summary>
    public class Base32
    {
        private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        public byte[] decode(byte[] data)
        {
            var result = new List<byte>();
            int buffer = 0;
            int bits = 0;
            foreach (byte b in data)
            {
                int value = Alphabet.IndexOf(char.ToUpperInvariant((char)b));
                if (value < 0)
                    continue;
                buffer = (buffer << 5) | value;
                bits += 5;
                if (bits >= 8)
                {
                    bits -= 8;
                    result.Add((byte)(buffer >> bits));
                    buffer &= (1 << bits) - 1;
                }
            }
            return result.ToArray();
        }
    }
}
