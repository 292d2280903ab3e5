/*
 * Records mobile-wallet tenders as Paying order pays and refunds them, and member recharges,
 * through remote payment services. A sale refund reuses or creates the order's refund number,
 * stamps a new terminal trace and time on the pay, and sends the amount to the refund service.
 * When the answer is unclear, it makes one follow-up result query with that trace and time. Each
 * path that completes calls HandleSuccessfulRefund, a definite failure throws ServiceException,
 * and an unresolved state only logs and leaves the pay's status as it was. Recharge refunds go
 * through the channel API chosen by the online pay configuration.
 */
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Common;
using System.Linq;

using MiveDor.Cashier.Client;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Common.Util;

using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Common;
using MiveDor.Cashier.Model.Common.Converter;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.RequestParam;
using MiveDor.Cashier.Model.RequestParam.Refund;
using MiveDor.Cashier.Service.Hub.PayProvider;
using MiveDor.Cashier.Service.Hub.PayProvider.Model;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Service.PayService;
using MiveDor.Cashier.Service.Sys;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    public class MobilePayment : PaymentBase
    {
        private readonly SaleOrderService _saleOrderService = new SaleOrderService();
        private readonly MemberRechargeService _rechargeService = new MemberRechargeService();

        public override bool RequireTowPhasePay => false;

        protected override List<PosOrderPay> PrePayCore(PayDetail payDetail, EntireOrder entireOrder,
            PayingContext context)
        {
            // The pay mode is ensured for the detail's PmSign, and the pay starts as Paying, not
            // Paid.
            EnsurePayMode(context, payDetail.PmSign);
            var posOrderPay = OrderBuilder.BuildOrderPay(payDetail, entireOrder.OrderInfo, PayStatus.Paying);
            return new List<PosOrderPay>
            {
                posOrderPay,
            };
        }

        protected override void RefundCore(PosOrderPay orderPay, EntireOrder entireOrder,
            PayingContext context)
        {
            var order = entireOrder.OrderInfo;
            // One refund number serves the whole order. When the order already has one, none is
            // generated and orderPay.OrderRefundNo is not set here.
            if (order.OrderRefundNo.IsNullOrEmpty())
            {
                var outRefundNo = OrderPaymentHelper.GenerateTradeNo(order.Orderno);
                orderPay.OrderRefundNo = outRefundNo;
                order.OrderRefundNo = outRefundNo;
            }

            // The new trace and time identify this refund request; they are stored on the pay and
            // reused by the result query below.
            var terminalTrace = OrderNoUtil.GetTerminalTrace(SysOrderType.RefundOrder, false);
            var terminalTime = DateTime.Now.FormatyyyyMMddHHmmss();

            var paom =new MiveDorRefundParam();
            // The original payment is identified by its out trade number plus the terminal time
            // and trace recorded when it was paid.
            paom.refund_fee= MoneyHelper.YuanToFen(orderPay.Amount).ToString();
            paom.out_trade_no = orderPay.OutTradeNo;
            paom.pay_time = orderPay.TerminalTime;
            paom.pay_trace = orderPay.TerminalTrace;
            paom.terminal_trace = terminalTrace;
            paom.terminal_time = terminalTime;

            orderPay.RefundTerminalTime = terminalTime;
            orderPay.RefundTerminalTrace = terminalTrace;


            // Authorization fields and the current user id are sent only when the order carries a
            // refund authorization code.
            if (!string.IsNullOrEmpty(order?.RefundAuthCode))
            {
                paom.auth_id = order?.RefundAuthId;
                paom.auth_code = order?.RefundAuthCode;
                paom.operator_id = Global.UserInfo.userId.ToString();
            }

            var polymerPayApi = GlobalContainer.Resolve<IMiveDorRefundService>();
            // A fee of zero or less skips the remote call and counts as refunded, with an empty
            // channel refund number.
            if (paom.refund_fee.ToDecimal() <= 0)
            {
                HandleSuccessfulRefund(orderPay, order, "");
                return;
            }

            // The async call is blocked on, so RefundCore finishes synchronously.
            var response = polymerPayApi.POSRefundAsync(paom).GetAwaiter()
                .GetResult();

            if (response != null && response.Success)
            {
                HandleSuccessfulRefund(orderPay, order, response.ReturnData?.outRefundNo);
                return;
            }
            else
            {
                //验证码错误就不要轮询
                if (!string.IsNullOrEmpty(response?.ReturnMsg) && response.ReturnMsg.Contains("验证码错误"))
                    throw new ServiceException(response.ReturnMsg ?? "退款失败");
            }


            //根据不同的支付渠道返回值判断  返回“错误”之类的   异常代码：02
            if ("02".Equals(response?.ReturnData?.ResultCode))
            {
                throw new ServiceException(response.ReturnMsg);
            }

            // Reaching this point means the response was null or unsuccessful without a recognised
            // error, so the result is checked once more by terminal trace and time.
            _logger.Info("没有收到退款结果，继续轮询查询");

            var queryResult = polymerPayApi.QueryRefundResultAsync("", terminalTrace, terminalTime).GetAwaiter()
                .GetResult();
            // A failed query throws with the first response's message, or with a default message
            // when that is missing.
            if (queryResult.Success)
            {
                if (queryResult.trade_state == "SUCCESS")
                {
                    HandleSuccessfulRefund(orderPay, order, queryResult.out_refund_no);
                    return;
                }

                if (queryResult.trade_state == "FAIL")
                {
                    throw new ServiceException(queryResult.ReturnMsg);
                }

                // Any other trade_state only logs, so the method returns with the pay's status and
                // channel refund number unchanged.
                _logger.Info("接收退款结果为：trade_state = " + queryResult.trade_state);
            }
            else
            {
                _logger.Info("查询退款结果失败");
                throw new ServiceException(response?.ReturnMsg ?? "退款失败");
            }
        }

        /// <summary>
        /// Copies the channel refund number to both the pay and the order, and sets the pay's
        /// Status to PayStatus.Paid.
        /// </summary>
        private void HandleSuccessfulRefund(PosOrderPay orderPay, PosOrder order, string channelRefundNo)
        {
            orderPay.ChannelRefundNo = channelRefundNo;
            order.ChannelRefundNo = channelRefundNo;

            orderPay.Status = (int)PayStatus.Paid;
        }

        /// <summary>
        /// Refunds a member recharge through the channel that GetOnlinePayConfig(true) selects,
        /// under a new merchant refund number derived from the recharge's pay number.
        /// </summary>
        protected override void RefundRechargeCore(pos_member_recharge_flow returnOrder, PayingContext context)
        {
            var outRefundNo = OrderPaymentHelper.GenerateTradeNo(returnOrder.OrderPayNo);

            var payConfigService = new PayConfigService();
            var payConfig = payConfigService.GetOnlinePayConfig(true);
            var payApi = PayApiFactory.Instance.GetPayApi(payConfig.ChannelSign, payConfig.ConfigItems);
            var paymentMethod = EntityConverter.ConvertToPaymentMethod(returnOrder.payMethodSign);
            // RefundAmount takes the absolute value, so a receiableAmount of -50 is refunded as
            // 50. OriginalOrderTime falls back to the current time when rechargeDate is null.
            var transferInfo = new RefundParam
            {
                MerchantRefundNo = outRefundNo,
                RefundAmount = Math.Abs(returnOrder.receiableAmount),
                ChannelTradeNo = returnOrder.ChannelPayNo,
                PaymentMethod = paymentMethod,
                MerchantTradeNo = returnOrder.OrderPayNo,
                OrderTime = returnOrder.rechargeDate.ToDateTime(),
                OriginalOrderTime = returnOrder?.rechargeDate?.ToDateTime() ?? DateTime.Now
            };

            payApi.Refund(transferInfo);
            // refundFlag is set only after Refund returns; if Refund throws, the flag stays as it
            // was.
            returnOrder.refundFlag = 1;
        }
    }
}
