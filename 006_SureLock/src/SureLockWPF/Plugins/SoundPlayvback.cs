/*
 * Exposes one channel of a Core Audio IChannelEndpointVolume, selected by its index. VolumeLevel
 * works on the normalized 0.0 to 1.0 scalar, while GetLevel and SetLevel work in decibels. Any
 * failing HRESULT is thrown as an exception, and Guid.Empty is passed as the event context.
 */
using System;
using System.Runtime.InteropServices;

public sealed class ChannelVolume
{
    private uint _control;
    private IChannelEndpointVolume _endpointVolume;

    internal ChannelVolume(IChannelEndpointVolume RuntimeObject, int control)
    {
        // The channel index is cast to uint, so a negative index wraps to a large unsigned value.
        _control = (uint)control;
        this._endpointVolume = RuntimeObject;
    }

    public float VolumeLevel
    {
        get
        {
            float level;
            Marshal.ThrowExceptionForHR(_endpointVolume.GetChannelVolumeLevelScalar(_control, out level));
            return level;
        }
        set
        {
            Marshal.ThrowExceptionForHR(_endpointVolume.SetChannelVolumeLevelScalar(_control, value, Guid.Empty));
        }
    }

    public float GetLevel()
    {
        float level;
        Marshal.ThrowExceptionForHR(_endpointVolume.GetChannelVolumeLevel(_control, out level));
        return level;
    }

    public void SetLevel(float level)
    {
        Marshal.ThrowExceptionForHR(_endpointVolume.SetChannelVolumeLevel(_control, level, Guid.Empty));
    }
}
