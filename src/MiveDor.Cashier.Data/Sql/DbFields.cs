namespace MiveDor.Cashier.Data.Sql
{
    /// <summary>
    /// SQL数据库字段字典
    /// </summary>
    public static class DbFields
    {
        /// <summary>
        /// 门店标识字段名称
        /// </summary>
        public const string StoreId = "storeId";

        /// <summary>
        /// 租户标识字段名称
        /// </summary>
        public const string TenantId = "tenantId";
    }
}
