/*
 * Signs a gateway request in place by adding a key_sign entry computed from the other parameters
 * and the POS token.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Share;

namespace MiveDor.Cashier.Common.Util
{
    /// <summary>
    /// 网关请求的统一签名
    /// </summary>
    public static class UnifySignTool
    {
        /// <summary>
        /// 按参数计算key_sign（参数按key排序拼接后接上access_token=收银机令牌取MD5）并加入参数，返回同一字典
        /// </summary>
        public static Dictionary<string, string> UnifyAddSign(Dictionary<string, string> parameters)
        {
            // Removing first keeps any earlier signature out of the hash and lets re-signing
            // succeed, since Add throws on a duplicate key.
            parameters.Remove("key_sign");
            parameters.Add("key_sign", Md5Helper.Md5Encryption(parameters, PosInfo.PosToken));
            // The caller's own dictionary is changed, not a copy.
            return parameters;
        }
    }
}
