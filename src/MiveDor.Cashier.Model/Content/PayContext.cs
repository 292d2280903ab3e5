using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Model.RequestParam.Pay;
using System;

namespace MiveDor.Cashier.Model.Content
{
    public class PayContext
    {
        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal ReceivableAmount { get; set; }

        /// <summary>
        /// 付款码（扫码枪读取,非线上支付方式为null）
        /// </summary>
        public string PayCode { get; set; }

        /// <summary>
        /// 付款类型
        /// </summary>
        public PaymentType PayType { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }


        /// <summary>
        /// 交易系统终端的交易流水号(必须不全为0)
        /// </summary>
        public string TerminalTrace { get; set; }

        /// <summary>
        /// 交易系统终端的交易时间，格式为yyyymmddhhmmss
        /// </summary>
        public string TerminalTime { get; set; }

        /// <summary>
        /// 会员信息
        /// </summary>
        public object MemberInfo { get; set; }

        /// <summary>
        /// 商品信息（如果有商品信息将会在后台订单中自动生成商品信息）
        /// </summary>
        public object ProductInfo { get; set; }

        /// <summary>
        /// 订单创建时间
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 支付前回调函数
        /// </summary>
        public Action<PayContext> PrePay;

        /// <summary>
        /// 支付成功回调函数
        /// </summary>
        public Action<ResponsePay> OnSuccess;

        /// <summary>
        /// 支付失败回调函数
        /// </summary>
        public Action<ResponsePay> OnFail;
    }
}
