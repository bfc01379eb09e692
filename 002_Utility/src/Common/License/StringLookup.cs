using System.Collections.Generic;

namespace Utility.License
{
    /// <summary>
    /// String table of the licence code (id → string).
    /// The signature salt and the revoked key of the vendor's builds are not in the sources: their entries hold
    /// placeholders, so that no vendor key verifies here and the programs run unlicensed.
    /// </summary>
    public static class StringLookup
    {
        private static readonly Dictionary<int, string> table = new Dictionary<int, string>
        {
            { -1712101347, "dd/MM/yyyy" },      // date pattern (ParseExact)
            { -1712101394, "dd/MM/yyyy" },      // date pattern (ToString)
            { -1712101377, "13/06/2024" },      // build date: maintenance date a perpetual key must reach
            { -1712101433, "/" },               // ShortDate separator
            { -1712101482, "Invalid day" },
            { -1712101444, "Invalid month" },
            { -1712101472, "Invalid year" },
            { -1712101474, "=" },               // Base32 padding
            { -1712101592, "0" }, { -1712101600, "O" },   // key characters outside Base32
            { -1712101543, "1" }, { -1712101551, "I" },
            { -1712101561, "8" }, { -1712101505, "B" },
            { -1712101518, "9" }, { -1712101526, "G" },
            { -1712101584, "[signature salt: not in the sources]" },
            { -1712101632, "[revoked key: not in the sources]" },
        };

        public static string bx(int id)
        {
            return table[id];
        }
    }
}
