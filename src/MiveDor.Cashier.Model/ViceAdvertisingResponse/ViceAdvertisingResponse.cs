using System.Collections.Generic;
using Newtonsoft.Json;

namespace MiveDor.Cashier.Model.ViceAdvertisingResponse
{
    /// <summary>
    /// 副屏广告接口（adsense/ad/device/queryList、uploadAllQuantity）的应答。请求参数为下划线命名，
    /// 应答字段按同样的命名映射。
    /// </summary>
    public class ViceAdvertisingResponse
    {
        /// <summary>
        /// 通信结果，"01" 成功
        /// </summary>
        [JsonProperty("return_code")]
        public string ReturnCode { get; set; }

        /// <summary>
        /// 通信结果说明
        /// </summary>
        [JsonProperty("return_msg")]
        public string ReturnMsg { get; set; }

        /// <summary>
        /// 业务结果，"01" 成功
        /// </summary>
        [JsonProperty("result_code")]
        public string ResultCode { get; set; }

        /// <summary>
        /// 广告添加方式，"1" 表示用返回的列表整体替换本地广告
        /// </summary>
        [JsonProperty("add_status")]
        public string AddStatus { get; set; }

        /// <summary>
        /// 广告列表
        /// </summary>
        [JsonProperty("ad_list")]
        public List<AdItem> AdList { get; set; } = new List<AdItem>();
    }

    /// <summary>
    /// 一条副屏广告
    /// </summary>
    public class AdItem
    {
        /// <summary>
        /// 广告id
        /// </summary>
        [JsonProperty("ad_id")]
        public string AdId { get; set; }

        /// <summary>
        /// 广告标题
        /// </summary>
        [JsonProperty("ad_title")]
        public string AdTitle { get; set; }

        /// <summary>
        /// 媒体类型
        /// </summary>
        [JsonProperty("ad_type")]
        public string AdType { get; set; }

        /// <summary>
        /// 素材地址
        /// </summary>
        [JsonProperty("ad_link_url")]
        public string AdLinkUrl { get; set; }

        /// <summary>
        /// 预计播放次数（整数文本）
        /// </summary>
        [JsonProperty("pre_quantity")]
        public string PreQuantity { get; set; }

        /// <summary>
        /// 每次展示的秒数
        /// </summary>
        [JsonProperty("remain_second")]
        public string RemainSecond { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        [JsonProperty("operate_type")]
        public int OperateType { get; set; }
    }
}
