using Product.Model.Response;

namespace Product.Model.Stock
{
    /// <summary>
    /// Wraps the inbound result. InboundResponse stays null unless it is set.
    /// </summary>
    public class BatchWarehouseInResponse : ProductResBase
    {
        public InboundResponse InboundResponse { get; set; }
    }

    /// <summary>
    /// productTotal is a decimal that sums the item counts of the receipt, so fractional quantities
    /// add up to a non-integer, e.g. 1.5 plus 2 gives 3.5.
    /// </summary>
    public class InboundResponse
    {
        /// <summary>
        /// 入库单号
        /// </summary>
        public string receiptNo { get; set; }

        /// <summary>
        /// 操作人名称
        /// </summary>
        public string createUser { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 入库类型
        /// </summary>
        public string businessTypeConvert { get; set; }

        /// <summary>
        /// 入库数量 
        /// </summary>
        public string inboundQuantity { get; set; }

        /// <summary>
        ///  入库总价
        /// </summary>
        public string inboundTotalPrice { get; set; }

        /// <summary>
        ///  总商品数（统计入库单中所有商品数的和）
        /// </summary>
        public decimal productTotal { get; set; }

        /// <summary>
        /// 业务单号
        /// </summary>
        public string businessNo { get; set; }


    }
}
