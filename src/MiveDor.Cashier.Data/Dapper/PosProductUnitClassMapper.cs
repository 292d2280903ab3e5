/*
 * Maps PosProductUnit to pos_product_unit with a caller-assigned ID key; the other properties are
 * mapped by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PosProductUnitClassMapper : ClassMapper<PosProductUnit>
    {
        public PosProductUnitClassMapper()
        {
            Table("pos_product_unit");
            Map(o => o.ID).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
