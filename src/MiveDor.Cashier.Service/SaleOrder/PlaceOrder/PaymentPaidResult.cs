using System.Collections.Generic;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 支付后返回的结果
    /// </summary>
    public class PaymentPaidResult
    {
        /// <summary>
        /// 此次付款
        /// </summary>
        public PosOrderPay CurrentOrderPay { get; set; }
        /// <summary>
        /// 所有的付款
        /// </summary>
        public List<PosOrderPay> AllOrderPays { get; set; }
    }
}
