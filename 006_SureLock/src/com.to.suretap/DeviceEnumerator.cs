/*
 * Wraps an IRawDevice, reporting its item count and producing a NativeComProvider for each index.
 * A failing HRESULT from the count call becomes an exception.
 */
using System;
using System.Runtime.InteropServices;

public sealed class DeviceEnumerator
{
    private IRawDevice powerSetting;

    internal DeviceEnumerator(IRawDevice powerSetting)
    {
        this.powerSetting = powerSetting;
    }

    public Int32 GetCount()
    {
        uint count;
        Marshal.ThrowExceptionForHR(powerSetting.__nea03b2fb11a19b4fec7c0369(out count));
        // The uint count is cast to Int32.
        return (Int32)count;
    }

    public NativeComProvider this[Int32 index]
    {
        get
        {
            ISessionHandle tmp;
            // The index is cast to uint, so -1 becomes 4294967295; the returned code is not
            // examined.
            int result = powerSetting.__n2f6d5ee59fc6cb9356ea7fa2((uint)index, out tmp);
            NativeComProvider rc = new NativeComProvider(tmp);

            return rc;
        }
    }
}
