/*
 * Loads the marketing activities that are in effect for the current store, each with its item rows
 * attached. GetAllEffectiveActivities builds a SQL condition from the current time and
 * ShareData.StoreId and fetches the matching activities. It then passes their ids to
 * GetActivityItemsByActivityIds, which fetches the non-deleted items of all of them in one query.
 * The items are grouped by ActivityId and each group is assigned to its activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Service.Promotion
{
    public class ActivityService
    {
        private readonly EntityBaseDAL<Activity> _activityDal = new EntityBaseDAL<Activity>();
        private readonly EntityBaseDAL<ActivityItem> _activityItemDal = new EntityBaseDAL<ActivityItem>();
        private readonly EntityBaseDAL<ActivityStore> _activityStoreDal = new EntityBaseDAL<ActivityStore>();

        public List<Activity> GetAllEffectiveActivities()
        {
            // The start date is compared with tomorrow's midnight and the end date with the current
            // time, so an activity that starts later today is still selected.
            var startDateTime = DateTimeExtensions.ToDateTimeString(DateTime.Now.Date.AddDays(1));
            var endDateTime = DateTimeExtensions.ToDateTimeString(DateTime.Now);
            // Only rows with activityStatus 0 and deleteFlag 0 are kept. A timeLimitType of 0
            // skips the date check entirely. A row passes the store test through either store-wide
            // flag or through a pos_activity_store row for this store.
            var condition = $@"
SELECT act.*
FROM pos_activity act
WHERE act.activityStatus = 0 and deleteFlag=0
  AND (act.timeLimitType = 0 OR
       (act.timeLimitType = 1 AND act.startDate < '{startDateTime}' AND act.endDate >= '{endDateTime}'))
  AND (allStore = 1 OR allOfflineStore = 1 OR
       EXISTS(SELECT 1 FROM pos_activity_store store WHERE store.activityId = act.id AND store.storeId = {ShareData.StoreId}))";
               
            var activities = _activityDal.GetList(condition);
          
            // This projection is lazy and is only enumerated inside GetActivityItemsByActivityIds.
            var activityIds =  activities.Select(o => o.Id);
          

            // The items are grouped into a lookup keyed by activity id, so each activity finds its
            // own rows without a second query.
            var actItem = GetActivityItemsByActivityIds( activityIds).GroupBy(o => o.ActivityId)
            .ToDictionaryUnique(o => o.Key, o => o.ToList());


            foreach (var item in activities)
            {
                // An activity with no item rows is left as the query returned it.
                if (actItem.TryGetValue(item.Id, out var items))
                {
                    item.ActivityItems = items;
                }
            }

            return activities;
        }

        public List<ActivityItem> GetActivityItemsByActivityIds(IEnumerable<long> activityIds)
        {
            // The ids are joined with commas into an IN list, and items with deleteFlag set are
            // filtered out.
            return activityIds.GetListWithEmptyDefault(ids =>
                  _activityItemDal.GetList($"activityId in (" + ids.ToCommaSeparatedString() + ") and deleteFlag=0 "));
        }
    }
}
