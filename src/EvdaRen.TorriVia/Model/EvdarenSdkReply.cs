using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvdaRen.TorriVia.Model
{
    /// <summary>
    /// 性能模式响应
    /// </summary>
    public class GetPerformanceModeReply
    {
        /// <summary>
        /// Status stays null when the reply has no "status" field or has it as null, so check it
        /// for null before use. The same holds for every reply class here.
        /// </summary>
        [JsonProperty("status")]
        public PublicReply Status { get; set; }

        /// <summary>
        /// 性能模式
        /// </summary>
        [JsonProperty("mode")]
        public PerformanceModeType Mode { get; set; }
    }

    /// <summary>
    /// 外接识别学习模式响应
    /// </summary>
    public class StudyModeMatchingReply
    {
        [JsonProperty("status")]
        public PublicReply Status { get; set; }
    }

    /// <summary>
    /// 版本响应
    /// </summary>
    public class GetVersionReply
    {
        [JsonProperty("status")]
        public PublicReply Status { get; set; }

        /// <summary>
        /// SDK版本
        /// </summary>
        [JsonProperty("sdkVersion")]
        public string SdkVersion { get; set; }
    }

    /// <summary>
    /// 摄像头图片响应
    /// </summary>
    public class GetCameraStreamReply
    {
        [JsonProperty("status")]
        public PublicReply Status { get; set; }
    }

    /// <summary>
    /// 授权信息响应
    /// </summary>
    public class GetDeviceInfoReply
    {
        [JsonProperty("status")]
        public PublicReply Status { get; set; }

        /// <summary>
        /// 激活信息
        /// </summary>
        [JsonProperty("activateInfo")]
        public ActivateInfo ActivateInfo { get; set; }
    }

    /// <summary>
    /// 学习模式商品集响应
    /// </summary>
    public class GetStudyDataReply
    {
        /// <summary>
        /// PluList is null, not empty, when the reply omits "pluList". The same holds for
        /// CameraList and the other lists in these replies.
        /// </summary>
        [JsonProperty("status")]
        public PublicReply Status { get; set; }

        /// <summary>
        /// 商品集
        /// </summary>
        [JsonProperty("pluList")]
        public List<PluInfo> PluList { get; set; }
    }

    /// <summary>
    /// 摄像头列表响应
    /// </summary>
    public class GetCameraListReply
    {
        [JsonProperty("status")]
        public PublicReply Status { get; set; }

        /// <summary>
        /// 摄像头名称
        /// </summary>
        [JsonProperty("cameraList")]
        public List<string> CameraList { get; set; }
    }

    /// <summary>
    /// 图标匹配响应
    /// </summary>
    public class PluMatchReply
    {
        [JsonProperty("status")]
        public PublicReply Status { get; set; }

        /// <summary>
        /// 匹配出的商品
        /// </summary>
        [JsonProperty("pluList")]
        public List<PluInfo> PluList { get; set; }
    }

    /// <summary>
    /// 商品识别响应
    /// </summary>
    public class AiMatchingReply
    {
        /// <summary>
        /// IdentifyID is 0 when the reply omits it, and that 0 would then be sent back in
        /// AiMarkRequest.
        /// </summary>
        [JsonProperty("status")]
        public PublicReply Status { get; set; }

        /// <summary>
        /// 识别id(标记学习数据时回传)
        /// </summary>
        [JsonProperty("identifyID")]
        public long IdentifyID { get; set; }

        /// <summary>
        /// 识别出的商品
        /// </summary>
        [JsonProperty("pluList")]
        public List<PluInfo> PluList { get; set; }
    }

    /// <summary>
    /// 识别区域响应
    /// </summary>
    public class GetCameraAreaReply
    {
        [JsonProperty("status")]
        public PublicReply Status { get; set; }
    }
}
