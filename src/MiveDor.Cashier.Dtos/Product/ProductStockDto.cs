/*
 * Holds one stock row per store and product spec, with quantity and purchase prices.
 */
namespace MiveDor.Cashier.Dtos.Product
{
    /// <summary>
    /// 商品库存（pos_product_inventory）
    /// </summary>
    public class ProductStockDto
    {
        /// <summary>
        /// The row's own Id, apart from ProductId and SpecId.
        /// </summary>
        public long Id { get; set; }

        public long StoreId { get; set; }

        public string StoreName { get; set; }

        public long ProductId { get; set; }

        /// <summary>
        /// Together with ProductId, this names the spec that the stock figures belong to.
        /// </summary>
        public long SpecId { get; set; }

        public string ProductName { get; set; }

        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal InvQuantity { get; set; }

        /// <summary>
        /// 平均进价
        /// </summary>
        public decimal AvgPurchasePrice { get; set; }

        /// <summary>
        /// 最近进价
        /// </summary>
        public decimal LastPurchasePrice { get; set; }

        /// <summary>
        /// A raw int; no enum or allowed range is given here.
        /// </summary>
        public int DataStatus { get; set; }
    }
}
