using Newtonsoft.Json;

namespace MiveDor.Cashier.Infrastructure.Http.Request
{
    /// <summary>
    /// 接口返回的基类：Success和ReturnMsg由请求方按返回的code、msg填写
    /// </summary>
    public class ResponseBase
    {
        /// <summary>
        /// 请求是否成功
        /// </summary>
        [JsonIgnore]
        public bool Success { get; set; }

        /// <summary>
        /// 失败时的提示信息
        /// </summary>
        [JsonIgnore]
        public string ReturnMsg { get; set; }
    }
}
