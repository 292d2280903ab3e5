namespace Product.Model.Stock
{
    /// <summary>
    /// One row of a waste record. wastePrice and wasteQuantity are decimals but wasteTotalPrice is
    /// a string, and this class never computes the total from the other two.
    /// </summary>
    public class InvWasteListVo
    {
        /// <summary>
        ///  批次号
        /// </summary>
        public string batchNo { get; set; }

        /// <summary>
        ///  图片地址
        /// </summary>
        public string coverImageAddress { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string productBarCode { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string productName { get; set; }

        /// <summary>
        /// 生产/到期日期
        /// </summary>
        public string productionDate { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string unitName { get; set; }

        /// <summary>
        /// 报损单价
        /// </summary>
        public decimal wastePrice { get; set; }

        /// <summary>
        /// 报损数量
        /// </summary>
        public decimal wasteQuantity { get; set; }

        /// <summary>
        /// 报损总价
        /// </summary>
        public string wasteTotalPrice { get; set; }

    }
}
