namespace MiveDor.Cashier.Dtos.Product
{
    /// <summary>
    /// 云商品库中的商品
    /// </summary>
    public class QueryCloudGoodsLibDto
    {
        /// <summary>
        /// 商品名称
        /// </summary>
        public string Name { get; set; }

        public string Barcode { get; set; }

        /// <summary>
        /// 参考价
        /// </summary>
        public decimal? Price { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 规格
        /// </summary>
        public string Spec { get; set; }

        /// <summary>
        /// 产地
        /// </summary>
        public string MadeIn { get; set; }

        /// <summary>
        /// 分类名称
        /// </summary>
        public string Category { get; set; }
    }
}
