/*
 * Maps RawProduct to pos_raw_product with a caller-assigned ID key; the other properties are
 * mapped by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class RawProductClassMapper : ClassMapper<RawProduct>
    {
        public RawProductClassMapper()
        {
            Table("pos_raw_product");
            Map(o => o.ID).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
