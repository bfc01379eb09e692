using System;
using System.Runtime.InteropServices;

/// <summary>
/// Native Wifi notification and connection types that the taskbar reads through AppSettings.WifiManager.
/// </summary>
public static class WlanClient
{
    public delegate void WlanNotificationCallback(ref WlanNotificationData notificationData, IntPtr context);

    public enum WlanNotificationCode
    {
        wlan_notification_acm_scan_complete = 7
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WlanNotificationData
    {
        public int notificationSource;
        public int notificationCode;
        public Guid interfaceGuid;
        public int dataSize;
        public IntPtr dataPtr;

        public WlanNotificationCode GetNotificationCode()
        {
            return (WlanNotificationCode)notificationCode;
        }
    }

    public struct WlanAssociationAttributes
    {
        public int wlanSignalQuality;
    }

    public struct WlanConnectionAttributes
    {
        public WlanAssociationAttributes wlanAssociationAttributes;
    }
}
