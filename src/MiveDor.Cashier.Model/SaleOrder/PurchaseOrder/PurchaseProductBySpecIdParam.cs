/*
 * Defines a purchase request keyed by spec. It holds a supplier, a warehouse and a list of
 * ProductVosItem lines, and the file also defines ProductBySpecIdResult, a similar product row.
 * Each line carries identifiers, 7-day and 30-day quantities, stock, prices, amounts, and supplier
 * and unit details. No values are computed here, so totals such as amount or profitRate are
 * whatever was assigned.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.SaleOrder.PurchaseOrder
{
    public class PurchaseProductBySpecIdParam
    {
        public long purchaseSupplierId { get; set; }
        public long supplierId { get; set; }
        public long warehouseId { get; set; }
        /// <summary>
        /// Starts as an empty list, so adding lines needs no null check unless something assigns
        /// null.
        /// </summary>
        public List<ProductVosItem> productVos { get; set; } = new List<ProductVosItem>();
    }

    /// <summary>
    /// Holds qty and quantity, and also sendQty and sendQuantity, as separate values; nothing here
    /// keeps either pair in step.
    /// </summary>
    public class ProductVosItem
    {
        public decimal amount { get; set; }
        public string barCode { get; set; }
        public decimal days30AvgQuantity { get; set; }
        public decimal days30Quantity { get; set; }
        public decimal days7AvgQuantity { get; set; }
        public decimal days7Quantity { get; set; }
        public int expireDays { get; set; }
        public string expireDate { get; set; }
        public string memo { get; set; }
        public decimal price { get; set; }
        public long productId { get; set; }
        public string productName { get; set; }
        public string productionDate { get; set; }
        public decimal profitAmount { get; set; }
        public decimal profitRate { get; set; }
        public int ptype { get; set; }
        public decimal purchaseSpec { get; set; }
        public decimal qty { get; set; }
        public decimal quantity { get; set; }
        public decimal saleAmount { get; set; }
        public decimal salePriceAmount { get; set; }
        public decimal salePrice { get; set; }
        public decimal sendQty { get; set; }
        public decimal sendQuantity { get; set; }
        public long specId { get; set; }
        public string specName { get; set; }
        public decimal stockQuantity { get; set; }
        public decimal storePurPrice { get; set; }
        public string subNo { get; set; }
        public long supplierId { get; set; }
        public string supplierName { get; set; }
        public string supplierNo { get; set; }
        public long unitId { get; set; }
        public string unitName { get; set; }
        public decimal vipPrice { get; set; }
        public decimal vipAmount { get; set; }
    }

    /// <summary>
    /// Shares most fields with ProductVosItem. It adds purPrice and the paging and sorting fields
    /// isAsc, orderColumn, pageNum and pageSize. It lacks expireDate, profitAmount,
    /// salePriceAmount, sendQty and vipAmount.
    /// </summary>
    public class ProductBySpecIdResult
    {
        public decimal amount { get; set; }
        public string barCode { get; set; }
        public decimal days30AvgQuantity { get; set; }
        public decimal days30Quantity { get; set; }
        public decimal days7AvgQuantity { get; set; }
        public decimal days7Quantity { get; set; }
        public int expireDays { get; set; }
        public string isAsc { get; set; }
        public string memo { get; set; }
        public string orderColumn { get; set; }
        public int pageNum { get; set; }
        public int pageSize { get; set; }
        public decimal price { get; set; }
        public long productId { get; set; }
        public string productName { get; set; }
        public string productionDate { get; set; }
        public decimal profitRate { get; set; }
        public int ptype { get; set; }
        public decimal purPrice { get; set; }
        public decimal purchaseSpec { get; set; }
        public decimal qty { get; set; }
        public decimal quantity { get; set; }
        public decimal saleAmount { get; set; }
        public decimal salePrice { get; set; }
        public decimal sendQuantity { get; set; }
        public long specId { get; set; }
        public string specName { get; set; }
        public decimal stockQuantity { get; set; }
        public decimal storePurPrice { get; set; }
        public string subNo { get; set; }
        /// <summary>
        /// This is an int here but a long in ProductVosItem, so copying between the two needs an
        /// explicit cast.
        /// </summary>
        public int supplierId { get; set; }
        public string supplierName { get; set; }
        public string supplierNo { get; set; }
        public long unitId { get; set; }
        public string unitName { get; set; }
        public decimal vipPrice { get; set; }
    }


}
