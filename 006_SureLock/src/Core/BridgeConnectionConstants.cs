/// <summary>
/// Placeholders in the hotspot start script (ApplicationConstants.HotspotStartScript) that SureLock fills in.
/// </summary>
public static class BridgeConnectionConstants
{
    public const string ReplacementStringSSID = "{SSID}";
    public const string ReplacementStringkey = "{KEY}";
}
