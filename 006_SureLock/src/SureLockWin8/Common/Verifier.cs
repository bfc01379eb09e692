/*
 * Checks license keys and compares their expiry dates with a reference date. VerifyKey verifies
 * the key once without a device identifier to learn which kind of identifier it is bound to. It
 * then verifies again with the matching Wi-Fi MAC, Bluetooth MAC or GUID string. It raises the
 * expiry month by one before returning, and returns null on any exception. Both date checks read
 * the reference as dd/MM/yy and add 2000 to the stored two-digit year.
 */
using LicenseManager;
using LicenseManager2;
using SureLockWin8.Interfaces;
using System;
using System.Globalization;
using Utility.Logger;

namespace SureLockWin8.Common
{
    public class Verifier : ViewModelBase
    {

        public static KeyInfo VerifyKey(string LicKey, string MacWifi, string MacBluetooth, string GUID)
        {
            try
            {
                // First pass passes a null device identifier only so that k.type tells which
                // identifier the key expects; for any other type this result is kept as is.
                LicenseManager.KeyInfo k = LicenseManager2.KeyVerifier2.verifyKey(LicKey, null, Convert.ToInt32(0));
                switch (k.type)
                {
                    case LicenseManager.DeviceIDtype.WIFI_MAC:
                        k = LicenseManager2.KeyVerifier2.verifyKey(LicKey, MacWifi, Convert.ToInt32(0));
                        break;
                    case LicenseManager.DeviceIDtype.BT_MAC:
                        k = LicenseManager2.KeyVerifier2.verifyKey(LicKey, MacBluetooth, Convert.ToInt32(0));
                        break;
                    case LicenseManager.DeviceIDtype.GUID:
                        k = LicenseManager2.KeyVerifier2.verifyKey(LicKey, GUID, Convert.ToInt32(0));
                        break;
                }
                // Callers receive an expiry month one higher than the verifier produced.
                k.expiryDate.Month++;
                return k;
            }
            catch (Exception ex)
            {

            }
            return null;
        }

        public static bool isKeyExpired(LicenseManager.ShortDate date, string referenceDate)
        {
            try
            {
                // The format must match exactly and the year is two digits; a parse or date error
                // is logged and the method reports expired.
                DateTime refDate = DateTime.ParseExact(referenceDate, "dd/MM/yy", CultureInfo.InvariantCulture);

                // Only a strictly earlier expiry counts: expiry 10 Mar 2024 against "15/03/24"
                // gives true, while the same day gives false.
                if (DateTime.Compare(new DateTime(date.Year + 2000, date.Month, date.Day), refDate) < 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            return true;
        }

        public static bool isGracePeriod(LicenseManager.ShortDate date, string referenceDate)
        {
            try
            {

                DateTime refDate = DateTime.ParseExact(referenceDate, "dd/MM/yy", CultureInfo.InvariantCulture);
                DateTime currDate = new DateTime(date.Year + 2000, date.Month, date.Day);
                // With "15/03/24" the cutoff is 15 Apr 2024, so a date of 20 Apr 2024 gives true
                // and 10 Apr gives false; errors give false.
                refDate = refDate.AddMonths(1);

                if (currDate < refDate)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {

            }

            return false;
        }
    }
}
