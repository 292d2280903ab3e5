/*
 * Fetches store statistics from the server over HTTP. The two GET methods build the same query
 * parameters from a SaleInfo, send the login token as the Authorization header and return the Data
 * of the response envelope, or null when no envelope comes back. PostDistributed instead posts a
 * signed JSON envelope to the statistics address. The Data field of that response is itself a JSON
 * string, which is cleaned and parsed a second time. All three methods read Global.UserInfo, so
 * they need a logged-in user.
 */
using MiveDor.Cashier.Model.Statistical;
using MiveDor.Cashier.Service.Interface;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Infrastructure.Extensions;
using Newtonsoft.Json;

namespace MiveDor.Cashier.Service.HttpRequest
{
    public class StatisticalService : BaseService, IStatisticalService
    {
        public async Task<List<ProductSales>> GetSalesInfo(SaleInfo sale)
        {
            // orderColumn is fixed to salesQuantity, and the other values come from the request
            // object.
            var dic = new Dictionary<string, string>
            {
                {"currentDate", sale.CurrentDate},
                {"orderColumn", "salesQuantity"},
                { "reportType", sale.ReportType },
                { "storeId", sale.StoreId.ToString() },
                { "salesType", sale.SalesType }
            };
            // Before login Global.UserInfo is null and this throws rather than sending an
            // unauthenticated request.
            var dict = new Dictionary<string, string>
            {
                {"Authorization", Global.UserInfo.loginToken }
            };

            var url = UrlHelper.CreateUrl(Consts.ServerAddress, $"/api/steward/product/sales") + "?" +
                dic.ToHttpKeyValueString(true);
            var resp =  await MiveDor.Cashier.Infrastructure.Http.HttpClientRequest.RequestAsync<MiveDor.Cashier.Infrastructure.Http.Request.SaasResponseBase<List<ProductSales>>>(System.Net.Http.HttpMethod.Get,url, "", dict);
            // The Success flag isn't consulted, so any non-null envelope returns its Data, which
            // may itself be null.
            if (resp != null)
            {
                return resp.Data;
            }
            return null;
        }

        public async Task<StewardStatisticsRespVo> GetDoBusinessInfo(SaleInfo sale)
        {
            // These are the same parameters as in GetSalesInfo, including the fixed orderColumn;
            // only the endpoint differs.
            var dic = new Dictionary<string, string>
            {
                {"currentDate", sale.CurrentDate},
                {"orderColumn", "salesQuantity"},
                { "reportType", sale.ReportType },
                { "storeId", sale.StoreId.ToString() },
                { "salesType", sale.SalesType }
            };
            var dict = new Dictionary<string, string>
            {
                {"Authorization", Global.UserInfo.loginToken }
            };


            var url = UrlHelper.CreateUrl(Consts.ServerAddress, $"/api/steward/doBusiness") + "?" +
                dic.ToHttpKeyValueString(true);
            var resp = await MiveDor.Cashier.Infrastructure.Http.HttpClientRequest.RequestAsync<MiveDor.Cashier.Infrastructure.Http.Request.SaasResponseBase<StewardStatisticsRespVo>>(System.Net.Http.HttpMethod.Get, url, "", dict);
            if (resp != null)
            {
                return resp.Data;
            }
            return null;
        }

        public async Task<List<DistributedStatisticsResponse>> PostDistributed(SaleStatisticsReq distributed)
        {

            // data carries the request serialized as JSON. trace_no is a fresh GUID per call in
            // "N" format, which is 32 hex digits without hyphens.
            var unifyDic = new Dictionary<string, string>
            {
                { "api_ver", "130" },
                { "data", distributed.ToJson() },
                { "trace_no", Guid.NewGuid().ToString("N") },
                { "sign_type", "2" },
                { "terminal_no", PosInfo.TerminalNo },
                { "user_id", Global.UserInfo.userId.ToString() }
            };

            // The signed dictionary replaces unifyDic and is what gets serialized, so every field
            // must be added before this line.
            unifyDic = UnifySignTool.UnifyAddSign(unifyDic);
            var content = JsonConvert.SerializeObject(unifyDic);
            // No headers are passed, unlike the GET methods, which send the Authorization token.
            var result = await
                MiveDorHttpClient.SendAsync(System.Net.Http.HttpMethod.Post,
                    UrlHelper.CreateUrl(Consts.StatisticsAddress, "/open/receipt/statistics/distributed"), content, null);

            var respData = JsonConvert.DeserializeObject<MiveDor.Cashier.Infrastructure.Http.Request.SaasResponseBase<string>>(result);
            // A missing envelope, or empty Data, returns null.
            if (respData != null && !string.IsNullOrEmpty(respData.Data))
            {
                var respData2 = respData.Data;
                // The pattern matches one literal backslash, and every backslash is removed. For
                // example, [{\"a\":1}] becomes [{"a":1}] before it is parsed.
                respData2 = System.Text.RegularExpressions.Regex.Replace(respData2, @"\\", "");
                var jData = JsonConvert.DeserializeObject<List<DistributedStatisticsResponse>>(respData2);
                if (jData != null)
                {
                    return jData;
                }
            }
            return null;
        }

    }
}
