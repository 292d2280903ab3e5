using System.ComponentModel;

namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// No member is 0, so default(PayType) is not a named value. Members 1 to 5 match the numbers
    /// of Scan to Merge in MiveDorPaymentMethod.
    /// </summary>
    public enum PayType
    {
        /// <summary>
        /// 扫码支付
        /// </summary>
        [Description("扫码支付")]
        ScanCode = 1,

        /// <summary>
        /// 现金支付
        /// </summary>
        [Description("现金支付")]
        Cash = 2,

        /// <summary>
        /// 会员余额
        /// </summary>
        [Description("会员支付")]
        Member = 3,

        /// <summary>
        /// 离线码支付
        /// </summary>
        [Description("离线码支付")]
        QrCode = 4,

        /// <summary>
        /// 组合支付
        /// </summary>
        [Description("组合支付")]
        Combination = 5,
    }
}
