/*
 * Models the school pay order query response in three levels: an envelope with success, respCode
 * and respMsg; a data object for the queried order; and a trade_list of order records. All money
 * and time values are strings, so callers parse totalFee or receiptFee themselves.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.RequestParam.Pay
{
    //订单查询响应参数
    public class SchoolPayResponseQuery
    {
        public bool success { get; set; }

        public string respMsg { get; set; }

        public string respCode { get; set; }

        /// <summary>
        /// Stays null unless the response supplies it, so check it before reading.
        /// </summary>
        public SchoolPayParam data { get; set; }
    }

    //订单查询响应参数
    public class SchoolPayParam
    {
        public string stateMsg { get; set; }

        public string merchantName { get; set; }

        public string merchantNo { get; set; }

        public string terminalNo { get; set; }

        public string terminalTrace { get; set; }

        public string terminalTime { get; set; }

        public string endTime { get; set; }

        public string outTradeNo { get; set; }

        /// <summary>
        /// Each entry is one trade record; the list is not initialised and stays null when absent.
        /// </summary>
        public List<SchoolPayParam_OrderInfo> trade_list { get; set; }

    }

    /// <summary>
    /// Mixes two properties with seven public fields, so a serializer that skips fields will leave
    /// bankType through channelTradeNo empty.
    /// </summary>
    public class SchoolPayParam_OrderInfo
    {
        /// <summary>
        /// 订单状态SUCCESS交易成功、WAITING等待支付，交易处理中、FAILED交易失败
        /// </summary>
        public string orderState { get; set; }

        /// <summary>
        /// 状态信息
        /// </summary>
        public string stateMsg { get; set; }

        /// <summary>
        /// 付款渠道ALIPAY支付宝、WXPAY微信、NETPAY银行卡支付 
        /// </summary>
        public string bankType;
        /// <summary>
        /// 交易类型LOCAL（和商户对账）、BSPAY（对银行对账）
        /// </summary>
        public string tradeType;
        /// <summary>
        /// 有优惠的金额
        /// </summary>
        public string receiptFee;

        /// <summary>
        /// 总金额
        /// </summary>
        public string totalFee;

        /// <summary>
        /// 支付成功时间
        /// </summary>
        public string endTime;
        /// <summary>
        /// 本公司订单号
        /// </summary>
        public string outTradeNo;
        /// <summary>
        /// 渠道订单号
        /// </summary>
        public string channelTradeNo;

    }



}
