/*
 * Base for PosProductStoreRelation and PosProductUnit, giving both the tenant, create, modify,
 * version and source columns, each mapped by header name.
 */
using CsvHelper.Configuration.Attributes;
using System;

namespace Product.Model.Product
{
    public class ProductBase
    {
        [Name("tenantId")]
        public Int64 TenantId { get; set; }
        [Name("createUser")]
        public string CreateUser { get; set; }
        [Name("createDate")]
        public DateTime CreateDate { get; set; }
        [Name("modifyUser")]
        public string ModifyUser { get; set; }
        /// <summary>
        /// Only ModifyDate is nullable; CreateDate always holds a DateTime.
        /// </summary>
        [Name("modifyDate")]
        public DateTime? ModifyDate { get; set; }
        [Name("version")]
        public Int64 Version { get; set; }
        [Name("source")]
        public Int32 Source { get; set; }
    }
}
