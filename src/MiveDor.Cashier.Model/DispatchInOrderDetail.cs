using System.Collections.Generic;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 入库/配送商品单据主表和商品明细
    /// </summary>
    public class DispatchInOrderDetail : DispatchOrderDetailBase
    { 
        /// <summary>
        /// 单据商品明细记录
        /// </summary>		
        public List<DispatchInOrderDetailsItem> dispatchInOrderDetails { get; set; }
    }
}
