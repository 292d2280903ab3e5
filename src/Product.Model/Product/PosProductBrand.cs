/*
 * Maps a brand row from the download onto a ProductBase subtype through CsvHelper header names;
 * DownloadDataMeta ties it to the pos_product_brand table and the ProductBrand file.
 */
using CsvHelper.Configuration.Attributes;
using Product.Infrastructure.Attr;
using Product.Model.Product;

namespace Product.Model.Product
{
    [DownloadDataMeta(TableName = "pos_product_brand", FileName = "ProductBrand")]
    public class PosProductBrand : ProductBase
    {
        [Name("id")]
        public long Id { get; set; }
        [Name("tenantId")]
        public long TenantId { get; set; }
        [Name("storeId")]
        public long StoreId { get; set; }
        [Name("pbName")]
        public string PbName { get; set; }
        [Name("pbCode")]
        public string PbCode { get; set; }
        [Name("mnemonicCode")]
        public string MnemonicCode { get; set; }
        [Name("builtIn")]
        public int BuiltIn { get; set; }
        /// <summary>
        /// Nullable, so an empty cell becomes null instead of failing int conversion; PbNumber
        /// below behaves the same way.
        /// </summary>
        [Name("returnRate")]
        public int? ReturnRate { get; set; }
        [Name("pbNumber")]
        public int? PbNumber { get; set; }
        [Name("memo")]
        public string Memo { get; set; }
        /// <summary>
        /// Instances built in code start at 1; a value read from the dataStatus column overwrites
        /// it.
        /// </summary>
        [Name("dataStatus")]
        public int DataStatus { get; set; } = 1;
    }
}
