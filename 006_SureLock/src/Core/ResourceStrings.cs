using System.Collections.Generic;

/// <summary>
/// A third string table of the obfuscated build (ids of the App.Views files).
/// </summary>
public static class ResourceStrings
{
    private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
    {
        { -1059231298, "isDummy" },
    };

    public static string si(int id) { return strings[id]; }
}
