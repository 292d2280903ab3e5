/*
 * Holds a scale product entry keyed by BalanceId, with its hot key, in-scale code, prices and
 * weighing mode, read by CsvHelper header names. Its DownloadDataMeta gives only the
 * pos_product_inscale table and no file name, and the type does not extend ProductBase.
 */
using CsvHelper.Configuration.Attributes;
using Product.Infrastructure.Attr;
using Product.Model.Product;

namespace Product.Model.Product
{
    [DownloadDataMeta(TableName = "pos_product_inscale")]
    public class PosProductInScale
    {
        [Name("id")]
        public long Id { get; set; }
        [Name("balanceId")]
        public long BalanceId { get; set; }
        [Name("hotKey")]
        public string HotKey { get; set; }
        [Name("productBarCode")]
        public string ProductBarCode { get; set; }
        [Name("inBalanceCode")]
        public string InBalanceCode { get; set; }
        [Name("prodtceName")]
        public string ProdtceName { get; set; }
        [Name("productUnit")]
        public string ProductUnit { get; set; }
        [Name("productUnitId")]
        public long ProductUnitId { get; set; }
        [Name("salePrice")]
        public decimal SalePrice { get; set; }
        [Name("vipPrice")]
        public decimal VipPrice { get; set; }
        /// <summary>
        /// Category and product identifiers are text here, unlike the numeric ids on other rows, so
        /// any cell content is accepted.
        /// </summary>
        [Name("productCatorgryId")]
        public string ProductCatorgryId { get; set; }
        [Name("productId")]
        public string ProductId { get; set; }
        [Name("validDays")]
        public decimal ValidDays { get; set; }
        [Name("weightWay")]
        public int WeightWay { get; set; }
        [Name("deleteFlag")]
        public bool DeleteFlag { get; set; }
        [Name("coverImageAddress")]
        public string CoverImageAddress { get; set; }
    }
}
