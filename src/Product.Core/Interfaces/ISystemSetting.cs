/*
 * Declares the inventory configuration calls: an async query and an async save of settings, plus
 * synchronous update and clear of the cached configuration.
 */
using System.Threading.Tasks;
using Product.Model.Response;
using MiveDor.Cashier.Common.Model.Inventory;
using MiveDor.Cashier.Common.Model.Setting;

namespace Product.Core.Interfaces
{
    public interface ISystemSetting
    {
        Task<BasePermissionModel> QueryInventoryConfigAsync();
        Task<ProductResBase> InventoryConfigAsync(InventoryConfigDto model);
        void UpdateInventoryCache(InventoryConfigDto model);
        void ClearInventoryCache();
    }
}
