/*
 * Maps PosProductBrand to pos_product_brand with a caller-assigned ID key; the other properties
 * are mapped by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PosProductBrandClassMapper : ClassMapper<PosProductBrand>
    {
        public PosProductBrandClassMapper()
        {
            Table("pos_product_brand");
            Map(o => o.ID).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
