using System.Collections.Generic;

/// <summary>
/// Strings of the obfuscated build (id → string), for the ids the built files use.
/// </summary>
internal static class StringResolver
{
    private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>
    {
        { -607851260, "SureFox.Properties.Resources" }
    };

    internal static string GetString(int id)
    {
        return Strings[id];
    }
}
