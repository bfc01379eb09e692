/*
 * Mutable value type holding scroll X, Y and Z values, a wheel state, flags and a mode. Each value
 * is read and written through its own Get/Set method pair.
 */
using System.Globalization;

/// <summary>
/// Scroll state values.
/// </summary>
internal struct ScrollState
{
    /// <summary>
    /// Because this is a struct, every field starts at zero or the enum default. Setters called on
    /// a copy, such as one returned from a property, leave the original unchanged.
    /// </summary>
    private int scrollX;
    private int scrollY;
    private int scrollZ;
    private ConnectionMode wheelState;
    private int scrollFlags;
    private int scrollMode;

    public int GetScrollX()
    {
        return scrollX;
    }

    public void SetScrollX(int value)
    {
        scrollX = value;
    }

    public int GetScrollY()
    {
        return scrollY;
    }

    public void SetScrollY(int value)
    {
        scrollY = value;
    }

    public int GetScrollZ()
    {
        return scrollZ;
    }

    public void SetScrollZ(int value)
    {
        scrollZ = value;
    }

    public ConnectionMode GetWheelState()
    {
        return wheelState;
    }

    public void SetWheelState(ConnectionMode value)
    {
        wheelState = value;
    }

    public int GetScrollFlags()
    {
        return scrollFlags;
    }

    public void SetScrollFlags(int value)
    {
        scrollFlags = value;
    }

    public int GetScrollMode()
    {
        return scrollMode;
    }

    public void SetScrollMode(int value)
    {
        scrollMode = value;
    }

    public override string ToString()
    {
        // Uses the current culture and prints the wheel state as its integer. For example, Y 3, Z
        // 0, wheel 1, flags 0 and mode 2 give "Y: 3, Z: 0, Wheel: 1, Flags: 0, Mode: 2".
        return string.Format(CultureInfo.CurrentCulture,
            "Y: {0}, Z: {1}, Wheel: {2}, Flags: {3}, Mode: {4}",
            GetScrollY(), GetScrollZ(), (int)GetWheelState(), GetScrollFlags(), GetScrollMode());
    }
}
