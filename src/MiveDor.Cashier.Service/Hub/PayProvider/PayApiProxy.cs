/*
 * Wraps another IPayApi and passes every call through unchanged except PayQuery. When a query
 * reports that the order does not exist and the order time is at most 60 seconds old, the trade
 * status is changed to Unknowned, so a newly created order is not treated as missing.
 */
using System;
using System.Collections.Generic;
using NLog;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Service.Hub.PayProvider.Model;

namespace MiveDor.Cashier.Service.Hub.PayProvider
{
    /// <summary>
    /// 支付接口的代理类：
    /// 支付查询返回订单不存在时，若仍在订单创建时限内，则将状态改为支付中
    /// </summary>
    public class PayApiProxy : IPayApi
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly IPayApi _payApi;

        /// <summary>
        /// 订单创建时限，单位：秒
        /// </summary>
        private const int MaxOrderCreateWaitSeconds = 60;

        public PayApiProxy(IPayApi payApi)
        {
            _payApi = payApi;
        }

        public ClosePayResult ClosePay(ClosePayParam param)
        {
            return _payApi.ClosePay(param);
        }

        public void Config(IDictionary<string, string> payConfigItems)
        {
            _payApi.Config(payConfigItems);
        }

        public PayResult Pay(PayParam param)
        {
            return _payApi.Pay(param);
        }

        public PayQueryResult PayQuery(PayQueryParam param)
        {
            var result = _payApi.PayQuery(param);
            // For example, an OrderTime 45 seconds ago gives 45 ≤ 60, so the status becomes
            // Unknowned and a warning is logged, while at 90 seconds the channel's status is kept.
            // DateTime.Now is the reference, so OrderTime is compared as local time; an OrderTime
            // in the future gives a negative span and also counts as within the limit.
            if (result.SubStatus == ChannelTradeSubStatus.OrderNotExists)
            {
                var span = DateTime.Now - param.OrderTime;
                if (span.TotalSeconds <= MaxOrderCreateWaitSeconds)
                {
                    result.TradeStatus = ChannelTradeStatus.Unknowned;
                    _logger.Warn("交易[" + param.MerchantTradeNo+ "]，支付查询接口返回了订单不存在，但由于仍在等待订单创建时限内，已将状态改为支付中");
                }   
            }
            return result;
        }

        public RefundResult Refund(RefundParam param)
        {
            return _payApi.Refund(param);
        }

        public RefundQueryResult RefundQuery(RefundQueryParam param)
        {
            return _payApi.RefundQuery(param);
        }
    }
}
