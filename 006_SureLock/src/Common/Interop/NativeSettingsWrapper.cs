/*
 * Gives typed get and set access to a native source's float and bool settings, throwing a .NET
 * exception for any failing HRESULT the source returns.
 */
using System;
using System.Runtime.InteropServices;

public sealed class NativeSettingsWrapper
{
    private IFileSource source;

    internal NativeSettingsWrapper(IFileSource source)
    {
        this.source = source;
    }

    public float GetFloatSetting()
    {
        float value;
        Marshal.ThrowExceptionForHR(source.GetFloatSetting(out value));
        return value;
    }

    public void SetFloatSetting(float value)
    {
        // Both setters pass an empty Guid by reference as the context argument.
        Guid context = Guid.Empty;
        Marshal.ThrowExceptionForHR(source.SetFloatSetting(value, ref context));
    }

    public bool GetBoolSetting()
    {
        bool value;
        Marshal.ThrowExceptionForHR(source.GetBoolSetting(out value));
        return value;
    }

    public void SetBoolSetting(bool value)
    {
        Guid context = Guid.Empty;
        Marshal.ThrowExceptionForHR(source.SetBoolSetting(value, ref context));
    }
}
