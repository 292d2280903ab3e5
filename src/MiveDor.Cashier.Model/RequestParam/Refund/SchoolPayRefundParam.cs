/*
 * School pay refund parameters: the same identifying fields as SchoolPayQueryParam plus refundFee,
 * authId, authCode and operatorId, all of them strings.
 */
namespace MiveDor.Cashier.Model.RequestParam.Refund
{
    //教育小额代付退款参数
    public class SchoolPayRefundParam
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

        /// <summary>
        /// Sent as text like every other field, so the caller formats the amount.
        /// </summary>
        public string refundFee { get; set; }


        public string authId { get; set; }

        public string authCode { get; set; }

        public string operatorId { get; set; }
    }
}
