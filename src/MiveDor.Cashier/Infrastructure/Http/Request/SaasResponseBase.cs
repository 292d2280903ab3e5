using Newtonsoft.Json;

namespace MiveDor.Cashier.Infrastructure.Http.Request
{
    /// <summary>
    /// SaaS接口返回：{"code":200,"msg":"","data":...}
    /// </summary>
    public class SaasResponseBase : ResponseBase
    {
        /// <summary>
        /// 返回码，200为成功
        /// </summary>
        [JsonProperty("code")]
        public int Code { get; set; }

        /// <summary>
        /// 返回信息
        /// </summary>
        [JsonProperty("msg")]
        public string Message { get; set; }
    }

    /// <summary>
    /// 带数据的SaaS接口返回
    /// </summary>
    public class SaasResponseBase<T> : SaasResponseBase
    {
        /// <summary>
        /// 返回数据
        /// </summary>
        [JsonProperty("data")]
        public T Data { get; set; }
    }
}
