/*
 * Refund request body naming the shop, the order, refund identifiers on both sides and a money
 * amount as text, with a sign value.
 */
namespace MiveDor.Cashier.Model.Pay
{
    public class WyfRefundModel
    {
        public string shop_id { get; set; }
        public string refund_order_id { get; set; }
        public string order_id { get; set; }
        public string shop_order_id { get; set; }
        public string money { get; set; }
        public string sign { get; set; }
        public string plat_refund_order_id { get; set; }
    }
}
