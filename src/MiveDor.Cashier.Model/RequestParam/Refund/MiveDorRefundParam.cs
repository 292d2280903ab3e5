/*
 * Refund request fields in snake_case, all of them strings except pay_ver. The request identifies
 * the original trade by out_trade_no, pay_trace and pay_time, and it sends refund_fee as text.
 */
namespace MiveDor.Cashier.Model.RequestParam.Refund
{
    /// <summary>
    /// 退款请求
    /// </summary>
    public class MiveDorRefundParam
    {
        public string terminal_trace { get; set; }

        public string terminal_time { get; set; }

        public string out_trade_no { get; set; }

        public string pay_trace { get; set; }

        public string pay_time { get; set; }

        public string refund_fee { get; set; }

        public string operator_id { get; set; }

        public int pay_ver { get; set; } = 201;

        //退款条码
        public string auth_code { get; set; }

        //授权码
        public string auth_id { get; set; }

    }

}
