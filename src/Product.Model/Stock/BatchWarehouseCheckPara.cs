using System;
using System.Collections.Generic;

namespace Product.Model.Stock
{
    /// <summary>
    /// 批次提交盘点请求入参
    /// </summary>
    public class BatchWarehouseCheckPara
    {
        /// <summary>
        ///  盘点类型
        /// </summary>
        public string checkType { get; set; }

        /// <summary>
        /// 盘点原因
        /// </summary>
        public string invCheckMemo { get; set; }
        /// <summary>
        /// 盘点商品列表
        /// </summary>
        public List<InvCheckVo> invCheckList { get; set; }
    }

    /// <summary>
    /// 盘点商品信息
    /// </summary>
    public class InvCheckVo
    {
        /// <summary>
        /// 盘点原价
        /// </summary>
        public string checkAmount { get; set; }

        /// <summary>
        /// 盘点数量
        /// </summary>
        public string checkQuantity { get; set; }

        /// <summary>
        /// 盘亏单价
        /// </summary>
        public Decimal? lossAmount { get; set; }

        /// <summary>
        /// 盘亏数量
        /// </summary>
        public Decimal? lossNumber { get; set; }

        /// <summary>
        /// 商品id
        /// </summary>
        public long productId { get; set; }

        /// <summary>
        /// 规格id
        /// </summary>
        public long productSpecId { get; set; }
    }
}
