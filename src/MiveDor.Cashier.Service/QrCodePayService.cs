/*
 * Queries the status of an earlier payment through the pay service and returns the raw response
 * text. Unlike the refund service, invalid input raises ServiceException instead of returning
 * null. The query is signed with KeySign, so the same token rules apply.
 */
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using Newtonsoft.Json;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Service.Interface;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MiveDor.Cashier.Infrastructure.Global;
using System.Net.Http;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Service
{
    public class QrCodePayService : BaseService, IQrCodePayService
    {
        /// <summary>
        /// 支付结果查询
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<string> QueryAsync(RequestQueryPay request)
        {
            if (request == null)
            {
                throw new ServiceException("查询对象为空");
            }
            // Only one of terminal_time and terminal_trace has to be present; a null one is then
            // left out of the signature.
            if (string.IsNullOrWhiteSpace(request.terminal_time) && string.IsNullOrWhiteSpace(request.terminal_trace))
            {
                throw new ServiceException("查询参数错误");
            }
            var dic = new Dictionary<string, string>
            {
                { "pay_ver", "201"},
                { "pay_type", "000" },
                { "service_id", "020" },
                { "merchant_no",PosInfo.MerchantNo},
                { "terminal_id", PosInfo.TerminalNo },
                { "terminal_trace",Guid.NewGuid().ToString("N")},
                { "terminal_time", DateTime.Now.FormatyyyyMMddHHmmss() }
            };
            dic.Add("pay_trace", request.terminal_trace);
            dic.Add("pay_time", request.terminal_time);

            dic.Add("key_sign", KeySign(dic));
            // The base address comes from request.Url rather than a configured setting, and the
            // response string is returned without parsing.
            return await MiveDorHttpClient.SendAsync(HttpMethod.Post, UrlHelper.CreateUrl(request.Url, "/pay/open/query"), JsonConvert.SerializeObject(dic));
        }
    }
}
