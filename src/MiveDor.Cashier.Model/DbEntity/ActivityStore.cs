/*
 * Links one marketing activity to one store by their ids.
 */
namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 营销活动适用门店（pos_activity_store）
    /// </summary>
    public class ActivityStore
    {
        public long Id { get; set; }

        public long TenantId { get; set; }

        //活动ID
        public long ActivityId { get; set; }

        //门店ID
        public long StoreId { get; set; }
    }
}
