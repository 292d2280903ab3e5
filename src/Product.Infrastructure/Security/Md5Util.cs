/*
 * Turns strings and key/value dictionaries into MD5 hex digests by hashing the UTF-8 bytes of the
 * input. Md5 and GetMD5WithString give the same digest, and Md5_16 shortens Md5's result. The two
 * dictionary methods build a key=value& signing string in ordinal key order, append a final
 * credential pair, and return uppercase hex. They differ in how null values are handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Product.Infrastructure.Security
{
    public static class Md5Util
    {
        /// <summary>
        /// Md5加密方法
        /// </summary>
        /// <param name="input">待加密字符串</param>
        /// <param name="upperCase">是否转大写</param>
        /// <returns>加密后字符串</returns>
        public static string Md5(string input, bool upperCase = false)
        {
            // A null input yields null rather than a hash, but an empty string is hashed normally.
            if (input == null)
            {
                return null;
            }
            MD5 md5Hash = MD5.Create();
            byte[] sbPlat = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
            StringBuilder sbuilder = new StringBuilder();
            // The x2 format writes each byte as two lowercase hex digits, so 0x0A becomes "0a" and
            // the 16-byte digest always gives 32 characters.
            for (int i = 0; i < sbPlat.Length; i++)
            {
                //转换为16进制  
                sbuilder.Append(sbPlat[i].ToString("x2"));
            }
            string result = sbuilder.ToString();
            if (upperCase)
            {
                result = result.ToUpper();
            }

            return result;
        }

        /// <summary>
        /// Md5加密方法取前16位
        /// </summary>
        /// <param name="str">待加密字符串</param>
        /// <returns>加密后字符串的16位</returns>
        public static String Md5_16(String str)
        {
            // Null and empty input are returned as given, so an empty string yields an empty
            // string here even though Md5 would hash it.
            if (String.IsNullOrEmpty(str))
            {
                return str;
            }
            // Keeps the first 16 lowercase hex characters, which are the first 8 bytes of the
            // digest.
            return Md5(str).Substring(0, 16);
        }

        /// <summary>
        /// MD5加密
        /// </summary>
        /// <param name="input"></param>
        /// <param name="upperCase"></param>
        /// <returns></returns>
        public static string GetMD5WithString(string input, bool upperCase = false)
        {
            if (input == null)
            {
                return null;
            }

            //创建md5对象
            MD5CryptoServiceProvider md5Hash = new MD5CryptoServiceProvider();

            //计算出md5
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

            //将byte数组转成16进制的string
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                builder.Append(data[i].ToString("x2"));
            }
            var result = builder.ToString();
            if (upperCase)
            {
                result = result.ToUpper();
            }
            return result;
        }

        /// <summary>
        /// Md5加密,字典排序加密 
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static string Md5Encryption(Dictionary<string, string> dic, string token)
        {
            //. 将所有参数按拼接起来
            StringBuilder sb = new StringBuilder();

            //把字典按梓母排序
            dic = dic.OrderBy(a => a.Key, StringComparer.Ordinal)
                      .ToDictionary(o => o.Key, p => p.Value); ;

            foreach (KeyValuePair<string, string> temp in dic)
            {
                // Null values are left out entirely, so {b:"2", a:"1", c:null} with token "t"
                // hashes "a=1&b=2&access_token=t"; the ordinal sort places "Zeta" before "alpha".
                if (temp.Value != null)
                {
                    sb.Append(temp.Key + "=" + temp.Value + "&");
                }
            }

            // 补充请求传的accessToken
            sb.Append("access_token=" +token);

            //进行MD5加密
            var md5 = MD5.Create();  // 实例化一个md5对像  
            var bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(sb.ToString()));    // 加密后是一个字节类型的数组
            StringBuilder sBuilder = new StringBuilder();
            foreach (var item in bytes)
            {
                sBuilder.Append(item.ToString("x2"));  // 将字符串格式的加密结果
            }

            // Upper-cased, unlike Md5's default lowercase output.
            return sBuilder.ToString().ToUpper();
        }

        /// <summary>
        /// 生成秘钥MD5加密
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string Md5ParseSign(Dictionary<string, string> dic, string key)
        {
            //. 将所有参数按拼接起来
            IOrderedEnumerable<KeyValuePair<string, string>> dicOrder = dic.OrderBy(objDic => objDic.Key, StringComparer.Ordinal);

            StringBuilder sb = new StringBuilder();
            // Unlike Md5Encryption, null values are not skipped: a null value appends "k=&", so
            // that key still takes part in the signature.
            foreach (var item in dicOrder)
            {
                string k = item.Key;
                string v = item.Value;
                sb.Append(k + "=" + v + "&");
            }
            // The secret becomes the last pair after the final ampersand, so {b:"2", a:"1"} with
            // key "s" hashes "a=1&b=2&key=s".
            sb.Append("key=" + key);
            //进行MD5加密
            var md5 = MD5.Create();  // 实例化一个md5对像  
            var bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(sb.ToString()));    // 加密后是一个字节类型的数组
            StringBuilder sBuilder = new StringBuilder();
            foreach (var item in bytes)
            {
                sBuilder.Append(item.ToString("x2"));  // 将字符串格式的加密结果
            }

            return sBuilder.ToString().ToUpper();
        }
    }
}
