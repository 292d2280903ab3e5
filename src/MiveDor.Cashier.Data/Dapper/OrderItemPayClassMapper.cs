/*
 * Maps OrderItemPay to pos_order_item_pay with a caller-assigned Id; OriginalOrderPayId is
 * ignored, so generated SQL never reads or writes it.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class OrderItemPayClassMapper : ClassMapper<OrderItemPay>
    {
        public OrderItemPayClassMapper()
        {
            Table("pos_order_item_pay");
            Map(o => o.Id).Key(KeyType.Assigned);
            Map(o => o.OriginalOrderPayId).Ignore();
            AutoMap();
        }
    }
}
