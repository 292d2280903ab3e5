namespace MiveDor.Cashier.Dtos.Common
{
    /// <summary>
    /// 包装类型（pos_product_extra.packageType）：包装关系中主商品为 2，从商品为 1
    /// </summary>
    public enum PackageType
    {
        /// <summary>
        /// 无包装关系
        /// </summary>
        None = 0,

        /// <summary>
        /// 包装关系中的从商品
        /// </summary>
        Slave = 1,

        /// <summary>
        /// 包装关系中的主商品
        /// </summary>
        Master = 2
    }
}
