using System.Collections.Generic;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 要货商品出库单主表和商品明细
    /// </summary>
    public class DispatchOutOrderDetail : DispatchInOrderDetail
    { 
        /// <summary>
        /// 单据商品明细集合
        /// </summary>
        public List<DispatchOutOrderDetailsItem> dispatchOutOrderDetails { get; set; }
    }
}
