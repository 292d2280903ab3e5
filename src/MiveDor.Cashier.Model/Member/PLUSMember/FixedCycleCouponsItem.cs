/*
 * Entry in PlusSchemeDetail.fixedCycleCoupons. It mirrors CouponsItem field for field, except that
 * faceAmount is a decimal here rather than an int.
 */
namespace MiveDor.Cashier.Model.Member.PLUSMember
{
    public class FixedCycleCouponsItem
    {
        public string cmode { get; set; }

        public string condition { get; set; }

        public int couponId { get; set; }

        public string couponName { get; set; }

        public decimal faceAmount { get; set; }

        public int quantity { get; set; }

        public string releaseFlag { get; set; }

        public int remainingQuantity { get; set; }

        public string validity { get; set; }
    }
}
