/*
 * Decides whether this device is licensed by checking a stored license key against device
 * identifiers: wireless MACs first, then the other adapters' MACs, then a GUID read from the
 * registry. IsValid runs three steps in order: collect the identifiers, try the key stored in the
 * registry, then try a key read from a file on disk, but only if the registry key did not
 * validate. Once any step sets IsLicensed to true, it stays true. Exceptions are swallowed and
 * leave the result as it stands.
 */
using Microsoft.Win32;
using SureFox.Code.Logger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using Utility;
using Utility.Common;
using Utility.Enum;
using Utility.License;

namespace SureFox.Code
{
    public class DeviceLicense
    {
        private List<string> MacWifiList { get; set; }

        private List<string> MacBluetoothList { get; set; }

        private string GUID { get; set; }

        private string LicKey { get; set; }

        private string RenewKey { get; set; }

        private bool IsLicensed { get; set; }

        /// <summary>
        /// The order matters. ValidateLicense reads the MAC lists and GUID that
        /// GetDeviceInformation fills in, and if gathering that information throws, neither key is
        /// tried and the result is false.
        /// </summary>
        public bool IsValid()
        {
            try
            {
                GetDeviceInformation();
                IsDeviceLicensed();
                IsDeviceLicensedOffline();
            }
            catch (Exception ex)
            {
            }
            return IsLicensed;
        }

        private void GetDeviceInformation()
        {
            // Loopback and tunnel adapters are dropped, so they never count as device identifiers.
            IEnumerable<NetworkInterface> nics = NetworkInterface.GetAllNetworkInterfaces().Where(x => x.NetworkInterfaceType != NetworkInterfaceType.Loopback && x.NetworkInterfaceType != NetworkInterfaceType.Tunnel);

            List<NetworkInterface> wifiList = nics.Where(x => x.NetworkInterfaceType == NetworkInterfaceType.Wireless80211).ToList();
            // Every remaining non-wireless adapter, wired ones included, goes into the list that
            // is later checked as the Bluetooth MAC type.
            List<NetworkInterface> bluetoothList = nics.Except(wifiList).ToList();

            MacWifiList = Utility.Utils.GetMacAddress(wifiList);
            MacBluetoothList = Utility.Utils.GetMacAddress(bluetoothList);

            // Fetch GUID
            using (RegistryKey registryKeyCheck = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\selriren\SureLock"))
            {
                // A missing key or value leaves GUID null, and the GUID check then runs with a
                // null ID.
                if (registryKeyCheck != null)
                {
                    var guid = registryKeyCheck.GetValue("GUID");
                    if (guid != null)
                    {
                        GUID = guid.ToString();
                    }
                    registryKeyCheck.Close();
                }
            }
        }

        private void IsDeviceLicensed()
        {
            try
            {
                using (RegistryKey licenseRegistry = Registry.LocalMachine.OpenSubKey(@"Software\selriRen\SureLock"))
                {
                    if (licenseRegistry != null)
                    {
                        object licKey = licenseRegistry.GetValue("LicKey");
                        object renewKey = licenseRegistry.GetValue("RenewKey");
                        string activationCode = licenseRegistry.GetValue("ActivationCode")?.ToString();

                        // RenewKey is stored even when no license key exists, so the offline step
                        // uses it too.
                        if (renewKey != null)
                        {
                            RenewKey = renewKey.ToString();
                        }

                        // A null or empty LicKey skips validation here and leaves the decision to
                        // the offline file.
                        if (licKey != null && licKey.ToString() != string.Empty)
                        {
                            LicKey = licKey.ToString();

                            ValidateLicense();
                        }
                        licenseRegistry.Close();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void IsDeviceLicensedOffline()
        {
            // Runs only if the registry key did not validate. The file's full text then becomes
            // LicKey.
            if (!IsLicensed && File.Exists(@"C:\selriren_surelock.lic"))
            {
                string licenseText = File.ReadAllText(@"C:\selriren_surelock.lic");

                if (!string.IsNullOrWhiteSpace(licenseText))
                {
                    try
                    {
                        // The key is opened for writing, but the only use made of it is to check
                        // that it exists before validating. If opening it throws, the exception is
                        // swallowed and the file's key is never checked.
                        using (RegistryKey licenseRegistry = Registry.LocalMachine.OpenSubKey(@"Software\selriRen\SureLock", true))
                        {
                            if (licenseRegistry != null)
                            {
                                LicKey = licenseText;
                                ValidateLicense();
                                licenseRegistry.Close();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Stops at the first identifier that validates, trying each wireless MAC in order, then
        /// each other MAC, then the GUID. For example, if the second of two wireless MACs matches,
        /// the other list and the GUID are never checked.
        /// </summary>
        private void ValidateLicense()
        {
            // MacWifiList and MacBluetoothList must already have been filled by
            // GetDeviceInformation.
            for (int i = 0; i < MacWifiList.Count; i++)
            {
                string mac = MacWifiList[i];
                if (IsLicenseValid(mac, DeviceIDType.WIFI_MAC))
                {
                    IsLicensed = true;
                    break;
                }
            }

            if (!IsLicensed)
            {
                for (int i = 0; i < MacBluetoothList.Count; i++)
                {
                    string mac = MacBluetoothList[i];
                    if (IsLicenseValid(mac, DeviceIDType.BT_MAC))
                    {
                        IsLicensed = true;
                        break;
                    }
                }
            }

            if (!IsLicensed)
            {
                // This assignment replaces IsLicensed outright, but it only runs while IsLicensed
                // is false.
                IsLicensed = IsLicenseValid(GUID, DeviceIDType.GUID);
            }
        }

        /// <summary>
        /// Puts deviceID into the one slot that matches its type and leaves the other two empty, so
        /// each call checks one identifier.
        /// </summary>
        private bool IsLicenseValid(string deviceID, DeviceIDType deviceIDType)
        {
            string mac = string.Empty;
            string bluetoothMac = string.Empty;
            string surelockGUID = string.Empty;

            switch (deviceIDType)
            {
                case DeviceIDType.WIFI_MAC:
                    mac = deviceID;
                    break;

                case DeviceIDType.BT_MAC:
                    bluetoothMac = deviceID;
                    break;

                case DeviceIDType.GUID:
                    surelockGUID = deviceID;
                    break;
            }
            KeyInfo keyInfo = null;
            bool inGracePeriod = false;
            bool isValid = Verifier.IsLicenseValid(LicKey, RenewKey, mac, bluetoothMac, surelockGUID, out inGracePeriod, out keyInfo);

            // When the verifier reports a grace period, its answer is replaced by the grace-period
            // check on the returned key info, so that check alone decides.
            if (inGracePeriod)
            {
                isValid = Verifier.IsLicenseValidInGracePeriod(keyInfo);
            }

            return isValid;
        }
    }
}
