/*
 * Reads store configuration and base permissions from the server for the logged-in user.
 * GetAmountOfImprest and GetStoreConfig call the same store/getStoreConfig GET with the login
 * token. The first waits on the task and reduces the response to whether openCashboxControl equals
 * 1, while the second returns the whole envelope. GetBasicPermission posts a signed envelope to
 * the goods address, with the token header as well, and parses the raw response text into
 * BasePermissionModel. Every method reads Global.UserInfo.
 */
using MiveDor.Cashier.Model.Sys;
using MiveDor.Cashier.Service.Interface;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Model.Setting;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Http;
using Newtonsoft.Json;
using JsonExtensions = MiveDor.Cashier.Infrastructure.Extensions.StringExtensions;

namespace MiveDor.Cashier.Service.HttpRequest
{
    public class SysSettingService : BaseService, ISysSettingService
    {
        public bool GetAmountOfImprest()
        {
            var dict = new Dictionary<string, string>
            {
                { "Authorization", Global.UserInfo.loginToken }
            };

            var url = UrlHelper.CreateUrl(Consts.ServerAddress, $"store/getStoreConfig/");
            // The task is not awaited. Reading Result below blocks until the request completes,
            // and an exception from the request surfaces wrapped in an AggregateException.
            var resp =  MiveDor.Cashier.Infrastructure.Http.HttpClientRequest.RequestAsync<MiveDor.Cashier.Infrastructure.Http.Request.SaasResponseBase<ServerSetting>>(System.Net.Http.HttpMethod.Get, url, "", dict);

            // Returns true only when the response, its Success flag and its Data are all present
            // and openCashboxControl is exactly 1. A value of 0 or 2, for example, gives false.
            if (resp.Result != null && resp.Result.Success && resp.Result.Data != null && resp.Result.Data.openCashboxControl == 1)
            {

                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取服务器配置
        /// </summary>
        /// <returns></returns>
        public async Task<MiveDor.Cashier.Infrastructure.Http.Request.SaasResponseBase<ServerSetting>> GetStoreConfig()
        {
            var dict = new Dictionary<string, string>
            {
                {"Authorization", Global.UserInfo.loginToken }
            };

            var url = UrlHelper.CreateUrl(Consts.ServerAddress, $"store/getStoreConfig/");
            return await MiveDor.Cashier.Infrastructure.Http.HttpClientRequest.RequestAsync<MiveDor.Cashier.Infrastructure.Http.Request.SaasResponseBase<ServerSetting>>(System.Net.Http.HttpMethod.Get, url, "", dict);
        }

        /// <summary>
        /// 获取基础设置项
        /// </summary>
        /// <returns></returns>
        public async Task<BasePermissionModel> GetBasicPermission()
        {
            // Unlike the statistics post, this envelope has no data field, only identification
            // fields, a fresh trace number and the signature added next.
            var testData = new Dictionary<string, string>
            {
                { "api_ver", "131" },
                { "sign_type", "2" },
                { "terminal_no", PosInfo.TerminalNo },
                { "trace_no", Guid.NewGuid().ToString("N") },
                { "user_id", Global.UserInfo.userId.ToString() }
            };
            var data = UnifySignTool.UnifyAddSign(testData);
            var json = JsonConvert.SerializeObject(data);
            var dic = new Dictionary<string, string>
            {
                {"Authorization", Global.UserInfo.loginToken }
            };
            var apiUrl = UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/base/config/getBasicPermission");
            var content = JsonConvert.SerializeObject(data);
            // This post sends the Authorization header in addition to the signed fields.
            var result = await MiveDorHttpClient.SendAsync(System.Net.Http.HttpMethod.Post, apiUrl, content, dic);

            // The raw response text is parsed straight into the model; no envelope is unwrapped
            // first.
            return JsonExtensions.GetObject<BasePermissionModel>(result);
        }
    }
}
