using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Infrastructure.Http.Request;

namespace MiveDor.Cashier.Model.RequestParam.Pay
{
    /// <summary>
    /// 支付查询（或撤销）。out_trade_no优先；为空时以终端流水号和终端时间查询。
    /// </summary>
    [RequestName("pay/open/query")]
    public class RequestQueryPay : RequestBase
    {
        /// <summary>
        /// 交易系统的订单号
        /// </summary>
        public string out_trade_no { get; set; }

        /// <summary>
        /// 原支付请求的终端流水号
        /// </summary>
        public string terminal_trace { get; set; }

        /// <summary>
        /// 原支付请求的终端时间，格式 YYYYMMDDHHMMSS
        /// </summary>
        public string terminal_time { get; set; }

        /// <summary>
        /// 支付金额（分）
        /// </summary>
        public string total_fee { get; set; }
    }
}
