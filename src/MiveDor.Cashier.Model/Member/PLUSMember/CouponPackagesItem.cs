/*
 * Coupon package entry in PlusSchemeDetail.couponPackages, with name, code, ID, an integer count
 * and an integer sale price.
 */
namespace MiveDor.Cashier.Model.Member.PLUSMember
{
    public class CouponPackagesItem
    {
        public string couponsPackageName { get; set; }

        public string couponsPackageNo { get; set; }

        public int id { get; set; }

        public int number { get; set; }

        public int salePrice { get; set; }
    }
}
