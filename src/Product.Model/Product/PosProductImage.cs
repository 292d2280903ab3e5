/*
 * Maps a product image row onto a ProductBase subtype through CsvHelper header names; the row
 * points a product spec to a StorageAddress with an ImageType.
 */
using CsvHelper.Configuration.Attributes;
using Product.Infrastructure.Attr;
using Product.Model.Product;

namespace Product.Model.Product
{
    [DownloadDataMeta(TableName = "pos_product_image", FileName = "ProductImage")]
    public class PosProductImage : ProductBase
    {
        [Name("id")]
        public long Id { get; set; }
        [Name("storeId")]
        public long StoreId { get; set; }
        [Name("brandGroupId")]
        public long? BrandGroupId { get; set; }
        [Name("productId")]
        public long ProductId { get; set; }
        [Name("specId")]
        public long SpecId { get; set; }
        [Name("storageAddress")]
        public string StorageAddress { get; set; }
        [Name("imageType")]
        public int ImageType { get; set; }
        /// <summary>
        /// Memo is filled from the column headed meno, so a file must use that spelling for the
        /// value to reach this property.
        /// </summary>
        [Name("meno")]
        public string Memo { get; set; }
        [Name("dataStatus")]
        public int DataStatus { get; set; }
    }
}
