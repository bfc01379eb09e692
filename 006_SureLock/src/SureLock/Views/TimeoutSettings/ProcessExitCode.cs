/// <summary>
/// Win32 result codes that the power calls compare with.
/// </summary>
public enum ProcessExitCode
{
    ERROR_SUCCESS = 0
}
