/*
 * Sends a request through MiveDorHttpClient.SendAsync and turns the JSON reply into the requested
 * ResponseBase subtype. It starts from a failure object and returns it unchanged when the reply is
 * blank. That object is replaced only when the reply has no "code" field or has code "200" and
 * then deserializes. Other codes copy a non-blank "msg" into ReturnMsg.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using NLog;
using Prism.Logging;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Common.Http;

namespace MiveDor.Cashier.Infrastructure.Http
{
    [Obsolete("改为SaoBeiHttpClient")]
    public class HttpClientRequest
    {
        /// <summary>
        /// 请求
        /// </summary>
        /// <param name="httpMethod">请求方法 HttpMethod.POST或者HttpMethod.Get</param>
        /// <param name="url">请求链接</param>
        /// <param name="strJson">请求参数</param>
        /// <param name="headers">头部信息</param>
        public static async Task<T> RequestAsync<T>(HttpMethod httpMethod, string url, string strJson, Dictionary<string, string> headers = null) where T : Request.ResponseBase, new()
        {
            var returnValue = await MiveDorHttpClient.SendAsync(httpMethod, url, strJson, headers);

            // Default result with Success false and a network-error message; every failing path
            // returns this same object.
            var responseBase = new T
            {
                Success = false,
                ReturnMsg = "网络异常"
            };
            if (string.IsNullOrWhiteSpace(returnValue))
            {
                return responseBase;
            }

            try
            {
                var jsonObj = JObject.Parse(returnValue);
                var containsKey = jsonObj.ContainsKey("code");
                var code = string.Empty;
                if (containsKey)
                {
                    code = jsonObj.GetEnsured("code").ToString();
                }

                // A reply without a "code" key counts as success, as does code "200"; for example
                // {"code":"500","msg":"x"} takes the else branch and returns ReturnMsg "x".
                if (!containsKey || "200".Equals(code))
                {
                    try
                    {
                        // If deserializing fails, responseBase stays the default failure object.
                        responseBase = returnValue.GetObject<T>();
                        // Success is forced to true after deserializing, overriding whatever value
                        // the body carried.
                        responseBase.Success = true;
                    }
                    catch (Exception e)
                    {
                        LogManager.GetCurrentClassLogger().Error<Exception>("请求报文反序列化失败,请求数据为:" + returnValue, e);
                    }
                }
                else
                {
                    var msg = jsonObj.GetEnsured("msg").ToString();
                    // A blank msg leaves the default network-error message in place.
                    if (!string.IsNullOrWhiteSpace(msg))
                    {
                        responseBase.ReturnMsg = msg;
                    }
                }
            }
            catch (Exception e)
            {
                // Invalid JSON or any other error while reading the reply is logged with the raw
                // text, and the default failure object is returned.
                LogManager.GetCurrentClassLogger().Error<Exception>("请求出错请求数据为:" + returnValue, e);
            }

            return responseBase;
        }
    }
}
