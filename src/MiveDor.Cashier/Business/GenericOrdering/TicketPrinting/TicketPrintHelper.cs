/*
 * Prints a ticket through PrintManager and then decides whether to open the cash box. The box
 * opens only when CashBoxSelected is the after-payment option and at least one given payment
 * method has opening enabled in PayConfigService. A failed print result and an exception while
 * opening the box are both only logged.
 */
using System;
using System.Linq;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Print;
using MiveDor.Cashier.Service.Sys;

namespace MiveDor.Cashier.Business.GenericOrdering.TicketPrinting
{
    /// <summary>
    /// 打印小票，钱箱为“支付完成后弹出”且收款方式设置了开钱箱时同时打开钱箱
    /// </summary>
    public static class TicketPrintHelper
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 打印小票，再按钱箱设置与收款方式打开钱箱。打印失败只记日志
        /// </summary>
        /// <param name="ticket">小票</param>
        /// <param name="paymentSign">收款方式编号</param>
        public static void PrintTicketAndOpenCashBox(TicketBase ticket, string paymentSign)
        {
            var result = PrintManager.Instance.DoPrint(ticket);
            if (!result.Item1)
            {
                _logger.Warn($"小票打印失败：{result.Item2}");
            }

            // This runs whatever the print result, so the box can open even when the ticket did
            // not print.
            OpenCashBox(paymentSign);
        }

        /// <summary>
        /// 付款完成后：钱箱设为“支付完成后弹出”、且所用收款方式有一种设置了开钱箱时打开钱箱。打开失败只记日志
        /// </summary>
        /// <param name="paymentSigns">所用收款方式的编号</param>
        public static void OpenCashBox(params string[] paymentSigns)
        {
            if (GlobalObject.SaleConfig.CashBoxSelected != "支付完成后弹出")
            {
                return;
            }

            // Signs are checked in order, skipping null or empty ones, and the search stops at the
            // first sign that enables opening. For example, ("01", "", "03") with only "03"
            // enabled opens the box once and names "03" in any error.
            var paymentSign = paymentSigns.FirstOrDefault(o => !string.IsNullOrEmpty(o) && new PayConfigService().GetOpenCashBox(o));
            if (paymentSign != null)
            {
                try
                {
                    PrintManager.Instance.OpenCashBox();
                }
                catch (Exception ex)
                {
                    _logger.Error($"收款方式[{paymentSign}]打开钱箱失败", ex);
                }
            }
        }
    }
}
