/*
 * Holds a purchase receipt as plain data. The wrapper exposes one receipt under data. The receipt
 * carries header fields such as supplier, warehouse, amounts and statuses, plus a list of line
 * items. No logic runs here; values are only stored and read.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.Purchase
{
    public class PurchaseReceiptDetailWrapper
    {
        /// <summary>
        /// Stays null until assigned, so code that reads data.orderNo must check it first.
        /// </summary>
        public PurchaseReceiptDetail data { get; set; }
    }

    public class PurchaseReceiptDetail
    {
        //列表
        public List<PurchaseReceiptDetailListItem> PurchaseReceiptDetailList = new List<PurchaseReceiptDetailListItem>();
        /// <summary>
        /// Dates and users are kept as raw strings, so any parsing or formatting happens outside
        /// this class.
        /// </summary>
        public string confirmDate { get; set; }
        public string confirmUser { get; set; }
        public string createDate { get; set; }
        public string createUser { get; set; }
        public decimal discountAmount { get; set; }
        public long id { get; set; }
        public string managerType { get; set; }
        public string memo { get; set; }
        public string modifyDate { get; set; }
        public string modifyUser { get; set; }
        public string orderNo { get; set; }
        public decimal paidAmount { get; set; }
        public string payLimitDate { get; set; }
        public int prStatus { get; set; }
        public int printNum { get; set; }
        public long purchaseOrderId { get; set; }
        public string purchaseOrderNo { get; set; }
        public string purchaseUser { get; set; }
        public string refStatus { get; set; }
        public string settleDate { get; set; }
        public string settleStatus { get; set; }
        public string subNo { get; set; }
        public long supplierId { get; set; }
        public string supplierName { get; set; }
        public long tenantId { get; set; }
        public decimal totalAmount { get; set; }
        public long warehouseId { get; set; }
        public string warehouseName { get; set; }
    }
}
