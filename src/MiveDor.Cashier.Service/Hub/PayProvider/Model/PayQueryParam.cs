/*
 * Identifies a trade to look up. OrderTime also tells PayApiProxy how long ago the order was
 * created.
 */
using System;

namespace MiveDor.Cashier.Service.Hub.PayProvider.Model
{
    public class PayQueryParam
    {
        public string MerchantTradeNo { get; set; }

        public string ChannelTradeNo { get; set; }
        
        /// <summary>
        /// 订单时间（商户订单时间）
        /// </summary>
        public DateTime OrderTime { get; set; }
    }
}
