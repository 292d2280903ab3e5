/*
 * Maps PosMemberPointRuleDetail to pos_member_point_rule_detail, keyed on a caller-assigned ID;
 * AutoMap maps every other property by its name.
 */
using MiveDor.Cashier.Model.DbEntity;
using DapperExtensions.Mapper;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PosMemberPointRuleDetailClassMapper : ClassMapper<PosMemberPointRuleDetail>
    {
        public PosMemberPointRuleDetailClassMapper() {
            this.Table("pos_member_point_rule_detail");
            Map(o => o.ID).Key(KeyType.Assigned);

            AutoMap();
        }
    }
}
