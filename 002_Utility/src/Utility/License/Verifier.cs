/*
 * Decides whether a license can be used. Verify tries KeyVerifier4, falls back to KeyVerifier2
 * when the device is not verified, and turns the month into a 1-based value. IsLicenseValid
 * compares a perpetual key's expiry with a fixed looked-up date and a subscription's expiry with
 * the server date. IsLicenseValidInGracePeriod moves the applicable date one month later. For
 * perpetual licenses it saves the first date it sees, so the grace window keeps that start on
 * later calls.
 */
using System;
using System.Globalization;

namespace Utility.License
{
    public class Verifier
    {
        /// <summary>
        /// A key counts as valid only with errorCode 0, isVerified true and no expiry. Any
        /// exception is swallowed and gives false, with the out values as far as they were set.
        /// </summary>
        public static bool IsLicenseValid(String LicKey, String RenewKey, String MacWifi, String MacBluetooth, String GUID, out bool isKeyExpired, out KeyInfo keyInfo)
        {
            bool isLicenseValid = false;
            isKeyExpired = false;
            keyInfo = null;
            try
            {
                keyInfo = Verify(LicKey, RenewKey, MacWifi, MacBluetooth, GUID);

                if (keyInfo != null && keyInfo.errorCode == 0)
                {
                    if (keyInfo.license_Type == Utility.Enum.LicenseType.PERPETUAL)
                    {
                        isKeyExpired = CheckExpiryDate(keyInfo.expiryDate, StringLookup.bx(-1712101377));
                    }
                    else if (keyInfo.license_Type == Utility.Enum.LicenseType.SUBSCRIPTION)
                    {
                        var dtNow = Utils.GetServerDate().Value;
                        var dtNowInString = dtNow.ToString(StringLookup.bx(-1712101394));
                        var modifiedLicExpiryDate = new ShortDate(keyInfo.expiryDate.Day, keyInfo.expiryDate.Month, keyInfo.expiryDate.Year, false);
                        isKeyExpired = CheckExpiryDate(modifiedLicExpiryDate, dtNowInString);
                    }

                    isLicenseValid = keyInfo.isVerified && !isKeyExpired;

                    // The stored license info is cleared when the key itself is valid and not
                    // expired, even if device verification failed.
                    if (keyInfo.isValidKey && !isKeyExpired)
                    {
                        Utility.Common.SureLockInfo.ClearLicenseInfo();
                    }
                }
            }
            catch (Exception)
            {
                // do nothing
            }
            return isLicenseValid;
        }

        /// <summary>
        /// Returns true while the adjusted expiry is not earlier than the reference date. A null
        /// keyInfo or missing stored info gives false. The info is saved after the comparison,
        /// which keeps any date GetAdjustedExipryDate has just written.
        /// </summary>
        public static bool IsLicenseValidInGracePeriod(KeyInfo keyInfo)
        {
            var isStillInGracePeriod = false;
            var sureLockInfo = Utility.Common.SureLockInfo.GetInfo();
            if (keyInfo != null)
            {
                DateTime? expiryDate = GetAdjustedExipryDate(keyInfo, sureLockInfo);

                if (expiryDate.HasValue)
                {
                    if (expiryDate.HasValue)
                    {
                        var expiryDateInString = string.Empty;
                        if (keyInfo.license_Type == Utility.Enum.LicenseType.PERPETUAL)
                        {
                            expiryDateInString = StringLookup.bx(-1712101377);
                        }
                        else if (keyInfo.license_Type == Utility.Enum.LicenseType.SUBSCRIPTION)
                        {
                            expiryDateInString = Utils.GetServerDate().Value.ToString(StringLookup.bx(-1712101394));
                        }
                        isStillInGracePeriod = !CheckExpiryDate(expiryDate.Value, expiryDateInString);
                        Utility.Common.SureLockInfo.Save(sureLockInfo);
                    }
                }
            }
            return isStillInGracePeriod;
        }

        /// <summary>
        /// A perpetual license uses the stored date, or the current time when none can be parsed,
        /// and writes that date back. A subscription uses the key's expiry with 2000 added to the
        /// year. Either date is cut to midnight and moved one month later.
        /// </summary>
        private static DateTime? GetAdjustedExipryDate(KeyInfo keyInfo, Utility.Model.SureLockInfoModel sureLockInfo)
        {
            DateTime? expiryDate = null;
            if (keyInfo != null && sureLockInfo != null)
            {
                if (keyInfo.license_Type == Utility.Enum.LicenseType.PERPETUAL)
                {
                    expiryDate = GetExpiredBuildDate(sureLockInfo);
                    sureLockInfo.ExpiredBuildDate = expiryDate.Value.ToString(StringLookup.bx(-1712101394));
                }
                else if (keyInfo.license_Type == Utility.Enum.LicenseType.SUBSCRIPTION)
                {
                    var expiryDateTemp = keyInfo.expiryDate;
                    expiryDate = new DateTime(expiryDateTemp.Year + 2000, expiryDateTemp.Month, expiryDateTemp.Day);
                }
                if (expiryDate.HasValue && expiryDate.HasValue)
                {
                    expiryDate = expiryDate.Value.Date.AddMonths(1);
                }
            }
            return expiryDate;
        }

        /// <summary>
        /// Falls back to the current time when nothing is stored or parsing fails, and logs any
        /// parse error.
        /// </summary>
        private static DateTime GetExpiredBuildDate(Utility.Model.SureLockInfoModel sureLockInfo)
        {
            var expiredBuildDate = DateTime.Now;
            try
            {
                if (sureLockInfo != null && !string.IsNullOrWhiteSpace(sureLockInfo.ExpiredBuildDate))
                {
                    var parsedDate = DateTime.ParseExact(sureLockInfo.ExpiredBuildDate, StringLookup.bx(-1712101347), CultureInfo.InvariantCulture, DateTimeStyles.None);
                    expiredBuildDate = parsedDate;
                }
            }
            catch (Exception ex)
            {
                Logger.Logger.LogException(ex);
            }
            return expiredBuildDate;
        }

        private static bool CheckExpiryDate(ShortDate expiryDate, String dtOfNow)
        {
            return CheckExpiryDate(new DateTime(expiryDate.Year + 2000, expiryDate.Month, expiryDate.Day), dtOfNow);
        }

        /// <summary>
        /// A key is expired only when its date is strictly earlier than the parsed reference date,
        /// and an unparseable reference counts as expired.
        /// </summary>
        private static bool CheckExpiryDate(DateTime expiryDate, String dtOfNow)
        {
            var isExpired = false;
            try
            {
                DateTime temp = DateTime.ParseExact(dtOfNow, StringLookup.bx(-1712101347), CultureInfo.InvariantCulture);
                if (DateTime.Compare(expiryDate, temp) < 0)
                {
                    isExpired = true;
                }
                else
                {
                    isExpired = false;
                }
            }
            catch (Exception)
            {
                return true;
            }
            return isExpired;
        }

        /// <summary>
        /// Any exception, including FormatException from the verifiers' date checks, is logged and
        /// becomes null. The increment turns the verifiers' month range of 0 to 11 into the 1 to 12
        /// range that DateTime needs.
        /// </summary>
        private static KeyInfo Verify(String LicKey, String RenewKey, String MacWifi, String MacBluetooth, String GUID)
        {
            try
            {
                KeyInfo keyInfo = VerifyAgainstMac(LicKey, RenewKey, MacWifi, MacBluetooth, GUID);
                if (keyInfo != null && !keyInfo.isVerified)
                {
                    keyInfo = VerifyWithNativeDll(LicKey, MacWifi, MacBluetooth, GUID);
                }
                if (keyInfo.expiryDate != null)
                    keyInfo.expiryDate.Month = keyInfo.expiryDate.Month + 1;
                return keyInfo;
            }
            catch (Exception ex)
            {
                Logger.Logger.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// The first call passes no device ID and only reads the key's device type. The key is then
        /// checked again with the matching Wi-Fi MAC, Bluetooth MAC or GUID, always with product ID
        /// 0. Any other type returns the first, unverified result.
        /// </summary>
        private static KeyInfo VerifyAgainstMac(String LicKey, String RenewKey, String MacWifi, String MacBluetooth, String GUID)
        {
            var keyInfo = KeyVerifier4.verifyKey(LicKey, RenewKey, null, Convert.ToInt32(0));
            switch (keyInfo.type)
            {
                case Utility.Enum.DeviceIDType.WIFI_MAC:
                    keyInfo = KeyVerifier4.verifyKey(LicKey, RenewKey, MacWifi, Convert.ToInt32(0));
                    break;
                case Utility.Enum.DeviceIDType.BT_MAC:
                    keyInfo = KeyVerifier4.verifyKey(LicKey, RenewKey, MacBluetooth, Convert.ToInt32(0));
                    break;
                case Utility.Enum.DeviceIDType.GUID:
                    keyInfo = KeyVerifier4.verifyKey(LicKey, RenewKey, GUID, Convert.ToInt32(0));
                    break;
            }
            return keyInfo;
        }

        /// <summary>
        /// Same two-step lookup with KeyVerifier2; the renewal key is not used here.
        /// </summary>
        private static KeyInfo VerifyWithNativeDll(String LicKey, String MacWifi, String MacBluetooth, String GUID)
        {
            var keyInfo = KeyVerifier2.verifyKey(LicKey, null, Convert.ToInt32(0));
            switch (keyInfo.type)
            {
                case Utility.Enum.DeviceIDType.WIFI_MAC:
                    keyInfo = KeyVerifier2.verifyKey(LicKey, MacWifi, Convert.ToInt32(0));
                    break;
                case Utility.Enum.DeviceIDType.BT_MAC:
                    keyInfo = KeyVerifier2.verifyKey(LicKey, MacBluetooth, Convert.ToInt32(0));
                    break;
                case Utility.Enum.DeviceIDType.GUID:
                    keyInfo = KeyVerifier2.verifyKey(LicKey, GUID, Convert.ToInt32(0));
                    break;
            }
            return keyInfo;
        }
    }
}
