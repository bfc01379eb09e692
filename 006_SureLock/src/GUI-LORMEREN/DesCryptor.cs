using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// DES helper that derives its key and IV from a password and a salt
/// </summary>
public sealed class DesCryptor
{
    private byte[] key = new byte[8];
    private byte[] iv = new byte[8];
    private DESCryptoServiceProvider des = new DESCryptoServiceProvider();

    /// <summary>
    /// Initialize must run before the transforms use a derived key.
    /// </summary>
    public DesCryptor()
    {
    }

    public DesCryptor(string password, byte[] salt, int iterations, int blocks)
    {
        Initialize(password, salt, iterations, blocks);
    }

    /// <summary>
    /// Returns the internal array, so changing it changes later transforms.
    /// </summary>
    public byte[] Key
    {
        get { return key; }
    }

    public byte[] GetIv()
    {
        return iv;
    }

    public ICryptoTransform CreateEncryptor()
    {
        return des.CreateEncryptor(key, iv);
    }

    public ICryptoTransform CreateDecryptor()
    {
        return des.CreateDecryptor(key, iv);
    }

    /// <summary>
    /// Derives the key and the IV from the password and the salt
    /// </summary>
    /// <param name="password">The password</param>
    /// <param name="salt">The salt appended to the password</param>
    /// <param name="iterations">Number of hash rounds per block</param>
    /// <param name="blocks">Number of derived hash blocks</param>
    /// <returns>An encryptor built on the derived key and IV</returns>
    public ICryptoTransform Initialize(string password, byte[] salt, int iterations, int blocks)
    {
        const int hashSize = 16;
        // Each block holds one 16-byte MD5 digest, so blocks=1 gives 16 bytes, exactly the 8-byte
        // key plus the 8-byte IV; blocks=2 gives 32, of which only the first 16 are used.
        byte[] derived = new byte[hashSize * blocks];
        byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
        byte[] data = new byte[passwordBytes.Length + salt.Length];
        Array.Copy(passwordBytes, data, passwordBytes.Length);
        Array.Copy(salt, 0, data, passwordBytes.Length, salt.Length);

        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] hash = null;
        byte[] buffer = new byte[hashSize + data.Length];
        for (int block = 0; block < blocks; block++)
        {
            if (block == 0)
            {
                hash = data;
            }
            else
            {
                // previous hash followed by the password and salt
                Array.Copy(hash, buffer, hash.Length);
                Array.Copy(data, 0, buffer, hash.Length, data.Length);
                // Reusing buffer is safe because ComputeHash returns a new array.
                hash = buffer;
            }
            // Iterations must be at least 1, so that each block copied into derived is a 16-byte
            // digest rather than the raw password and salt.
            for (int i = 0; i < iterations; i++)
            {
                hash = md5.ComputeHash(hash);
            }
            Array.Copy(hash, 0, derived, block * hashSize, hash.Length);
        }

        // first 8 bytes => key, next 8 bytes => IV
        Array.Copy(derived, 0, key, 0, 8);
        Array.Copy(derived, 8, iv, 0, 8);
        return CreateEncryptor();
    }
}
