using SureLockWin8.Model;
using Utility.Common;

/// <summary>
/// Each method opens a new session on the primary internal display. If no session can be created,
/// reads give 0 or false and writes do nothing.
/// </summary>
public sealed class DisplayBrightness
{
    /// <summary>
    /// Get the brightness value
    /// </summary>
    /// <returns>Brightness value in percent</returns>
    public static int GetBrightnessPercent()
    {
        ComInterfaceFactory _factory = new ComInterfaceFactory();
        NativeComProvider _provider = _factory.TryCreateSession(DisplayTarget.Primary, DisplayKind.Internal);

        if (_provider != null)
        {
            // The level is scaled to percent and rounded half to even. For example, 0.125 gives
            // 12.5, which rounds to 12.
            return (int)System.Math.Round(_provider.GetInfo().GetLevel() * 100.0f);
        }

        // Without a session this returns 0, the same as a real 0 % level.
        return 0;
    }

    /// <summary>
    /// Get the dimmed status of the display
    /// </summary>
    /// <returns>bool value</returns>
    public static bool IsDimmed()
    {
        ComInterfaceFactory _factory = new ComInterfaceFactory();
        NativeComProvider _provider = _factory.TryCreateSession(DisplayTarget.Primary, DisplayKind.Internal);

        return _provider != null && _provider.GetInfo().GetDimmed();
    }

    public static void ToggleDimming()
    {
        // Without a session IsDimmed returns false. SetDimmed(true) then does nothing, so the
        // toggle has no effect.
        SetDimmed(!IsDimmed());
    }

    public static void SetBrightnessPercent(int brightnessValue)
    {
        ComInterfaceFactory _factory = new ComInterfaceFactory();
        NativeComProvider _provider = _factory.TryCreateSession(DisplayTarget.Primary, DisplayKind.Internal);

        if (_provider != null)
        {
            // Dimming is cleared before the level is set.
            if (_provider.GetInfo().GetDimmed() == true)
            {
                _provider.GetInfo().SetDimmed(false);
            }

            // The percent is converted to a fraction, so 75 becomes 0.75. The value is not clamped
            // here.
            _provider.GetInfo().SetLevel(((float)brightnessValue) / 100);
        }
    }

    public static void SetDimmed(bool bValue)
    {
        ComInterfaceFactory _factory = new ComInterfaceFactory();
        NativeComProvider _provider = _factory.TryCreateSession(DisplayTarget.Primary, DisplayKind.Internal);

        if (_provider != null)
        {
            _provider.GetInfo().SetDimmed(bValue);
        }
    }
}
