namespace MiveDor.Cashier.Service.ElectronicPriceTag.Brands.Model
{
    /// <summary>
    /// 易捷通电子价签商品的扩展信息
    /// </summary>
    public class Extend
    {
        /// <summary>
        /// 保质期
        /// </summary>
        public string BestBefore { get; set; }

        /// <summary>
        /// 品牌
        /// </summary>
        public string Brand { get; set; }

        /// <summary>
        /// 规格
        /// </summary>
        public string Spec { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public string Supplier { get; set; }

        /// <summary>
        /// 产地
        /// </summary>
        public string City { get; set; }
    }
}
