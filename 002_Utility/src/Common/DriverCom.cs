using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Utility.Common
{
    /// <summary>
    /// Talks to SureLock's keyboard filter driver, a device driver that is not part of this project. Its protocol
    /// is not in the sources: this is the plainest form its callers need (open the device, send the blocked key
    /// combinations as an array of Win32.KeyboardFilterStruct, or clear them); the device name and the two
    /// control codes are assumed. Without the driver each call logs the failure and does nothing.
    /// </summary>
    public static class DriverCom
    {
        private const string DevicePath = @"\\.\SureLockKeyboardFilter";
        // CTL_CODE(FILE_DEVICE_KEYBOARD, 0x800 / 0x801, METHOD_BUFFERED, FILE_ANY_ACCESS)
        private const uint IOCTL_SET_COMBINATIONS = (0x0B << 16) | (0x800 << 2);
        private const uint IOCTL_CLEAR_COMBINATIONS = (0x0B << 16) | (0x801 << 2);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern SafeFileHandle CreateFile(string fileName, uint access, uint share, IntPtr security, uint creation, uint flags, IntPtr template);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle device, uint code, byte[] input, int inputSize, IntPtr output, int outputSize, out int returned, IntPtr overlapped);

        public static bool SendKeyboardCombination(List<Win32.KeyboardFilterStruct> combinations)
        {
            int size = Marshal.SizeOf(typeof(Win32.KeyboardFilterStruct));
            byte[] buffer = new byte[size * combinations.Count];
            IntPtr item = Marshal.AllocHGlobal(size);
            try
            {
                for (int i = 0; i < combinations.Count; i++)
                {
                    Marshal.StructureToPtr(combinations[i], item, false);
                    Marshal.Copy(item, buffer, i * size, size);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(item);
            }
            return Send(IOCTL_SET_COMBINATIONS, buffer);
        }

        public static bool ClearKeyboardEntries()
        {
            return Send(IOCTL_CLEAR_COMBINATIONS, new byte[0]);
        }

        private static bool Send(uint code, byte[] buffer)
        {
            try
            {
                // GENERIC_READ | GENERIC_WRITE, OPEN_EXISTING
                using (SafeFileHandle device = CreateFile(DevicePath, 0xC0000000, 0, IntPtr.Zero, 3, 0, IntPtr.Zero))
                {
                    int returned;
                    if (!device.IsInvalid && DeviceIoControl(device, code, buffer, buffer.Length, IntPtr.Zero, 0, out returned, IntPtr.Zero))
                    {
                        return true;
                    }
                }
                Logger.Logger.LogMessage("DriverCom: keyboard filter driver not reached, error " + Marshal.GetLastWin32Error());
            }
            catch (Exception ex)
            {
                Logger.Logger.LogException(ex);
            }
            return false;
        }
    }
}
