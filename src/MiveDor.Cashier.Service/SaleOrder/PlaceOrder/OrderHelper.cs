/*
 * Builds a text tag for an order by putting its order number in square brackets after a fixed
 * Chinese prefix.
 */
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using Global = MiveDor.Cashier.Common.Global.Global;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    public static class OrderHelper
    {
        public static string GetOrderTag(EntireOrder entireOrder)
        {
            return "订单[" + entireOrder.OrderNo + "]";
        }
    }
}
