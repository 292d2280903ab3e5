/*
 * Maps PosMemberOncecardOrder to pos_member_oncecard_order, keyed by a lower-case id the caller
 * assigns; other properties map by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PosMemberOncecardOrderClassMapper : ClassMapper<PosMemberOncecardOrder>
    {
        public PosMemberOncecardOrderClassMapper()
        {
            Table("pos_member_oncecard_order");
            Map(o => o.id).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
