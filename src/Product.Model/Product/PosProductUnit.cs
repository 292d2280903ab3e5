/*
 * Maps a product unit CSV row to properties by header name, is tagged with its table and file
 * names, and inherits the common ProductBase columns.
 */
using CsvHelper.Configuration.Attributes;
using Product.Infrastructure.Attr;
using System;

namespace Product.Model.Product
{
    [DownloadDataMeta(TableName = "pos_product_unit", FileName = "ProductUnit")]
    public class PosProductUnit : ProductBase
    {
        [Name("id")]
        public Int64 Id { get; set; }
        [Name("storeId")]
        public Int64 StoreId { get; set; }
        [Name("puName")]
        public string PuName { get; set; }
        [Name("type")]
        public Int32 Type { get; set; }
        /// <summary>
        /// BuiltIn is read as raw text, not as a number or bool.
        /// </summary>
        [Name("builtIn")]
        public String BuiltIn { get; set; }
        [Name("memo")]
        public string Memo { get; set; }
        [Name("dataStatus")]
        public Int32 DataStatus { get; set; }
    }
}
