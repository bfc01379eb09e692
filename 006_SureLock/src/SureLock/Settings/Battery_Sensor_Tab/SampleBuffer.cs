/*
 * Holds one sensor's Guid, charging flag, low-battery threshold and alert array, returned by
 * methods named unlike their fields: IsEnabled gives the charging flag and Scale gives the
 * threshold.
 */
using System;

public sealed class SampleBuffer
{
    private Guid _sensorID;

    private bool _isCharging;

    private float _lowBatteryThreshold;

    private int _alertsCount;

    private float[] _alertsArray;

    public SampleBuffer(Guid contentID, bool isCharging, float lowBatteryThreshold, float[] alertsArray)
    {
        _sensorID = contentID;
        _isCharging = isCharging;
        _lowBatteryThreshold = lowBatteryThreshold;
        // Count is fixed here, and a null array throws.
        _alertsCount = alertsArray.Length;
        _alertsArray = alertsArray;
    }

    public Guid Id()
    {
        return _sensorID;
    }
    
    public bool IsEnabled()
    {
        return _isCharging;
    }

    public float Scale()
    {
        return _lowBatteryThreshold;
    }

    public int Count()
    {
        return _alertsCount;
    }

    public float[] Values()
    {
        return _alertsArray;
    }
}
