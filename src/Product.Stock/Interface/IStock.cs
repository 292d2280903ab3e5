namespace Product.Stock.Interface
{
    /// <summary>
    /// Each member takes a product specification id; implementations answer per specification, not
    /// per product.
    /// </summary>
    public interface IStock
    {
        /// <summary>
        /// 库存扣除
        /// </summary>
        bool StockDeDuck(long specId);

        /// <summary>
        /// 是否是多规格
        /// </summary>
        bool IsMultiSpec(long specId);

        /// <summary>
        /// 是否存在盒
        /// </summary>
        bool IsExistBox(long specId);

    }
}
