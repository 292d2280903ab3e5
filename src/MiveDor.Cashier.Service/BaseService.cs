/*
 * Holds the signing and request helpers that every cashier service inherits. PostAsync stamps the
 * merchant and terminal numbers onto a request, signs its fields with KeySign and posts them as
 * JSON. KeySign builds an MD5 signature over sorted key=value pairs plus an access token.
 * KeySignRsa and VerifySignRsa build the same style of sorted string without the token and protect
 * its MD5 with RSA. The static _logger is shared by all derived services.
 */
using Newtonsoft.Json;
using NLog;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Infrastructure.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service
{
    public class BaseService 
    {
        protected static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 普通的请求
        /// 当前结果的对象实体必须继承ResponseBase类
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public virtual async Task<T> PostAsync<T>(object obj) where T : ResponseBase, new()
        {
            // obj must be a RequestBase; merchant_no and terminal_id are set before the dictionary
            // is built so they are part of the signed fields.
            var para = obj as RequestBase;
            para.merchant_no = PosInfo.MerchantNo;
            para.terminal_id = PosInfo.TerminalNo;
            var data = obj.ObjToDictionary();
            // key_sign is added after signing, so it never feeds into its own value.
            data.Add("key_sign", KeySign(data));
            return await HttpClientRequest.RequestAsync<T>(HttpMethod.Post, UrlHelper.CreateUrl(para.Url, para.MethodName.GetRequestName()), JsonConvert.SerializeObject(data));
        }

        /// <summary>
        /// 拼接加密签名
        /// </summary>
        /// <param name="parameters">参数集合</param>
        /// <param name="token">JPush Token</param>
        /// <returns></returns>
        public virtual string KeySign(IDictionary<string, string> parameters, string token = "")
        {
            // Empty input or a missing token gives an empty string instead of an exception, so the
            // caller then sends an empty key_sign.
            if (parameters == null || parameters.Count == 0)
            {
                return string.Empty;
            }
            if (string.IsNullOrWhiteSpace(PosInfo.Token) && string.IsNullOrWhiteSpace(token))
            {
                return string.Empty;
            }
            // Ordinal sorting places uppercase keys before lowercase ones. Example: {b=2, a=1,
            // c=null} with token T becomes "a=1&b=2&access_token=T"; the null-valued c is skipped,
            // but an empty-string value would still appear as "key=&".
            parameters = parameters.OrderBy(a => a.Key, StringComparer.Ordinal).ToDictionary(o => o.Key, p => p.Value);
            StringBuilder signStr = new StringBuilder();
            foreach (var param in parameters)
            {
                if (param.Value != null)
                {
                    signStr.Append(param.Key + "=" + param.Value + "&");
                }
            }
            // A non-blank token argument wins, otherwise PosInfo.Token is used; the guard above
            // ensures at least one is present.
            signStr.Append("access_token=" + ((string.IsNullOrWhiteSpace(token)) ? PosInfo.Token : token));

            var md5 = MD5.Create();
            var bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(signStr.ToString()));

            StringBuilder signBuilder = new StringBuilder();
            foreach (var b in bytes)
            {
                // Each digest byte becomes two lowercase hex digits, giving a 32-character
                // signature.
                signBuilder.Append(b.ToString("x2").ToLower());
            }
            return signBuilder.ToString();
        }
        /// <summary>
        /// 拼接加密签名【RSA加密】
        /// </summary>
        /// <param name="parameters">参数集合</param>
        /// <param name="key">RSA公钥</param>
        /// <returns></returns>
        public virtual string KeySignRsa(IDictionary<string, string> parameters, string key)
        {
            if (parameters == null || parameters.Count == 0)
            {
                return string.Empty;
            }
              
            // Unlike KeySign, this sort uses the default string comparer rather than ordinal, and
            // no access token is appended.
            parameters = parameters.OrderBy(a => a.Key).ToDictionary(o => o.Key, p => p.Value);
            StringBuilder signStr = new StringBuilder();
            foreach (var param in parameters)
            {
                // Keys spelled keysign in any letter case are skipped so an existing signature
                // field is not signed over itself.
                if (param.Value != null && param.Key.ToLower() != "keysign")
                {
                    signStr.Append(param.Key + "=" + param.Value + "&");
                }
            }

            // The trailing & is trimmed before hashing, so {a=1, b=2} hashes "a=1&b=2".
            var str = Md5Util.Md5(signStr.ToString().TrimEnd('&'),false);
            return RsaUtil.EncryptBase64(str, key);  
        }

        /// <summary>
        /// 验证签名【RSA加密】
        /// </summary>
        /// <param name="parameters">参数集合</param>
        /// <param name="base64Ciphertext">签名字符串</param>
        /// <param name="privatKey">私钥</param>
        /// <returns></returns>
        public virtual bool VerifySignRsa(IDictionary<string, string> parameters, string base64Ciphertext,string privatKey)
        {
            if (string.IsNullOrEmpty(base64Ciphertext))
            {
                return false;
            }

            if (parameters == null||parameters.Count==0)
            {
                return false;
            }

            try
            {
                // The string is rebuilt exactly as in KeySignRsa, so both sides must hold the same
                // keys and ordering for the digests to match.
                parameters = parameters.OrderBy(a => a.Key).ToDictionary(o => o.Key, p => p.Value);
                StringBuilder signStr = new StringBuilder();
                foreach (var param in parameters)
                {
                    if (param.Value != null && param.Key.ToLower() != "keysign")
                    {
                        signStr.Append(param.Key + "=" + param.Value + "&");
                    }
                }

                //解密 取出MD5
                var Md5str = RsaUtil.DecryptByPrivateKeyBase64(base64Ciphertext, privatKey).ToLower();

                //自己生成MD5
                var myMd5 = Md5Util.Md5(signStr.ToString().TrimEnd('&'), false).ToLower();

                // Both digests are lowercased first, so a difference in hex letter case does not
                // fail the check.
                return string.Equals(Md5str, myMd5);
            }
            catch (System.Exception ex)
            {
                // Decryption or other errors are logged and reported as a mismatch rather than
                // thrown.
                _logger.Error(ex);
                return false;
            }
        }
    }
}
