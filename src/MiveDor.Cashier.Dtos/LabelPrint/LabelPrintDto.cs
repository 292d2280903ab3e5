namespace MiveDor.Cashier.Dtos.LabelPrint
{
    /// <summary>
    /// 要打印标签的商品
    /// </summary>
    public class LabelPrintDto
    {
        /// <summary>
        /// 商品名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string PBarCode { get; set; }

        /// <summary>
        /// 自编码
        /// </summary>
        public string OwnCoding { get; set; }

        /// <summary>
        /// 类别名称
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// 品牌
        /// </summary>
        public string BrandName { get; set; }

        /// <summary>
        /// 供应商编码
        /// </summary>
        public string SupplierCode { get; set; }

        /// <summary>
        /// 供应商名称
        /// </summary>
        public string SupplierName { get; set; }

        /// <summary>
        /// 规格描述
        /// </summary>
        public string Spec { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 产地
        /// </summary>
        public string Place { get; set; }

        /// <summary>
        /// 保质期
        /// </summary>
        public string LifeDate { get; set; }

        /// <summary>
        /// 销售价
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 会员价
        /// </summary>
        public decimal VipPrice { get; set; }

        /// <summary>
        /// 总价
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 数量（重量）
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// 重量文本
        /// </summary>
        public string WeightText { get; set; }

        /// <summary>
        /// 打印份数
        /// </summary>
        public string PrintCountString { get; set; }
    }
}
