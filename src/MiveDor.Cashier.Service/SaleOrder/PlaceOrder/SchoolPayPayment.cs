/*
 * Records SchoolPay tenders as Paying order pays under pay mode "10" and refunds them through the
 * refund service's school endpoint. A refund reuses or creates the order's refund number, stamps a
 * new terminal trace and time on the pay, and needs terminal parameters. These come first from the
 * pay's own ThridPayContent, then from ShareData.SchoolTerminalPara. REFUND_SUCCESS marks the
 * refund done, REFUND_FAILED and other errors throw ServiceException, and any other order state
 * only logs.
 */
using MiveDor.Cashier.Service.Member;
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.RequestParam;
using MiveDor.Cashier.Model.RequestParam.Refund;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    public class SchoolPayPayment : PaymentBase
    {
        private readonly SaleOrderService _saleOrderService = new SaleOrderService();
        private readonly MemberRechargeService _rechargeService = new MemberRechargeService();

        public override bool RequireTowPhasePay => false;

        protected override List<PosOrderPay> PrePayCore(PayDetail payDetail, EntireOrder entireOrder, PayingContext context)
        {
            var result = new List<PosOrderPay>();
            // The new detail is built from payDetail.Amount alone, and the terminal time and trace
            // are copied over so a later refund can name the original payment.
            var payDetailNew = OrderBuilder.BuildGeneralPayDetail(EnsurePayMode(context, "10"), payDetail.Amount);
            payDetailNew.TerminalTime = payDetail.TerminalTime;
            payDetailNew.TerminalTrace = payDetail.TerminalTrace;
            var posOrderPay = OrderBuilder.BuildOrderPay(payDetailNew, entireOrder.OrderInfo, PayStatus.Paying);
            result.Add(posOrderPay);
            return result;
        }

        protected override void RefundCore(PosOrderPay orderPay, EntireOrder entireOrder,
            PayingContext context)
        {
            var order = entireOrder.OrderInfo;
            // One refund number serves the whole order; an existing one is kept, and
            // orderPay.OrderRefundNo is then not set here.
            if (order.OrderRefundNo.IsNullOrEmpty())
            {
                var outRefundNo = OrderPaymentHelper.GenerateTradeNo(order.Orderno);
                orderPay.OrderRefundNo = outRefundNo;
                order.OrderRefundNo = outRefundNo;
            }

            var terminalTrace = OrderNoUtil.GetTerminalTrace(SysOrderType.RefundOrder, false);
            var terminalTime = DateTime.Now.FormatyyyyMMddHHmmss();

            // refundFee carries the YuanToFen result as a string, and payVer and payType are fixed
            // values.
            var form = new SchoolPayRefundParam
            {
                payVer = "300",
                payType = "000",
                refundFee = MoneyHelper.YuanToFen(orderPay.Amount).ToString(),
            };
            // Parameters stored with the pay are read first; the shared terminal settings are used
            // only when these leave groupId empty.
            if (!string.IsNullOrEmpty(orderPay.ThridPayContent))
            {
                var terminalParamT = orderPay.ThridPayContent.ToObject<HaimaTerminalParaResult>();
                form.groupId = terminalParamT.SchoolCode;
                form.merchantNo = terminalParamT.MerchantNo;
                form.terminalNo = terminalParamT.TerminalNo;
            }

            if (string.IsNullOrEmpty(form.groupId))
            {
                var terminalParamT = ShareData.SchoolTerminalPara as HaimaTerminalParaResult;
                if (terminalParamT != null)
                {
                    form.groupId = terminalParamT.SchoolCode;
                    form.merchantNo = terminalParamT.MerchantNo;
                    form.terminalNo = terminalParamT.TerminalNo;
                }
            }

            // Without a groupId the method throws before any refund trace or time is written to
            // the pay.
            if (string.IsNullOrEmpty(form.groupId))
            {
                throw new ServiceException("缺失扫呗校园通必要参数");
            }

            form.payTime = orderPay.TerminalTime;
            form.payTrace = orderPay.TerminalTrace;
            form.terminalTrace = terminalTrace;
            form.terminalTime = terminalTime;

            // The new trace and time stay on the pay even if the request later fails.
            orderPay.RefundTerminalTime = terminalTime;
            orderPay.RefundTerminalTrace = terminalTrace;

            // Authorization fields and the current user id are sent only when the order has a
            // refund authorization code.
            if (!string.IsNullOrEmpty(order?.RefundAuthCode))
            {
                form.authId = order?.RefundAuthId;
                form.authCode = order?.RefundAuthCode;
                form.operatorId = Global.UserInfo.userId.ToString();
            }

            // A fee of zero or less skips the remote call and counts as refunded, with an empty
            // channel refund number.
            if (form.refundFee.ToDecimal() <= 0)
            {
                HandleSuccessfulRefund(orderPay, order, "");
                return;
            }


            // The async call is blocked on, so RefundCore finishes synchronously.
            var response = GlobalContainer.Resolve<global::MiveDor.Cashier.Service.Interface.IMiveDorRefundService>().SchoolRefundAsync(form).GetAwaiter()
                .GetResult();
            if (response == null)
            {
                throw new ServiceException("操作异常");
            }

            if (response.Success)
            {
                if (response.ReturnData == null)
                {
                    throw new ServiceException("退款接口返回数据为空");
                }

                if (response.ReturnData.orderState == "REFUND_SUCCESS")
                {
                    HandleSuccessfulRefund(orderPay, order, response.ReturnData.outRefundNo);
                    return;
                }

                if (response.ReturnData.orderState == "REFUND_FAILED")
                {
                    throw new ServiceException("退款失败：" + response.ReturnData.stateMsg);
                }

                // Any other order state only logs, so the method returns with the pay's status and
                // channel refund number unchanged.
                _logger.Info("扫呗校园通接收退款结果：order_state = " + response.ReturnData.orderState);
            }
            else
            {
                throw new ServiceException(response.ReturnMsg ?? "退款失败");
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
    }
}
