/*
 * Maps PosSupplier to pos_supplier with a caller-assigned ID key; the other properties are mapped
 * by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PosSupplierClassMapper : ClassMapper<PosSupplier>
    {
        public PosSupplierClassMapper()
        {
            Table("pos_supplier");
            Map(o => o.ID).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
