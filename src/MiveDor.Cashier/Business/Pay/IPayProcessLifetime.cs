using MiveDor.Cashier.BusinessProcess.Pay;
using MiveDor.Cashier.Model.DbEntity;
using System.Collections.Generic;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Service.Hub.PayProvider.Model;

namespace MiveDor.Cashier.Business.Pay
{
    /// <summary>
    /// Steps of one checkout. BuildOrderBundle comes first, since the amount, order and pays are
    /// read from what it builds.
    /// </summary>
    public interface IPayProcessLifetime
    {
        /// <summary>
        /// 构造订单对象
        /// </summary>
        void BuildOrderBundle();

        /// <summary>
        /// 本次收款的应收金额
        /// </summary>
        /// <returns></returns>
        decimal GetReceivableAmount();

        /// <summary>
        /// 获取本次收款的订单
        /// </summary>
        /// <returns></returns>
        GenericOrder GetOrder();

        /// <summary>
        /// 获取本次收款的支付参与方
        /// </summary>
        /// <returns></returns>
        List<GenericOrderPay> GetPays();

        /// <summary>
        /// 单笔支付
        /// </summary>
        void PayOne(PayDetail payDetail);

        /// <summary>
        /// 支付开始
        /// </summary>
        void OnPayStart(PayStartEventArgs args);

        /// <summary>
        /// 线上下单成功时
        /// </summary>
        /// <param name="payResult"></param>
        void OnOrdered(PayResult payResult);

        /// <summary>
        /// 支付完成时
        /// </summary>
        void OnPaySuccess(PayCompleteEventArgs args);

        /// <summary>
        /// 当支付完成时（包含线上未知的上单状态）
        /// </summary>
        void OnPaySuccessFinal();

        /// <summary>
        /// 当收款失败 或者 状态不明确时
        /// * 线下通道的失败等同于支付失败
        /// </summary>
        /// <param name="args"></param>
        void OnPayFailedOrUnknowned(PayCompleteEventArgs args);
    }
}
