using MiveDor.Cashier.Common.Model.Pay;

namespace MiveDor.Cashier.Model.RequestParam.Refund
{
    /// <summary>
    /// 退款（退款查询）响应
    /// </summary>
    public class ResponseRefund : LcBase
    {
        /// <summary>
        /// 交易系统的订单号
        /// </summary>
        public string out_trade_no { get; set; }

        /// <summary>
        /// 退款单号
        /// </summary>
        public string out_refund_no { get; set; }

        /// <summary>
        /// 退款金额（分）
        /// </summary>
        public string refund_fee { get; set; }

        /// <summary>
        /// 退款状态：SUCCESS 成功，FAIL 失败，其他为处理中
        /// </summary>
        public string trade_state { get; set; }
    }
}
