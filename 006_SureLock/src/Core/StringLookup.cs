using System.Collections.Generic;

namespace Utility.SureLock
{
    /// <summary>
    /// Texts of the settings pages by key (the peripheral settings list).
    /// </summary>
    public sealed class StringLookup
    {
        public static readonly StringLookup Instance = new StringLookup();

        private readonly Dictionary<string, string> strings = new Dictionary<string, string>
        {
            { "SEL_MOUSE", "Peripheral Settings" },
        };

        public string Lookup(string key)
        {
            return strings[key];
        }
    }
}
