/*
 * Result record of a PLUS purchase. It carries order data such as number, date and validity range,
 * along with member, store, tenant and user identifiers, two log IDs, a token and a list of
 * CouponItemParamListItem.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.Member.PLUSMember
{
    public class OpenPlusPurchaseResult
    {
        public string beginDate { get; set; }
        public string body { get; set; }
        /// <summary>
        /// No initializer, so the list stays null unless it is assigned.
        /// </summary>
        public List<CouponItemParamListItem> couponItemParamList { get; set; }
        public string delayTime { get; set; }
        public string endDate { get; set; }
        public long hiboMqLogId { get; set; }
        public long id { get; set; }
        public long memberId { get; set; }
        public string memberNo { get; set; }
        public long mqLogId { get; set; }
        public string orderDate { get; set; }
        public string orderNo { get; set; }
        public string storeCode { get; set; }
        public long storeId { get; set; }
        /// <summary>
        /// Store IDs are strings in this list, although storeId is a long.
        /// </summary>
        public List<string> storeIds { get; set; }
        public List<string> stringIds { get; set; }
        public string taskDataType { get; set; }
        public string tenantCode { get; set; }
        public long tenantId { get; set; }
        public string ticketType { get; set; }
        /// <summary>
        /// Plain int; no unit is stated in this class.
        /// </summary>
        public int timeout { get; set; }
        public string token { get; set; }
        public long userId { get; set; }
        public string userName { get; set; }
        public string userNo { get; set; }
        public long warehouseId { get; set; }
    }
}
