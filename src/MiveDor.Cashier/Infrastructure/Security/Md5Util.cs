/*
 * Forwards MD5 digests and parameter signing to Common.Share.Md5Helper, and password digests to
 * Helper.Md5Helper.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Common.Share;

namespace MiveDor.Cashier.Infrastructure.Security
{
    /// <summary>
    /// MD5工具，摘要与签名由Common.Share.Md5Helper计算
    /// </summary>
    public static class Md5Util
    {
        /// <summary>
        /// MD5（32位十六进制）
        /// </summary>
        public static string Md5(string input, bool upperCase = false)
        {
            return Md5Helper.Md5(input, upperCase);
        }

        /// <summary>
        /// MD5的前16位
        /// </summary>
        public static string Md5_16(string input)
        {
            return Md5Helper.Md5_16(input);
        }

        public static string GetMD5WithString(string input, bool upperCase = false)
        {
            return Md5Helper.GetMD5WithString(input, upperCase);
        }

        /// <summary>
        /// 参数签名（key_sign）
        /// </summary>
        public static string Md5Encryption(Dictionary<string, string> dic, string token)
        {
            // token is passed through together with the parameter dictionary; the signing rule
            // lives in Md5Helper.
            return Md5Helper.Md5Encryption(dic, token);
        }

        /// <summary>
        /// 本地保存的密码摘要（离线登录校验用）
        /// </summary>
        public static string Md5ForPassword(string password, bool upperCase = false)
        {
            // This uses a different Md5Helper from the other methods; a null password is hashed as
            // empty.
            var result = Helper.Md5Helper.PassWordMd5(password ?? string.Empty);
            // Only the upper-case option changes the helper's output, via ToUpperInvariant;
            // otherwise it is returned unchanged.
            return upperCase ? result.ToUpperInvariant() : result;
        }
    }
}
