/*
 * Applies a final payment query result to the business order it belongs to. Handle checks its
 * inputs, chooses a post-pay handler by the order's business type and runs its success or failure
 * step. It then marks the verification record as verified, with the outcome and the channel trade
 * number.
 */
using System;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Services;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Service;
using MiveDor.Cashier.Service.Hub.PayProvider.Model;
using MiveDor.Cashier.Service.PayService;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Business.Pay.BusinessHandlers
{
    /// <summary>
    /// 接受客户端扫描的支付部分业务操作后交由中心处理的业务类
    /// </summary>
    public static class PostPayManager
    {
        /// <summary>
        /// 支付结果应该被处理
        /// </summary>
        /// <param name="verification"></param>
        /// <param name="payQueryResult"></param>
        public static void Handle(PayMentStateModel verification, PayQueryResult payQueryResult)
        {
            // Both inputs must be present and the trade status final; otherwise Assert stops the
            // call before any handler runs.
            Assert.NotNull(verification, LangHelper.GetStringLang("the_parameters_of_the_judicial_block_are_not_empty"));//验证方块的参数不能为空。
            Assert.NotNull(payQueryResult, LangHelper.GetStringLang("the_parameters_of_the_judicial_block_are_not_empty"));//验证方块的参数不能为空。
            Assert.True(PayHelper.IsStatusFinal(payQueryResult.TradeStatus), () => $"improper states:{payQueryResult.TradeStatus.GetDescription()}");//不恰当的状态:

            // Chosen before the arguments are built, so an unsupported business type throws before
            // any state changes.
            var expect = GetHandler(verification.BusinessType);
            // Verifier and shift come from the current worker and the current shift log at the
            // moment of handling.
            var arg = new PostPayEventArgs
            {
                QueryResult = payQueryResult,
                Verification = verification,
                Verifier = Pos.Instance.EnsureCurrentWorker(),
                ShiftId = ShiftViewModel.PosShiftLog.ID,
                IsFromVerification = true
            };
            // A successful trade runs the handler's success step, a failed one its failure step.
            if (payQueryResult.TradeStatus == ChannelTradeStatus.TradeSuccess)
            {
                expect.OnSuccess(arg);
            }
            else
            {
                expect.OnFailed(arg);
            }

            // Set only after the handler returns, so a handler that throws leaves the record
            // unverified, and handlers see its earlier state. Example: TradeSuccess sets Success;
            // any other final status sets Failed.
            verification.VerificationStatus = OrderVerificationStatus.Verified;
            verification.Paymentstatus = payQueryResult.TradeStatus == ChannelTradeStatus.TradeSuccess ? TradeStatus.Success : TradeStatus.Failed;
            verification.ChannelPayNo = payQueryResult.ChannelTradeNo;
        }

        /// <summary>
        /// Returns a new handler per call. Only Sale and Recharge have one; every other type,
        /// listed or not, reaches the ServiceException.
        /// </summary>
        private static IPostPayHandler GetHandler(TradeOrderType type)
        {
            switch (type)
            {
                case TradeOrderType.Debt:
                    break;
                case TradeOrderType.Sale:
                    return new SaleOrderPostPayHandler();
                case TradeOrderType.Recharge:
                    return new RechargePostPayHandler();
                case TradeOrderType.PickUp:
                    break;
                case TradeOrderType.Writeoff:
                    break;
                case TradeOrderType.Replenishment:
                    break;
                case TradeOrderType.Other:
                    break;
            }

            throw new ServiceException($"尚未实现该类型[{type.GetDescription()}]的处理,前往开发。");
        }
    }
}
