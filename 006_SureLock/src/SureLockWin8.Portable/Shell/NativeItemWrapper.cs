/*
 * Wraps a native entry and turns its status-code calls into managed results: each status goes
 * through Marshal.ThrowExceptionForHR, which throws for failure codes, so callers get exceptions
 * instead of codes. The constructor checks the entry for IFolderSource and IFileSource and keeps a
 * wrapper for each one it implements, so either getter may return null. The string members receive
 * a native buffer, copy it into a managed string, then free it.
 */
using System;
using System.Runtime.InteropServices;

public sealed class NativeItemWrapper
{
    internal INativeEntry nativeItem;
    internal ComDeviceWrapper folderItem;
    internal NativeSettingsWrapper fileItem;

    /// <summary>
    /// An entry can implement both interfaces, one of them, or neither; these checks are
    /// independent, not an either-or choice.
    /// </summary>
    internal NativeItemWrapper(INativeEntry entry)
    {
        IFolderSource folderSource = entry as IFolderSource;
        IFileSource fileSource = entry as IFileSource;
        if (folderSource != null)
        {
            folderItem = new ComDeviceWrapper(folderSource);
        }
        if (fileSource != null)
        {
            fileItem = new NativeSettingsWrapper(fileSource);
        }
        nativeItem = entry;
    }

    public ComDeviceWrapper GetFolderItem()
    {
        return folderItem;
    }

    public NativeSettingsWrapper GetFileItem()
    {
        return fileItem;
    }

    public void ApplyAttributes(ShellOperationArgs args)
    {
        Marshal.ThrowExceptionForHR(nativeItem.__naae67b2ab8df07d5ea79f123(args));
    }

    public void ApplyOptions(ShellOperationArgs args)
    {
        Marshal.ThrowExceptionForHR(nativeItem.__nf3c747e6ac05bbb0fc396596(args));
    }

    public ShellPointer GetPidl()
    {
        ShellPointer pidl;
        Marshal.ThrowExceptionForHR(nativeItem.__nee6145be5fb2c567f039f6f9(out pidl));
        return pidl;
    }

    public string DisplayName
    {
        get
        {
            IntPtr buffer;
            Marshal.ThrowExceptionForHR(nativeItem.__na1e9a8cfae91b1f49fb3e071(out buffer));
            // The copy must happen before the free on the next line, because reading the buffer
            // after it is freed would read released memory.
            string text = Marshal.PtrToStringAuto(buffer);
            Marshal.FreeCoTaskMem(buffer);
            return text;
        }
    }

    public string IconPath
    {
        get
        {
            IntPtr buffer;
            Marshal.ThrowExceptionForHR(nativeItem.__n28721683997bf3f0c856a7e8(out buffer));
            string text = Marshal.PtrToStringAuto(buffer);
            Marshal.FreeCoTaskMem(buffer);
            return text;
        }
    }

    public string GetSubtitle()
    {
        IntPtr buffer;
        Marshal.ThrowExceptionForHR(nativeItem.__n4956ca3d329b8df8e2ffb431(out buffer));
        string text = Marshal.PtrToStringAuto(buffer);
        Marshal.FreeCoTaskMem(buffer);
        return text;
    }

    public string GetTooltip()
    {
        IntPtr buffer;
        Marshal.ThrowExceptionForHR(nativeItem.__n5d5f5490e68fb4ad623134c4(out buffer));
        string text = Marshal.PtrToStringAuto(buffer);
        Marshal.FreeCoTaskMem(buffer);
        return text;
    }

    public uint GetSize()
    {
        uint size;
        Marshal.ThrowExceptionForHR(nativeItem.__n73daa618cfe8747993f9f670(out size));
        return size;
    }

    public bool HasChildren()
    {
        // This compares the result to zero instead of throwing, so any nonzero value gives false,
        // including failure codes and S_FALSE (1).
        return nativeItem.__nd7480f0adc1702d6c9f9e982() == 0;
    }
}
