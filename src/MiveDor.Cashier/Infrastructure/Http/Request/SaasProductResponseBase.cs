/*
 * Gateway reply whose data field stays a raw JSON string; the generic subclass adds a ReturnData
 * slot that JSON ignores, so callers parse data into it themselves.
 */
using System.Runtime.Serialization;

namespace MiveDor.Cashier.Infrastructure.Http.Request
{
    /// <summary>
    /// 网关接口返回，数据区data为json字符串
    /// </summary>
    public class SaasProductResponseBase : SaasResponseBase
    {
        /// <summary>
        /// 数据区（json字符串）
        /// </summary>
        public string data { get; set; }

        /// <summary>
        /// 直接反序列化（MiveDorHttpClient.SendAsync后GetObject）时，Success和ReturnMsg按返回的code、msg填写，与HttpClientRequest一致
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Json.NET runs this after filling the fields: code 200 gives Success true, and any
            // other code, e.g. 500, gives false.
            Success = Code == 200;
            ReturnMsg = Message;
        }
    }

    /// <summary>
    /// 网关接口返回，ReturnData为数据区解析后的对象
    /// </summary>
    public class SaasProductResponseBase<T> : SaasProductResponseBase
    {
        /// <summary>
        /// 数据区解析后的对象
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public T ReturnData { get; set; }
    }
}
