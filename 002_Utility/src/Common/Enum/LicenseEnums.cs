namespace Utility.Enum
{
    /// <summary>
    /// Licence kind, as byte 5 of a v4 key holds it.
    /// </summary>
    public enum LicenseType
    {
        PERPETUAL,
        SUBSCRIPTION
    }

    /// <summary>
    /// Device the key is bound to, as bits 1+ of byte 7 (v4) or the high nibble of byte 2 (v2) hold it.
    /// </summary>
    public enum DeviceIDType
    {
        WIFI_MAC,
        BT_MAC,
        GUID
    }
}
