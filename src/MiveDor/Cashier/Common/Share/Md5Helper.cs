/*
 * Produces MD5 hex digests of UTF-8 text and request signatures. The plain helpers hash one
 * string. The two signing methods sort a dictionary by key in ordinal order, join it as key=value
 * pairs separated by &, append a final secret pair and hash the result in uppercase. They differ
 * in how null values and the final pair are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace MiveDor.Cashier.Common.Share
{
    public static class Md5Helper
    {
        /// <summary>
        /// MD5加密数据
        /// </summary>
        /// <param name="input"></param>
        /// <param name="upperCase">是否大写</param>
        /// <returns></returns>
        public static string Md5(string input,  bool upperCase = false)
        {
            // Null input returns null instead of throwing; an empty string is still hashed.
            if (input == null)
            {
                return null;
            }

            byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
            // MD5 always gives 16 bytes, so the loop below yields 32 hex characters, lowercase
            // unless upperCase is set.
            byte[] hash = System.Security.Cryptography.MD5.Create().ComputeHash(inputBytes);

            // 将字节数组转换为十六进制字符串  
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2")); // 将每个字节转换为两位的十六进制字符串
            }

            string md5Result = sb.ToString();

            // 如果需要大写，则转换为大写  
            if (upperCase)
            {
                md5Result = md5Result.ToUpper();
            }

            return md5Result;
        }

        /// <summary>
        /// Null or empty input is returned as is; otherwise the first 16 of the 32 lowercase hex
        /// characters from Md5 are kept.
        /// </summary>
        public static string Md5_16(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            return Md5(str, false).Substring(0, 16);
        }


        /// <summary>
        /// Produces the same string as Md5 for the same input and flag, through
        /// MD5CryptoServiceProvider instead of MD5.Create.
        /// </summary>
        public static string GetMD5WithString(string input, bool upperCase = false)
        {
            if (input == null)
            {
                return null;
            }

            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            // 将字节数组转换为十六进制字符串  
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2")); // 将每个字节转换为两位的十六进制字符串
            }

            string md5Result = sb.ToString();

            // 如果需要大写，则转换为大写  
            if (upperCase)
            {
                md5Result = md5Result.ToUpper();
            }

            return md5Result;
        }

        /// <summary>  
        /// MD5加密  
        /// </summary>  
        /// <param name="dic"></param>  
        /// <param name="token"></param>  
        /// <returns></returns>   
        public static string Md5Encryption(Dictionary<string, string> dic, string token)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            //依据Key的ASCII码从小到大排序( 顺序A在前a在后 )  
            dic = dic.OrderBy(a => a.Key, StringComparer.Ordinal)
                     .ToDictionary(o => o.Key, p => p.Value);
            // After the ordinal sort, uppercase keys come before lowercase ones: keys b, A and a
            // are visited as A, a, b.
            foreach (KeyValuePair<string, string> keyValue in dic)
            {
                // A null value drops the whole pair, key included, while an empty value still
                // gives "key=&". For {b:"2", a:null, A:"1"} and token t the hashed string is
                // "A=1&b=2&access_token=t".
                if (keyValue.Value != null)
                {
                    builder.Append(keyValue.Key + "=" + keyValue.Value + "&");
                }
            }
            builder.Append("access_token=" + token);
            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(builder.ToString());
            // 创建MD5对象  
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            // 计算哈希值  
            byte[] hash = md5.ComputeHash(buffer);
            // 将哈希值转换为十六进制字符串  
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            // The signature is 32 uppercase hex characters.
            return sb.ToString().ToUpper();
        }

        /// <summary>  
        /// 按字母顺序排序后转入参 最后接上自己的 Key 来 MD5 加密 所得密  
        /// </summary>  
        /// <param name="dic">参数键值</param>  
        /// <param name="key">自定义前缀密令</param>  
        /// <returns></returns>  
        public static string Md5ParseSign(Dictionary<string, string> dic, string key)
        {
            // 使用 Linq 对字典进行排序  
            var sortedDic = dic.OrderBy(objDic => objDic.Key, StringComparer.Ordinal);

            // 创建一个 StringBuilder 对象来构建最终的字符串  
            StringBuilder builder = new StringBuilder();

            // 遍历排序后的字典  
            foreach (KeyValuePair<string, string> objDic in sortedDic)
            {
                string k = objDic.Key; // 获取键  
                string v = objDic.Value; // 获取值  
                // Unlike Md5Encryption, null values are kept and appended as "k=&", and the
                // closing pair is "key=" plus the secret; {x:"1"} with key s gives "x=1&key=s".
                builder.Append(k + "=" + v + "&"); // 将键值对添加到 StringBuilder 中  
            }

            // 在 StringBuilder 对象的末尾添加 "key=" 和对应的值  
            builder.Append("key=" + key);

            // 将 StringBuilder 对象转换为 Md5 字符串  
            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(builder.ToString());

            // 计算 MD5 哈希值  
            byte[] hash = System.Security.Cryptography.MD5.Create().ComputeHash(buffer);

            // 将 MD5 哈希值转换为十六进制字符串  
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2")); // "x2" 表示将字节转换为两位的十六进制数  
            }

            // 将 MD5 哈希值的十六进制字符串转换为大写形式，并返回  
            return sb.ToString().ToUpper();
        }
    }
}
