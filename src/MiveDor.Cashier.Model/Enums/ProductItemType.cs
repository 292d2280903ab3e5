namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 商品项类型
    /// </summary>
    public enum ProductItemType
    {
        /// <summary>
        /// 具体商品
        /// </summary>
        Product = 0,

        /// <summary>
        /// 商品分类
        /// </summary>
        Category = 1
    }
}
