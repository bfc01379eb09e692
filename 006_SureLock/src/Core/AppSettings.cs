using System;
using Utility.Logger;

/// <summary>
/// SureLock's shared state: the Wi-Fi and mobile broadband managers (made at first use; null where the machine has
/// no such service) and whether the network settings window is open.
/// </summary>
public static partial class AppSettings
{
    private static NetworkInfo wifiManager;
    private static MobileBroadbandMonitor hardwareManager;

    public static bool IsNetworkConfigurationStarted { get; set; }

    public static NetworkInfo WifiManager
    {
        get { return wifiManager ?? (wifiManager = Create(() => new NetworkInfo())); }
    }

    public static MobileBroadbandMonitor HardwareManager
    {
        get { return hardwareManager ?? (hardwareManager = Create(() => new MobileBroadbandMonitor())); }
    }

    private static T Create<T>(Func<T> create) where T : class
    {
        try
        {
            return create();
        }
        catch (Exception exception)
        {
            Logger.LogException(exception);
            return null;
        }
    }
}
