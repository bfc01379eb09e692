using Microsoft.Win32;
using RegistrySettings;
using System;
using Utility.Logger;

namespace StartKiosk
{
    /// <summary>
    /// Saves the credentials and options where RegistrySettings.SettingsWindow loads them from.
    /// </summary>
    public static class SessionSettings
    {
        public static bool Apply(string user, string password, string domain, bool option, bool startOption)
        {
            try
            {
                using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (var key = baseKey.CreateSubKey(StringTable.bn(1835064846)))
                using (var accountKey = Registry.LocalMachine.CreateSubKey(StringTable.bn(1835064939)))
                {
                    Save(key, accountKey, user, password, domain, option, startOption);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }
        }

        public static void Save(RegistryKey key, RegistryKey accountKey, string user, string password, string domain, bool option, bool startOption)
        {
            key.SetValue(StringTable.bn(1835064460), user);
            key.SetValue(StringTable.bn(1835064919), PasswordCrypto.Crypt(password, false));
            key.SetValue(StringTable.bn(1835064920), domain);
            key.SetValue(StringTable.bn(1835064878), StringTable.bn(startOption ? 1835064206 : 1835063929));
            SetOption(accountKey, option);
        }

        /// <summary>
        /// Called when the option is toggled, with true when it is cleared.
        /// </summary>
        public static bool TrySetOption(bool cleared)
        {
            try
            {
                using (var accountKey = Registry.LocalMachine.CreateSubKey(StringTable.bn(1835064939)))
                {
                    SetOption(accountKey, !cleared);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }
        }

        private static void SetOption(RegistryKey accountKey, bool option)
        {
            accountKey.SetValue(StringTable.bn(1835065259), StringTable.bn(option ? 1835065298 : 1835065290));
        }
    }
}
