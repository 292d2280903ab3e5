/*
 * Wraps MiveDorHttpClient.SendAsync, either deserializing the response string with Newtonsoft.Json
 * into a ProductResBase subtype or returning the raw string unchanged.
 */
using Newtonsoft.Json;
using Product.Core.Interfaces;
using Product.Model.Response;
using MiveDor.Cashier.Common.Http;
using NLog;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Product.Service.Http
{
    public class HttpRequest
    {
        readonly ILogger _logger;
        public HttpRequest(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Starts from a failure object with Success false and a network-error message. It is
        /// replaced only when deserialization succeeds with a non-null value, so an unparsable or
        /// null body yields that default and parse errors are logged. Exceptions from SendAsync
        /// itself are not caught here.
        /// </summary>
        public async Task<T> RequestAsync<T>(HttpMethod httpMethod, string url, string strJson, Dictionary<string, string> headers = null) where T : ProductResBase, new()
        {
            T res = new T
            {
                Success = false,
                Message = "网络异常"
            };
            var response = await MiveDorHttpClient.SendAsync(httpMethod, url, strJson, headers);
            try
            {
                var result = JsonConvert.DeserializeObject<T>(response);
                if (result != null)
                {
                    res = result;
                }
            }
            catch (Exception er)
            {
                _logger.Error("商品返回数据解析异常，str=" + response, er);
            }
            return res;

        }
        public async Task<string> CustomRequestAsync(HttpMethod httpMethod, string url, string strJson, Dictionary<string, string> headers = null)
        {
            return await MiveDorHttpClient.SendAsync(httpMethod, url, strJson, headers);
        }
    }
}
