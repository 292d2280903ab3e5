// Stand-in for the SaaS back end: what its pay gateway and its order service hold. Tests put in
// the trades customers paid at the gateway and read back what the program sent (queries,
// refunds, uploaded orders).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public sealed class SaleData
    {
        /// <summary>
        /// The terminal's key at the pay gateway: requests are signed with it (key_sign). The
        /// program holds it as PosInfo.Token after login.
        /// </summary>
        public string PayToken { get; set; } = Guid.NewGuid().ToString("N");

        /// <summary>
        /// The trades of the pay gateway: terminal_trace (the program's trade number), pay_time
        /// ("yyyyMMddHHmmss"), out_trade_no and channel_trade_no, total_fee (fen), refund_fee (fen
        /// refunded so far) and trade_state ("SUCCESS", "NOTPAY", "CLOSED").
        /// </summary>
        public List<JsonObject> PayTrades { get; } = new List<JsonObject>();

        /// <summary>
        /// The refunds of the pay gateway made through the order service (open/POS/orderRefund):
        /// terminal_trace and terminal_time (the refund's), out_trade_no, out_refund_no,
        /// refund_fee (fen), trade_state.
        /// </summary>
        public List<JsonObject> Refunds { get; } = new List<JsonObject>();

        /// <summary>
        /// The orders the program uploaded (order/upload), the latest upload of each id.
        /// </summary>
        public List<JsonObject> Orders { get; } = new List<JsonObject>();

        /// <summary>
        /// Refuses order uploads with this message while set (the order service is failing).
        /// </summary>
        public string OrderUploadRefusal { get; set; }

        /// <summary>
        /// A trade a customer paid (SUCCESS) or still has to pay (NOTPAY).
        /// </summary>
        public JsonObject PutTrade(string terminalTrace, decimal amount, string tradeState = "SUCCESS")
        {
            var trade = new JsonObject
            {
                ["terminal_trace"] = terminalTrace,
                ["pay_time"] = DateTime.Now.ToString("yyyyMMddHHmmss"),
                ["out_trade_no"] = "OT" + terminalTrace,
                ["channel_trade_no"] = "CH" + terminalTrace,
                ["channel_order_no"] = "CO" + terminalTrace,
                ["total_fee"] = (long)(amount * 100),
                ["refund_fee"] = 0,
                ["trade_state"] = tradeState
            };
            PayTrades.Add(trade);
            return trade;
        }

        public JsonObject TradeByTrace(string terminalTrace)
        {
            return PayTrades.FirstOrDefault(t => (string)t["terminal_trace"] == terminalTrace);
        }

        public JsonObject TradeByOutTradeNo(string outTradeNo)
        {
            return PayTrades.FirstOrDefault(t => (string)t["out_trade_no"] == outTradeNo || (string)t["channel_trade_no"] == outTradeNo);
        }

        public JsonObject OrderByNo(string orderNo)
        {
            return Orders.FirstOrDefault(o => (string)o["orderNo"] == orderNo);
        }

        /// <summary>
        /// A money or quantity field, written as a number or as text; 0 when missing.
        /// </summary>
        public static decimal Amount(JsonNode node)
        {
            if (node == null)
            {
                return 0m;
            }

            var text = node is JsonValue value && value.TryGetValue<string>(out var s) ? s : node.ToJsonString();
            return decimal.Parse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
