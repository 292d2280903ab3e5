/*
 * Flat school pay refund result. Unlike the query response it has no envelope or trade list:
 * orderState and stateMsg sit at the top level, and outRefundNo is added.
 */
namespace MiveDor.Cashier.Model.RequestParam.Refund
{
    //教育小额代付退款返回结果
    public class SchoolPayResponseRefund
    {
        public string orderState { get; set; }

        public string stateMsg { get; set; }

        public string merchantName { get; set; }

        public string merchantNo { get; set; }

        public string terminalNo { get; set; }

        public string terminalTrace { get; set; }

        public string terminalTime { get; set; }

        public string refundFee { get; set; }

        public string endTime { get; set; }

        public string outTradeNo { get; set; }

        public string outRefundNo { get; set; }

    }
}
