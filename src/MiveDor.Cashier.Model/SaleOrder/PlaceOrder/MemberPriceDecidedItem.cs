/*
 * Pairs a POS order item with the member price decision type recorded for it.
 */
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.SaleOrder.PlaceOrder
{
    public class MemberPriceDecidedItem
    {
        public MemberPriceDecidedType DecidedType { get; set; }

        public PosOrderItem OrderItem { get; set; }
    }
}
