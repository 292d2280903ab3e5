/*
 * Describes a named spec of a product, linked by ProductId, with audit fields, a version and three
 * free-text extension columns, all bound to download headers by CsvHelper. The type does not
 * extend ProductBase.
 */
using CsvHelper.Configuration.Attributes;
using Product.Infrastructure.Attr;
using Product.Model.Product;
using System;

namespace Product.Model.Product
{
    [DownloadDataMeta(TableName = "pos_product_spec", FileName = "ProductSpec")]
    public class PosProductSpec
    {
        [Name("id")]
        public Int64 Id { get; set; }
        [Name("tenantId")]
        public Int64 TenantId { get; set; }
        [Name("createUser")]
        public string CreateUser { get; set; }
        [Name("createDate")]
        public DateTime CreateDate { get; set; }
        [Name("modifyUser")]
        public string ModifyUser { get; set; }
        [Name("modifyDate")]
        public DateTime ModifyDate { get; set; }
        [Name("version")]
        public Int64 Version { get; set; }
        [Name("ext1")]
        public string Ext1 { get; set; }
        [Name("ext2")]
        public string Ext2 { get; set; }
        [Name("ext3")]
        public string Ext3 { get; set; }
        [Name("productId")]
        public Int64 ProductId { get; set; }
        [Name("specName")]
        public string SpecName { get; set; }
        /// <summary>
        /// Starts at 1 for instances created in code; a psStatus value read from the file replaces
        /// it.
        /// </summary>
        [Name("psStatus")]
        public int PsStatus { get; set; } = 1;
    }
}
