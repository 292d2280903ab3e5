/*
 * Describes one PLUS membership scheme: its selling price, validity days, member-price and
 * discount settings, and its one-off and fixed-cycle benefits (cash, points, coupons, coupon
 * packages, products and special-price products). Most benefits have an is* flag next to their
 * amount or list, but nothing in this class ties a flag to its data. Only cashAmount and
 * pointNumber do work in their setters, passing each value through PriceHelper.RoundPrice. As a
 * result, a value read back may differ from the value written; every other member is a plain
 * auto-property.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Model.Product;

namespace MiveDor.Cashier.Model.Member.PLUSMember
{
    public class PlusSchemeDetail
    {
        private decimal _cashAmount;
        private decimal _pointNumber;

        public decimal cashAmount
        {
            get => _cashAmount;
            // Only the rounded result is stored and the raw input is discarded; the rounding rule
            // itself lives in PriceHelper.
            set => _cashAmount = PriceHelper.RoundPrice(value);
        }

        public List<CouponPackagesItem> couponPackages { get; set; }

        public List<CouponsItem> coupons { get; set; }

        public string createDate { get; set; }

        public string createUser { get; set; }

        public long createUserId { get; set; }

        /// <summary>
        /// Raw decimal with no rounding, unlike cashAmount and pointNumber.
        /// </summary>
        public decimal discount { get; set; }

        public string enabled { get; set; }

        /// <summary>
        /// Each fixed-cycle benefit has a day and a type, both plain ints with no enum here.
        /// </summary>
        public int fixedCycleCashDay { get; set; }

        public decimal fixedCycleCashNumber { get; set; }

        public int fixedCycleCashType { get; set; }

        public int fixedCycleCouponDay { get; set; }

        public int fixedCycleCouponPackageDay { get; set; }

        public int fixedCycleCouponPackageType { get; set; }

        /// <summary>
        /// Collection properties have no initializers and start null.
        /// </summary>
        public List<FixedCycleCouponPackagesItem> fixedCycleCouponPackages { get; set; }

        public int fixedCycleCouponType { get; set; }

        public List<FixedCycleCouponsItem> fixedCycleCoupons { get; set; }

        public int fixedCycleProductDay { get; set; }

        public int fixedCycleProductType { get; set; }

        public List<FixedCycleProductsItem> fixedCycleProducts { get; set; }

        public int id { get; set; }

        public bool isCash { get; set; }

        public bool isCoupon { get; set; }

        public bool isCouponPackage { get; set; }

        public bool isFixedCycleCash { get; set; }

        public bool isFixedCycleCoupon { get; set; }

        public bool isFixedCycleCouponPackage { get; set; }

        public bool isFixedCycleProduct { get; set; }

        public bool isMemberPrice { get; set; }

        public bool isPoint { get; set; }

        public bool isPolyploidPoint { get; set; }

        /// <summary>
        /// Flag with no paired amount or list in this class.
        /// </summary>
        public bool isViceCard { get; set; }

        public bool isFixedCycleBuySpecialProduct { get; set; }

        /// <summary>
        /// Type for the special-price product benefit, whose list is declared at the end of the
        /// class.
        /// </summary>
        public int fixedCycleBuySpecialProductType { get; set; }

        public string memberPriceType { get; set; }

        public string memberType { get; set; }

        public string memo { get; set; }

        public int monthlyDiscountLimit { get; set; }
        public decimal pointNumber
        {
            get => _pointNumber;
            // Points go through the same PriceHelper.RoundPrice call as cash, so they are rounded
            // by the money rule.
            set => _pointNumber = PriceHelper.RoundPrice(value);
        }

        public int polyploidPoint { get; set; }

        public string schemeName { get; set; }

        public string schemeNo { get; set; }

        public decimal sellingPrice { get; set; }

        public long tenantId { get; set; }

        /// <summary>
        /// Whole days of validity; nothing here checks the range.
        /// </summary>
        public int validDay { get; set; }

        public List<FixedCycleBuySpecialProductsItem> fixedCycleBuySpecialProducts { get; set; }
    }
}
