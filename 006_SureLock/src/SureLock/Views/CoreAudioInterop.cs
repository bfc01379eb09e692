using System;
using System.Runtime.InteropServices;

// Windows CoreAudio (mmdeviceapi.h, endpointvolume.h, audiopolicy.h) and IPropertyStore, under the names that
// NativeComProvider and its wrappers use (HRESULTs returned). Slots before the last one called keep their place in the vtable.

/// <summary>
/// Opens the default audio endpoint (MMDeviceEnumerator).
/// </summary>
public sealed class ComInterfaceFactory
{
    private readonly IMMDeviceEnumerator enumerator = (IMMDeviceEnumerator)new MMDeviceEnumeratorComObject();

    public NativeComProvider TryCreateSession(DisplayTarget target, DisplayKind kind)
    {
        ISessionHandle device;
        return enumerator.GetDefaultAudioEndpoint(target, kind, out device) == 0 ? new NativeComProvider(device) : null;
    }

    // whether the machine has a default audio output whose volume can be set
    public static bool IsSupported()
    {
        try
        {
            return new ComInterfaceFactory().TryCreateSession(DisplayTarget.Primary, DisplayKind.Internal) != null;
        }
        catch (Exception)
        {
            return false;
        }
    }
}

/// <summary>
/// Master volume and mute of an endpoint (IAudioEndpointVolume).
/// </summary>
public sealed class io
{
    private readonly IChannelEndpointVolume volume;

    internal io(IChannelEndpointVolume volume)
    {
        this.volume = volume;
    }

    public float GetLevel()
    {
        float level;
        Marshal.ThrowExceptionForHR(volume.GetMasterVolumeLevelScalar(out level));
        return level;
    }

    public void SetLevel(float level)
    {
        Marshal.ThrowExceptionForHR(volume.SetMasterVolumeLevelScalar(level, Guid.Empty));
    }

    public bool GetDimmed()
    {
        bool mute;
        Marshal.ThrowExceptionForHR(volume.GetMute(out mute));
        return mute;
    }

    public void SetDimmed(bool mute)
    {
        Marshal.ThrowExceptionForHR(volume.SetMute(mute, Guid.Empty));
    }
}

/// <summary>EDataFlow</summary>
public enum DisplayTarget { Primary = 0 }

/// <summary>ERole (eMultimedia)</summary>
public enum DisplayKind { Internal = 1 }

/// <summary>DEVICE_STATE_XXX</summary>
public enum DeviceQuery { }

/// <summary>ENDPOINT_HARDWARE_SUPPORT_XXX</summary>
[Flags]
public enum NativeKind { }

/// <summary>AudioSessionState</summary>
public enum ShellPointer { }

/// <summary>STGM</summary>
internal enum me { }

/// <summary>CLSCTX</summary>
internal enum dv { All = 0x17 }

/// <summary>PROPERTYKEY</summary>
public struct ItemHandle
{
    public Guid pvDeviceId;
    public int propertyId;
}

/// <summary>
/// A property of the endpoint's property store.
/// </summary>
public sealed class ItemWrapper
{
    private readonly VariantValue value;

    internal ItemWrapper(ItemHandle key, VariantValue value)
    {
        this.value = value;
    }

    public object Value
    {
        get { return value.Value; }
    }
}

[ComImport, Guid("BCDE0395-E52F-467C-8E3D-C4579291692E")]
internal class MMDeviceEnumeratorComObject
{
}

[ComImport, Guid("A95664D2-9614-4F35-A746-DE8DB63617E6"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IMMDeviceEnumerator
{
    [PreserveSig] int EnumAudioEndpoints(DisplayTarget dataFlow, int stateMask, out IRawDevice devices);
    [PreserveSig] int GetDefaultAudioEndpoint(DisplayTarget dataFlow, DisplayKind role, out ISessionHandle endpoint);
}

/// <summary>IMMDeviceCollection</summary>
[ComImport, Guid("0BD7A1BE-7A1A-44DB-8397-CC5392387B5E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IRawDevice
{
    [PreserveSig] int __nea03b2fb11a19b4fec7c0369(out uint count);
    [PreserveSig] int __n2f6d5ee59fc6cb9356ea7fa2(uint index, out ISessionHandle device);
}

/// <summary>IMMDevice</summary>
[ComImport, Guid("D666063F-1587-4E43-81F1-B948E807363F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface ISessionHandle
{
    [PreserveSig] int __n4e893db62a1416f7ef1b79b8(ref Guid id, dv clsCtx, IntPtr activationParams, [MarshalAs(UnmanagedType.IUnknown)] out object instance);
    [PreserveSig] int __nbe5c1a9e19498f167878be33(me access, out NativeList properties);
    [PreserveSig] int __n921e7c29cf50aeb46396a14d([MarshalAs(UnmanagedType.LPWStr)] out string id);
    [PreserveSig] int __nee6145be5fb2c567f039f6f9(out DeviceQuery state);
}

/// <summary>IMMEndpoint</summary>
[ComImport, Guid("1BE09788-6894-4089-8586-9A2A6C265AC5"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface bv
{
    [PreserveSig] int __n0f141a6051a0527560626233(out DisplayTarget dataFlow);
}

/// <summary>IPropertyStore</summary>
[ComImport, Guid("886D8EEB-8CF2-4446-8D02-CDBA1DBDCF99"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface NativeList
{
    [PreserveSig] int GetNumDisplays(out int count);
    [PreserveSig] int GetDisplay(int index, out ItemHandle key);
    [PreserveSig] int EnumSettings(ref ItemHandle key, out VariantValue value);
}

/// <summary>IAudioEndpointVolume</summary>
[ComImport, Guid("5CDF2C82-841E-4546-9722-0CF74078229A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IChannelEndpointVolume
{
    [PreserveSig] int RegisterControlChangeNotify(IntPtr notify);
    [PreserveSig] int UnregisterControlChangeNotify(IntPtr notify);
    [PreserveSig] int GetChannelCount(out int count);
    [PreserveSig] int SetMasterVolumeLevel(float levelDb, [MarshalAs(UnmanagedType.LPStruct)] Guid context);
    [PreserveSig] int SetMasterVolumeLevelScalar(float level, [MarshalAs(UnmanagedType.LPStruct)] Guid context);
    [PreserveSig] int GetMasterVolumeLevel(out float levelDb);
    [PreserveSig] int GetMasterVolumeLevelScalar(out float level);
    [PreserveSig] int SetChannelVolumeLevel(uint channel, float levelDb, [MarshalAs(UnmanagedType.LPStruct)] Guid context);
    [PreserveSig] int SetChannelVolumeLevelScalar(uint channel, float level, [MarshalAs(UnmanagedType.LPStruct)] Guid context);
    [PreserveSig] int GetChannelVolumeLevel(uint channel, out float levelDb);
    [PreserveSig] int GetChannelVolumeLevelScalar(uint channel, out float level);
    [PreserveSig] int SetMute([MarshalAs(UnmanagedType.Bool)] bool mute, [MarshalAs(UnmanagedType.LPStruct)] Guid context);
    [PreserveSig] int GetMute([MarshalAs(UnmanagedType.Bool)] out bool mute);
    [PreserveSig] int GetThreadTimes(out uint step, out uint stepCount);
}

/// <summary>IAudioMeterInformation</summary>
[ComImport, Guid("C02216F6-8C67-4B5B-9D00-D008E73E0064"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IFolderSource
{
    [PreserveSig] int GetCPUUtilization(out float peak);
    [PreserveSig] int getItemCount(out int count);
    [PreserveSig] int SetBufferPointer(int count, IntPtr peaks);
    [PreserveSig] int GetService(out int hardwareSupport);
}

/// <summary>IAudioSessionManager2</summary>
[ComImport, Guid("77AA99A0-1BD6-484F-8BC7-2C654C9A9B6F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface NativeWlanClient
{
    [PreserveSig] int GetAudioSessionControl(IntPtr sessionGuid, uint flags, out IntPtr control);
    [PreserveSig] int GetSimpleAudioVolume(IntPtr sessionGuid, uint flags, out IntPtr volume);
    [PreserveSig] int GetEntries(out INativeEntryList sessions);
}

/// <summary>IAudioSessionEnumerator</summary>
[ComImport, Guid("E2F5BB11-0570-40CA-ACDD-3AA01277DEE8"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface INativeEntryList
{
    [PreserveSig] int GetCount(out int count);
    [PreserveSig] int GetEntry(int index, out INativeEntry session);
}

/// <summary>IAudioSessionControl2</summary>
[ComImport, Guid("BFB7FF88-7239-4FC9-8FA2-07C950BE9C6D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface INativeEntry
{
    [PreserveSig] int __nee6145be5fb2c567f039f6f9(out ShellPointer state);
    [PreserveSig] int __na1e9a8cfae91b1f49fb3e071(out IntPtr displayName);
    [PreserveSig] int SetDisplayName(IntPtr displayName, IntPtr context);
    [PreserveSig] int __n28721683997bf3f0c856a7e8(out IntPtr iconPath);
    [PreserveSig] int SetIconPath(IntPtr iconPath, IntPtr context);
    [PreserveSig] int GetGroupingParam(out Guid groupingParam);
    [PreserveSig] int SetGroupingParam(IntPtr groupingParam, IntPtr context);
    [PreserveSig] int __naae67b2ab8df07d5ea79f123(ShellOperationArgs events);
    [PreserveSig] int __nf3c747e6ac05bbb0fc396596(ShellOperationArgs events);
    [PreserveSig] int __n4956ca3d329b8df8e2ffb431(out IntPtr sessionId);
    [PreserveSig] int __n5d5f5490e68fb4ad623134c4(out IntPtr sessionInstanceId);
    [PreserveSig] int __n73daa618cfe8747993f9f670(out uint processId);
    [PreserveSig] int __nd7480f0adc1702d6c9f9e982();
}

/// <summary>IAudioSessionEvents</summary>
[ComImport, Guid("24918ACC-64B3-37C1-8CA9-74A66E9957A8"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface ShellOperationArgs
{
}

/// <summary>ISimpleAudioVolume</summary>
[ComImport, Guid("87CE5498-68D6-44E5-9215-6DA47EF883D8"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IFileSource
{
    [PreserveSig] int SetFloatSetting(float level, ref Guid context);
    [PreserveSig] int GetFloatSetting(out float level);
    [PreserveSig] int SetBoolSetting([MarshalAs(UnmanagedType.Bool)] bool mute, ref Guid context);
    [PreserveSig] int GetBoolSetting([MarshalAs(UnmanagedType.Bool)] out bool mute);
}
