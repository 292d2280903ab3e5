/*
 * Maps ActivityStore to pos_activity_store with a caller-assigned Id key; AutoMap then maps each
 * remaining property to a same-named column.
 */
using MiveDor.Cashier.Model.DbEntity;
using DapperExtensions.Mapper;

namespace MiveDor.Cashier.Data.Dapper
{
    /// <summary>
    /// 活动门店
    /// </summary>
    public class ActivityStoreClassMapper : ClassMapper<ActivityStore>
    {
        public ActivityStoreClassMapper() {
            this.Table("pos_activity_store");
            Map(o => o.Id).Key(KeyType.Assigned);

            AutoMap();
        }
    }
}
