/*
 * Maps PointExchangeOrderItem to pos_point_exchange_order_item, keyed by an Id the caller assigns;
 * the other properties map by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PointExchangeOrderItemClassMapper : ClassMapper<PointExchangeOrderItem>
    {
        public PointExchangeOrderItemClassMapper()
        {
            Table("pos_point_exchange_order_item");
            Map(o => o.Id).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
