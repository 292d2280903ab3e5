namespace MiveDor.Cashier.Model.Enums.Member
{
    /// <summary>
    /// 会员积分变动来源
    /// </summary>
    public enum MemberPointChangeSource
    {
        /// <summary>
        /// The values are fixed and not contiguous (0, 8, 12, 13). Any new member needs an explicit
        /// number.
        /// </summary>
        OrderReward = 0,
        RevokeOrderReward = 8,
        PointPay = 12,
        PointRefund = 13,

        // Other names the service code (022) uses for the members above.
        OrderRefund = RevokeOrderReward,
        PosBarGerePayment = PointPay,
        PosBarGerePaymentSupplement = PointRefund,
    }
}
