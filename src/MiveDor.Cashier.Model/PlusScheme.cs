/*
 * Shapes for a paged list of member schemes: PlusSchemeListModel carries a code and msg, sort and
 * paging values, and a data list of PlusSchemeModel. Each PlusSchemeModel is one scheme's price,
 * switches, point rates and fixed-cycle grant settings. Neither type has logic.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 会员方案model
    /// </summary>
    public class PlusSchemeListModel
    {
        public string code { get; set; }
        /// <summary>
        /// Stays null unless assigned, so a reader must check it before iterating.
        /// </summary>
        public List<PlusSchemeModel> data { get; set; }
        public string isAsc { get; set; }
        public string msg { get; set; }
        public string orderColumn { get; set; }
        public int pageNum { get; set; }
        public int pageSize { get; set; }
        public int pages { get; set; }
        public int total { get; set; }
    }

    /// <summary>
    /// Switch fields named is… are strings rather than bools, so their values must be compared as
    /// text.
    /// </summary>
    public class PlusSchemeModel
    {
        /// <summary>
        /// cashAmount and discount are int, while sellingPrice, monthlyDiscountLimit and the point
        /// fields are decimal, so only the latter can hold fractions.
        /// </summary>
        public int cashAmount { get; set; }
        public string couponPackages { get; set; }
        public string coupons { get; set; }
        public string createDate { get; set; }
        public string createUser { get; set; }
        public int createUserId { get; set; }
        public string deleteFlag { get; set; }
        public int discount { get; set; }
        public string enabled { get; set; }
        /// <summary>
        /// Fixed-cycle settings come in four groups: cash, coupon, coupon package and product. Each
        /// group has a Day and a Type. All but product also have a JobId and a matching is…Job
        /// switch, and only cash has a Number.
        /// </summary>
        public int fixedCycleCashDay { get; set; }
        public string fixedCycleCashJobId { get; set; }
        public int fixedCycleCashNumber { get; set; }
        public string fixedCycleCashType { get; set; }
        public int fixedCycleCouponDay { get; set; }
        public string fixedCycleCouponJobId { get; set; }
        public int fixedCycleCouponPackageDay { get; set; }
        public string fixedCycleCouponPackageJobId { get; set; }
        public string fixedCycleCouponPackageType { get; set; }
        public string fixedCycleCouponPackages { get; set; }
        public string fixedCycleCouponType { get; set; }
        public string fixedCycleCoupons { get; set; }
        public int fixedCycleProductDay { get; set; }
        public string fixedCycleProductType { get; set; }
        public string fixedCycleProducts { get; set; }
        /// <summary>
        /// id and tenantId are long, while createUserId is int.
        /// </summary>
        public long id { get; set; }
        public string isCash { get; set; }
        public string isCoupon { get; set; }
        public string isCouponPackage { get; set; }
        public string isFixedCycleCash { get; set; }
        public string isFixedCycleCashJob { get; set; }
        public string isFixedCycleCoupon { get; set; }
        public string isFixedCycleCouponJob { get; set; }
        public string isFixedCycleCouponPackage { get; set; }
        public string isFixedCycleCouponPackageJob { get; set; }
        public string isFixedCycleProduct { get; set; }
        public string isMemberPrice { get; set; }
        public string isPoint { get; set; }
        public string isPolyploidPoint { get; set; }
        public string isViceCard { get; set; }
        public string memberPriceType { get; set; }
        public int memberType { get; set; }
        public string memo { get; set; }
        public decimal monthlyDiscountLimit { get; set; }
        public decimal pointNumber { get; set; }
        public decimal polyploidPoint { get; set; }
        public string schemeName { get; set; }
        public string schemeNo { get; set; }
        public decimal sellingPrice { get; set; }
        public long tenantId { get; set; }
        public int validDay { get; set; }
    }
}
