/*
 * String constants for cache keys; here a single key for user roles.
 */
namespace MiveDor.Cashier.Infrastructure.Cache
{
    public class CacheKeys
    {
        public const string UserRoles = "UserRoles";
    }
}
