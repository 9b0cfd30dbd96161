/*
 * Turns strings into encrypted bytes and back using UTF-16 text, either through ProtectedData with
 * caller entropy and scope, or through Rijndael with a password. Null or empty strings encrypt to
 * null, and null or empty byte arrays decrypt to an empty string, so an empty string round-trips
 * to empty.
 */
using System.Text;
using System.Security.Cryptography;

namespace Dravelin.SharedCore.Security
{
	public static class CryptingHelper
	{
		public static byte[] Encrypt(string value,byte[] entropy, DataProtectionScope scope)
		{
			if (!string.IsNullOrEmpty(value))
				return ProtectedData.Protect(Encoding.Unicode.GetBytes(value), entropy, scope);

			return null;
		}

		public static string Decrypt(byte[] cryptedValue, byte[] entropy, DataProtectionScope scope)
		{
			if (cryptedValue != null && cryptedValue.Length > 0)
				return Encoding.Unicode.GetString(ProtectedData.Unprotect(cryptedValue, entropy, scope));

			return string.Empty;
		}

		public static byte[] EncryptStringRj(string value, byte[] password)
		{
			if (!string.IsNullOrEmpty(value))
				return Rijndael.Encrypt(Encoding.Unicode.GetBytes(value), password);

			return null;
		}

		public static string DecryptStringRj(byte[] cryptedValue, byte[] password)
		{
			if (cryptedValue != null && cryptedValue.Length > 0)
				return Encoding.Unicode.GetString(Rijndael.Decrypt(cryptedValue, password));

			return string.Empty;
		}
    }
}
