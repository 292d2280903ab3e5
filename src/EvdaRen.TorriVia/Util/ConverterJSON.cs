using Newtonsoft.Json;

namespace EvdaRen.TorriVia.Util
{
    /// <summary>
    /// 解析识别服务响应的Json设置
    /// </summary>
    public static class ConverterJSON
    {
        /// <summary>
        /// Fields the reply classes do not know are skipped, and a null value leaves the
        /// property at its default.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MissingMemberHandling = MissingMemberHandling.Ignore,
            NullValueHandling = NullValueHandling.Ignore
        };
    }
}
