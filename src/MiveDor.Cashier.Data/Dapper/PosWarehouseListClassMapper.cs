/*
 * Maps PosWarehouseList to pos_warehouse_list with a caller-assigned ID key; the other properties
 * are mapped by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PosWarehouseListClassMapper : ClassMapper<PosWarehouseList>
    {
        public PosWarehouseListClassMapper()
        {
            Table("pos_warehouse_list");
            Map(o => o.ID).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
