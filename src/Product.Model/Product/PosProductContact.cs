/*
 * Describes a master/slave link between two products, each named by a product id and a spec id,
 * with SlaveNum giving the slave quantity as a decimal. Columns bind by header name, except Type.
 */
using CsvHelper.Configuration.Attributes;
using Product.Infrastructure.Attr;
using Product.Model.Product;
using System;

namespace Product.Model.Product
{
    [DownloadDataMeta(TableName = "pos_product_contact", FileName = "ProductContact")]
    public class PosProductContact : ProductBase
    {
        [Name("id")]
        public long Id { get; set; }
        [Name("storeId")]
        public long StoreId { get; set; }
        [Name("masterId")]
        public long MasterId { get; set; }
        [Name("masterSpecId")]
        public long MasterSpecId { get; set; }
        [Name("masterType")]
        public int MasterType { get; set; }
        [Name("slaveId")]
        public long SlaveId { get; set; }
        [Name("slaveSpecId")]
        public long SlaveSpecId { get; set; }
        [Name("slaveType")]
        public long SlaveType { get; set; }
        [Name("slaveNum")]
        public decimal SlaveNum { get; set; }
        [Name("memo")]
        public string Memo { get; set; }
        [Name("dataStatus")]
        public int DataStatus { get; set; }
        /// <summary>
        /// Taken from the cell at position 18 whatever its header; nullable, so an empty cell gives
        /// null.
        /// </summary>
        [IndexAttribute(18, -1)]
        public int? Type { get; set; }
    }
}
