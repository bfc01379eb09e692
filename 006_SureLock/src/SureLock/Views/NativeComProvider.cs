/*
 * Wraps an ISessionHandle and hands out objects obtained from it through COM-style calls that
 * return HRESULTs. Four getters create their object on first use through a Load method and cache
 * it in a field, so later calls return the same instance; GetDeviceId shares the cached settings
 * collection with GetSettings. The remaining getters call the handle again on each call and return
 * the raw out value.
 */
using System;
using System.Runtime.InteropServices;

public sealed class NativeComProvider
{
    private ISessionHandle delegatedObject;

    private NativeCollection settingsCollection;

    private ComDeviceWrapper deviceWrapper;

    private io infoObject;

    private WlanAdapterWrapper wlanAdapter;

    internal NativeComProvider(ISessionHandle delegatedObj)
    {
        this.delegatedObject = delegatedObj;
    }

    /// <summary>
    /// GUIDs of the requested interface types, taken from typeof(...).GUID; they are static fields
    /// because the handle's call takes them by ref.
    /// </summary>
    private static Guid folderSourceID = typeof(IFolderSource).GUID;
    private static Guid endpointVolumeID = typeof(IChannelEndpointVolume).GUID;
    private static Guid wlanClientID = typeof(NativeWlanClient).GUID;

    private void LoadSettingsCollection()
    {
        NativeList list;
        // ThrowExceptionForHR throws on a failing HRESULT before the field is assigned, so a
        // failed load leaves the cache null and the next getter call tries again.
        Marshal.ThrowExceptionForHR(this.delegatedObject.__nbe5c1a9e19498f167878be33(default(me), out list));
        this.settingsCollection = new NativeCollection(list);
    }

    private void LoadWlanAdapter()
    {
        object instance;
        Marshal.ThrowExceptionForHR(this.delegatedObject.__n4e893db62a1416f7ef1b79b8(ref wlanClientID, dv.All, IntPtr.Zero, out instance));
        // This is an as cast, so an instance of another type yields a wrapper around null rather
        // than an exception here.
        this.wlanAdapter = new WlanAdapterWrapper(instance as NativeWlanClient);
    }

    private void LoadDeviceWrapper()
    {
        object instance;
        Marshal.ThrowExceptionForHR(this.delegatedObject.__n4e893db62a1416f7ef1b79b8(ref folderSourceID, dv.All, IntPtr.Zero, out instance));
        this.deviceWrapper = new ComDeviceWrapper(instance as IFolderSource);
    }

    private void LoadInfo()
    {
        object instance;
        Marshal.ThrowExceptionForHR(this.delegatedObject.__n4e893db62a1416f7ef1b79b8(ref endpointVolumeID, dv.All, IntPtr.Zero, out instance));
        this.infoObject = new io(instance as IChannelEndpointVolume);
    }

    public WlanAdapterWrapper GetService()
    {
        if (this.wlanAdapter == null)
        {
            this.LoadWlanAdapter();
        }

        return this.wlanAdapter;
    }

    public ComDeviceWrapper GetLicense()
    {
        if (this.deviceWrapper == null)
        {
            this.LoadDeviceWrapper();
        }

        return this.deviceWrapper;
    }

    public io GetInfo()
    {
        if (this.infoObject == null)
        {
            this.LoadInfo();
        }

        return this.infoObject;
    }

    public NativeCollection GetSettings()
    {
        if (this.settingsCollection == null)
        {
            this.LoadSettingsCollection();
        }

        return this.settingsCollection;
    }

    public string GetDeviceId()
    {
        if (this.settingsCollection == null)
        {
            this.LoadSettingsCollection();
        }

        // The value stored under PowerSchemeGuid1 is cast to string, so it must hold a string when
        // present; when the key is absent, a fixed string-table value is returned instead of null.
        if (this.settingsCollection.ContainsGuid(PowerSchemeGuids.PowerSchemeGuid1))
        {
            return (string)settingsCollection[PowerSchemeGuids.PowerSchemeGuid1].Value;
        }
        else
        {
            return StringTable.rq(-586882303);
        }
    }

    public string GetDeviceName()
    {
        string deviceName;
        // Not cached: each call asks the handle for the name again.
        Marshal.ThrowExceptionForHR(this.delegatedObject.__n921e7c29cf50aeb46396a14d(out deviceName));
        return deviceName;
    }

    public DisplayTarget GetHardwareInfo()
    {
        DisplayTarget target;
        (this.delegatedObject as bv).__n0f141a6051a0527560626233(out target);
        return target;
    }

    public DeviceQuery GetPolicy()
    {
        DeviceQuery query;
        Marshal.ThrowExceptionForHR(this.delegatedObject.__nee6145be5fb2c567f039f6f9(out query));
        return query;
    }
}
