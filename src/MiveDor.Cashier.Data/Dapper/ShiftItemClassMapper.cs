/*
 * Maps ShiftItem to pos_shift_item with a caller-assigned Id key; the other properties are mapped
 * by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class ShiftItemClassMapper : ClassMapper<ShiftItem>
    {
        public ShiftItemClassMapper()
        {
            Table("pos_shift_item");
            Map(o => o.Id).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
