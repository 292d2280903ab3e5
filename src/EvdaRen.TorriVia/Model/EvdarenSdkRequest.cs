using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvdaRen.TorriVia.Model
{
    /// <summary>
    /// 设置性能模式请求
    /// </summary>
    public class SetPerformanceModeRequest
    {
        /// <summary>
        /// 性能模式，默认均衡模式
        /// </summary>
        [JsonProperty("mode")]
        public PerformanceModeType Mode { get; set; }
    }

    /// <summary>
    /// 打开摄像头请求
    /// </summary>
    public class OpenCameraRequest
    {
    }

    /// <summary>
    /// 商品数据同步请求
    /// </summary>
    public class PluSyncRequest
    {
        /// <summary>
        /// 是否演示数据
        /// </summary>
        [JsonProperty("isDemo")]
        public bool IsDemo { get; set; }

        /// <summary>
        /// 商品集合
        /// </summary>
        [JsonProperty("pluList")]
        public List<PluStatusInfo> PluList { get; set; }
    }

    /// <summary>
    /// 激活请求
    /// </summary>
    public class ActivateRequest
    {
        /// <summary>
        /// 激活信息
        /// </summary>
        [JsonProperty("activateInfo")]
        public ActivateInfo ActivateInfo { get; set; }
    }

    /// <summary>
    /// 删除商品优化数据请求
    /// </summary>
    public class RemovePluStudyDataRequest
    {
        /// <summary>
        /// 商品ids
        /// </summary>
        [JsonProperty("codes")]
        public List<string> Codes { get; set; }
    }

    /// <summary>
    /// 设置学习模式商品集请求
    /// </summary>
    public class SetStudyDataRequest
    {
        /// <summary>
        /// 设置方式
        /// </summary>
        [JsonProperty("mode")]
        public SetStudyModeType Mode { get; set; }

        /// <summary>
        /// 需要设置的商品集合
        /// </summary>
        [JsonProperty("pluList")]
        public List<PluInfo> PluList { get; set; }
    }

    /// <summary>
    /// SDK状态标记请求
    /// </summary>
    public class StudyModeMarkRequest
    {
        /// <summary>
        /// 标记类型
        /// </summary>
        [JsonProperty("markType")]
        public MarkType MarkType { get; set; }
    }

    /// <summary>
    /// 开关输出优化请求
    /// </summary>
    public class SwitchOutputOptRequest
    {
        /// <summary>
        /// 是否打开
        /// </summary>
        [JsonProperty("isOpen")]
        public bool IsOpen { get; set; }
    }

    /// <summary>
    /// 标记学习数据请求
    /// </summary>
    public class AiMarkRequest
    {
        /// <summary>
        /// 识别id
        /// </summary>
        [JsonProperty("identifyID")]
        public long IdentifyID { get; set; }

        /// <summary>
        /// 标记类型
        /// </summary>
        [JsonProperty("markType")]
        public MarkType MarkType { get; set; }

        /// <summary>
        /// 标记的商品
        /// </summary>
        [JsonProperty("plu")]
        public PluInfo Plu { get; set; }

        /// <summary>
        /// 商品销售信息
        /// </summary>
        [JsonProperty("pluSaleInfo")]
        public PluSaleInfo PluSaleInfo { get; set; }
    }

    /// <summary>
    /// 矫正学习数据请求
    /// </summary>
    public class CorrectStudyDataRequest
    {
    }

    /// <summary>
    /// 移除学习数据请求
    /// </summary>
    public class DeletePluDataRequest
    {
        /// <summary>
        /// 商品学习数据ids
        /// </summary>
        [JsonProperty("ids")]
        public List<long> Ids { get; set; }
    }

    /// <summary>
    /// 更新店铺名称请求
    /// </summary>
    public class EditShopInfoRequest
    {
        /// <summary>
        /// 店铺信息
        /// </summary>
        [JsonProperty("shopInfo")]
        public ShopBaseInfo ShopInfo { get; set; }
    }

    /// <summary>
    /// 图标匹配请求
    /// </summary>
    public class PluMatchRequest
    {
    }

    /// <summary>
    /// 临时修改商品状态请求
    /// </summary>
    public class UpdatePluStatusRequest
    {
        /// <summary>
        /// 商品状态
        /// </summary>
        [JsonProperty("pluList")]
        public List<PluStatusInfo> PluList { get; set; }
    }

    /// <summary>
    /// 商品识别请求
    /// </summary>
    public class AiMatchingRequest
    {
        /// <summary>
        /// 最多返回商品数
        /// </summary>
        [JsonProperty("maxNum")]
        public int MaxNum { get; set; }

        /// <summary>
        /// 匹配方式
        /// </summary>
        [JsonProperty("matchType")]
        public MatchingType MatchType { get; set; }

        /// <summary>
        /// 电子秤重量状态
        /// </summary>
        [JsonProperty("stable")]
        public WeightStatusType Stable { get; set; }

        /// <summary>
        /// 重量(g)
        /// </summary>
        [JsonProperty("weight")]
        public int Weight { get; set; }
    }

    /// <summary>
    /// 设置识别区域请求
    /// </summary>
    public class SetCameraAreaRequest
    {
    }
}
