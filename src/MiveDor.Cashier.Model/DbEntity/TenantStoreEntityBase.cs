namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 租户门店实体基类：主键、租户Id、门店Id
    /// </summary>
    public class TenantStoreEntityBase
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 租户Id
        /// </summary>
        public long TenantId { get; set; }

        /// <summary>
        /// 门店Id
        /// </summary>
        public long StoreId { get; set; }
    }
}
