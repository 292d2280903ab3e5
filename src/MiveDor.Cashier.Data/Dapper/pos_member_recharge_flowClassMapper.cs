/*
 * Maps pos_member_recharge_flow to its table with a caller-assigned id; TotalRecharge stays out of
 * generated SQL, so DapperExtensions never stores or loads it.
 */
using MiveDor.Cashier.Model.DbEntity;
using DapperExtensions.Mapper;

namespace MiveDor.Cashier.Data.Dapper
{
    /// <summary>
    /// Mapper表名：pos_member_recharge_flow
    /// </summary>
    public class pos_member_recharge_flowClassMapper : ClassMapper<pos_member_recharge_flow>
    {
        public pos_member_recharge_flowClassMapper() {
            Table("pos_member_recharge_flow");
            Map(o => o.id).Key(KeyType.Assigned);

            //忽略列
            Map(o => o.TotalRecharge).Ignore();

            AutoMap();
        }
    }
}
