/*
 * Maps a product-service reply whose success, message and data fields come straight from JSON.
 */
using Newtonsoft.Json;

namespace MiveDor.Cashier.Infrastructure.Http.Request
{
    /// <summary>
    /// 商品服务返回：{"success":true,"message":"","data":...}
    /// </summary>
    public class DistributedResponseBase<T> : ResponseBase
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        [JsonProperty("success")]
        public new bool Success
        {
            // Forwards to the base property, so a parsed success flag is also what
            // ResponseBase.Success returns, despite the base's JsonIgnore.
            get => base.Success;
            set => base.Success = value;
        }

        /// <summary>
        /// 返回信息
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// 返回数据
        /// </summary>
        [JsonProperty("data")]
        public T Data { get; set; }
    }
}
