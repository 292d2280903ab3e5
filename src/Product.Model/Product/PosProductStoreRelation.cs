/*
 * Maps one CSV row to a product-store relation record, with each CsvHelper Name attribute binding
 * a property to the header column of that name. ProductBase adds the shared tenant, create,
 * modify, version and source columns. The DownloadDataMeta attribute attaches a table name and a
 * file name to the type.
 */
using CsvHelper.Configuration.Attributes;
using Product.Infrastructure.Attr;
using System;

namespace Product.Model.Product
{
    [DownloadDataMeta(TableName = "pos_product_store_relation", FileName = "StoreProduct")]
    public class PosProductStoreRelation : ProductBase
    {
        [Name("id")]
        public Int64 Id { get; set; }
        [Name("storeId")]
        public Int64 StoreId { get; set; }
        [Name("storeScope")]
        public Int32 StoreScope { get; set; }
        [Name("productId")]
        public Int64 ProductId { get; set; }
        [Name("specId")]
        public Int64 SpecId { get; set; }
        [Name("storeProductKey")]
        public string StoreProductKey { get; set; }
        [Name("purPrice")]
        public decimal? PurPrice { get; set; }
        [Name("salePrice")]
        public decimal? SalePrice { get; set; }
        [Name("vipPrice")]
        public decimal? VipPrice { get; set; }
        /// <summary>
        /// PostPrice is a plain decimal while the other price columns are decimal?, so only those
        /// others can hold null.
        /// </summary>
        [Name("postPrice")]
        public decimal PostPrice { get; set; }
        [Name("batchPrice")]
        public decimal? BatchPrice { get; set; }
        [Name("otherPrice")]
        public decimal? OtherPrice { get; set; }
        [Name("mallSalePrice")]
        public decimal? MallSalePrice { get; set; }
        [Name("mallVipPrice")]
        public decimal? MallVipPrice { get; set; }
        [Name("profitRate")]
        public decimal? ProfitRate { get; set; }
        [Name("spStatus")]
        public Int32 SpStatus { get; set; }
        [Name("abandonedTime")]
        public DateTime? AbandonedTime { get; set; }
        [Name("needAdjust")]
        public Int32 NeedAdjust { get; set; }
        [Name("batch")]
        public Int32 Batch { get; set; }
        [Name("lyRate")]
        public decimal? LyRate { get; set; }
        /// <summary>
        /// ShowNumber is int?, so it can be null, unlike the Int32 flag columns above it.
        /// </summary>
        [Name("showNumber")]
        public int? ShowNumber { get; set; }
    }
}
