/*
 * Reads a tagged variant from unmanaged memory. A 2-byte type tag sits at offset 0, followed by
 * three reserved shorts. Every value field overlays the same memory at offset 8, much like a COM
 * PROPVARIANT. Value uses the tag, read as a VarEnum, to choose which overlaid field to return.
 * Only a few tags are turned into values; any other tag produces a descriptive string.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit)]
public struct VariantValue
{
    [FieldOffset(0)]
    private short varType;
    [FieldOffset(2)]
    private short reserved1;
    [FieldOffset(4)]
    private short reserved2;
    [FieldOffset(6)]
    private short reserved3;
    /// <summary>
    /// All fields from here share offset 8, so only the one matching varType holds meaningful data.
    /// </summary>
    [FieldOffset(8)]
    private sbyte sbyteValue;
    [FieldOffset(8)]
    private byte byteValue;
    [FieldOffset(8)]
    private short shortValue;
    [FieldOffset(8)]
    private ushort ushortValue;
    [FieldOffset(8)]
    private int intValue;
    [FieldOffset(8)]
    private uint uintValue;
    [FieldOffset(8)]
    private long longValue;
    [FieldOffset(8)]
    private ulong ulongValue;
    [FieldOffset(8)]
    private float floatValue;
    [FieldOffset(8)]
    private double doubleValue;
    [FieldOffset(8)]
    private ConnectionHandle blobValue;
    [FieldOffset(8)]
    private DateTime dateValue;
    [FieldOffset(8)]
    private bool boolValue;
    [FieldOffset(8)]
    private int errorValue;
    [FieldOffset(8)]
    private System.Runtime.InteropServices.ComTypes.FILETIME fileTimeValue;
    [FieldOffset(8)]
    private IntPtr pointerValue;

    internal byte[] ReadBlob()
    {
        // Treats blobValue.Id as a byte count and blobValue.Handle as the start address. The bytes
        // are copied one at a time, so an Id of 0 returns an empty array.
        byte[] data = new byte[blobValue.Id];
        for (int i = 0; i < blobValue.Id; i++)
        {
            data[i] = Marshal.ReadByte((IntPtr)((long)blobValue.Handle + i));
        }
        return data;
    }

    public object Value
    {
        get
        {
            VarEnum type = (VarEnum)varType;
            switch (type)
            {
                case VarEnum.VT_I2:
                    return shortValue;
                case VarEnum.VT_I4:
                    return intValue;
                case VarEnum.VT_I1:
                    return sbyteValue;
                case VarEnum.VT_I8:
                    return longValue;
                // VT_INT is read through the same 32-bit field as VT_I4.
                case VarEnum.VT_INT:
                    return intValue;
                case VarEnum.VT_UI4:
                    return uintValue;
                case VarEnum.VT_LPWSTR:
                    // The pointer must reference a null-terminated UTF-16 string; a zero pointer
                    // yields null.
                    return Marshal.PtrToStringUni(pointerValue);
                case VarEnum.VT_BLOB:
                    return ReadBlob();
                default:
                    // Unlisted tags return text, not a value: a StringTable entry followed by the
                    // enum name of the tag. Callers therefore cannot tell this case apart from a
                    // VT_LPWSTR result by type alone.
                    return StringTable.Get(-586882195) + type.ToString();
            }
        }
    }
}
