/*
 * Prefixes a key with the store id and a colon, so each store's entries in the local dictionary
 * stay separate.
 */
namespace MiveDor.Cashier.Common.Config
{
    /// <summary>
    /// 本地字典配置键
    /// </summary>
    public static class ConfigKeys
    {
        /// <summary>
        /// 按门店区分的配置键，门店1001的cart为"1001:cart"
        /// </summary>
        public static string GetStoreKey(long storeId, string key)
        {
            return $"{storeId}{":"}{key}";
        }
    }
}
