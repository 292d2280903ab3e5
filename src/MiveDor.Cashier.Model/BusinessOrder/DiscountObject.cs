using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.MemberModel;

namespace MiveDor.Cashier.Model.BusinessOrder
{
    /// <summary>
    /// One discount applied to an order. DiscountRate is an int, so a rate with a fractional part
    /// cannot be stored here.
    /// </summary>
    public class DiscountObject
    {
        /// <summary>
        /// 优惠类型
        /// </summary>
        public ManualWholePreferentialType Type { get; set; }

        /// <summary>
        /// 折扣金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public PosWorker PosWorker { get; set; }

        /// <summary>
        /// 优惠券
        /// </summary>
        public MemberCouponItem Coupon { get; set; }

        /// <summary>
        /// 扣减金额
        /// </summary>
        public decimal DeductedAmount { get; set; }

        /// <summary>
        /// 折扣率
        /// </summary>
        public int DiscountRate { get; set; }
    }
}
