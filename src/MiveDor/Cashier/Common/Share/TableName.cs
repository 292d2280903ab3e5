/*
 * Holds table-name string constants in two sets. The nine first-set constants have values equal to
 * their own names. The eight service_ constants map to differently named tables, e.g.
 * service_pos_product is "lc_retail_product". Code refers to a table through these constants
 * rather than literal strings.
 */
namespace MiveDor.Cashier.Common.Share
{
    /// <summary>
    /// 数据表名
    /// </summary>
    public class TableName
    {
        public const string pos_product = "pos_product";
        public const string pos_product_extra = "pos_product_extra";
        public const string pos_product_spec = "pos_product_spec";
        public const string pos_product_code = "pos_product_code";
        public const string product_category_relation = "product_category_relation";
        public const string pos_product_store_relation = "pos_product_store_relation";
        public const string pos_product_contact = "pos_product_contact";
        public const string pos_product_category = "pos_product_category";
        /// <summary>
        /// The only first-set constant without a service_ counterpart.
        /// </summary>
        public const string pos_product_inventory = "pos_product_inventory";
        public const string service_pos_product = "lc_retail_product";
        public const string service_pos_product_extra = "lc_retail_product_extra";
        public const string service_pos_product_spec = "lc_retail_product_spec";
        public const string service_pos_product_code = "lc_retail_product_code";
        public const string service_product_category_relation = "lc_product_category_relation";
        public const string service_pos_product_store_relation = "lc_retail_product_store_relation";
        public const string service_pos_product_contact = "lc_retail_product_contact";
        public const string service_product_category = "lc_retail_product_category";
    }
}
