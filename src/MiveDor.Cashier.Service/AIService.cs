/*
 * Asks the server's chat/getQrcodeUrl endpoint for a QR code URL for the logged-in user and
 * returns it, or null when the response reports failure.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.RequestParam.Refund;
using MiveDor.Cashier.Service.Interface;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service
{
    public class AIService : BaseService, IAIService
    {
        /// <summary>
        /// 获取ai二维码
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetAICode()
        {
            // The call is authorised only by the login token held on Global.UserInfo, so a user
            // must be logged in first.
            var headers = new Dictionary<string, string>
            {
                { "Authorization",Global.UserInfo.loginToken }
            };
            string url = UrlHelper.CreateUrl(Consts.ServerAddress, "chat/getQrcodeUrl");
            // The body is an empty string; the Authorization header alone identifies the caller.
            var result = await HttpClientRequest.RequestAsync<SaasResponseBase<string>>(HttpMethod.Post, url, "", headers);          
            if (result.Success)
            {
                return result.Data;
            }
            // Failure gives null rather than an exception, so callers must check the result.
            return null;
        }
    }
}
