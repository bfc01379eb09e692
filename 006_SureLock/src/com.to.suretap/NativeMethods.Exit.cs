using System.Runtime.InteropServices;

/// <summary>
/// Power state calls of the exit (what they do is read from their call sites: WaitableTimer.Start calls
/// SetSystemRequired(true) while it waits to wake the device, the exit calls ClearDisplayRequired() and SetSystemRequired(false)).
/// </summary>
public static partial class NativeMethods
{
    private const uint ES_CONTINUOUS = 0x80000000;
    private const uint ES_SYSTEM_REQUIRED = 0x00000001;

    [DllImport("kernel32.dll")]
    private static extern uint SetThreadExecutionState(uint flags);

    // clears the "display required" state that the power settings set
    public static void ClearDisplayRequired()
    {
        SetThreadExecutionState(ES_CONTINUOUS);
    }

    // keeps the system awake (true) or lets it sleep again (false)
    public static void SetSystemRequired(bool required)
    {
        SetThreadExecutionState(required ? ES_CONTINUOUS | ES_SYSTEM_REQUIRED : ES_CONTINUOUS);
    }
}
