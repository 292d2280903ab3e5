/*
 * Filter parameters for listing payment verifications: two status enums plus an order number and
 * creation-time bounds given as strings.
 */
namespace MiveDor.Cashier.Model.Pay.Verifition
{
    using Enums;

    public class PayVerificationListParam
    {
        /// <summary>
        /// Both statuses start as None, so a fresh instance carries None until a caller sets them.
        /// </summary>
        public OrderVerificationStatus VerificationStatus { get; set; } = OrderVerificationStatus.None;

        public TradeStatus PayStatus { get; set; } = TradeStatus.None;

        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public string OrderCreateStart { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string OrderCreateEnd { get; set; }
    }
}
