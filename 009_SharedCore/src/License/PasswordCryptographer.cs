/*
 * Encrypts and decrypts password strings with DES under one fixed key and IV: ASCII bytes are
 * encrypted and Base64 encoded, and decryption reverses those steps. Both methods catch every
 * exception and return an empty string, so a null input, bad Base64 or wrong padding looks the
 * same as an empty password.
 */
namespace Dravelin.SharedCore.License
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    using Dravelin.SharedCore.License;

    public static class PasswordCryptographer
    {
        #region Fields (2) 

        /// <summary>
        /// Both are eight ASCII bytes, the key and block size DES requires; changing either makes
        /// earlier encrypted values unreadable.
        /// </summary>
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("IVPLACE0");
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("KEYPLAC0");

        #endregion Fields 

        #region Methods (2) 

        // Public Methods (2) 

        public static string EncryptPassword(string password)
        {
            try
            {
                var des = new DESCryptoServiceProvider();
                var enc = des.CreateEncryptor(Key, IV);
                byte[] passwordBytes = Encoding.ASCII.GetBytes(password);

                // Provider defaults apply (CBC with PKCS7 padding), so even an empty password
                // yields one eight-byte block, twelve Base64 characters.
                passwordBytes = enc.TransformFinalBlock(passwordBytes, 0, passwordBytes.Length);
                return Convert.ToBase64String(passwordBytes);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static string DecryptPassword(string password)
        {
            try
            {
                var des = new DESCryptoServiceProvider();
                var desDecrypt = des.CreateDecryptor(Key, IV);

                byte[] temp = Convert.FromBase64String(password);
                temp = desDecrypt.TransformFinalBlock(temp, 0, temp.Length);

                return Encoding.ASCII.GetString(temp);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        #endregion Methods 
    }
}
