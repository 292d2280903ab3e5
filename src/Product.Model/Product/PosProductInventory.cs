/*
 * Holds a stock snapshot for one product spec in a store and tenant: the quantity plus the average
 * and last purchase prices, versioned by DataVersion. It is tied to pos_product_Inventory through
 * the data annotations Table attribute rather than DownloadDataMeta, and its CsvHelper names
 * follow the same header scheme.
 */
using CsvHelper.Configuration.Attributes;
using Product.Infrastructure.Attr;
using Product.Model.Product;
using System.ComponentModel.DataAnnotations.Schema;

namespace Product.Model.Product
{
    [Table("pos_product_Inventory")]
    public class PosProductInventory
    {
        [Name("dataVersion")]
        public long DataVersion { get; set; }
        [Name("tenantId")]
        public long TenantId { get; set; }
        [Name("storeId")]
        public long StoreId { get; set; }
        [Name("productId")]
        public long ProductId { get; set; }
        [Name("productSpecId")]
        public long ProductSpecId { get; set; }
        [Name("invQuantity")]
        public decimal InvQuantity { get; set; }
        [Name("avgPurchasePrice")]
        public decimal AvgPurchasePrice { get; set; }
        [Name("lastPurchasePrice")]
        public decimal LastPurchasePrice { get; set; }
        [Name("dataStatus")]
        public int DataStatus { get; set; }
    }
}
