/*
 * Maps ActivityItem to pos_activity_item; the caller supplies Id before insert, and AutoMap maps
 * the other properties by name.
 */
using MiveDor.Cashier.Model.DbEntity;
using DapperExtensions.Mapper;

namespace MiveDor.Cashier.Data.Dapper
{
    /// <summary>
    /// 活动商品
    /// </summary>
    public class ActivityItemClassMapper : ClassMapper<ActivityItem>
    {
        public ActivityItemClassMapper() {
            this.Table("pos_activity_item");
            Map(o => o.Id).Key(KeyType.Assigned);

            AutoMap();
        }
    }
}
