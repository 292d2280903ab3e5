namespace MiveDor.Cashier.Dtos.Common
{
    /// <summary>
    /// 商品规格在包装关系中的类型（pos_product_extra.specType）：建立包装关系时主规格置 2，
    /// 从规格置 1
    /// </summary>
    public enum ProductSpecType
    {
        /// <summary>
        /// 普通规格
        /// </summary>
        Normal = 0,

        /// <summary>
        /// 包装关系中的从规格
        /// </summary>
        PackSlave = 1,

        /// <summary>
        /// 包装关系中的主规格
        /// </summary>
        PackMaster = 2
    }
}
