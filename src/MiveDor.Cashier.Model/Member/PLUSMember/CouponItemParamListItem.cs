/*
 * Coupon ID with a per-person quantity, the element type of
 * OpenPlusPurchaseResult.couponItemParamList.
 */
namespace MiveDor.Cashier.Model.Member.PLUSMember
{
    public class CouponItemParamListItem
    {
        public long couponId { get; set; }

        public int perPersonQty { get; set; }
    }
}
