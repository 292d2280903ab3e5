/*
 * Drives one order payment. Start marks the shared Payload as paying and notifies the optional
 * lifetime. Complete then stores the result and chooses between success and failure-or-unknown
 * from the query result. In each branch the lifetime hook runs before the caller's callback, and
 * for every outcome a final lifetime hook and then onPayCompleted run last. When the status is
 * uncertain and the constructor flag is set, the manual verify callback is raised as well.
 */
using System;
using MiveDor.Cashier.Business.Pay;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Service.Hub.PayProvider.Model;

namespace MiveDor.Cashier.BusinessProcess.Pay
{
    /// <summary>
    /// 一次订单收款的过程：按收款生命周期推进，把结果交给回调；状态不明时请求人工核销
    /// </summary>
    public class OrderPayProcess
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly IPayProcessLifetime _lifetime;
        private readonly Action<PayCompleteEventArgs> _onPayCompleted;
        private readonly Action _onManualVerifyRequested;
        private readonly Action<PayCompleteEventArgs> _onPaySuccess;
        private readonly bool _requestManualVerifyWhenUncertain;

        /// <param name="lifetime">收款生命周期，为null时只处理结果</param>
        /// <param name="onPayCompleted">收款结束（任何状态）</param>
        /// <param name="onManualVerifyRequested">请求人工核销</param>
        /// <param name="onPaySuccess">收款成功</param>
        /// <param name="requestManualVerifyWhenUncertain">状态不明时是否立即请求人工核销</param>
        public OrderPayProcess(IPayProcessLifetime lifetime, Action<PayCompleteEventArgs> onPayCompleted, Action onManualVerifyRequested,
            Action<PayCompleteEventArgs> onPaySuccess, bool requestManualVerifyWhenUncertain)
        {
            _lifetime = lifetime;
            _onPayCompleted = onPayCompleted;
            _onManualVerifyRequested = onManualVerifyRequested;
            _onPaySuccess = onPaySuccess;
            _requestManualVerifyWhenUncertain = requestManualVerifyWhenUncertain;
        }

        /// <summary>
        /// 显示数据
        /// </summary>
        public PayProcessPayload Payload { get; } = new PayProcessPayload();

        /// <summary>
        /// 开始一笔收款
        /// </summary>
        public void Start(PayStartEventArgs args)
        {
            Payload.IsPaying = true;
            // Clears the previous payment's result so the display does not show it while this
            // payment is in progress.
            Payload.Result = null;
            // A missing PayParam shows an amount of 0 instead of throwing.
            Payload.Amount = args.PayParam?.Amount ?? 0;
            Payload.Message = "收款中";
            _lifetime?.OnPayStart(args);
        }

        /// <summary>
        /// 收款有了结果：成功、失败或状态不明
        /// </summary>
        public void Complete(PayCompleteEventArgs args)
        {
            Payload.IsPaying = false;
            Payload.Result = args;
            // Null when there is no query result, which sends the payment to the failure branch.
            var status = args.PayQueryResult?.TradeStatus;
            _logger.Info($"收款结束，交易号：{args.PayParam?.MerchantTradeNo}，状态：{status}，状态不明：{args.IsPayStatusUncertain}");
            // Success needs both a certain status and TradeStatus Success. An uncertain status is
            // never treated as success, even if TradeStatus says Success.
            if (!args.IsPayStatusUncertain && status == ChannelTradeStatus.Success)
            {
                Payload.Message = "收款成功";
                _lifetime?.OnPaySuccess(args);
                _onPaySuccess?.Invoke(args);
            }
            else
            {
                Payload.Message = args.IsPayStatusUncertain ? "收款状态未知" : "收款失败";
                _lifetime?.OnPayFailedOrUnknowned(args);
                // A plain failure never requests manual verification. Only an uncertain status
                // with the constructor flag set does.
                if (args.IsPayStatusUncertain && _requestManualVerifyWhenUncertain)
                {
                    _onManualVerifyRequested?.Invoke();
                }
            }

            _lifetime?.OnPaySuccessFinal();
            _onPayCompleted?.Invoke(args);
        }
    }
}
