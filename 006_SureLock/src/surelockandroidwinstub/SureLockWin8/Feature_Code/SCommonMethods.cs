/*
 * Reads, lists and changes display settings by calling EnumDisplaySettings and
 * ChangeDisplaySettings through NativeWlan, copying values between the native NativeState
 * structure and ScrollState. CreateState maps width, height, orientation, bit depth and frequency
 * into a ScrollState, and ApplyState writes them back onto a fresh copy of the current settings
 * before changing them. ResetMode and CycleMode build on QueryCurrentState and ApplyState,
 * swapping width and height as the orientation value changes. A failure to read the current
 * settings throws, while a failure to apply settings is only logged.
 */
using Utility.Logger;
using System.Runtime.InteropServices;
using System;
using System.Collections.Generic;

internal static class WlanHelper
{
    /// <summary>
    /// Index -1 marks the current settings, setting them apart from enumerated entries, which are
    /// numbered from 0.
    /// </summary>
    public static ScrollState QueryCurrentState()
    {
        return CreateState(-1, GetCurrentSettings());
    }

    public static void ApplyState(ScrollState state)
    {
        // Starts from the live settings, so fields that ScrollState does not carry keep their
        // current values.
        NativeWlan.NativeState settings = GetCurrentSettings();
        settings.PelsWidth = (uint)state.GetScrollY();
        settings.PelsHeight = (uint)state.GetScrollZ();
        settings.DisplayOrientation = (uint)state.GetWheelState();
        settings.BitsPerPel = (uint)state.GetScrollFlags();
        settings.DisplayFrequency = (uint)state.GetScrollMode();
        // The return code is mapped to a logged message; Successful and any value not listed leave
        // message null, so nothing is logged and nothing is thrown.
        ScanResult result = (ScanResult)NativeWlan.ChangeDisplaySettings(ref settings, 0u);
        string message = null;
        switch (result)
        {
            case ScanResult.BadDualView:
                message = StringTable.GetString(-586879085);
                break;
            case ScanResult.BadParam:
                message = StringTable.GetString(-586879006);
                break;
            case ScanResult.BadFlags:
                message = StringTable.GetString(-586879394);
                break;
            case ScanResult.NotUpdated:
                message = StringTable.GetString(-586879373);
                break;
            case ScanResult.BadMode:
                message = StringTable.GetString(-586879325);
                break;
            case ScanResult.Failed:
                message = StringTable.GetString(-586879271);
                break;
            case ScanResult.Restart:
                message = StringTable.GetString(-586879718);
                break;
            case ScanResult.Successful:
                break;
        }
        if (message != null)
        {
            Logger.LogMessage(message);
        }
    }

    public static IEnumerator<ScrollState> EnumerateStates()
    {
        // One structure is reused for every call; CreateState copies its values out, so each
        // yielded state is unaffected by later calls.
        NativeWlan.NativeState settings = default(NativeWlan.NativeState);
        settings.Initialize();
        int index = 0;
        // Stops at the first index for which the call returns false; states are produced lazily,
        // one per step of the enumerator.
        while (NativeWlan.EnumDisplaySettings(null, index, ref settings))
        {
            // current keeps the index the settings were read with, so the yielded state carries
            // that number while index moves on.
            int current = index;
            index = index + 1;
            yield return CreateState(current, settings);
        }
    }

    public static void ResetMode()
    {
        ScrollState state = QueryCurrentState();
        // Nothing is applied when the orientation is already Default; for any other value except
        // Rotate180, width and height are swapped back before resetting.
        if (state.GetWheelState() != ConnectionMode.Default)
        {
            if (state.GetWheelState() != ConnectionMode.Rotate180)
            {
                int height = state.GetScrollZ();
                state.SetScrollZ(state.GetScrollY());
                state.SetScrollY(height);
            }
            state.SetWheelState(ConnectionMode.Default);
            ApplyState(state);
        }
    }

    public static void CycleMode(bool forward)
    {
        ScrollState state = QueryCurrentState();
        // Width and height are swapped on every step, in either direction.
        int height = state.GetScrollZ();
        state.SetScrollZ(state.GetScrollY());
        state.SetScrollY(height);
        if (forward)
        {
            state.SetWheelState(state.GetWheelState() + 1);
        }
        else
        {
            state.SetWheelState(state.GetWheelState() - 1);
        }
        // Wraps around: stepping back from Default goes below it and becomes Rotate270, and
        // stepping forward from Rotate270 goes above it and becomes Default.
        if (state.GetWheelState() < ConnectionMode.Default)
        {
            state.SetWheelState(ConnectionMode.Rotate270);
        }
        else if (state.GetWheelState() > ConnectionMode.Rotate270)
        {
            state.SetWheelState(ConnectionMode.Default);
        }
        ApplyState(state);
    }

    private static ScrollState CreateState(int index, NativeWlan.NativeState settings)
    {
        ScrollState state = default(ScrollState);
        state.SetScrollX(index);
        state.SetScrollY((int)settings.PelsWidth);
        state.SetScrollZ((int)settings.PelsHeight);
        state.SetWheelState((ConnectionMode)settings.DisplayOrientation);
        state.SetScrollFlags((int)settings.BitsPerPel);
        state.SetScrollMode((int)settings.DisplayFrequency);
        return state;
    }

    private static NativeWlan.NativeState GetCurrentSettings()
    {
        NativeWlan.NativeState settings = default(NativeWlan.NativeState);
        settings.Initialize();
        // Initialize is called before the query; a false return becomes an
        // InvalidOperationException that carries the system error text.
        if (NativeWlan.EnumDisplaySettings(null, -1, ref settings))
        {
            return settings;
        }
        throw new InvalidOperationException(GetLastErrorMessage());
    }

    private static string GetLastErrorMessage()
    {
        int error = Marshal.GetLastWin32Error();
        string message;
        // A zero return from FormatMessage means no text was produced, so a fixed string table
        // entry is returned instead.
        if (NativeWlan.FormatMessage(4864u, 2048u, (uint)error, 0u, out message, 0u, 0u) == 0u)
        {
            return StringTable.GetString(-586879633);
        }
        return message;
    }
}
