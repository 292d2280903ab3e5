/*
 * Request body that wraps one order under orderData: its number, date string and member id, its
 * line items (product, spec, category and amount), and its payment flows, each a pmSign with an
 * amount.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.ServerApi.Model.Activities
{
    public class ApiPresendCouponParam
    {
        public PresendOrderData orderData { get; set; }
    }

    public class PresendOrderData
    {
        public string orderNo { get; set; }
        public string orderDateStr { get; set; }
        public long memberId { get; set; }
        public List<PresendOrderItem> orderDetails { get; set; }
        public List<PresendOrderPay> orderFlows { get; set; }
    }

    public class PresendOrderItem
    {
        public long productId { get; set; }
        public long specId { get; set; }
        public long categoryId { get; set; }
        public decimal amount { get; set; }
    }

    public class PresendOrderPay
    {
        public string pmSign { get; set; }
        public decimal amount { get; set; }
    }
}
