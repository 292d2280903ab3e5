using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    /// <summary>
    /// Maps the downloaded point rules to pos_member_point_rule, the table of PosMemberPointRuleClassMapper.
    /// </summary>
    public class DownloadPointRuleClassMapper : ClassMapper<DownloadPointRule>
    {
        public DownloadPointRuleClassMapper()
        {
            Table("pos_member_point_rule");
            Map(o => o.ID).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
