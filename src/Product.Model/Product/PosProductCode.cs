/*
 * Maps a barcode row onto a ProductBase subtype through CsvHelper header names; the row ties a
 * BarCode to a product through ProductId and SpecId within a store.
 */
using CsvHelper.Configuration.Attributes;
using Product.Infrastructure.Attr;
using Product.Model.Product;

namespace Product.Model.Product
{
    [DownloadDataMeta(TableName = "pos_product_code", FileName = "ProductCode")]
    public class PosProductCode : ProductBase
    {
        [Name("id")]
        public long Id { get; set; }
        [Name("storeId")]
        public long StoreId { get; set; }
        [Name("productId")]
        public long ProductId { get; set; }
        [Name("specId")]
        public long SpecId { get; set; }
        [Name("barCode")]
        public string BarCode { get; set; }
        [Name("memo")]
        public string Memo { get; set; }
        [Name("dataStatus")]
        public int DataStatus { get; set; }
    }
}
