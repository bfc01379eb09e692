/// <summary>
/// 802.11 values of the Native Wifi API (DOT11_AUTH_ALGORITHM, DOT11_CIPHER_ALGORITHM).
/// </summary>
public static class Dot11
{
    public enum AuthAlgorithm
    {
        IEEE80211_Open = 1,
        IEEE80211_SharedKey = 2,
        WPA = 3,
        WPA_PSK = 4,
        WPA_None = 5,
        RSNA = 6,
        RSNA_PSK = 7,
        WPA3 = 8,
        WPA3_SAE = 9,
    }

    public enum CipherAlgorithm
    {
        None = 0x00,
        WEP40 = 0x01,
        TKIP = 0x02,
        CCMP = 0x04,
        WEP104 = 0x05,
        WEP = 0x101,
    }
}
