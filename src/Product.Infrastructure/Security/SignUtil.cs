/*
 * Produces request signatures from either a string dictionary or an arbitrary object. ObjectToSign
 * flattens the object's public instance properties and fields into name/value strings and hands
 * them to KeySign. KeySign joins the non-null pairs in ordinal key order, appends an access_token
 * pair, and returns the lowercase MD5 hex digest of the UTF-8 text. The token comes from the
 * argument and falls back to PosInfo.Token when the argument is blank.
 */
using Product.Infrastructure.Extensions;
using MiveDor.Cashier.Common.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Product.Infrastructure.Security
{
    public class SignUtil
    {
        /// <summary>
        /// 默认token
        /// </summary>
        /// <returns></returns>
        public static String Token { get; set; } = "YOUR_TOKEN";

        /// <summary>
        /// 测试token()
        /// </summary>
        /// <returns></returns>
        public static String TestToken { get; set; } = "YOUR_TEST_TOKEN";
        /// <summary>
        /// 字典扫描
        /// </summary>
        /// <param name="parameters">parameters数据</param>
        /// <param name="token">token标识</param>
        /// <returns></returns>
        public virtual String KeySign(IDictionary<String, String> parameters, string token = "")
        {
            // A null or empty parameter set, or a blank token when PosInfo.Token is also blank,
            // gives an empty signature; no hash is computed.
            if (parameters == null || parameters.Count == 0)
            {
                return String.Empty;
            }
            if (String.IsNullOrWhiteSpace(token) && String.IsNullOrWhiteSpace(PosInfo.Token))
            {
                return String.Empty;
            }
            //按字母排序
            parameters = parameters.OrderBy(a => a.Key, StringComparer.Ordinal)
                                   .ToDictionary(o => o.Key, p => p.Value);
            StringBuilder stringBuilder = new StringBuilder();
            foreach (KeyValuePair<String, String> temp in parameters)
            {
                // Null values are dropped, so {b:"2", a:"1", c:null} with token "t" hashes
                // "a=1&b=2&access_token=t".
                if (temp.Value != null)
                {
                    stringBuilder.Append(temp.Key + "=" + temp.Value + "&");
                }
            }
            // 补充请求传的accessToken
            stringBuilder.Append("access_token=" + (string.IsNullOrWhiteSpace(token)? PosInfo.Token: token));

            //进行MD5加密
            var md5 = MD5.Create();  // 实例化一个md5对像  
            var bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(stringBuilder.ToString()));    // 加密后是一个字节类型的数组
            StringBuilder sBuilder = new StringBuilder();
            foreach (var item in bytes)
            {
                sBuilder.Append(item.ToString("x2"));  // 将字符串格式的加密结果
            }
            // Unlike Md5Util.Md5Encryption, the digest is returned in lowercase.
            return sBuilder.ToString();
        }

        /// <summary>
        /// 对象拆解
        /// </summary>
        /// <param name="parameters">parameters数据</param>
        /// <param name="token">token标识</param>
        /// <returns></returns>
        public virtual String ObjectToSign(Object parameters, string token = "")
        {
            if (parameters == null)
            {
                return String.Empty;
            }
            // Keys are wire names, so a later member with the same name overwrites an earlier one;
            // fields are added after properties and win over them.
            Dictionary<String, String> dic = new Dictionary<string, string>();
            // 添加PI属性，公共属性/公共作用域/实例
            Type o = parameters.GetType();
            var propertyFlags = BindingFlags.Instance | BindingFlags.Public;
            foreach (PropertyInfo po in o.GetProperties(propertyFlags))
            {
                // Indexers are skipped because GetValue without index arguments cannot read them.
                if (po.GetIndexParameters().Length == 0)
                {
                    var value = po.GetValue(parameters);
                    // Null members are left out and so take no part in the signature.
                    if (value != null)
                    {
                        var isData = po.Name.Equals("Data", StringComparison.OrdinalIgnoreCase);
                        var isBasic = IsBasicType(value);
                        //从JsonPropertyAttribute特性里面获取传输字段名
                        var transName = po.GetCustomAttribute<Newtonsoft.Json.JsonPropertyAttribute>()?.PropertyName ?? po.Name;
                        // Only a member named Data, in any casing, that holds a non-basic value is
                        // serialized to JSON with CRLF pairs removed. Other values use ToString,
                        // so a bool becomes "True" and decimals and dates follow the current
                        // culture's formatting.
                        if (isData && !isBasic)
                        {
                            dic[transName] = value.ToJson().Replace("\r\n", "").Trim();
                        }
                        else
                        {
                            dic[transName] = value.ToString();
                        }
                    }
                }
            }
            //添加字段，公共字段/公共作用域/实例
            var objectFields = o.GetFields(propertyFlags);
            // Fields get no Data special case and are always turned into text with ToString.
            foreach (FieldInfo p in objectFields)
            {
                var value = p.GetValue(parameters);
                if (value != null)
                {
                    //从JsonPropertyAttribute特性里面获取传输字段名
                    var transName = p.GetCustomAttribute<Newtonsoft.Json.JsonPropertyAttribute>()?.PropertyName ?? p.Name;
                    dic[transName] = value.ToString();
                }
            }
            // If every member was null, the dictionary is empty and KeySign returns an empty
            // string.
            return KeySign(dic, token);
        }

        /// <summary>
        /// 基本类型校验
        /// </summary>
        /// <param name="value"></param>
        private bool IsBasicType(Object value)
        {
            // A boxed nullable int arrives as int and counts as basic, while an enum is not
            // primitive and so counts as non-basic.
            var o = value.GetType();
            return o.IsPrimitive || o == typeof(string) || o == typeof(decimal) || o == typeof(DateTime)
                || o == typeof(DateTimeOffset) || o == typeof(TimeSpan) || o == typeof(Guid);
        }
    }
}
