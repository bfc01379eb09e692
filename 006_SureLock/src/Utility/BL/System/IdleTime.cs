/*
 * Measures the time since the last keyboard or mouse input through GetLastInputInfo, and returns
 * zero if that call fails.
 */
using System;
using System.Runtime.InteropServices;
public static class IdleTime
{
	[DllImport("User32.dll")]
	private static extern bool GetLastInputInfo(ref LastInputInfo p_Info);
	private static readonly uint s_cbLastInputInfo =
	(uint)Marshal.SizeOf(typeof(LastInputInfo));
	public static TimeSpan GetIdleTime()
	{
		return TimeSpan.FromMilliseconds(GetIdleTicks());
	}
	public static uint GetIdleTicks()
	{
		LastInputInfo lii = new LastInputInfo() { Size = s_cbLastInputInfo };
		if (!GetLastInputInfo(ref lii))
		{
			return 0;
		}
		// Unsigned subtraction wraps, so the difference stays correct when the tick counter rolls
		// over.
		return (uint)Environment.TickCount - lii.LastInputTime;
	}
	private struct LastInputInfo
	{
		public uint Size;
		public uint LastInputTime;
	}
}
