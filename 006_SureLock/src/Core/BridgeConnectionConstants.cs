/// <summary>
/// Placeholders in the hotspot start script (ApplicationConstants.HotspotStartScript) that SureLock fills in: they
/// become the script's arguments ($args), which carry the SSID and key, so the values are never read as script.
/// </summary>
public static class BridgeConnectionConstants
{
    public const string ReplacementStringSSID = "{SSID}";
    public const string ReplacementStringkey = "{KEY}";
}
