/*
 * Reads and changes inventory settings on the remote goods service. Each call signs a parameter
 * dictionary with UnifySignTool and posts it as JSON, with the logged-in user's token in the
 * Authorization header. The settings are also cached in the shared Global.Global.InventoryCache.
 * InitInventory fills that cache from the query result, UpdateInventoryCache replaces it with a
 * supplied model, and ClearInventoryCache empties it. Any code reading the cache sees whichever of
 * these calls ran last.
 */
using Mapster;
using Newtonsoft.Json;
using Product.Core.Interfaces;
using Product.Model;
using Product.Model.Response;
using Product.Model.Stock;
using Product.Infrastructure.Security;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Product.Infrastructure.Extensions;
using NLog;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Model.Setting;
using Global = MiveDor.Cashier.Common.Global;
namespace Product.Service
{
    /// <summary>
    /// 系统设置服务
    /// </summary>
    public class SystemSettingService : SignUtil, ISystemSetting
    {
        private readonly ILogger _logger;

        public SystemSettingService(ILogger logger)
        {
            _logger = logger;
        }

        public async Task<BasePermissionModel> QueryInventoryConfigAsync()
        {
            // No "data" field is sent, so the signature covers only these identity and trace
            // fields.
            var parameter = new Dictionary<string, string>
            {
                { "api_ver", "131" },
                { "sign_type", "2" },
                { "terminal_no", PosInfo.TerminalNo },
                { "trace_no", Guid.NewGuid().ToString("N") },
                { "user_id", Global.Global.UserInfo.userId }
            };
            var resJson = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(parameter));
            var headers = new Dictionary<string, string>
            {
                { "Authorization", Global.Global.UserInfo.loginToken }
            };
            var url = UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/base/config/getBasicPermission");
            // GetObject parses the response body into BasePermissionModel.
            var data = (await MiveDorHttpClient.SendAsync(System.Net.Http.HttpMethod.Post, url, resJson, headers)).GetObject<BasePermissionModel>();
            // The safety quantity is rewritten only when the response carries it and it parses as
            // a decimal. Otherwise the text is left exactly as received.
            if (data.ActualData != null && data.ActualData.InventoryAuthorityResp != null
                && decimal.TryParse(data.ActualData.InventoryAuthorityResp.SafetyQuantity,out decimal safetyQuantityDec))
            {
                // Trailing zeros are dropped, with up to 11 decimals kept. For example, "5.5000"
                // becomes "5.5" and "10.00" becomes "10".
                data.ActualData.InventoryAuthorityResp.SafetyQuantity = safetyQuantityDec.ToString("0.###########");
            }
            return data;
        }


        /// <summary>
        /// 修改库存设置
        /// </summary>
        /// <returns></returns>
        public async Task<ProductResBase> InventoryConfigAsync(MiveDor.Cashier.Common.Model.Inventory.InventoryConfigDto model)
        {
            // The DTO is mapped to InventoryConfig, and that is what gets serialized into "data"
            // and signed.
            var inventoryConfig = model.Adapt<InventoryConfig>();
            string data = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                { "api_ver", "131" },
                { "sign_type", "2" },
                { "data", inventoryConfig.ToJson() },
                { "terminal_no", PosInfo.TerminalNo },
                { "trace_no", Guid.NewGuid().ToString("N") },
                { "user_id", Global.Global.UserInfo.userId }
            }));

            var headers = new Dictionary<string, string>
            {
                {"Authorization", Global.Global.UserInfo.loginToken}
            };
            var url = UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/inventory/authority/setting");
            // If SendAsync returns null, the null-conditional call makes this method return null
            // instead of throwing.
            var result = (await MiveDorHttpClient.SendAsync(System.Net.Http.HttpMethod.Post, url, data, headers))
                ?.GetObject<ProductResBase>();

            return result;
        }

        public void UpdateInventoryCache(MiveDor.Cashier.Common.Model.Inventory.InventoryConfigDto model)
        {
            // Passing null clears the cache, the same as ClearInventoryCache but without logging.
            if (model == null)
            {
                Global.Global.InventoryCache = null;
                return;
            }

            // The cache receives a Mapster-built instance, not the caller's own object.
            Global.Global.InventoryCache = model.Adapt<MiveDor.Cashier.Common.Model.Inventory.InventoryConfigDto>();
        }

        public async Task InitInventory()
        {
            var result = await QueryInventoryConfigAsync();

            // When the query fails, the existing cache is left untouched and only the failure is
            // logged.
            if (!result.Success)
            {
                _logger.Info("初始化查询库存失败");
                return;
            }

            // If ActualData is null, the null-conditional call sets the cache to null.
            Global.Global.InventoryCache = result.ActualData?.InventoryAuthorityResp.Adapt<MiveDor.Cashier.Common.Model.Inventory.InventoryConfigDto>();
            _logger.Info("初始化查询库存设置成功：" + Global.Global.InventoryCache?.ToJson());
        }

        public void ClearInventoryCache()
        {
            // Code reading InventoryCache sees null until InitInventory or UpdateInventoryCache
            // sets it again.
            Global.Global.InventoryCache = null;
            _logger.Info("已清除库存设置缓存");
        }
    }
}
