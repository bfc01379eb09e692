/*
 * Queries Windows BitLocker volumes through WMI and uses the matching volume's methods to report
 * whether it is protected, unlock it with a passphrase, and set up or remove automatic unlocking.
 * IsDriveBitLocked must run first, because it is the only code here that sets DriverLetter, and
 * every other method finds its volume by comparing each instance's DriveLetter with that stored
 * value. Each public method builds its own impersonating connection to the
 * MicrosoftVolumeEncryption namespace and walks all Win32_EncryptableVolume instances. Errors are
 * caught and logged, and the method then returns its failure value. AutoUnlockDrive calls
 * GetKeyProtectorIds and, on failure, DisableAutoUnlock.
 */
using System;
using System.Management;
using Utility.Logger;
namespace BitlockerUtility
{
    /// <summary>
    /// Bitlocker class.
    /// </summary>
    public class Bitlocker
    {
        /// <summary>
        /// Holds the drive letter with its trailing colon, for example "E:", in the same form WMI
        /// reports in DriveLetter.
        /// </summary>
        private string driveLetter;

        /// <summary>
        /// Drive letter.
        /// </summary>
        public string DriverLetter
        {
            get { return driveLetter; }
            set { driveLetter = value; }
        }

        /// <summary>
        /// Check whether Drive is Bitlocked or not.
        /// </summary>
        /// <param name="driveLetter">Drive Letter.</param>
        /// <param name="protectionStatus">Protection Status.</param>
        /// <returns>Status of drive whether Bitlocked or not</returns>
        public Boolean IsDriveBitLocked(string driveLetter, out UInt32 protectionStatus)
        {
            // Stays false, so any path that does not return early reports the drive as not locked.
            bool status = false;
            protectionStatus = 0;

            try
            {
                // The letter is stored with a colon appended, so callers pass a bare letter: "E"
                // becomes "E:". Passing "E:" would give "E::", which matches no volume.
                driveLetter += @":";
                DriverLetter = driveLetter;

                var nameSpace = new ManagementPath
                {
                    NamespacePath = @"ROOT\CIMV2\Security\MicrosoftVolumeEncryption",
                    ClassName = @"Win32_EncryptableVolume"
                };
                var scope = new ManagementScope(nameSpace, new System.Management.ConnectionOptions()
                {
                    Impersonation = ImpersonationLevel.Impersonate
                });

                var objBitLocker = new ManagementClass(scope, nameSpace, new ObjectGetOptions());
                bool automaticUnlock = false;
                // Volumes with no DriveLetter, such as unmounted ones, are skipped by the null
                // check before the comparison.
                foreach (ManagementObject bitLocker in objBitLocker.GetInstances())
                {
                    if (bitLocker["DriveLetter"] != null && bitLocker["DriveLetter"].Equals(DriverLetter))
                    {
                        var parameters = bitLocker.GetMethodParameters("GetLockStatus");
                        // GetLockStatus is called before ProtectionStatus is read, but its result
                        // is used only after that read, in the combined test below.
                        var result = bitLocker.InvokeMethod("GetLockStatus", parameters, null);

                        // Protection Status will be 0 if UnPrtected or if Protection is Suspended
                        // Protection Status will be 1 if Protected.
                        // Protection Status will be 2 if Protecetion Status is unknown
                        protectionStatus = (UInt32)bitLocker["ProtectionStatus"];

                        // Convert.ToBoolean turns any nonzero LockStatus into true, so a volume
                        // reported as locked counts as protected even when ProtectionStatus is 0.
                        if (result["LockStatus"] != null)
                        {
                            automaticUnlock = Convert.ToBoolean(result["LockStatus"]);
                        }

                        // Gives true for a ProtectionStatus of 1 or 2, or for a locked volume.
                        // Example: status 0 with LockStatus 1 returns true, while status 0 with
                        // LockStatus 0 keeps scanning and finally returns false.
                        if ((protectionStatus == 1) || (protectionStatus == 2) || automaticUnlock == true)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // After an exception, protectionStatus keeps whatever value was assigned before
                // the failure, which is 0 if no volume was read.
                Logger.LogException(exp);
            }

            return status;
        }

        /// <summary>
        /// Unlock the Bitlocked drive.
        /// </summary>
        /// <param name="passphrase">Passphrase.</param>
        /// <returns>1 if success.</returns>
        public int UnlockDrive(string passphrase)
        {
            // Returns 1 only when UnlockWithPassPhrase on the volume matching DriverLetter returns
            // 0. It returns 0 for a wrong passphrase, for no matching volume, and after any logged
            // exception.
            try
            {
                var nameSpace = new ManagementPath
                {
                    NamespacePath = @"ROOT\CIMV2\Security\MicrosoftVolumeEncryption",
                    ClassName = @"Win32_EncryptableVolume"
                };
                var scope = new ManagementScope(nameSpace, new System.Management.ConnectionOptions()
                {
                    Impersonation = ImpersonationLevel.Impersonate
                });

                var objBitLocker = new ManagementClass(scope, nameSpace, new ObjectGetOptions());
                using (var objBitLockerEnm = objBitLocker.GetInstances().GetEnumerator())
                {
                    ManagementObject bitLocker;
                    while (objBitLockerEnm.MoveNext())
                    {
                        bitLocker = (ManagementObject)objBitLockerEnm.Current;

                        // Volumes without a drive letter cannot match and would otherwise make the
                        // Equals call throw on null.
                        if (bitLocker["DriveLetter"] == null)
                        {
                            continue;
                        }

                        if (bitLocker["DriveLetter"].Equals(DriverLetter))
                        {
                            // This InvokeMethod overload returns the WMI method's own return
                            // value, and 0 means success. On a nonzero result the loop goes on to
                            // any other instance with the same letter.
                            uint result = Convert.ToUInt32(bitLocker.InvokeMethod("UnlockWithPassPhrase", new Object[] { passphrase }));
                            if (result == 0)
                            {
                                return 1;
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.LogException(exp);
            }

            return 0;
        }

        /// <summary>
        /// Get Key Protector Ids.
        /// </summary>
        /// <param name="mo">Managment Object</param>
        /// <returns>ID of key protector.</returns>
        private String[] GetKeyProtectorIds(ManagementObject mo)
        {
            // Asks the volume for key protectors of type 2 and returns their IDs. It returns null
            // when the output has no ID array or when a call throws, and callers must handle both
            // null and an empty array.
            try
            {
                var getKeyProtectorParams = mo.GetMethodParameters("GetKeyProtectors");
                getKeyProtectorParams["KeyProtectorType"] = 2 /* External Key */;
                var keyProtectorType = mo.InvokeMethod("GetKeyProtectors", getKeyProtectorParams, null);

                if (keyProtectorType["volumeKeyProtectorID"] != null)
                {
                    var keyProtectorIds = (string[])keyProtectorType["volumeKeyProtectorID"];
                    string[] keyProtector = keyProtectorIds;

                    // If the list is empty, the code tries GetKeyProtectorNumberByType. When that
                    // gives no ID either, the empty array from the first call is returned.
                    if ((keyProtectorIds.Length <= 0))
                    {
                        var numKeyProtectorParams = mo.GetMethodParameters("GetKeyProtectorNumberByType");
                        numKeyProtectorParams["KeyProtectorType"] = @"ExternalKey";
                        var numKeyProtector = mo.InvokeMethod("GetKeyProtectorNumberByType", numKeyProtectorParams, null);
                        if (numKeyProtector["volumeKeyProtectorID"] != null)
                        {
                            // Wraps the single ID in an array so that callers can always read the
                            // result as a list.
                            keyProtector = new[] { numKeyProtector["volumeKeyProtectorID"] as string };
                        }
                    }

                    return keyProtector;
                }
            }
            catch (Exception exp)
            {
                Logger.LogException(exp);
            }

            return null;
        }

        /// <summary>
        /// Auto unlock the Bitlocked drive.
        /// </summary>
        /// <param name="passphrase">Passphrase.</param>
        /// <returns>1 if success.</returns>
        public int AutoUnlockDrive(string passphrase)
        {
            // Returns 1 after unlocking and enabling auto-unlock, 2 when unlocking worked but
            // EnableAutoUnlock failed and cleanup was tried, and 0 in every other case.
            try
            {
                var nameSpace = new ManagementPath
                {
                    NamespacePath = @"ROOT\CIMV2\Security\MicrosoftVolumeEncryption",
                    ClassName = @"Win32_EncryptableVolume"
                };
                var scope = new ManagementScope(nameSpace, new System.Management.ConnectionOptions() { Impersonation = ImpersonationLevel.Impersonate });

                var objBitLocker = new ManagementClass(scope, nameSpace, new ObjectGetOptions());
                using (var objBitLockerEnm = objBitLocker.GetInstances().GetEnumerator())
                {
                    ManagementObject bitLocker;
                    while (objBitLockerEnm.MoveNext())
                    {
                        bitLocker = (ManagementObject)objBitLockerEnm.Current;

                        if (bitLocker["DriveLetter"] == null)
                        {
                            continue;
                        }

                        if (bitLocker["DriveLetter"].Equals(DriverLetter))
                        {
                            uint result = Convert.ToUInt32(bitLocker.InvokeMethod("UnlockWithPassPhrase", new Object[] { passphrase }));
                            // Auto-unlock is set up only after a successful passphrase unlock. If
                            // the volume has no usable protector ID, the loop goes on and the
                            // method ends with 0 even though the drive is now unlocked.
                            if (result == 0)
                            {
                                String[] keyProtectorStrings = GetKeyProtectorIds(bitLocker);
                                if ((keyProtectorStrings != null) && (keyProtectorStrings.Length > 0))
                                {
                                    // Only the first protector ID is passed to EnableAutoUnlock.
                                    uint enableAutoUnlockStatus = Convert.ToUInt32(bitLocker.InvokeMethod("EnableAutoUnlock", new Object[] { keyProtectorStrings[0] }));

                                    if (enableAutoUnlockStatus != 0)
                                    {
                                        // Tries to clear any partial auto-unlock state before the
                                        // method reports 2. Any failure there is only logged.
                                        DisableAutoUnlock(DriverLetter);
                                        return 2;
                                    }

                                    return 1;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.LogException(exp);
            }

            return 0;
        }

        private void DisableAutoUnlock(string driveletter)
        {
            // Stays empty for return codes that the switch does not list, so an empty message is
            // logged in that case.
            string errorMsg = string.Empty;
            try
            {
                var nameSpace = new ManagementPath
                {
                    NamespacePath = @"ROOT\CIMV2\Security\MicrosoftVolumeEncryption",
                    ClassName = @"Win32_EncryptableVolume"
                };
                var scope = new ManagementScope(nameSpace, new System.Management.ConnectionOptions()
                {
                    Impersonation = ImpersonationLevel.Impersonate
                });

                var objBitLocker = new ManagementClass(scope, nameSpace, new ObjectGetOptions());
                foreach (ManagementObject bitLocker in objBitLocker.GetInstances())
                {
                    if (bitLocker["DriveLetter"] == null)
                    {
                        continue;
                    }

                    // The volume is chosen by the DriverLetter property, not by the driveletter
                    // argument.
                    if (bitLocker["DriveLetter"].Equals(DriverLetter))
                    {
                        UInt32 DriveLockStatus = (UInt32)bitLocker["ProtectionStatus"];
                        // Auto-unlock is disabled only when ProtectionStatus is 1. Volumes that
                        // are unprotected, suspended or unknown are left alone.
                        if (DriveLockStatus == 1)
                        {
                            using (var parameters = bitLocker.GetMethodParameters("DisableAutoUnlock"))
                            {
                                // The false flag asks WMI not to force the removal.
                                parameters["ForceDisableAutoUnlock"] = false;
                                using (var result = bitLocker.InvokeMethod("DisableAutoUnlock", parameters, null))
                                {
                                    // The unboxing cast expects ReturnValue as a UInt32 and throws
                                    // otherwise. That exception is caught and logged below.
                                    UInt32 enableSDDLStatus = (UInt32)result["ReturnValue"];
                                    switch (enableSDDLStatus)
                                    {
                                        case (UInt32)0:
                                            errorMsg = "Auto Unlock key deleted successfully.";
                                            break;
                                        case 0x80070005:
                                            errorMsg = "Failed to Automatic disable unlock.(Unknown failure.)";
                                            break;
                                        case 0x80310001:
                                            errorMsg = "This drive cannot automatically unlock.";
                                            break;
                                        case 0x80310021:
                                            errorMsg = "The size of the backup datum was less than the minimum expected value.";
                                            break;
                                        case 0x80310022:
                                            errorMsg = "Failed to disable automatic unlock.";
                                            break;
                                    }

                                    Logger.LogMessage(errorMsg);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.LogException(exp);
            }
        }
    }
}
