/*
 * Payment request body. WyfPayModel holds shop, amount, order and auth-code fields with a sign
 * value. It nests a list of DetailItem receipts, and each receipt has its own list of
 * Goods_detailItem lines. Amounts, quantities and prices are all strings, so callers must format
 * numbers as text before filling them in.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.Pay
{
    public class WyfPayModel
    {
        public string shop_id { get; set; }
        public string money { get; set; }
        public string order_id { get; set; }
        public string auth_code { get; set; }
        public string goods_msg { get; set; }
        public string device { get; set; }
        public string cashier { get; set; }
        public string c_source { get; set; }
        public string order_type { get; set; }
        public string notify_url { get; set; }
        public string sign { get; set; }
        public string goods_tag { get; set; }
        public List<DetailItem> detail { get; set; }
    }
    public class Goods_detailItem
    {
        public string goods_id { get; set; }
        public string goods_name { get; set; }
        public string quantity { get; set; }
        public string price { get; set; }
    }
    public class DetailItem
    {
        public string receipt_id { get; set; }
        public string cost_price { get; set; }
        public List<Goods_detailItem> goods_detail { get; set; }
    }
}
