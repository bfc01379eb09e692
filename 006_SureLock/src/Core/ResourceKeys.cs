using System.Collections.Generic;

/// <summary>
/// The KioskShell string table (ids of the obfuscated build).
/// </summary>
public static class ResourceKeys
{
    private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
    {
    };

    public static string rl(int id) { return strings[id]; }

    public static string GetString(int id) { return strings[id]; }
}
