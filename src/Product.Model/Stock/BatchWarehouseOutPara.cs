using System.Collections.Generic;

namespace Product.Model.Stock
{
    /// <summary>
    /// Outbound request. businessType and operateType are sent as ints, and outboundList is not
    /// initialized here.
    /// </summary>
    public class BatchWarehouseOutPara
    {
        /// <summary>
        ///  业务类型
        /// </summary>
        public int businessType { get; set; }

        /// <summary>
        ///  出库类型
        /// </summary>
        public int operateType { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        // 出库列表
        public List<OutboundVo> outboundList { get; set; }
    }

    /// <summary>
    /// One outbound line. invBatchNo names the batch, and the quantity is a string, not a number.
    /// </summary>
    public class OutboundVo
    {
        /// <summary>
        ///  批次号
        /// </summary>
        public string invBatchNo { get; set; }

        /// <summary>
        /// 出库数量 
        /// </summary>
        public string outboundQuantity { get; set; }

        /// <summary>
        /// 商品Id
        /// </summary>
        public long productId { get; set; }

        /// <summary>
        /// 规格Id
        /// </summary>
        public long productSpecId { get; set; }

    }
}
