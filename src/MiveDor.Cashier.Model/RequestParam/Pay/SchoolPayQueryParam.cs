/*
 * Order query parameters for school pay, held as a flat set of camelCase string fields, so
 * amounts, times and versions are all passed as text.
 */
namespace MiveDor.Cashier.Model.RequestParam.Pay
{
    //订单查询参数
    public class SchoolPayQueryParam
    {
        public string payVer { get; set; }

        public string payType { get; set; }

        public string groupId { get; set; }

        public string merchantNo { get; set; }

        public string terminalNo { get; set; }

        public string terminalTrace { get; set; }

        public string terminalTime { get; set; }

        public string payTrace { get; set; }

        public string payTime { get; set; }

        public string tradeType { get; set; }

        public string outTradeNo { get; set; }
    }
}
