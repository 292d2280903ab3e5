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

        /// <summary>
        /// Reprints a stored order. The template is cloned so setting the reprint flag and order
        /// label does not change the shared template.
        /// </summary>
        public void AgainPrint(long Id)
        {
            var entire = GetEntireOrder(Id);
            var receiptTicket = PrintManager.Instance.CloneReceiptTicketTemplate();
            // Any order type other than AfterSettle is printed with the weighing-order label.
            receiptTicket.OrderType = entire.OrderInfo.OrderType == SaleOrderType.AfterSettle ? "结算订单" : "称重订单";
            receiptTicket.IsReprinting = true;
            PayTicketViewModel.Print(entire, receiptTicket, false, false,
                Pos.Instance.Data.ProductShowInfo.IsCheckShowWeightUnit, true);
        }
    }
}
