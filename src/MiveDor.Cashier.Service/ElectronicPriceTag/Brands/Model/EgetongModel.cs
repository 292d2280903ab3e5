namespace MiveDor.Cashier.Service.ElectronicPriceTag.Brands.Model
{
    /// <summary>
    /// 易捷通电子价签的商品数据
    /// </summary>
    public class EgetongModel
    {
        /// <summary>
        /// 商品编码
        /// </summary>
        public string Sku { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string BarCode { get; set; }

        /// <summary>
        /// 品名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 零售价
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 会员价（无有效会员价时同零售价）
        /// </summary>
        public decimal Price1 { get; set; }

        /// <summary>
        /// 促销价
        /// </summary>
        public decimal Price2 { get; set; }

        /// <summary>
        /// 使用的价格：1 零售价，2 会员价，3 促销价
        /// </summary>
        public int UsePrice { get; set; }

        /// <summary>
        /// 促销开始时间
        /// </summary>
        public string Start { get; set; }

        /// <summary>
        /// 促销结束时间
        /// </summary>
        public string End { get; set; }

        /// <summary>
        /// 是否删除：0 否，1 是
        /// </summary>
        public int Del { get; set; }

        /// <summary>
        /// 扩展信息
        /// </summary>
        public Extend Extend { get; set; }
    }
}
