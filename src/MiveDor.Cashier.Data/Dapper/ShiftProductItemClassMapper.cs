/*
 * Maps ShiftProductItem to pos_shift_product_item with a caller-assigned Id key; the other
 * properties are mapped by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class ShiftProductItemClassMapper : ClassMapper<ShiftProductItem>
    {
        public ShiftProductItemClassMapper()
        {
            Table("pos_shift_product_item");
            Map(o => o.Id).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
