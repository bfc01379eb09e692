using Utility.Common;

namespace RegistrySettings
{
    /// <summary>
    /// Encrypts (decrypt false) or decrypts (decrypt true) the password stored in the registry.
    /// </summary>
    public static class PasswordCrypto
    {
        private const string Passphrase = "Start Kiosk";

        public static string Crypt(string text, bool decrypt)
        {
            return decrypt ? MD5.DecryptString(text, Passphrase) : MD5.EncryptString(text, Passphrase);
        }
    }
}
