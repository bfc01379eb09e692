/*
 * Wraps two native interfaces, turning each failing HRESULT into an exception through
 * Marshal.ThrowExceptionForHR. ComValuePair reads its two values once at construction and then
 * only returns them. ComDeviceWrapper reads a kind code and builds its FloatBuffer at
 * construction, but queries GetScale from the native object on every call.
 */
using System;
using System.Runtime.InteropServices;

public sealed class ComValuePair
{
    private UInt32 initialProcessors;
    private UInt32 threadTimerStart;
    internal ComValuePair(IChannelEndpointVolume native)
    {
        Marshal.ThrowExceptionForHR(native.GetThreadTimes(out initialProcessors, out threadTimerStart));
    }

    public UInt32 GetFirstValue()
    {
        return initialProcessors;
    }

    public UInt32 GetSecondValue()
    {
        return threadTimerStart;
    }
}

public sealed class ComDeviceWrapper
{
    IFolderSource native;

    NativeKind kind;
    FloatBuffer service;
    internal ComDeviceWrapper(IFolderSource native)
    {
        this.native = native;
        int outputObj;
        Marshal.ThrowExceptionForHR(this.native.GetService(out outputObj));
        // The integer is cast straight to NativeKind, so a value not defined in that enum is kept
        // as is.
        kind = (NativeKind)outputObj;
        service = new FloatBuffer(this.native);
    }

    public FloatBuffer GetSubObject()
    {
        return service;
    }

    public NativeKind GetKind()
    {
        return kind;
    }

    public float GetScale()
    {
        float value;
        Marshal.ThrowExceptionForHR(native.GetCPUUtilization(out value));
        return value;
    }
}
