/*
 * Maps PosProductCode to pos_product_code with a caller-assigned ID key; the other properties are
 * mapped by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PosProductCodeClassMapper : ClassMapper<PosProductCode>
    {
        public PosProductCodeClassMapper()
        {
            Table("pos_product_code");
            Map(o => o.ID).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
