/*
 * Builds the PayParam for a scanned payment code. The code is validated first, and a recognized
 * one supplies the payment method. A merchant trade number passed in is reused; otherwise a new
 * one is generated for the order type. Store, merchant and POS numbers come from Global.UserInfo,
 * device and IP from Pos.Instance.LocalInfo, and coordinates from ShareData.PosStoreInfo.
 */
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Service.Common;
using MiveDor.Cashier.Service.Hub.PayProvider.Model;
using MiveDor.Cashier.Service.PayService;
using System;

namespace MiveDor.Cashier.Business.Context
{
    /// <summary>
    /// 支付辅助类
    /// </summary>
    public static class PayContextHelper
    {
        /// <summary>
        /// 构建支付参数
        /// </summary>
        /// <param name="payCode">支付码</param>
        /// <param name="amount">支付金额</param>
        /// <param name="tradeOrderType">交易订单类型</param>
        /// <param name="orderTime">下单时间</param>
        /// <param name="subject">交易主题</param>
        /// <param name="merchantTradeNo">商家交易订单号 支持重复支付操作传该单号</param>
        public static PayParam BuildPayParam(string payCode, decimal amount, TradeOrderType tradeOrderType, DateTime orderTime, string subject, string merchantTradeNo = null)
        {
            // Item1 tells whether the code is recognized, and Item3 gives the payment method used
            // below.
            var eval = PayHelper.EvaluatePayCode(payCode);
            if (!eval.Item1)
            {
                // Throws before an order number is generated, so an unrecognized code uses up no
                // order number.
                throw new ServiceException(((string)null).Unrecognizedpaymentcode());
            }
            // Passing the earlier merchantTradeNo lets a repeated payment attempt keep the same
            // trade number. Longitude and latitude become 0 when no store info is loaded.
            return new PayParam
            {
                MerchantTradeNo = merchantTradeNo.IsNotNullAndEmpty() ? merchantTradeNo : OrderNoService.GenerateOrderNo(tradeOrderType),
                AuthCode = payCode,
                PaymentMethod = eval.Item3,
                Amount = amount,
                Subject = subject,
                OrderTime = orderTime,
                ShopNo = Global.UserInfo.user_info.storeCode,
                UserNo = Global.UserInfo.merchantNo,
                OrderType = tradeOrderType,
                DeviceId = Pos.Instance.LocalInfo.DeviceId,
                PosNo = Global.UserInfo.user_info.posNo,
                Ip = Pos.Instance.LocalInfo.Ip,
                Longitude = ShareData.PosStoreInfo?.Lng ?? 0,
                Latitude = ShareData.PosStoreInfo?.Lat ?? 0,
            };
        }
    }
}
