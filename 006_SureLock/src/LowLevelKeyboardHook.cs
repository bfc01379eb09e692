/*
 * Watches keyboard events system-wide through a Win32 low-level hook, passes each one to
 * registered raw handlers, then counts rapid taps of one key to raise a separate event.
 * InstallHook must run before any event arrives. UninstallHook clears the handle, so a later
 * install can hook again. A raw handler can swallow a key by returning 1; otherwise the event goes
 * on to the next hook. The tap counter and timer are static fields shared by every callback.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using Utility.Logger;

public static class LowLevelKeyboardHook
{
	private static event KeyboardHookProc RawKeyPressed;

	private static event EventHandler WinKeyPressed;

	public static void AddRawKeyHandler(KeyboardHookProc e1)
	{
		LowLevelKeyboardHook.RawKeyPressed += e1;
	}

	public static void RemoveRawKeyHandler(KeyboardHookProc e1)
	{
		LowLevelKeyboardHook.RawKeyPressed -= e1;
	}

	public static void AddWinKeyPressedHandler(EventHandler ex)
	{
		LowLevelKeyboardHook.WinKeyPressed += ex;
	}

	public static void RemoveWinKeyPressedHandler(EventHandler ex)
	{
		LowLevelKeyboardHook.WinKeyPressed -= ex;
	}

	public static void InstallHook()
	{
		if (LowLevelKeyboardHook.myKeyboardProc == null)
		{
			// Kept in a static field so the delegate handed to native code stays reachable and is
			// not garbage collected while the hook is live.
			LowLevelKeyboardHook.myKeyboardProc = new KeyboardHookProc(LowLevelKeyboardHook.MyKeyboardProc);
		}
		if (LowLevelKeyboardHook.hookHandle == IntPtr.Zero)
		{
			IntPtr hinstance = Marshal.GetHINSTANCE(Application.Current.GetType().Module);
			// 13 is the Win32 WH_KEYBOARD_LL hook id, and thread id 0 hooks every thread on the
			// desktop. A zero return leaves hookHandle at zero, so the next InstallHook call tries
			// again.
			LowLevelKeyboardHook.hookHandle = LowLevelKeyboardHook.SetWindowsHookEx(13, LowLevelKeyboardHook.myKeyboardProc, hinstance, 0U);
		}
	}

	public static void UninstallHook()
	{
		if (LowLevelKeyboardHook.hookHandle != IntPtr.Zero)
		{
			LowLevelKeyboardHook.UnhookWindowsHookEx(LowLevelKeyboardHook.hookHandle);
			LowLevelKeyboardHook.hookHandle = IntPtr.Zero;
		}
	}

	private static IntPtr MyKeyboardProc(int nCode, int wParam, ref KeyboardHookStruct lParam)
	{
		// Only nCode 0 (HC_ACTION) is processed; any other code goes straight on to
		// CallNextHookEx.
		if (nCode == 0)
		{
			KeyboardHookProc rawKeyPressed = LowLevelKeyboardHook.RawKeyPressed;
			if (rawKeyPressed != null)
			{
				// With several subscribers, the value from the last one invoked is the one checked
				// here.
				IntPtr handled = rawKeyPressed(nCode, wParam, ref lParam);
				if (handled == (IntPtr)1)
				{
					return handled;
				}
			}
			// Virtual key 91 is the left Windows key; wParam 256 and 257 are the key-down and
			// key-up messages.
			if (lParam.VkCode == 91)
			{
				if (wParam == 256)
				{
					// A press more than 2 s after the previous press starts a fresh count.
					TimeSpan timeSpan = DateTime.Now - LowLevelKeyboardHook.starttime;
					if (timeSpan.TotalSeconds > 2.0)
					{
						LowLevelKeyboardHook.count = 0;
					}
					LowLevelKeyboardHook.starttime = DateTime.Now;
				}
				else if (wParam == 257)
				{
					// A release counts only within 1 s of its press. Example: ten taps, each held
					// 0.2 s and spaced 1 s apart, reach 10 on the tenth release. A 3 s pause
					// resets the count to 0 at the next press.
					if ((DateTime.Now - LowLevelKeyboardHook.starttime).TotalSeconds <= 1.0)
					{
						LowLevelKeyboardHook.count++;
					}
					if (LowLevelKeyboardHook.count == 10)
					{
						// Reset before raising, so the next trigger needs ten more taps.
						LowLevelKeyboardHook.count = 0;
						EventHandler winKeyPressed = LowLevelKeyboardHook.WinKeyPressed;
						if (winKeyPressed != null)
						{
							winKeyPressed(null, null);
						}
					}
				}
			}
		}
		return LowLevelKeyboardHook.CallNextHookEx(LowLevelKeyboardHook.hookHandle, nCode, wParam, ref lParam);
	}

	[DllImport("user32.dll", EntryPoint = "SetWindowsHookEx", SetLastError = true)]
	private static extern IntPtr SetWindowsHookEx(int idHook, KeyboardHookProc lpfn, IntPtr hMod, uint dwThreadId);

	[DllImport("user32.dll", EntryPoint = "UnhookWindowsHookEx", SetLastError = true)]
	private static extern bool UnhookWindowsHookEx(IntPtr hHook);

	[DllImport("user32.dll", EntryPoint = "CallNextHookEx", SetLastError = true)]
	private static extern IntPtr CallNextHookEx(IntPtr hHook, int code, int wParam, ref KeyboardHookStruct lParam);

	private static KeyboardHookProc myKeyboardProc;

	private static IntPtr hookHandle = IntPtr.Zero;

	private static DateTime starttime = DateTime.Now;

	private static int count = 0;

	public delegate IntPtr KeyboardHookProc(int nCode, int wParam, ref KeyboardHookStruct lParam);

	public struct KeyboardHookStruct
	{
		public int VkCode;

		public int ScanCode;

		public int Flags;

		public int Time;

		public int ExtraInfo;
	}
}
