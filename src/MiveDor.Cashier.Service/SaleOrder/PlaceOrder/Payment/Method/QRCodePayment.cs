/*
 * Handles QR-code payment within the PaymentBase flow: one step records a prepaid PosOrderPay, and
 * another refunds it through IMiveDorRefundService. The refund first makes sure the order and pay
 * share one refund number, builds the request from the pay's original trace and time plus a new
 * refund trace and time, and stores that new trace and time on the pay. A zero amount succeeds at
 * once with no service call. Otherwise a success response, or a later refund-state query that
 * reports SUCCESS, goes through HandleSuccessfulRefund, which records the channel refund number
 * and sets the pay's status to Paid. Failures are raised as ServiceException.
 */
using MiveDor.Cashier.Model.Pay;
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.RequestParam.Refund;
using MiveDor.Cashier.Service.Interface;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder.Payment.Method
{
    public class QRCodePayment : PaymentBase
    {
        /// <summary>
        /// Returns false, which tells the PaymentBase flow that this method does not need a second
        /// payment phase.
        /// </summary>
        public override bool RequireTowPhasePay
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 添加到主订单
        /// </summary>
        /// <returns></returns>
        protected override List<PosOrderPay> PrePayCore(PayDetail payDetail, EntireOrder entireOrder, PayingContext context)
        {
            // A QR payment always contributes exactly one PosOrderPay to the list.
            List<PosOrderPay> orderPays = new List<PosOrderPay>();

            var orderPay = BuildQRCodePay(entireOrder, context, payDetail);
            orderPays.Add(orderPay);

            return orderPays;
        }

        private PosOrderPay BuildQRCodePay(EntireOrder entireOrder, PayingContext context, PayDetail payDetail)
        {
            // The pay detail is built with the mode returned by EnsurePayMode for "04" and the
            // requested amount, then the caller's terminal time and trace are copied on, so the
            // refund can later send them as pay_time and pay_trace.
            var latestPayDetail = OrderBuilder.BuildGeneralPayDetail(EnsurePayMode(context, "04"), payDetail.Amount);
            latestPayDetail.TerminalTime = payDetail.TerminalTime;
            latestPayDetail.TerminalTrace = payDetail.TerminalTrace;
            // The pay is created with status Prepaid; HandleSuccessfulRefund later sets it to
            // Paid.
            return OrderBuilder.BuildOrderPay(latestPayDetail, entireOrder.OrderInfo, PayStatus.Prepaid);
        }

        protected override void RefundCore(PosOrderPay orderPay, EntireOrder entireOrder, PayingContext context)
        {
            var order = entireOrder.OrderInfo;
            // A refund number is generated only when the order has none; later refunds on the same
            // order keep the existing number, and in that case orderPay.OrderRefundNo is not set
            // here.
            if (string.IsNullOrEmpty(order.OrderRefundNo))
            {
                string newRefundNo = OrderPaymentHelper.GenerateTradeNo(order.Orderno);
                //退单主键是支付退款单号
                orderPay.OrderRefundNo = newRefundNo;
                order.OrderRefundNo = newRefundNo;
            }

            // A fresh trace and time identify this refund request; the same pair is reused if the
            // refund result must be queried below.
            string terminalTrace = OrderNoUtil.GetTerminalTrace(MiveDor.Cashier.Common.Enums.SysOrderType.Refund);
            string terminalTime = DateTime.Now.FormatyyyyMMddHHmmss();

            MiveDorRefundParam request = new MiveDorRefundParam();
            // The amount is sent as a string of YuanToFen's result, and the zero-amount check
            // below parses this same string back.
            request.refund_fee = Infrastructure.Helper.MoneyHelper.YuanToFen(orderPay.Amount).ToString();
            request.out_trade_no = orderPay.OutTradeNo;
            request.pay_time = orderPay.TerminalTime;
            request.pay_trace = orderPay.TerminalTrace;

            request.terminal_trace = terminalTrace;
            request.terminal_time = terminalTime;
            //此处退单时间退单流水号需要保存到退单上，否则查询退单时退单时间不对
            orderPay.RefundTerminalTime = terminalTime;
            orderPay.RefundTerminalTrace = terminalTrace;

            //既有授权码授权码、授权ID、操作员ID
            if (!string.IsNullOrEmpty(order?.RefundAuthCode))
            {
                request.auth_id = order?.RefundAuthId;
                request.auth_code = order?.RefundAuthCode;
                request.operator_id = Global.UserInfo.userId.ToString();
            }

            IMiveDorRefundService refundService = GlobalContainer.Resolve<IMiveDorRefundService>();

            // A refund_fee of 0 or less skips the service entirely and succeeds with an empty
            // channel refund number.
            if (request.refund_fee.ToDecimal() <= 0)
            {
                //0元支付直接退单成功
                HandleSuccessfulRefund(orderPay, order, "");
                return;
            }

            // The async refund call is waited on synchronously, so this method blocks until the
            // service answers.
            var response = refundService.POSRefundAsync(request).GetAwaiter().GetResult();
            if (response != null && response.Success) //退款成功
            {
                HandleSuccessfulRefund(orderPay, order, response.ReturnData.outRefundNo);
            }
            else //退款失败：02 不确定；03 确定失败
            {
                if ("02".Equals(response?.ReturnData?.ResultCode))
                {
                    // Reaching here requires response to be non-null, since a null response cannot
                    // match "02" through the null-conditional chain.
                    throw new ServiceException(response.ReturnMsg);
                }

                //if顺序不能变
                if (response?.ReturnMsg != "验证码错误")
                {
                    throw new ServiceException(response?.ReturnMsg ?? "退款失败");
                }
                else // { code：10003，message：验证码错误 }表示没收到退单成功的websock，启动主动扫码退单
                {
                    // Reached only for a non-null response whose ReturnMsg is exactly "验证码错误";
                    // every other failure has already thrown.
                    var logger = _logger;
                    logger.Info("没有收到退款结果，继续轮询查询");
                    // The query passes an empty first argument and identifies the refund by the
                    // terminalTrace and terminalTime sent in the request.
                    var responseOfQueryRefundResult = refundService.QueryRefundResultAsync("", terminalTrace, terminalTime).GetAwaiter().GetResult();
                    if (responseOfQueryRefundResult.Success)
                    {
                        //if顺序不能变
                        if (responseOfQueryRefundResult.trade_state == "SUCCESS")
                        {
                            HandleSuccessfulRefund(orderPay, order, responseOfQueryRefundResult.out_refund_no);
                        }
                        else if (responseOfQueryRefundResult.trade_state == "FAIL")
                        {
                            throw new ServiceException(responseOfQueryRefundResult.ReturnMsg);
                        }
                        else
                        {
                            logger.Info("接收退款结果为：trade_state = " + responseOfQueryRefundResult.trade_state);
                            // Any trade_state other than SUCCESS or FAIL is logged and the method
                            // returns without throwing, leaving the pay's status and
                            // ChannelRefundNo unchanged.
                            return;
                        }
                    }
                    else
                    {
                        logger.Info("查询退款结果失败");
                        // The exception carries the original refund response's message, not the
                        // failed query's, falling back to "退款失败" when that message is null.
                        throw new ServiceException(response.ReturnMsg ?? "退款失败");
                    }
                }
            }
        }

        /// <summary>
        /// Writes the same channel refund number to both the pay and the order, and sets the pay's
        /// status to Paid; on the zero-amount path the number is an empty string.
        /// </summary>
        private void HandleSuccessfulRefund(PosOrderPay orderPay, PosOrder order, string channelRefundNo)
        {
            //退单成功则记录第三方退款信息到退单
            //退单主键是支付退款单号，对应的第三方退单号是out_refund_no
            orderPay.ChannelRefundNo = channelRefundNo;
            order.ChannelRefundNo = channelRefundNo;
            orderPay.Status = (int)PayStatus.Paid;
        }
    }
}
