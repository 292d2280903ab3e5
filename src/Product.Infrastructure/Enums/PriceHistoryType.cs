namespace Product.Infrastructure.Enums
{
    /// <summary>
    /// 调价记录的价格类型（按名称传给服务端）
    /// </summary>
    public enum PriceHistoryType
    {
        /// <summary>
        /// 零售价
        /// </summary>
        RetailPrice = 1,
        /// <summary>
        /// 平均进货价
        /// </summary>
        AverageImportPrice = 2,
        /// <summary>
        /// 会员价
        /// </summary>
        MemberPrice = 3,
    }
}
