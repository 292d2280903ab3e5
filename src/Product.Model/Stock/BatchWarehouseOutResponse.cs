using Product.Model.Response;

namespace Product.Model.Stock
{
    /// <summary>
    /// Wraps the outbound result. OutboundResponse stays null unless it is set.
    /// </summary>
    public class BatchWarehouseOutResponse : ProductResBase
    {
        public OutboundResponse OutboundResponse { get; set; }
    }

    /// <summary>
    /// Quantity and total price arrive as strings and productTotal as an int. The inbound
    /// counterpart uses a decimal for productTotal.
    /// </summary>
    public class OutboundResponse
    {
        /// <summary>
        /// 出库数量 
        /// </summary>
        public string outboundQuantity { get; set; }

        /// <summary>
        ///  出库总价
        /// </summary>
        public string outboundTotalPrice { get; set; }

        /// <summary>
        /// 总商品数
        /// </summary>
        public int productTotal { get; set; }

        /// <summary>
        /// 出库单号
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
        /// 出库类型
        /// </summary>
        public string businessTypeConvert { get; set; }

        /// <summary>
        /// 业务单号
        /// </summary>
        public string businessNo { get; set; }
    }
}
