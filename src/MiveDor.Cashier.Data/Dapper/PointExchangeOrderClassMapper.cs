/*
 * Maps PointExchangeOrder to pos_point_exchange_order, keyed by an Id the caller assigns; the
 * other properties map by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PointExchangeOrderClassMapper : ClassMapper<PointExchangeOrder>
    {
        public PointExchangeOrderClassMapper()
        {
            Table("pos_point_exchange_order");
            Map(o => o.Id).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
