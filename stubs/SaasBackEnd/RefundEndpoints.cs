// Stand-in for the SaaS back end's refund of scan pays through the order service
// (open/POS/orderRefund: the gateway's signed request inside the order service's envelope) and the
// pay gateway's refund query (pay/open/queryrefund), on the trades the server holds
// (BackEndData.Sale); a refund is never more than what is left of its trade.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public static class RefundEndpoints
    {
        public const string NoSuchTrade = "原交易不存在或未支付";
        public const string TooMuch = "退款金额超过可退金额";

        public static void Register(BackEndServer server)
        {
            var data = server.Data;
            server.Map("open/POS/orderRefund", r =>
            {
                if (data.AccountByToken(r.Header("Authorization")) == null)
                {
                    return BackEndResponse.Fail(LoginEndpoints.CodeUnauthorized, "登录已失效");
                }

                var request = JsonNode.Parse((string)r.Json["data"] ?? "{}").AsObject();
                if (!Signed(data, request, "key_sign", "phone_id", "auth_code"))
                {
                    return Refused(SaleEndpoints.BadSign);
                }

                var sale = data.Sale;
                var outTradeNo = (string)request["out_trade_no"];
                var trade = !string.IsNullOrEmpty(outTradeNo) ? sale.TradeByOutTradeNo(outTradeNo) : sale.TradeByTrace((string)request["pay_trace"]);
                if (trade == null || (string)trade["trade_state"] != "SUCCESS")
                {
                    return Refused(NoSuchTrade);
                }

                var fee = (long)SaleData.Amount(request["refund_fee"]);
                var refunded = (long)SaleData.Amount(trade["refund_fee"]);
                if (fee <= 0 || refunded + fee > (long)SaleData.Amount(trade["total_fee"]))
                {
                    return Refused(TooMuch);
                }

                trade["refund_fee"] = refunded + fee;
                var refund = new JsonObject
                {
                    ["terminal_trace"] = (string)request["terminal_trace"],
                    ["terminal_time"] = (string)request["terminal_time"],
                    ["out_trade_no"] = (string)trade["out_trade_no"],
                    ["out_refund_no"] = "RF" + (string)request["terminal_trace"],
                    ["refund_fee"] = fee.ToString(),
                    ["trade_state"] = "SUCCESS"
                };
                sale.Refunds.Add(refund);
                return BackEndResponse.Json(new JsonObject
                {
                    ["code"] = BackEndResponse.CodeSuccess,
                    ["message"] = "退款成功",
                    ["data"] = new JsonObject
                    {
                        ["returnCode"] = "01",
                        ["resultCode"] = "01",
                        ["outTradeNo"] = (string)refund["out_trade_no"],
                        ["outRefundNo"] = (string)refund["out_refund_no"],
                        ["refundFee"] = (string)refund["refund_fee"],
                        ["terminalTrace"] = (string)refund["terminal_trace"],
                        ["terminalTime"] = (string)refund["terminal_time"],
                        ["tradeState"] = "SUCCESS"
                    }.ToJsonString()
                });
            });
            server.Map("pay/open/queryrefund", r =>
            {
                var request = r.Json;
                if (!Signed(data, request, "key_sign"))
                {
                    return BackEndResponse.Json(new JsonObject { ["return_code"] = "02", ["return_msg"] = SaleEndpoints.BadSign });
                }

                var outTradeNo = (string)request["out_trade_no"];
                var refund = data.Sale.Refunds.LastOrDefault(f => !string.IsNullOrEmpty(outTradeNo)
                    ? (string)f["out_trade_no"] == outTradeNo
                    : (string)f["terminal_trace"] == (string)request["pay_trace"] && (string)f["terminal_time"] == (string)request["pay_time"]);
                if (refund == null)
                {
                    return BackEndResponse.Json(new JsonObject { ["return_code"] = "01", ["result_code"] = "02", ["return_msg"] = "退款单不存在" });
                }

                var answer = (JsonObject)refund.DeepClone();
                answer["return_code"] = "01";
                answer["result_code"] = "01";
                answer["return_msg"] = "查询成功";
                return BackEndResponse.Json(answer);
            });
        }

        /// <summary>
        /// The gateway request comes from a terminal of the merchant and is signed with its key
        /// (SaleEndpoints.Sign over the fields but those left out).
        /// </summary>
        private static bool Signed(BackEndData data, JsonObject request, params string[] leftOut)
        {
            var known = data.Stores.Any(s => s.MerchantNo == (string)request["merchant_no"] && s.TerminalNo == (string)request["terminal_id"]);
            var fields = request.Where(p => !leftOut.Contains(p.Key))
                .ToDictionary(p => p.Key, p => p.Value is JsonValue v && v.TryGetValue<string>(out var s) ? s : p.Value?.ToJsonString());
            return known && string.Equals((string)request["key_sign"], SaleEndpoints.Sign(fields, data.Sale.PayToken), StringComparison.OrdinalIgnoreCase);
        }

        private static BackEndResponse Refused(string message)
        {
            return BackEndResponse.Json(new JsonObject
            {
                ["code"] = 500,
                ["message"] = message,
                ["data"] = new JsonObject { ["returnCode"] = "01", ["resultCode"] = "02", ["returnMsg"] = message }.ToJsonString()
            });
        }
    }
}
