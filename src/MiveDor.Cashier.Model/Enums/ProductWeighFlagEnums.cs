namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 商品称重标识（商品的 weightWay 数值），取值与 WeightWay 相同
    /// </summary>
    public enum ProductWeighFlagEnums
    {
        /// <summary>
        /// 不称重
        /// </summary>
        NoWeigh = 0,

        /// <summary>
        /// 称重
        /// </summary>
        Weigh = 1,

        /// <summary>
        /// 计数
        /// </summary>
        Count = 2
    }
}
