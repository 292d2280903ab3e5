/*
 * Coupon entry in PlusSchemeDetail.coupons. Face amount and quantities are integers, while mode,
 * condition, release flag and validity stay as strings and are not parsed here.
 */
namespace MiveDor.Cashier.Model.Member.PLUSMember
{
    public class CouponsItem
    {
        public string cmode { get; set; }

        public string condition { get; set; }

        public int couponId { get; set; }

        public string couponName { get; set; }

        public int faceAmount { get; set; }

        public int quantity { get; set; }

        public string releaseFlag { get; set; }

        public int remainingQuantity { get; set; }

        public string validity { get; set; }
    }
}
