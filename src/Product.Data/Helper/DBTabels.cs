/*
 * Table names kept as constants so that code shares one spelling of each.
 */
namespace Product.Data.Helper
{
    /// <summary>
    /// 商品库的表名（与PosProductClassMapper中的映射一致）
    /// </summary>
    public class DBTabels
    {
        public const string PosProductContact = "pos_product_contact";
        public const string PosProductExtra = "pos_product_extra";
    }
}
