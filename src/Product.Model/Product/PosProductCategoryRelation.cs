/*
 * Links a product and one of its specs to a category for a store and tenant, read from download
 * columns by header name. Unlike most rows here it does not extend ProductBase and carries its own
 * audit fields.
 */
using CsvHelper.Configuration.Attributes;
using Product.Infrastructure.Attr;
using Product.Model.Product;
using System;

namespace Product.Model.Product
{
    [DownloadDataMeta(TableName = "product_category_relation", FileName = "ProductCategoryRelation")]
    public class PosProductCategoryRelation
    {
        [Name("id")]
        public long Id { get; set; }
        [Name("storeId")]
        public long StoreId { get; set; }
        [Name("tenantId")]
        public long TenantId { get; set; }
        [Name("categoryId")]
        public long CategoryId { get; set; }
        [Name("specId")]
        public long SpecId { get; set; }
        [Name("productId")]
        public long ProductId { get; set; }
        [Name("createUser")]
        public string CreateUser { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so an empty createDate or modifyDate cell fails conversion rather
        /// than yielding null.
        /// </summary>
        [Name("createDate")]
        public DateTime CreateDate { get; set; }
        [Name("modifyUser")]
        public string ModifyUser { get; set; }
        [Name("modifyDate")]
        public DateTime ModifyDate { get; set; }
        [Name("version")]
        public long Version { get; set; }
        [Name("dataStatus")]
        public int DataStatus { get; set; }
    }
}
