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
        /// 返回信息
        /// </summary>
        public string message { get; set; }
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
