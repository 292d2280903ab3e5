using MiveDor.Cashier.Service.Hub.PayProvider.Model;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.Hub.PayProvider
{
    public interface IPayApi
    {
        /// <summary>
        /// Call Config with the provider settings before any other operation, since the remaining
        /// methods take no configuration.
        /// </summary>
        void Config(IDictionary<string, string> payConfigItems);

        /// <summary>
        /// 发起交易
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        PayResult Pay(PayParam param);

        /// <summary>
        /// 交易查询
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        PayQueryResult PayQuery(PayQueryParam param);

        /// <summary>
        /// 关闭交易
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        ClosePayResult ClosePay(ClosePayParam param);

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        RefundResult Refund(RefundParam param);

        /// <summary>
        /// 退款查询
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        RefundQueryResult RefundQuery(RefundQueryParam param);
    }
}
