using System;
using System.Security.Cryptography;
using System.Text;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    public class Md5Helper
    {
        /// <summary>
        /// The result is each hash byte as unsigned decimal text with no separators, e.g. bytes
        /// 0x0A and 0xFF give "10255". Length varies between 16 and 48 characters.
        /// </summary>
        public static string PassWordMd5(string str)
        {

            MD5 md5 = MD5.Create();
            byte[] ms = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in ms)
            {
                sb.Append(b.ToString("x2"));

            }
            // The hex round trip returns the same bytes as ms, so the hex case has no effect.
            return ByteArrayToString(Hex2Bytes(sb.ToString()));
        }

        public static string GetMD5Hash(string str)
        {
            // Create a new instance of the MD5 object.
            using (MD5 md5 = MD5.Create())
            {
                // Convert the input string to a byte array and compute the hash.
                byte[] data = md5.ComputeHash(Encoding.UTF8.GetBytes(str));

                // Create a new Stringbuilder to collect the bytes
                // and create a string.
                StringBuilder sBuilder = new StringBuilder();

                // Loop through each byte of the hashed data 
                // and format each one as a hexadecimal string.
                foreach (byte t in data)
                {
                    // Uppercase hex, two digits per byte, 32 characters in all.
                    sBuilder.AppendFormat("{0:X2}", t);
                }

                // Return the hexadecimal string.
                return sBuilder.ToString();
            }
        }

        private static byte[] Hex2Bytes(string hex)
        {
            // Expects an even-length string. An odd trailing character is ignored.
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }

            return bytes;

        }
        private static string ByteArrayToString(byte[] b)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < b.Length; i++)
            {
                builder.Append(ByteToNumString(b[i]));
            }

            return builder.ToString();
        }

        private static string ByteToNumString(byte b)
        {
            int retVal = b;
            if (retVal < 0)
            {

                retVal += 256;
            }

            return retVal.ToString();

        }
    }
}
