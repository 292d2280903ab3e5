/*
 * Maps OrderPreferential to pos_order_preferential with a caller-assigned Id key; AutoMap adds the
 * remaining properties by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class OrderPreferentialClassMapper : ClassMapper<OrderPreferential>
    {
        public OrderPreferentialClassMapper()
        {
            Table("pos_order_preferential");
            Map(o => o.Id).Key(KeyType.Assigned);

            AutoMap();
        }
    }
}
