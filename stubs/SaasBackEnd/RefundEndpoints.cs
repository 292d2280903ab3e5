// Stand-in for the SaaS back end's pay gateway refund query (pay/open/queryrefund): the refunds
// made on the trades the server holds (BackEndData.Sale.Refunds, kept by SaleEndpoints' refunds).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public static class RefundEndpoints
    {
        public static void Register(BackEndServer server)
        {
            var data = server.Data;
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
    }
}
