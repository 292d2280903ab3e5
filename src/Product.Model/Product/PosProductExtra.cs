/*
 * Carries per-spec extra attributes of a product, such as expiry settings, batch and weight data,
 * keyed by ProductId and SpecId within a store. CsvHelper binds the columns by header name, except
 * SpecType, which is read by position.
 */
using CsvHelper.Configuration.Attributes;
using Product.Infrastructure.Attr;
using Product.Model.Converter;
using Product.Model.Product;
using System;

namespace Product.Model.Product
{
    [DownloadDataMeta(TableName = "pos_product_extra", FileName = "ProductExtra")]
    public class PosProductExtra : ProductBase
    {
        [Name("id")]
        public long Id { get; set; }
        [Name("storeId")]
        public long StoreId { get; set; }
        [Name("productId")]
        public long ProductId { get; set; }
        [Name("specId")]
        public long SpecId { get; set; }
        [Name("expire")]
        public int Expire { get; set; }
        [Name("expireDays")]
        public int ExpireDays { get; set; }
        /// <summary>
        /// Nullable, so an empty production date cell reads as null.
        /// </summary>
        [Name("productionDate")]
        public DateTime? ProductionDate { get; set; }
        /// <summary>
        /// CsvHelper's boolean parsing applies to earlyWarning, allowDecimal and batchFlag. Flags
        /// such as overSellFlag and timePriceFlag below stay as text, so their values are not
        /// checked on read.
        /// </summary>
        [Name("earlyWarning")]
        public bool EarlyWarning { get; set; }
        [Name("allowDecimal")]
        public bool AllowDecimal { get; set; }
        [Name("batchFlag")]
        public bool BatchFlag { get; set; }
        [Name("productArea")]
        public string ProductArea { get; set; }
        [Name("pNumber")]
        public string PNumber { get; set; }
        [Name("goodsSpec")]
        public string GoodsSpec { get; set; }
        [Name("goodsUnitId")]
        public long GoodsUnitId { get; set; }
        [Name("overSellFlag")]
        public string OverSellFlag { get; set; }
        [Name("barcodeLabel")]
        public string BarcodeLabel { get; set; }
        [Name("dataStatus")]
        public int DataStatus { get; set; }
        [Name("expireType")]
        public string ExpireType { get; set; }
        [Name("timePriceFlag")]
        public string TimePriceFlag { get; set; }
        [Name("packageType")]
        public int? PackageType { get; set; }
        /// <summary>
        /// Read from position 29 whatever its header; nullable, so an empty cell gives null.
        /// </summary>
        [IndexAttribute(29, -1)]
        public int? SpecType { get; set; }
        [Name("goodsWeight")]
        public string GoodsWeight { get; set; }
        [Name("goodsWeightUnitId")]
        public string GoodsWeightUnitId { get; set; }
    }
}
