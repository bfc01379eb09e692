using System;
using System.Text;
using System.Security.Cryptography;
using System.Security;

namespace Utility.Common
{  
    /// <summary>
    /// Both methods must derive the key, mode and padding the same way, or text encrypted by one
    /// will not decrypt in the other.
    /// </summary>
    public class MD5
    {
        //------------------------------------------------------------
        //Encrypt and decrypt data using Triple DES and MD5
        //------------------------------------------------------------        
        public static string EncryptString(string Message, string Passphrase)
        {
            byte[] Result;
            byte[] data;
            UTF8Encoding UTF8 = new UTF8Encoding();

            //step-1: We are using a Hash to generate a key.MD5
            MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();
            // MD5 yields 16 bytes, which TripleDES accepts as a two-part 128-bit key, so any
            // passphrase length maps to a usable key.
            byte[] TDESKey = MD5.ComputeHash(UTF8.GetBytes(Passphrase));

            // step-2: Create a new TripleDES service provider
            TripleDESCryptoServiceProvider TDESAlgorithm = new TripleDESCryptoServiceProvider();

            // step-3: TDESKey is the Key for the TripleDES Encryption. We have to generate a hash value with MD5 to use it as a Key
            TDESAlgorithm.Key = TDESKey;

            // ECB uses no IV, so the Base64 text alone is enough to decrypt.
            TDESAlgorithm.Mode = CipherMode.ECB;
            // PKCS7 pads to 8-byte blocks: a 5-byte message becomes 8 bytes and an 8-byte one
            // becomes 16 (24 Base64 characters).
            TDESAlgorithm.Padding = PaddingMode.PKCS7;

            data = UTF8.GetBytes(Message);

            try
            {
                ICryptoTransform Encryptor = TDESAlgorithm.CreateEncryptor();
                Result = Encryptor.TransformFinalBlock(data, 0, data.Length);
            }
            finally
            {
                // Clear the TripleDes and Hashprovider services of any sensitive information
                TDESAlgorithm.Clear();
                MD5.Clear();
            }
            // step-4: Return the encrypted string as a base64 encoded string
            return Convert.ToBase64String(Result);
        }

        public static string DecryptString(string Message, string Passphrase)
        {
            byte[] Result;
            byte[] data;
            UTF8Encoding UTF8 = new UTF8Encoding();

            //step-1: We are using an Hash to generate a key.
            MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();
            byte[] TDESKey = MD5.ComputeHash(UTF8.GetBytes(Passphrase));

            // step-2: Create a new TripleDES service provider
            TripleDESCryptoServiceProvider TDESAlgorithm = new TripleDESCryptoServiceProvider();

            // step-3: TDESKey is the Key for the TripleDES Encryption. We have to generate a hash value with MD5 to use it as a Key
            TDESAlgorithm.Key = TDESKey;

            TDESAlgorithm.Mode = CipherMode.ECB;
            TDESAlgorithm.Padding = PaddingMode.PKCS7;

            // Input that is not Base64 throws FormatException here. A wrong passphrase usually
            // fails the padding check in TransformFinalBlock and throws instead of returning text.
            data = Convert.FromBase64String(Message);
            try
            {
                ICryptoTransform Decryptor = TDESAlgorithm.CreateDecryptor();
                Result = Decryptor.TransformFinalBlock(data, 0, data.Length);
            }
            finally
            {
                // Clear the TripleDes and Hashprovider services of any sensitive information
                TDESAlgorithm.Clear();
                MD5.Clear();
            }
            // step-4: Return the decrypted string
            return UTF8.GetString(Result);
        }
    }
}
