/*
 * Maps Activity to the pos_activity table for DapperExtensions with a caller-assigned Id, keeping
 * ActivityItems out of the column list.
 */
using MiveDor.Cashier.Model.DbEntity;
using DapperExtensions.Mapper;

namespace MiveDor.Cashier.Data.Dapper
{
    /// <summary>
    /// 活动
    /// </summary>
    public class ActivityClassMapper : ClassMapper<Activity>
    {
        public ActivityClassMapper() {
            this.Table("pos_activity");
            Map(o => o.Id).Key(KeyType.Assigned);

            //忽略列
            Map(o => o.ActivityItems).Ignore();

            AutoMap();
        }
    }
}
