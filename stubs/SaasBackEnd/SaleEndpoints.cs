// Stand-in for the SaaS back end's sale services: member card (stored value) payment and its
// refund on the members the server holds, the pay gateway's barcode pay, trade query, refund and
// close (signed requests, on the trades it holds, BackEndData.Sale), the order service's refund of
// a gateway trade (open/POS/orderRefund), and the order upload.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public static class SaleEndpoints
    {
        public const int CodeBalanceShort = 99800;
        public const string BalanceShort = "会员卡余额不足";
        public const string BadSign = "签名错误";
        public const string NoSuchTrade = "订单信息不存在";
        public const int CodeRefundRefused = 99801;

        public static void Register(BackEndServer server)
        {
            var data = server.Data;
            server.Map("member/memberpay", r => Authorized(data, r, () => CardPay(data, r, -1)));
            server.Map("member/memberpay/refund", r => Authorized(data, r, () => CardPay(data, r, 1)));
            server.Map("pay/open/barcodepay", r => Gateway(data, r, () => BarcodePay(data.Sale, r.Json)));
            server.Map("pay/open/query", r => Gateway(data, r, () => Query(data.Sale, r.Json)));
            server.Map("pay/open/refund", r => Gateway(data, r, () => Refund(data.Sale, r.Json)));
            server.Map("open/POS/orderRefund", r => Authorized(data, r, () => OrderRefund(data, r.Json)));
            server.Map("pay/open/close", r => Gateway(data, r, () => Close(data.Sale, r.Json)));
            server.Map("order/upload", r => Authorized(data, r, () => UploadOrder(data.Sale, r.Json)));
        }

        private static BackEndResponse Authorized(BackEndData data, BackEndRequest request, Func<BackEndResponse> answer)
        {
            return data.AccountByToken(request.Header("Authorization")) == null
                ? BackEndResponse.Fail(LoginEndpoints.CodeUnauthorized, "登录已失效")
                : answer();
        }

        /// <summary>
        /// A payment (direction -1) or refund (+1) of the member's stored value: the general
        /// balance first, then the gift balance. Answers the total balance left.
        /// </summary>
        private static BackEndResponse CardPay(BackEndData data, BackEndRequest request, int direction)
        {
            var body = request.Json;
            var member = data.Members.FirstOrDefault(m => m["id"]?.ToString() == body["memberId"]?.ToString());
            if (member == null)
            {
                return BackEndResponse.Fail(MemberEndpoints.CodeMemberFailed, MemberEndpoints.NoSuchMember);
            }

            var amount = SaleData.Amount(body["amount"]);
            var balance = SaleData.Amount(member["balanceAmount"]);
            var gift = SaleData.Amount(member["giftAmount"]);
            if (direction < 0)
            {
                if (amount > balance + gift)
                {
                    return BackEndResponse.Fail(CodeBalanceShort, BalanceShort);
                }

                var fromBalance = Math.Min(amount, balance);
                balance -= fromBalance;
                gift -= amount - fromBalance;
            }
            else
            {
                balance += amount;
            }

            member["balanceAmount"] = balance;
            member["giftAmount"] = gift;
            member["totalBalanceAmount"] = balance + gift;
            var operation = (JsonObject)body.DeepClone();
            operation["path"] = request.Path;
            data.MemberOperations.Add(operation);
            return BackEndResponse.Json(new JsonObject
            {
                ["code"] = BackEndResponse.CodeSuccess,
                ["msg"] = "success",
                ["totalBalance"] = balance + gift
            });
        }

        /// <summary>
        /// The gateway answers return_code "01" with the result, or "02" with the reason (a wrong
        /// signature or terminal, an unknown trade).
        /// </summary>
        private static BackEndResponse Gateway(BackEndData data, BackEndRequest request, Func<JsonObject> answer)
        {
            return BackEndResponse.Json(GatewayAnswer(data, request.Json, answer));
        }

        private static JsonObject GatewayAnswer(BackEndData data, JsonObject body, Func<JsonObject> answer)
        {
            var store = data.Stores.FirstOrDefault(s => s.MerchantNo == (string)body["merchant_no"] && s.TerminalNo == (string)body["terminal_id"]);
            var fields = body.Where(p => p.Key != "key_sign").ToDictionary(p => p.Key, p => p.Value is JsonValue v && v.TryGetValue<string>(out var s) ? s : p.Value?.ToJsonString());
            if (store == null || !string.Equals((string)body["key_sign"], Sign(fields, data.Sale.PayToken), StringComparison.OrdinalIgnoreCase))
            {
                return new JsonObject { ["return_code"] = "02", ["return_msg"] = BadSign };
            }

            var result = answer();
            result["return_code"] ??= "01";
            return result;
        }

        /// <summary>
        /// The order service's refund of a gateway trade: the gateway's signed refund request
        /// travels as JSON text in "data" (phone_id and auth_code are added after signing). The
        /// answer is the service's envelope, code 200 with the refund as JSON text in data
        /// (resultCode "01"), or a refusal with the gateway's reason as msg (resultCode "02").
        /// </summary>
        private static BackEndResponse OrderRefund(BackEndData data, JsonObject body)
        {
            var request = JsonNode.Parse((string)body["data"]).AsObject();
            request.Remove("phone_id");
            request.Remove("auth_code");
            var answer = GatewayAnswer(data, request, () => Refund(data.Sale, request));
            var refunded = (string)answer["result_code"] == "01";
            var refund = new JsonObject
            {
                ["resultCode"] = refunded ? "01" : "02",
                ["returnMsg"] = (string)answer["return_msg"],
                ["terminalTrace"] = (string)request["terminal_trace"],
                ["outTradeNo"] = (string)answer["out_trade_no"] ?? (string)request["out_trade_no"],
                ["refundFee"] = (string)request["refund_fee"],
                ["outRefundNo"] = (string)answer["out_refund_no"]
            };
            return BackEndResponse.Json(new JsonObject
            {
                ["code"] = refunded ? BackEndResponse.CodeSuccess : CodeRefundRefused,
                ["msg"] = refunded ? "success" : (string)answer["return_msg"],
                ["data"] = refund.ToJsonString()
            });
        }

        /// <summary>
        /// A customer's pay code charged for the terminal's trade: the trade is made from the request
        /// (terminal_trace, terminal_time, total_fee in fen, auth_no) and paid, result_code "01".
        /// </summary>
        private static JsonObject BarcodePay(SaleData sale, JsonObject body)
        {
            var terminalTrace = (string)body["terminal_trace"];
            var trade = sale.PutTrade(terminalTrace, SaleData.Amount(body["total_fee"]) / 100);
            trade["pay_time"] = (string)body["terminal_time"];
            trade["auth_no"] = (string)body["auth_no"];
            return new JsonObject
            {
                ["result_code"] = "01",
                ["return_msg"] = "支付成功",
                ["merchant_no"] = (string)body["merchant_no"],
                ["terminal_trace"] = terminalTrace,
                ["terminal_time"] = (string)body["terminal_time"],
                ["pay_trace"] = terminalTrace,
                ["pay_time"] = (string)body["terminal_time"],
                ["total_fee"] = trade["total_fee"]?.DeepClone(),
                ["out_trade_no"] = (string)trade["out_trade_no"],
                ["channel_trade_no"] = (string)trade["channel_trade_no"],
                ["channel_order_no"] = (string)trade["channel_order_no"]
            };
        }

        /// <summary>
        /// The state of a trade, by the channel's number (out_trade_no) or by the terminal's
        /// trace and time (pay_trace, pay_time): result_code "01" paid, "03" not paid yet, "02"
        /// closed or unknown.
        /// </summary>
        private static JsonObject Query(SaleData sale, JsonObject body)
        {
            var outTradeNo = (string)body["out_trade_no"];
            var trade = !string.IsNullOrEmpty(outTradeNo) ? sale.TradeByOutTradeNo(outTradeNo) : sale.TradeByTrace((string)body["pay_trace"]);
            if (trade == null)
            {
                return new JsonObject { ["result_code"] = "02", ["return_msg"] = NoSuchTrade, ["terminal_trace"] = (string)body["pay_trace"] };
            }

            var state = (string)trade["trade_state"];
            return new JsonObject
            {
                ["result_code"] = state == "SUCCESS" ? "01" : state == "NOTPAY" ? "03" : "02",
                ["return_msg"] = state,
                ["terminal_trace"] = (string)trade["terminal_trace"],
                ["channel_trade_no"] = (string)trade["channel_trade_no"],
                ["channel_order_no"] = (string)trade["channel_order_no"],
                ["total_fee"] = trade["total_fee"]?.DeepClone()
            };
        }

        /// <summary>
        /// Closes a trade not paid yet (the cashier cancelled the scan pay); a paid one stays.
        /// </summary>
        private static JsonObject Close(SaleData sale, JsonObject body)
        {
            var outTradeNo = (string)body["out_trade_no"];
            var trade = !string.IsNullOrEmpty(outTradeNo) ? sale.TradeByOutTradeNo(outTradeNo) : sale.TradeByTrace((string)body["pay_trace"]);
            if (trade == null || (string)trade["trade_state"] == "SUCCESS")
            {
                return new JsonObject { ["result_code"] = "02", ["return_msg"] = trade == null ? "订单不存在" : "订单已支付，不能关闭" };
            }

            trade["trade_state"] = "CLOSED";
            return new JsonObject { ["result_code"] = "01", ["return_msg"] = "关单成功", ["terminal_trace"] = (string)trade["terminal_trace"] };
        }

        /// <summary>
        /// Refunds (part of) a paid trade; never more than what is left of it.
        /// </summary>
        private static JsonObject Refund(SaleData sale, JsonObject body)
        {
            var outTradeNo = (string)body["out_trade_no"];
            var trade = !string.IsNullOrEmpty(outTradeNo) ? sale.TradeByOutTradeNo(outTradeNo) : sale.TradeByTrace((string)body["pay_trace"]);
            if (trade == null || (string)trade["trade_state"] != "SUCCESS")
            {
                return new JsonObject { ["result_code"] = "02", ["return_msg"] = "原交易不存在或未支付" };
            }

            var fee = (long)SaleData.Amount(body["refund_fee"]);
            var refunded = (long)SaleData.Amount(trade["refund_fee"]);
            if (fee <= 0 || refunded + fee > (long)SaleData.Amount(trade["total_fee"]))
            {
                return new JsonObject { ["result_code"] = "02", ["return_msg"] = "退款金额超过可退金额" };
            }

            trade["refund_fee"] = refunded + fee;
            sale.Refunds.Add(new JsonObject
            {
                ["terminal_trace"] = (string)body["terminal_trace"],
                ["terminal_time"] = (string)body["terminal_time"],
                ["out_trade_no"] = (string)trade["out_trade_no"],
                ["out_refund_no"] = "RF" + (string)body["terminal_trace"],
                ["refund_fee"] = fee.ToString(),
                ["trade_state"] = "SUCCESS"
            });
            return new JsonObject
            {
                ["result_code"] = "01",
                ["return_msg"] = "退款成功",
                ["terminal_trace"] = (string)body["terminal_trace"],
                ["out_trade_no"] = (string)trade["out_trade_no"],
                ["out_refund_no"] = "RF" + (string)body["terminal_trace"]
            };
        }

        /// <summary>
        /// Keeps an uploaded order (an upload of the same id again replaces it).
        /// </summary>
        private static BackEndResponse UploadOrder(SaleData sale, JsonObject body)
        {
            if (sale.OrderUploadRefusal != null)
            {
                return BackEndResponse.Fail(500, sale.OrderUploadRefusal);
            }

            if (string.IsNullOrEmpty((string)body["orderNo"]) || body["orderDetails"] is not JsonArray details || details.Count == 0)
            {
                return BackEndResponse.Fail(400, "订单数据不完整");
            }

            sale.Orders.RemoveAll(o => o["id"]?.ToString() == body["id"]?.ToString());
            sale.Orders.Add(body);
            return BackEndResponse.Ok((string)body["orderNo"]);
        }

        /// <summary>
        /// The gateway's signature: the fields sorted by name as key=value&amp;..., then
        /// access_token=key, MD5 in upper-case hex. Empty (null) fields are left out.
        /// </summary>
        public static string Sign(IDictionary<string, string> fields, string token)
        {
            var text = new StringBuilder();
            foreach (var field in fields.Where(f => f.Value != null).OrderBy(f => f.Key, StringComparer.Ordinal))
            {
                text.Append(field.Key).Append('=').Append(field.Value).Append('&');
            }

            text.Append("access_token=").Append(token);
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text.ToString())));
        }
    }
}
