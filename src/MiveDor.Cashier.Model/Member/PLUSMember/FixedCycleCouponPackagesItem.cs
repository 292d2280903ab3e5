/*
 * Entry in PlusSchemeDetail.fixedCycleCouponPackages; it has the same shape as CouponPackagesItem,
 * except that number and salePrice are decimals instead of ints.
 */
namespace MiveDor.Cashier.Model.Member.PLUSMember
{
    public class FixedCycleCouponPackagesItem
    {
        public string couponsPackageName { get; set; }

        public string couponsPackageNo { get; set; }

        public int id { get; set; }
        public decimal number { get; set; }
        public decimal salePrice { get; set; }
    }
}
