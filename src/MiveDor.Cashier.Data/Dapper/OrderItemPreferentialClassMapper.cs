/*
 * Maps OrderItemPreferential to pos_order_item_preferential with a caller-assigned Id key; AutoMap
 * adds the remaining properties by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class OrderItemPreferentialClassMapper : ClassMapper<OrderItemPreferential>
    {
        public OrderItemPreferentialClassMapper()
        {
            Table("pos_order_item_preferential");
            Map(o => o.Id).Key(KeyType.Assigned);

            AutoMap();
        }
    }
}
