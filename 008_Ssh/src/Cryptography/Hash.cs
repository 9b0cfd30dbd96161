/*
 * Computes SHA-1 digests of strings, byte ranges or streams and returns them as lowercase
 * hexadecimal text. Every overload ends in either the stream path or the byte-range path. Both
 * paths share one private formatter, so a 20-byte digest always comes back as 40 characters.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Zalvitec.Cryptography
{
    public class Hash
    {
        public static string Compute(string input)
        {
            // The bytes hashed are those produced by Encoding.Default, so callers comparing
            // digests must encode their text the same way.
            return Compute(Encoding.Default.GetBytes(input));
        }

        public static string Compute(byte[] input)
        {
            return Compute(input, 0, input.Length);
        }

        public static string Compute(Stream input)
        {
            SHA1 sha1 = SHA1.Create();
            byte[] result = sha1.ComputeHash(input);
            return __ToHexString(result);
        }

        public static string Compute(byte[] input, int offset, int count)
        {
            SHA1 sha1 = SHA1.Create();
            byte[] result = sha1.ComputeHash(input, offset, count);
            return __ToHexString(result);
        }

        private static string __ToHexString(byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            
            for (int i = 0; i < data.Length; i++)
            {
                // The x2 format pads each byte to two lowercase digits, so 0x0A becomes 0a and the
                // output stays fixed width.
                sb.Append(data[i].ToString("x2"));
            }

            return sb.ToString();
        }
    }
}
