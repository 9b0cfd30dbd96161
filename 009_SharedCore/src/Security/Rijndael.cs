/*
 * Encrypts and decrypts byte arrays with the Rijndael cipher in CBC mode, using 256-bit blocks and
 * keys. The public pair hashes the caller's key with SHA-256 to get the cipher key, hashes that
 * again for the IV, then calls the private pair. A 4-byte length prefix written before the data
 * tells Decrypt how many bytes to return after padding.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Dravelin.SharedCore.Security
{
    public class Rijndael
    {
        public static byte[] Encrypt(byte[] data, byte[] key)
        {
            byte[] encrypted = null;
            // Null input gives null output without the key being used.
            if (data != null)
            {
                byte[] realKey = GetSHA256Hash(key);

                encrypted = Encrypt(data, realKey, GetSHA256Hash(realKey));
            }

            return encrypted;
        }

        public static byte[] Decrypt(byte[] data, byte[] key)
        {
            byte[] decrypted = null;
            if (data != null)
            {
                byte[] realKey = GetSHA256Hash(key);

                decrypted = Decrypt(data, realKey, GetSHA256Hash(realKey));
            }

            return decrypted;
        }

        private static byte[] Encrypt(byte[] data, byte[] rgbKey, byte[] rgbIV)
        {
            SymmetricAlgorithm rijndael = new RijndaelManaged();

            rijndael.Mode = CipherMode.CBC;
            rijndael.BlockSize = keySize;
            rijndael.KeySize = keySize;

            ICryptoTransform encryptor = rijndael.CreateEncryptor(rgbKey, rgbIV);

            MemoryStream ms = new MemoryStream();

            CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);

            // The prefix uses BitConverter byte order, so decryption must run with the same
            // endianness. For example, 10 data bytes become 14 plain bytes, padded to one 32-byte
            // block.
            byte[] dataLength = BitConverter.GetBytes(data.Length);
            cs.Write(dataLength, 0, dataLength.Length);
            cs.Write(data, 0, data.Length);

            // Writes the final padded block into ms; reading ms before this would miss it.
            cs.FlushFinalBlock();

            byte[] result = new byte[ms.Length];
            // GetBuffer can be longer than the written data, so only ms.Length bytes are copied.
            Array.Copy(ms.GetBuffer(), result, ms.Length);

            cs.Close();
            cs.Clear();

            rijndael.Clear();

            return result;
        }


        private static byte[] Decrypt(byte[] data, byte[] rgbKey, byte[] rgbIV)
        {
            // Input shorter than one 32-byte block returns a zero-length array instead of being
            // decrypted.
            if (data.Length < (keySize/8))
                return Encoding.Unicode.GetBytes("");

            SymmetricAlgorithm rijndael = new RijndaelManaged();

            rijndael.Mode = CipherMode.CBC;
            rijndael.BlockSize = keySize;
            rijndael.KeySize = keySize;

            ICryptoTransform decryptor = rijndael.CreateDecryptor(rgbKey, rgbIV);

            MemoryStream ms = new MemoryStream(data);

            CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);

            byte[] dataLength = new byte[4];
            cs.Read(dataLength, 0, 4);

            // The length read from the prefix sizes the result, regardless of how much padding
            // follows.
            int length = BitConverter.ToInt32(dataLength, 0);

            byte[] result = new byte[length];

            cs.Read(result, 0, length);

            cs.Close();
            cs.Clear();

            rijndael.Clear();

            return result;
        }

        static readonly int keySize = 256;
        static readonly SHA256 sha256 = SHA256.Create();

        public static byte[] GetSHA256Hash(byte[] b)
        {
            // A shared hash object is not safe for concurrent ComputeHash calls, so the calls are
            // serialized with the lock.
            lock (sha256) { return sha256.ComputeHash(b); }
        }
    }
}
