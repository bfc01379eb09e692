using System.Collections.Generic;

namespace StartKiosk
{
    /// <summary>
    /// Messages of the options page.
    /// </summary>
    public static class Strings
    {
        private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
        {
            { 1064379907, "The settings could not be saved. Start Kiosk must run as administrator." },
        };

        public static string Get(int id)
        {
            return strings[id];
        }
    }
}
