using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace Product.Model.Stock
{
    /// <summary>
    /// Inbound request. supplierId is a non-nullable long, so an unset supplier holds 0 rather than
    /// null, and inboundList starts out null.
    /// </summary>
    public class BatchWarehouseInPara
    {
        /// <summary>
        ///  业务类型
        /// </summary>
        public int businessType { get; set; }

        /// <summary>
        ///  入库类型
        /// </summary>
        public int operateType { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 供货商Id
        /// </summary>
        public long supplierId { get; set; }

        // 入库列表
        public List<InboundVo> inboundList { get; set; }
    }

    /// <summary>
    /// One inbound line per product and spec. Quantity, purchase price and produced date are all
    /// strings, so the caller decides their format.
    /// </summary>
    public class InboundVo
    {
        /// <summary>
        /// 入库数量 
        /// </summary>
        public string inboundQuantity { get; set; }

        /// <summary>
        ///  生产日期
        /// </summary>
        public string producedDate { get; set; }

        /// <summary>
        /// 商品Id
        /// </summary>
        public long productId { get; set; }

        /// <summary>
        /// 规格Id
        /// </summary>
        public long productSpecId { get; set; }

        /// <summary>
        /// 进价
        /// </summary>
        public string purchasePrice { get; set; }

    }
}
