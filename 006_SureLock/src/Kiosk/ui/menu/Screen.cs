using System;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps a NativeList. Every member queries the native side again and caches nothing, and any
/// failing HRESULT is thrown as an exception.
/// </summary>
public sealed class NativeCollection
{
    NativeList _displayManager;

    internal NativeCollection(NativeList displayManager)
    {
        _displayManager = displayManager;
    }

    public int GetCount()
    {
        int numDisplays;
        // ThrowExceptionForHR throws only for failure HRESULTs. Success codes pass through.
        Marshal.ThrowExceptionForHR(_displayManager.GetNumDisplays(out numDisplays));
        return numDisplays;
    }

    public ItemWrapper this[int displayMode]
    {
        get
        {
            VariantValue displaySettings;
            ItemHandle mode = GetEntry(displayMode);
            // mode is passed by ref. The wrapper gets the mode as EnumSettings left it, which is
            // not necessarily the value GetEntry returned.
            Marshal.ThrowExceptionForHR(_displayManager.EnumSettings(ref mode, out displaySettings));

            return new ItemWrapper(mode, displaySettings);
        }
    }

    public bool ContainsGuid(Guid id)
    {
        // GetCount is re-queried on every iteration, so each step costs two native calls.
        for (int i = 0; i < GetCount(); i++)
        {
            if (GetEntry(i).pvDeviceId == id)
            {
                return true;
            }
        }

        return false;
    }

    public ItemWrapper this[Guid id]
    {
        get
        {
            VariantValue displaySettings;
            for (int displayModeIndex = 0; displayModeIndex < GetCount(); displayModeIndex++)
            {
                ItemHandle mode = GetEntry(displayModeIndex);
                if (mode.pvDeviceId == id)
                {
                    Marshal.ThrowExceptionForHR(_displayManager.EnumSettings(ref mode, out displaySettings));
                    return new ItemWrapper(mode, displaySettings);
                }
            }
            // Returns null when no entry has this id. The int indexer throws instead.
            return null;
        }
    }

    public ItemHandle GetEntry(int displayMode)
    {
        ItemHandle mode;
        Marshal.ThrowExceptionForHR(_displayManager.GetDisplay(displayMode, out mode));
        return mode;
    }

    public VariantValue GetDetails(int displayMode)
    {
        ItemHandle mode = GetEntry(displayMode);
        VariantValue settings;
        Marshal.ThrowExceptionForHR(_displayManager.EnumSettings(ref mode, out settings));
        return settings;
    }
}
