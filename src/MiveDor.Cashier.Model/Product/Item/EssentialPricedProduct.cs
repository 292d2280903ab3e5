using MiveDor.Cashier.Dtos.Product;

namespace MiveDor.Cashier.Model.Product.Item
{
    /// <summary>
    /// 包含价格的必须属性
    /// </summary>
    public class EssentialPricedProduct : BriefProduct
    {
        /// <summary>
        /// 售价
        /// </summary>
        public decimal SalePrice { get; set; }
        /// <summary>
        /// 会员价
        /// </summary>
        public decimal VipPrice { get; set; }
        /// <summary>
        ///特价
        /// </summary>
        public decimal SpecialPrice { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Quantity { get; set; }
    }
}
