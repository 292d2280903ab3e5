/*
 * Fills a receipt ticket template with the order and the current print context, then hands it to
 * the print manager and returns the manager's success flag and message unchanged. The only state
 * kept here is a logger; the printer, store, product display settings and store list all come from
 * shared singletons at call time.
 */
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Print;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 付款小票：用当前门店、商品展示设置和小票打印机填好小票后打印
    /// </summary>
    public class PayTicketViewModel
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 打印订单的付款小票
        /// </summary>
        /// <param name="order">订单</param>
        /// <param name="ticket">小票模板</param>
        /// <param name="testPrint">是否试打印</param>
        /// <param name="isPracticeModel">是否练习模式的订单</param>
        /// <param name="shouldShowJinPrice">称重商品按斤显示价格</param>
        /// <param name="isAsync">是否放进打印队列后返回</param>
        public static Tuple<bool, string> Print(EntireOrder order, PayTicket ticket, bool testPrint, bool isPracticeModel, bool shouldShowJinPrice, bool isAsync)
        {
            var data = Pos.Instance.Data;
            // Store info falls back to ShareData when Pos has none, and a null store list becomes
            // an empty list; the coupon list is a new empty list on every call.
            ticket.InitData(PrintManager.Instance.CurPrinterObject, order, Pos.Instance.PosStoreInfo ?? ShareData.PosStoreInfo,
                data.ProductShowInfo, testPrint, shouldShowJinPrice, data.AllStores ?? new List<PosStoreInfo>(), isPracticeModel,
                new List<MemberCouponItem>(), data.IsNormalPriceAmountEnabled);
            var result = PrintManager.Instance.DoPrint(ticket, isAsync);
            if (!result.Item1)
            {
                _logger.Warn($"{order.ReadableIdentity}小票打印失败：{result.Item2}");
            }

            return result;
        }
    }
}
