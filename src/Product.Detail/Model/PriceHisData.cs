namespace Product.Detail.Model
{
    /// <summary>
    /// 价格变化历史基类
    /// </summary>
    public class PriceHisData
    {
        /// <summary>
        /// 价格变化类型(名称)
        /// </summary>
        public string PriceChangeType { get; set; }
        /// <summary>
        /// 变化后
        /// </summary>
        public decimal AfterChange { get; set; }
        /// <summary>
        /// 变化前
        /// </summary>
        public decimal BeforeChange { get; set; }
        /// <summary>
        /// 变化差额
        /// </summary>
        public decimal ChangeDifference { get; set; }
        /// <summary>
        /// 操作原因
        /// </summary>
        public string ChangeReason { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string Operator { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public string OperatorTime { get; set; }
    }

}
