/*
 * Holds one product line of a marketing activity: what it targets (category, product, spec, unit),
 * whether it is included or excluded, and its price terms and per-person limit. Category and
 * product columns sit on the same row.
 */
namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 营销活动商品（pos_activity_item）
    /// </summary>
    public class ActivityItem
    {
        public long Id { get; set; }

        public long TenantId { get; set; }

        //活动ID
        public long ActivityId { get; set; }

        //商品项类型
        public int ProductItemType { get; set; }

        //是否包含（否则为排除）
        public bool Included { get; set; }

        public long CategoryId { get; set; }

        public string CategoryNo { get; set; }

        public string CategoryName { get; set; }

        public long ProductId { get; set; }

        public string BarCode { get; set; }

        public string SubNo { get; set; }

        public long SpecId { get; set; }

        public string SpecName { get; set; }

        public long UnitId { get; set; }

        public string UnitName { get; set; }

        /// <summary>
        /// SalePrice, ReducedAmount, Discount and SpecialPrice are independent decimals. Nothing in
        /// this class derives one from another.
        /// </summary>
        public decimal SalePrice { get; set; }

        //减价金额
        public decimal ReducedAmount { get; set; }

        //折扣
        public decimal Discount { get; set; }

        //特价
        public decimal SpecialPrice { get; set; }

        //每人限购
        public int PersonalLimit { get; set; }

        //删除标识
        public bool DeleteFlag { get; set; }
    }
}
