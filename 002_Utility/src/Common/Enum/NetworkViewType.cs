namespace Utility.Enum
{
    /// <summary>
    /// The views of SureLock's network settings window; the other names are the ones older callers use for the same views.
    /// </summary>
    public enum NetworkViewType
    {
        ethernet,           // the switches: airplane mode, Wi-Fi, cellular
        wifi,
        mobileBroadband,    // mobile hotspot
        WWAN,               // cellular
        Cellular = ethernet,
        WIFI = wifi,
        Hotspot = mobileBroadband,
        Tether = WWAN,
    }
}
