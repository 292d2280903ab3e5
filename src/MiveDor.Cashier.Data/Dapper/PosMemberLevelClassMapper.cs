/*
 * Maps PosMemberLevel to pos_member_level, keyed on a caller-assigned ID, with the other
 * properties mapped by name.
 */
using MiveDor.Cashier.Model.DbEntity;
using DapperExtensions.Mapper;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PosMemberLevelClassMapper : ClassMapper<PosMemberLevel>
    {
        public PosMemberLevelClassMapper() {
            this.Table("pos_member_level");
            Map(o => o.ID).Key(KeyType.Assigned);

            AutoMap();
        }
    }
}
