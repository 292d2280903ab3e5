/*
 * Hashes a string's UTF-8 bytes with SHA-256 and returns the 32-byte digest as uppercase hex. Null
 * is hashed the same as an empty string.
 */
using System.Security.Cryptography;
using System.Text;

namespace MiveDor.Cashier.Infrastructure.Security
{
    /// <summary>
    /// SHA-256工具
    /// </summary>
    public static class SHA256Util
    {
        /// <summary>
        /// 字符串按UTF-8编码的SHA-256摘要（64位十六进制，大写）
        /// </summary>
        public static string SHA256EncryptString(string input)
        {
            using (var sha256 = SHA256.Create())
            {
                var hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(input ?? string.Empty));
                var sb = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    // X2 writes two uppercase digits per byte and keeps the leading zero (10
                    // becomes 0A), so the result is always 64 characters.
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString();
            }
        }
    }
}
