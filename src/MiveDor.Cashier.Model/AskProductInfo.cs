/*
 * Holds the shape of a paged product query result: AskProductData carries one page of RecordsItem
 * entries with its paging counters, and each RecordsItem carries a product's identity, prices,
 * spec, unit, category, brand and supplier fields. Both types are plain auto-property holders with
 * no change notification and no logic, so anything reading them must do its own parsing and null
 * checks.
 */
using MiveDor.Cashier.Infrastructure.Model;
using System.Collections.Generic;
namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 请货单请货商品信息返回模型
    /// </summary>
    public class RecordsItem
    {
        /// <summary>
        /// The paging and sort fields also sit on each item; isAsc is text, not a bool.
        /// </summary>
        public int pageNum { get; set; }

        public int pageSize { get; set; }

        public string orderColumn { get; set; }

        public string isAsc { get; set; }
        
        public string createDate { get; set; }

        /// <summary>
        /// Ids here are strings, while StoreAskProductModel keeps ProductId, SpecId and UnitId as
        /// long, so copying across needs a parse.
        /// </summary>
        public string storeProductId { get; set; }

        public string productId { get; set; }
        
        public string productName { get; set; }

        public string productNo { get; set; }

        public string barCode { get; set; }

        public string subNo { get; set; }

        public decimal purPrice { get; set; }

        public decimal salePrice { get; set; }

        public decimal vipPrice { get; set; }

        public decimal postPrice { get; set; }

        public string productionDate { get; set; }

        public string expiryDate { get; set; }

        public int expireDays { get; set; }
        
        public string specId { get; set; }

        public string specName { get; set; }

        public string unitId { get; set; }

        public string unitName { get; set; }

        public long categoryId { get; set; }

        public string categoryPath { get; set; }

        public long rootCategoryId { get; set; }

        public string categoryName { get; set; }

        public long brandId { get; set; }

        public string brandName { get; set; }

        public string supplierId { get; set; }

        public string supplierName { get; set; }

        public int managerType { get; set; }

        public decimal purchaseSpec { get; set; }

        public string mnemonicCode { get; set; }

        public int weightWay { get; set; }

        public decimal costPrice { get; set; }

        public int stockFlag { get; set; }

        public string productArea { get; set; }

        public int ptype { get; set; }

        public int allowDecimal { get; set; }
    }

    public class AskProductData
    {
        /// <summary>
        /// Not initialised, so it stays null until assigned.
        /// </summary>
        public List<RecordsItem> records { get; set; }

        /// <summary>
        /// The paging counters are strings, so they must be parsed before any arithmetic on them.
        /// </summary>
        public string total { get; set; }

        public string size { get; set; }

        public string current { get; set; }

        public string pages { get; set; }
    }
}
