/*
 * Prints receipts for finished or earlier orders. AgainPrint reloads an order by id and reprints
 * it. The order type label is chosen from the sale type, and the reprint flag is set. Print
 * handles a just-finished order: it prints only when PrintManager allows the receipt template,
 * then opens the cash box for the order's successful payments.
 */
using System;
using System.Linq;
using MiveDor.Cashier.Business.GenericOrdering.TicketPrinting;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Print;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.Sys.Setting;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Infrastructure;

namespace MiveDor.Cashier.Client.Business.Print
{
    public class OrderPrint : IOrderPrint
    {
        public readonly SaleOrderService _saleOrderService = new SaleOrderService();

        private EntireOrder GetEntireOrder(long orderId)
        {
            return _saleOrderService.GetEntireOrderByOrderId(orderId);
        }

        public void AgainPrint(long Id)
        {
            var entire = GetEntireOrder(Id);
            var receiptTicket = PrintManager.Instance.CloneReceiptTicketTemplate();
            // Only AfterSettle orders get the settlement label; every other type, refunds
            // included, gets the weighing-order label.
            receiptTicket.OrderType = entire.OrderInfo.OrderType == SaleOrderType.AfterSettle ? "结算订单" : "称重订单";
            receiptTicket.IsReprinting = true;
            // Unlike Print, a reprint skips the CanPrint check and passes false where Print passes
            // the practice-mode setting.
            PayTicketViewModel.Print(entire, receiptTicket, false, false,
                Pos.Instance.Data.ProductShowInfo.IsCheckShowWeightUnit, true);
        }

        /// <summary>
        /// 订单结算后：小票类型勾选了结账小票时打印小票（退货单为退款单），再按钱箱设置打开钱箱。打印失败只记日志
        /// </summary>
        public void Print(EntireOrder finishedOrder)
        {
            try
            {
                var receiptTicket = PrintManager.Instance.CloneReceiptTicketTemplate();
                // Refund orders get the refund-slip label; other orders keep the template's label.
                if (finishedOrder.OrderInfo.OrderType == SaleOrderType.Refund)
                {
                    receiptTicket.OrderType = "退款单";
                }

                if (PrintManager.Instance.CanPrint(receiptTicket))
                {
                    PayTicketViewModel.Print(finishedOrder, receiptTicket, false, GlobalObject.SaleConfig.IsPracticeModel,
                        Pos.Instance.Data.ProductShowInfo.IsCheckShowWeightUnit, true);
                }
            }
            catch (Exception ex)
            {
                // A print failure is handled and logged with the order's readable identity, and
                // the method goes on.
                ExceptionHandler.Handle(ex, $"{finishedOrder.ReadableIdentity}小票打印失败");
            }

            // This is outside the try, so the cash box step runs even when printing fails. It
            // receives the numbers of the successful payments.
            TicketPrintHelper.OpenCashBox(finishedOrder.SuccessfulOrderPays.Select(o => o.No).ToArray());
        }
    }
}
