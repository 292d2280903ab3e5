/*
 * Signs request parameters with MD5: the keys are sorted ordinally and joined as k=v pairs with &,
 * the secret is appended as &keyName=key, and Md5Util.Md5 hashes the result using the case flag
 * fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using NLog;

namespace MiveDor.Cashier.Infrastructure.Security
{
    public class KeyValueMd5Signer
    {
        private readonly bool _upperCase;
        
        public KeyValueMd5Signer(bool upperCase = false)
        {
            _upperCase = upperCase;
        }

        /// <summary>
        /// Ordinal sorting puts uppercase keys before lowercase ones, so {b=2, a=1, B=3} with key K
        /// signs "B=3&amp;a=1&amp;b=2&amp;key=K". Empty values stay in the string as "a=".
        /// </summary>
        public string Sign(IDictionary<string, string> requestParams, string key, string keyName = "key")
        {
            //排序
            IDictionary<string, string> sortedParams = new SortedDictionary<string, string>(requestParams, StringComparer.Ordinal);
            //用 & 拼接成k-v串
            string signString1 = string.Join("&", sortedParams.Select(o => o.Key + "=" + o.Value));
            //在后面表上&key=支付密钥
            var signString2 = signString1 + "&" + keyName + "=" + key;
            //计算md5
            _logger.Debug("待签名串为：" + signString1 + "&" + keyName + "=***");
            // The debug line above masks the secret as ***; signString2 itself is not logged.
            var signString3 = Md5Util.Md5(signString2, _upperCase);
            _logger.Debug("计算的签名为：" + signString3);
            return signString3;
        }
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    }
}
