namespace Product.Infrastructure.Enums
{
    /// <summary>
    /// 商品列表的商品类型筛选
    /// </summary>
    public enum ProductTypeEnum
    {
        /// <summary>
        /// 全部类型
        /// </summary>
        All = 0,
        /// <summary>
        /// 标品
        /// </summary>
        NormalGood = 1,
        /// <summary>
        /// 称重
        /// </summary>
        WeightGood = 2,
        /// <summary>
        /// 计数
        /// </summary>
        CountGood = 3,
        /// <summary>
        /// 组合商品
        /// </summary>
        CombinationGood = 4,
        /// <summary>
        /// 称重，同WeightGood
        /// </summary>
        Weight = WeightGood,
    }
}
