namespace Product.Data.Sql
{
    /// <summary>
    /// sql语句使用的字段
    /// </summary>
    public static class DbFields
    {
        /// <summary>
        /// 店铺Id
        /// </summary>
        public const string  StoreId = "storeId";
        /// <summary>
        /// 租户Id
        /// </summary>
        public const string TenantId = "tenantId";
    }
}
