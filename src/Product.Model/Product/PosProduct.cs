/*
 * Describes one product row read from a comma-separated download, with each property bound by
 * CsvHelper's Name attribute to the header of the same spelling. The class-level DownloadDataMeta
 * attribute pairs the type with the pos_product table and the Product file name, and the type
 * extends ProductBase. Each column is typed, so a cell that does not convert to its property's
 * type, such as text in a long or decimal column, makes CsvHelper fail that row.
 */
using CsvHelper.Configuration.Attributes;
using Product.Infrastructure.Attr;
using Product.Model.Converter;
using Product.Model.Product;

namespace Product.Model.Product
{
    [DownloadDataMeta(TableName = "pos_product", FileName = "Product")]
    public class PosProduct : ProductBase
    {
        [Name("id")]
        public long Id { get; set; }
        /// <summary>
        /// With no Name attribute, CsvHelper matches this column by the member name TenantId under
        /// the reader's header-matching settings, not by a lowercase header like its neighbours.
        /// </summary>
        public int TenantId { get; set; }
        [Name("storeId")]
        public long StoreId { get; set; }
        [Name("pName")]
        public string PName { get; set; }
        [Name("shortName")]
        public string ShortName { get; set; }
        [Name("english")]
        public string English { get; set; }
        [Name("barCode")]
        public string BarCode { get; set; }
        [Name("subNo")]
        public string SubNo { get; set; }
        [Name("mnemonicCode")]
        public string MnemonicCode { get; set; }
        /// <summary>
        /// Mapped to the "specRelationNo" header.
        /// </summary>
        [Name("specRelationNo")]
        public string SpecRelationNo { get; set; }
        [Name("steelyardCode")]
        public string SteelyardCode { get; set; }
        [Name("categoryId")]
        public long CategoryId { get; set; }
        [Name("categoryPath")]
        public string CategoryPath { get; set; }
        /// <summary>
        /// Brand and unit identifiers are kept as text, unlike the long CategoryId and SupplierId,
        /// so any cell content is accepted here.
        /// </summary>
        [Name("brandId")]
        public string BrandId { get; set; }
        [Name("unitId")]
        public string UnitId { get; set; }
        [Name("supplierId")]
        public long SupplierId { get; set; }
        [Name("coverImageAddress")]
        public string CoverImageAddress { get; set; }
        [Name("pType")]
        public int PType { get; set; }
        [Name("weightWay")]
        public int WeightWay { get; set; }
        [Name("showNumber")]
        public int ShowNumber { get; set; }
        [Name("pStatus")]
        public int PStatus { get; set; }
        [Name("pointValue")]
        public decimal PointValue { get; set; }
        [Name("lyRate")]
        public decimal LyRate { get; set; }
        [Name("purchaseTax")]
        public decimal PurchaseTax { get; set; }
        [Name("saleTax")]
        public decimal SaleTax { get; set; }
        [Name("slaveProductType")]
        public string SlaveProductType { get; set; }
        [Name("memo")]
        public string Memo { get; set; }
        [Name("pinyinCode")]
        public string PinYinCode { get; set; }
    }
}
