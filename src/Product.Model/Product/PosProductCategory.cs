/*
 * Binds a category row to a ProductBase subtype, linking each category to its parent through
 * ParentId and recording its CategoryPath. Most columns match by header name, but three are read
 * by column position.
 */
using CsvHelper.Configuration.Attributes;
using Product.Infrastructure.Attr;
using Product.Model.Converter;
using Product.Model.Product;

namespace Product.Model.Product
{
    [DownloadDataMeta(TableName = "pos_product_category", FileName = "ProductCategory")]
    public class PosProductCategory : ProductBase
    {
        [Name("id")]
        public long Id { get; set; }
        [Name("storeId")]
        public long StoreId { get; set; }
        [Name("parentId")]
        public long ParentId { get; set; }
        [Name("categoryPath")]
        public string CategoryPath { get; set; }
        /// <summary>
        /// Read from the cell at zero-based position 20 whatever its header, where the -1 marks a
        /// single column rather than a range. The value passes through EmptyToIntConverter, and
        /// BuiltIn below uses position 21 in the same way.
        /// </summary>
        [IndexAttribute(20, -1)]
        [TypeConverter(typeof(EmptyToIntConverter))]
        public int PcType { get; set; }
        [IndexAttribute(21, -1)]
        [TypeConverter(typeof(EmptyToIntConverter))]
        public int BuiltIn { get; set; }
        [Name("pcName")]
        public string PcName { get; set; }
        [Name("pcNo")]
        public string PcNo { get; set; }
        [Name("pcLevel")]
        public long PcLevel { get; set; }
        [Name("returnRate")]
        public int ReturnRate { get; set; }
        [Name("english")]
        public string English { get; set; }
        [Name("showNumber")]
        public int ShowNumber { get; set; }
        [Name("memo")]
        public string Memo { get; set; }
        /// <summary>
        /// Read by position 22 as raw text, with no converter.
        /// </summary>
        [IndexAttribute(22, -1)]
        public string Logo { get; set; }
        [Name("dataStatus")]
        public int DataStatus { get; set; }
    }
}
