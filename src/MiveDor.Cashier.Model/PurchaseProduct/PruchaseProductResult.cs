/*
 * Plain data holders for purchase product queries. PruchaseProductResult is a paged envelope: its
 * records list holds PurchaseRecordsItem rows and its orders list holds OrdersItem sort entries.
 * SplitProductResult is a separate flat row type that no other class here refers to. None of the
 * classes has logic, and every member is an auto-property, so lists stay null and numbers stay
 * zero until a caller or deserializer sets them. Similarly named fields use different numeric
 * types across the classes, so values moving between them need conversion.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.PurchaseProduct 
{
    /// <summary>
    /// One sort entry of the paged result. Both members are strings, so asc carries its flag as
    /// text rather than as a bool, and nothing here interprets it.
    /// </summary>
    public class OrdersItem
	{
		public string asc { get; set; }
		public string column { get; set; }
	}

    /// <summary>
    /// Row of the paged purchase result. Money fields use two types. amount, batchPrice to
    /// batchPrice7, purPrice, salePrice, vipPrice and stockQuantity are decimal. Most last*, new*
    /// and promotion prices are int, so they can hold only whole numbers.
    /// </summary>
    public class PurchaseRecordsItem
	{
		/// <summary>
		/// abandonedTime, createDate, modifyDate, expiryDate and productionDate are plain strings,
		/// and nothing in this class parses or checks their format.
		/// </summary>
		public string abandonedTime { get; set; }
		public decimal amount { get; set; }
		public decimal appointBatchPrice { get; set; }
		public decimal appointQty { get; set; }
		public decimal appointQuantity { get; set; }
		public decimal appointSendQuantity { get; set; }
		public string assistant { get; set; }
		public string barCode { get; set; }
		public string barCodes { get; set; }
		public string batch { get; set; }
		public string batchNo { get; set; }
		public decimal batchPrice { get; set; }
		public decimal batchPrice2 { get; set; }
		public decimal batchPrice3 { get; set; }
		public decimal batchPrice4 { get; set; }
		public decimal batchPrice5 { get; set; }
		public decimal batchPrice6 { get; set; }
		public decimal batchPrice7 { get; set; }
		public decimal batchProfitRate { get; set; }
		public decimal batchReturnRate { get; set; }
		/// <summary>
		/// brandId and categoryId are long, but id, storeId, tenantId and rootCategoryId below are
		/// int, so the identifiers do not share one numeric range.
		/// </summary>
		public long brandId { get; set; }
		public string brandName { get; set; }
		public decimal buyAmount { get; set; }
		public string cashier { get; set; }
		public long categoryId { get; set; }
		public string categoryName { get; set; }
		public string categoryNo { get; set; }
		public string categoryPath { get; set; }
		public decimal checkQuantity { get; set; }
		public decimal costAmount { get; set; }
		public decimal costPrice { get; set; }
		public string createDate { get; set; }
		public string createUser { get; set; }
		public decimal days30AvgQuantity { get; set; }
		public decimal days30Quantity { get; set; }
		public decimal days7AvgQuantity { get; set; }
		public decimal days7Quantity { get; set; }
		public decimal deliveryStockQuantity { get; set; }
		public long districtId { get; set; }
		public string eqSearchValue { get; set; }
		public string expire { get; set; }
		/// <summary>
		/// expireDays is an int count kept beside the expire and expiryDate strings, and nothing in
		/// this class keeps the three consistent.
		/// </summary>
		public int expireDays { get; set; }
		public string expiryDate { get; set; }
		public int extractInventoryQuantity { get; set; }
		public int fullCourtLimitQty { get; set; }
		public int furtherInventoryQuantity { get; set; }
		public int id { get; set; }
		public int inventoryAmount { get; set; }
		/// <summary>
		/// Paging and sorting fields also sit on each row: isAsc, orderColumn, pageNum, pageSize,
		/// searchValue and eqSearchValue. Here they are only auto-properties with no effect of
		/// their own.
		/// </summary>
		public string isAsc { get; set; }
		public int lastAmount { get; set; }
		/// <summary>
		/// lastBatchPrice and newBatchPrice are int while batchPrice is decimal. Copying from
		/// batchPrice therefore needs an explicit cast, which truncates a value of 12.50 to 12.
		/// </summary>
		public int lastBatchPrice { get; set; }
		public int lastPurchasePrice { get; set; }
		public int lastQty { get; set; }
		public int lastQuantity { get; set; }
		public int lastRate { get; set; }
		public int lastSendQuantity { get; set; }
		public int limitQty { get; set; }
		public int lyRate { get; set; }
		public int mallSalePrice { get; set; }
		public int mallVipPrice { get; set; }
		public int managerType { get; set; }
		public int maxPrice { get; set; }
		public int maxQuantity { get; set; }
		public string memo { get; set; }
		public int minPrice { get; set; }
		public int minQuantity { get; set; }
		public string mnemonicCode { get; set; }
		public string modifyDate { get; set; }
		public string modifyUser { get; set; }
		public int newBatchPrice { get; set; }
		public int newBatchPrice2 { get; set; }
		public int newBatchPrice3 { get; set; }
		public int newBatchPrice4 { get; set; }
		public int newBatchPrice5 { get; set; }
		public int newBatchPrice6 { get; set; }
		public int newBatchPrice7 { get; set; }
		public int newCostPrice { get; set; }
		public int newMallSalePrice { get; set; }
		public int newMallVipPrice { get; set; }
		public int newMaxPrice { get; set; }
		public int newMinPrice { get; set; }
		public int newPostPrice { get; set; }
		public int newPurPrice { get; set; }
		public int newSalePrice { get; set; }
		public int newVipPrice { get; set; }
		public int newVipPrice2 { get; set; }
		public int newVipPrice3 { get; set; }
		public int newVipPrice4 { get; set; }
		public int newVipPrice5 { get; set; }
		public int oldLyRate { get; set; }
		public string orderColumn { get; set; }
		public int pageNum { get; set; }
		public int pageSize { get; set; }
		public string pcName { get; set; }
		public string pname { get; set; }
		public int poDiscount { get; set; }
		public decimal postPrice { get; set; }
		public int preliminaryInventoryQuantity { get; set; }
		public int price { get; set; }
		public string productArea { get; set; }
		/// <summary>
		/// productId and specId are strings here, while SplitProductResult stores the same names as
		/// long, so matching rows between the two types requires parsing the text.
		/// </summary>
		public string productId { get; set; }
		public int productMallSalePrice { get; set; }
		public string productName { get; set; }
		public string productNo { get; set; }
		public string productionDate { get; set; }
		public int profitRate { get; set; }
		public int promotionPurPrice { get; set; }
		public int promotionSalePrice { get; set; }
		public string pstatus { get; set; }
		public int ptype { get; set; }
		public string puName { get; set; }
		public decimal purPrice { get; set; }
		public string purchase { get; set; }
		public decimal purchaseSpec { get; set; }
		/// <summary>
		/// qty and quantity are int here but decimal in SplitProductResult. A quantity of 1.5 taken
		/// from there cannot be copied here without losing the fraction.
		/// </summary>
		public int qty { get; set; }
		public int quantity { get; set; }
		public string quickInventoryFlag { get; set; }
		public int rate { get; set; }
		public int reduceAmount { get; set; }
		public int referProfit { get; set; }
		public int requireDeliverQuantity { get; set; }
		public int returnRate { get; set; }
		public string returnType { get; set; }
		public int rootCategoryId { get; set; }
		public int saleAmount { get; set; }
		public decimal salePrice { get; set; }
		public int saleQuantity { get; set; }
		public int saleTax { get; set; }
		public string searchValue { get; set; }
		public int sendDeliverQuantity { get; set; }
		public int sendQuantity { get; set; }
		public string shopManager { get; set; }
		public string specId { get; set; }
		public string specName { get; set; }
		public int specialPrice { get; set; }
		public int stockFlag { get; set; }
		public decimal stockQuantity { get; set; }
		public string storageAddress { get; set; }
		public string storeCode { get; set; }
		public int storeId { get; set; }
		public string storeName { get; set; }
		public int storeProductId { get; set; }
		public int storePurPrice { get; set; }
		public string storeScope { get; set; }
		public string storeStatus { get; set; }
		public string storeType { get; set; }
		public string subNo { get; set; }
		public string supervisor { get; set; }
		/// <summary>
		/// supplierId holds a single supplier as text. supplierIds is a separate list that stays
		/// null until assigned, so iterating it needs a null check first.
		/// </summary>
		public string supplierId { get; set; }
		public List<string> supplierIds { get; set; }
		public string supplierName { get; set; }
		public string supplierNo { get; set; }
		public int tenantId { get; set; }
		public string unitId { get; set; }
		public string unitName { get; set; }
		public int varianceAmount { get; set; }
		public int varianceQuantity { get; set; }
		public decimal vipPrice { get; set; }
		public int vipPrice2 { get; set; }
		public int vipPrice3 { get; set; }
		public int vipPrice4 { get; set; }
		public int vipPrice5 { get; set; }
		public string warningStatus { get; set; }
		public int weightWay { get; set; }
	}

    /// <summary>
    /// Paged envelope. records carries the rows and orders the sort entries, and both lists are
    /// null until assigned. current, maxLimit, pages, size and total are int. countId, hitCount,
    /// optimizeCountSql and searchCount are strings, so code reading them compares text, not bool
    /// or number values.
    /// </summary>
    public class PruchaseProductResult
	{
		public string countId { get; set; }
		public int current { get; set; }
		public string hitCount { get; set; }
		public int maxLimit { get; set; }
		public string optimizeCountSql { get; set; }
		public List<OrdersItem> orders { get; set; }
		public int pages { get; set; }
		public List<PurchaseRecordsItem> records { get; set; }
		public string searchCount { get; set; }
		public int size { get; set; }
		public int total { get; set; }
	}

    /// <summary>
    /// Flat row with its own field set. The identifiers id, masterId, preDetailId, productId,
    /// specId, unitId, rootCategoryId and tenantId are long. Prices, amounts and most quantities
    /// are decimal, except the int fields expireDays, productType and the day-window counters.
    /// </summary>
    public class SplitProductResult
    {
        public decimal amount { get; set; }
        public string barCode { get; set; }
        public string categoryPath { get; set; }
        public string createDate { get; set; }
        public string createUser { get; set; }
        public int days30AvgQuantity { get; set; }
        public int days30Quantity { get; set; }
        /// <summary>
        /// days7AvgQuantity is int here, so a value such as 2.4 cannot be stored as is.
        /// PurchaseRecordsItem keeps the same name as decimal.
        /// </summary>
        public int days7AvgQuantity { get; set; }
        public int days7Quantity { get; set; }
        public int expireDays { get; set; }
        public string expiryDate { get; set; }
        public long id { get; set; }
        public long masterId { get; set; }
        public string memo { get; set; }
        public string mnemonicCode { get; set; }
        public string modifyDate { get; set; }
        public string modifyUser { get; set; }
        /// <summary>
        /// orderQty and orderQuantity, qty and quantity, and sendQty and sendQuantity come in pairs
        /// of decimals. Nothing here keeps the two members of a pair equal.
        /// </summary>
        public decimal orderQty { get; set; }
        public decimal orderQuantity { get; set; }
        public long preDetailId { get; set; }
        public decimal price { get; set; }
        public long productId { get; set; }
        public string productName { get; set; }
        public int productType { get; set; }
        public string productionDate { get; set; }
        public decimal profitAmount { get; set; }
        public decimal profitRate { get; set; }
        public decimal purchaseSpec { get; set; }
        public decimal qty { get; set; }
        public decimal quantity { get; set; }
        public string refStatus { get; set; }
        public decimal returnQuantity { get; set; }
        public decimal returnSendQuantity { get; set; }
        public long rootCategoryId { get; set; }
        public decimal saleAmount { get; set; }
        public decimal salePrice { get; set; }
        public decimal sendQty { get; set; }
        public decimal sendQuantity { get; set; }
        public long specId { get; set; }
        public string specName { get; set; }
        public decimal stockQuantity { get; set; }
        public decimal storePurPrice { get; set; }
        public string subNo { get; set; }
        public long tenantId { get; set; }
        public long unitId { get; set; }
        public string unitName { get; set; }
        public decimal vipAmount { get; set; }
        public decimal vipPrice { get; set; }
    }
}
