// Stand-in for the SaaS back end: what its shift and statistics services hold. Tests put in the
// store's sale lines (as the order service has them from the tills) and read back the shift
// tickets the program uploaded.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public sealed class ReportData
    {
        /// <summary>
        /// The shift tickets the program handed over (user/v2/pos/shiftticket), the latest upload
        /// of each id.
        /// </summary>
        public List<JsonObject> ShiftTickets { get; } = new List<JsonObject>();

        /// <summary>
        /// Refuses shift uploads with this message while set.
        /// </summary>
        public string ShiftUploadRefusal { get; set; }

        /// <summary>
        /// The stores' sale lines: storeId, orderNo, date ("yyyy-MM-dd HH:mm:ss"), refund (true for
        /// a line of a refund order), productName, categoryName, quantity, paidAmount,
        /// discountAmount.
        /// </summary>
        public List<JsonObject> SaleLines { get; } = new List<JsonObject>();

        public void PutSaleLine(long storeId, string orderNo, string date, string productName, string categoryName,
            decimal quantity, decimal paidAmount, decimal discountAmount = 0, bool refund = false)
        {
            SaleLines.Add(new JsonObject
            {
                ["storeId"] = storeId,
                ["orderNo"] = orderNo,
                ["date"] = date,
                ["refund"] = refund,
                ["productName"] = productName,
                ["categoryName"] = categoryName,
                ["quantity"] = quantity,
                ["paidAmount"] = paidAmount,
                ["discountAmount"] = discountAmount
            });
        }
    }
}
