/*
 * Holds short SQL alias constants for product-related tables, mostly named after the table they
 * alias. Queries and helpers such as GetNotDeleted can pass these constants so the prefixes they
 * use match.
 */
namespace Product.Data.Helper
{
    public class TableAlias
    {
        /// <summary>
        /// mainTable's alias is "ps". Unlike the others, this constant is not named after a table.
        /// </summary>
        public const string mainTable = "ps";
        public const string pos_product ="p" ;
        public const string pos_product_category = "p_category";
        public const string pos_product_brand = "p_b";
        public const string pos_product_unit = "p_unit";
        public const string pos_product_extra = "p_ext";
        public const string pos_product_spec = "p_spec";
        public const string pos_product_code = "p_code";
        public const string pos_product_store_relation = "ppsr";
        public const string product_category_relation = "pc_relation";
        public const string pos_product_inventory = "ppi";
        public const string pos_product_ai = "pc_ai";
        public const string pos_product_contact = "ppc";
    }
}
