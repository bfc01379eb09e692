/*
 * Encrypts a UTF-8 string with Triple DES in ECB mode with PKCS7 padding and returns Base64, and
 * reverses that. Both methods build the same 16-byte key from a fixed string, so a value decrypts
 * only when UseHashing matches the flag used to encrypt it.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public sealed class TripleDesCipher
{
    public static string EncryptTripleDes(string Message, bool UseHashing)
    {
        byte[] keyArray;
        byte[] msgArray = Encoding.UTF8.GetBytes(Message);

        string key = "SureLockKey&90";

        // With hashing, the MD5 digest of the key's UTF-8 bytes gives exactly 16 bytes, which is
        // the two-key Triple DES size.
        if (UseHashing)
        {
            MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
            keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes(key));
            hashmd5.Clear();
        }
        else
        {
            keyArray = Encoding.UTF8.GetBytes(key);
            // Without hashing, the raw key bytes are cut or zero-padded to 16, so both branches
            // hand the provider a legal key length.
            Array.Resize(ref keyArray, 16);
        }

        TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
        tdes.Key = keyArray;
        tdes.Mode = CipherMode.ECB;
        tdes.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = tdes.CreateEncryptor();
        // The whole message goes through one TransformFinalBlock call, which adds the padding, so
        // an empty message still yields one full 8-byte block.
        byte[] resultArray = cTransform.TransformFinalBlock(msgArray, 0, msgArray.Length);
        tdes.Clear();
        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    public static string DecryptTripleDes(string Message, bool UseHashing)
    {
        byte[] keyArray;
        // Text that is not Base64 throws FormatException here, and a wrong key or flag usually
        // fails the padding check in TransformFinalBlock.
        byte[] messageArray = Convert.FromBase64String(Message);
        string key = "SureLockKey&90";
        if (UseHashing)
        {
            MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
            keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes(key));
            hashmd5.Clear();
        }
        else
        {
            keyArray = Encoding.UTF8.GetBytes(key);
            Array.Resize(ref keyArray, 16);
        }

        TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
        tdes.Key = keyArray;
        tdes.Mode = CipherMode.ECB;
        tdes.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = tdes.CreateDecryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(messageArray, 0, messageArray.Length);
        tdes.Clear();
        return Encoding.UTF8.GetString(resultArray);
    }
}
