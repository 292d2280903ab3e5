/*
 * Flat record that holds item, stock, price, store, supplier and warehouse values alongside paging
 * and sorting fields (pageNum, pageSize, orderColumn, isAsc, searchValue). The same type can
 * therefore carry both record data and list-query parameters. No logic runs here, and the
 * lower-camel names are kept as they stand.
 */
namespace MiveDor.Cashier.Model
{
public class InVentory
    {

        public int amount { get; set; }
        public string assistant { get; set; }
        public string barCode { get; set; }
        public string batch { get; set; }
        public string brandCode { get; set; }
        public string brandName { get; set; }
        public string cashier { get; set; }
        public string categoryName { get; set; }
        public string categoryNo { get; set; }
        /// <summary>
        /// costPrice, purPrice, salePrice and saleAmount are int, so they hold whole numbers only
        /// and cannot store a fractional price.
        /// </summary>
        public int costPrice { get; set; }
        /// <summary>
        /// createDate and modifyDate are plain strings; nothing here parses or checks their format.
        /// </summary>
        public string createDate { get; set; }
        public string createUser { get; set; }
        public int districtId { get; set; }
        public string eqSearchValue { get; set; }
        public int id { get; set; }
        public string isAsc { get; set; }
        public string memo { get; set; }
        public string modifyDate { get; set; }
        public string modifyUser { get; set; }
        public string no { get; set; }
        public string orderColumn { get; set; }
        /// <summary>
        /// pageNum and pageSize default to 0, and nothing here checks their range.
        /// </summary>
        public int pageNum { get; set; }
        public int pageSize { get; set; }
        public string productName { get; set; }
        public string pstatus { get; set; }
        public int purPrice { get; set; }
        public string purchase { get; set; }
        public int purchaseSpec { get; set; }
        public int qty { get; set; }
        public int quantity { get; set; }
        public int saleAmount { get; set; }
        public int salePrice { get; set; }
        public string searchValue { get; set; }
        public string shopManager { get; set; }
        public string spStatus { get; set; }
        public string specName { get; set; }
        public string storeCode { get; set; }
        public string storeName { get; set; }
        public string storeStatus { get; set; }
        public string storeType { get; set; }
        public string subNo { get; set; }
        public string supervisor { get; set; }
        public string supplierName { get; set; }
        public string supplierNo { get; set; }
        public int tenantId { get; set; }
        public string unitName { get; set; }
        public string warehouseName { get; set; }
        public string warehouseNo { get; set; }
    }
}
