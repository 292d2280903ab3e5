/*
 * Describes one refund of a paid trade, with MerchantRefundNo identifying the refund itself rather
 * than the trade. mivedorPayApi.Refund sends only ChannelTradeNo, MerchantRefundNo and
 * RefundAmount; it does not read MerchantTradeNo, PaymentMethod or either order time.
 */
using System;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Service.Hub.PayProvider.Model
{
    public class RefundParam
    {
        public string MerchantTradeNo { get; set; }

        public string ChannelTradeNo { get; set; }

        /// <summary>
        /// 商户此次退款的流水号
        /// </summary>
        public string MerchantRefundNo { get; set; }

        /// <summary>
        /// 退款金额
        /// </summary>
        public decimal RefundAmount { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public MiveDorPaymentMethod PaymentMethod { get; set; }
        
        /// <summary>
        /// 订单时间（商户订单流水号时间）
        /// </summary>
        public DateTime OrderTime { get; set; }

        /// <summary>
        /// 原订单时间（商户订单流水号时间）
        /// </summary>
        public DateTime OriginalOrderTime { get; set; }

    }
}
