namespace MiveDor.Cashier.Common.Global
{
    /// <summary>
    /// 存储重量数据
    /// </summary>
    public static class WeightMessage
    {
        /// <summary>
        /// 重量单位[转换器输入默认为g]
        /// </summary>
        public static string WeightUnitName { get; set; }

        /// <summary>
        /// 秤状态-重量状态
        /// </summary>
        public static WeightStatus WeightStatus { get; set; } = WeightStatus.NoWeight;

        /// <summary>
        /// 皮重
        /// </summary>
        public static decimal TareWeight { get; set; } = -9999;

        /// <summary>
        /// 净重
        /// </summary>
        public static decimal NetWeight { get; set; } = -9999;
    }
}
