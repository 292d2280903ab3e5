// Stand-in for the SaaS back end's shift and statistics services: the shift tickets a till hands
// over, and the store's business summary and sales ranking of a day, week or month, computed from
// the sale lines the server holds (BackEndData.Report) and the lines of the orders the tills
// uploaded (BackEndData.Sale). Every call needs a login token.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public static class ReportEndpoints
    {
        public static void Register(BackEndServer server)
        {
            var data = server.Data;
            server.Map("user/v2/pos/shiftticket", r => Authorized(data, r, () => UploadShift(data.Report, r.Json)));
            server.Map("api/steward/doBusiness", r => Authorized(data, r, () => Business(data, r)));
            server.Map("api/steward/product/sales", r => Authorized(data, r, () => Ranking(data, r)));
        }

        private static BackEndResponse Authorized(BackEndData data, BackEndRequest request, Func<BackEndResponse> answer)
        {
            return data.AccountByToken(request.Header("Authorization")) == null
                ? BackEndResponse.Fail(LoginEndpoints.CodeUnauthorized, "登录已失效")
                : answer();
        }

        /// <summary>
        /// A shift ticket: its number and the cashier are required; a later upload of the same id
        /// replaces the earlier one.
        /// </summary>
        private static BackEndResponse UploadShift(ReportData report, JsonObject ticket)
        {
            if (report.ShiftUploadRefusal != null)
            {
                return BackEndResponse.Fail(500, report.ShiftUploadRefusal);
            }

            if (string.IsNullOrEmpty((string)ticket["shiftNo"]) || ticket["workerId"] == null)
            {
                return BackEndResponse.Fail(400, "交班数据不完整");
            }

            report.ShiftTickets.RemoveAll(t => t["id"]?.ToString() == ticket["id"]?.ToString());
            report.ShiftTickets.Add(ticket);
            return BackEndResponse.Ok();
        }

        /// <summary>
        /// The store's takings of the period: received and discount amounts and the number of sale
        /// orders, refunded amount and the number of refund orders.
        /// </summary>
        private static BackEndResponse Business(BackEndData data, BackEndRequest request)
        {
            var lines = Lines(data, request);
            var sales = lines.Where(l => !(bool)l["refund"]).ToList();
            var refunds = lines.Where(l => (bool)l["refund"]).ToList();
            return BackEndResponse.Ok(new JsonObject
            {
                ["operatingIncome"] = new JsonObject
                {
                    ["receivedAmount"] = sales.Sum(l => (decimal)l["paidAmount"]),
                    ["salesNumber"] = sales.Select(l => (string)l["orderNo"]).Distinct().Count(),
                    ["refundAmount"] = refunds.Sum(l => (decimal)l["paidAmount"]),
                    ["returnNumber"] = refunds.Select(l => (string)l["orderNo"]).Distinct().Count(),
                    ["discountAmount"] = sales.Sum(l => (decimal)l["discountAmount"]),
                    ["rechargeAmount"] = 0
                }
            });
        }

        /// <summary>
        /// The period's sales by product or by category (salesType), refunds taken off, most sold
        /// first, each with its share of the amount (a fraction).
        /// </summary>
        private static BackEndResponse Ranking(BackEndData data, BackEndRequest request)
        {
            var byCategory = request.Param("salesType") == "category";
            var groups = Lines(data, request)
                .GroupBy(l => (string)l[byCategory ? "categoryName" : "productName"])
                .Select(g => new
                {
                    Name = g.Key,
                    Category = (string)g.First()["categoryName"],
                    Quantity = g.Sum(l => ((bool)l["refund"] ? -1 : 1) * (decimal)l["quantity"]),
                    Paid = g.Sum(l => ((bool)l["refund"] ? -1 : 1) * (decimal)l["paidAmount"])
                })
                .OrderByDescending(g => g.Quantity)
                .ToList();
            var total = groups.Sum(g => g.Paid);
            var rows = groups.Select(g => (JsonNode)new JsonObject
            {
                ["categoryName"] = g.Category,
                ["productName"] = byCategory ? null : g.Name,
                ["salesQuantity"] = g.Quantity,
                ["paidAmount"] = g.Paid,
                ["salesPercentage"] = total == 0 ? 0 : Math.Round(g.Paid / total, 4)
            }).ToArray();
            return BackEndResponse.Ok(new JsonArray(rows));
        }

        /// <summary>
        /// The store's lines of the day, the week (from Monday) or the month (reportType day, week,
        /// month) of currentDate.
        /// </summary>
        private static List<JsonObject> Lines(BackEndData data, BackEndRequest request)
        {
            var storeId = request.Param("storeId");
            var current = DateTime.Parse(request.Param("currentDate"), CultureInfo.InvariantCulture).Date;
            DateTime from;
            switch (request.Param("reportType"))
            {
                case "week":
                    from = current.AddDays(-(((int)current.DayOfWeek + 6) % 7));
                    break;
                case "month":
                    from = new DateTime(current.Year, current.Month, 1);
                    break;
                default:
                    from = current;
                    break;
            }

            return data.Report.SaleLines.Concat(OrderLines(data.Sale))
                .Where(l => l["storeId"]?.ToString() == storeId)
                .Where(l =>
                {
                    var date = DateTime.Parse((string)l["date"], CultureInfo.InvariantCulture).Date;
                    return date >= from && date <= current;
                })
                .ToList();
        }

        /// <summary>
        /// The sale lines of the orders uploaded (order/upload): a line of each detail, those of a
        /// refund order (saleOrderType 1) as refund lines, amounts and quantities without sign.
        /// </summary>
        private static IEnumerable<JsonObject> OrderLines(SaleData sale)
        {
            return sale.Orders.SelectMany(order => (order["orderDetails"] as JsonArray ?? new JsonArray()).Select(detail => new JsonObject
            {
                ["storeId"] = order["storeId"]?.DeepClone(),
                ["orderNo"] = (string)order["orderNo"],
                ["date"] = (string)order["orderDateStr"],
                ["refund"] = SaleData.Amount(order["saleOrderType"]) == 1,
                ["productName"] = (string)detail["productName"],
                ["categoryName"] = (string)detail["categoryName"],
                ["quantity"] = Math.Abs(SaleData.Amount(detail["quantity"])),
                ["paidAmount"] = Math.Abs(SaleData.Amount(detail["paidAmount"])),
                ["discountAmount"] = Math.Abs(SaleData.Amount(detail["discountAmount"]))
            }));
        }
    }
}
