/*
 * Counts rapid taps, and when the configured count is reached, asks another window to show its
 * password page. A second method asks that window to exit. Both find the window by its title and
 * send it WM_COPYDATA with only dwData set to a message code.
 */
using SureFox.Code.Logger;
using System;


using System.Windows.Forms;

using Utility;


using System.Net.NetworkInformation;

using System.Windows.Controls;

using Utility.Common;
using System.Xml.Serialization;
using Microsoft.Win32;
using Utility.Model;
using Utility.Enum;

namespace SureFox.Code.Common
{
    public class Utils
    {
        private const int WM_COPYDATA = 0x004A;
        private const int ExtAppMessage = 43;
        private const int SureFoxPasswordMessage = 42;

        /// <summary>
        /// Taps counted in the current burst. TimeStamp holds the time of day of the previous tap
        /// and is null before the first tap.
        /// </summary>
        private static int TapCount { get; set; }

        private static TimeSpan? TimeStamp { get; set; }

        /// <summary>
        /// Must be set by the caller. While it is 0, no tap count ever matches.
        /// </summary>
        public static int NumberOfTaps { get; set; }

        /// <summary>
        /// For Handling Clicks
        /// </summary>
        public static void HandleClicks()
        {
            try
            {
                if (!TimeStamp.HasValue)
                {
                    TapCount = 1;
                }
                else
                {
                    // The gap uses time of day only. For example, a previous tap at 1000 ms and
                    // this one at 1450 ms give 450 ms and extend the burst, while a gap over 600
                    // ms restarts the count at 1.
                    TimeSpan span = DateTime.Now.TimeOfDay - TimeStamp.Value;
                    if (span.TotalMilliseconds <= 600)
                    {
                        TapCount++;
                    }
                    else
                    {
                        TapCount = 1;
                    }
                }
                // The test is equality, not >=. With NumberOfTaps at 5 only the fifth quick tap
                // fires; a sixth quick tap makes the count 6 and does nothing.
                if (TapCount == NumberOfTaps)
                {
                    ShowPassword();
                }
                // Recorded after the check so the next call measures its gap from this tap.
                TimeStamp = DateTime.Now.TimeOfDay;
            }
            catch (Exception ex)
            {
                Logger.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// This will send signal to SureLock to exit
        /// </summary>
        public static void SignalSureLock()
        {
            // If no window has this title, nothing is sent.
            IntPtr SureLockHandle = Win32.FindWindow(null, "SureLock");
            if (SureLockHandle != IntPtr.Zero)
            {
                Win32.COPYDATASTRUCT1 cds1 = new Win32.COPYDATASTRUCT1();
                // Only dwData carries meaning here; no payload is attached.
                cds1.dwData = new IntPtr(ExtAppMessage);
                Win32.SendMessageStruct(SureLockHandle, WM_COPYDATA, 0, ref cds1);
            }
        }

        /// <summary>
        /// Display password page
        /// </summary>
        private static void ShowPassword()
        {
            IntPtr SureLockHandle = Win32.FindWindow(null, "SureLock");
            if (SureLockHandle != IntPtr.Zero)
            {
                Win32.COPYDATASTRUCT1 cds1 = new Win32.COPYDATASTRUCT1();
                cds1.dwData = new IntPtr(SureFoxPasswordMessage);
                Win32.SendMessageStruct(SureLockHandle, WM_COPYDATA, 0, ref cds1);
            }
        }
    }
}
