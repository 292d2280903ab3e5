/*
 * Drives the N7 terminal workflow: QueryN7HDCode lists devices from the goods server, and
 * SendPrePay, QueryPrePay and CancelPrePay push a pre-order to another terminal, poll it and
 * cancel it through the payment middleware. QueryN7HDCode signs its envelope with UnifySignTool
 * and sends the login token as Authorization. The three payment calls build a flat dictionary,
 * sign it with KeySign and post it without headers. Query and cancel find the order by the
 * terminal_trace and terminal_time the caller passed to SendPrePay, sent as pay_trace and
 * pay_time. Each payment call returns a new, empty response object when no body comes back.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Infrastructure.Security;
using MiveDor.Cashier.Model.N7DH;
using MiveDor.Cashier.Model.N7HD;
using MiveDor.Cashier.Service.Interface;

namespace MiveDor.Cashier.Service.HttpRequest
{
    /// <summary>
    /// N7服务
    /// </summary>
    public class N7Service : BaseService, IN7Service
    {
        /// <summary>
        ///  查询N7火单
        /// </summary>
        /// 
        /// <returns></returns>
        public async Task<N7HDResponse> QueryN7HDCode()
        {
            //查询N7机器
            N7DHRequest request = new N7DHRequest
            {
                pageNum = "1",
                pageSize = "999"
            };


            // The envelope wraps a single page of up to 999 devices as JSON in data, together with
            // the terminal number and user id.
            var dic = new Dictionary<string, string>()
            {
                {"api_ver", "131"},
                {"data", request.ToJson()},
                {"trace_no", Guid.NewGuid().ToString("N")},
                {"sign_type", "4"},
                {"terminal_no", PosInfo.TerminalNo},
                {"user_id", Global.UserInfo.userId.ToString()},
            };
            // The login token goes in the Authorization header; like user_id above, it is read
            // from Global.UserInfo without a null check.
            var header = new Dictionary<string, string>
            {
                {"Authorization", MiveDor.Cashier.Common.Global.Global.UserInfo.loginToken},
            };
            // UnifyAddSign returns the dictionary with its signature added, and that result
            // replaces dic before serialization.
            dic = UnifySignTool.UnifyAddSign(dic);
            var pay = UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/base/device/getDeviceList");
            var task = await MiveDorHttpClient.SendAsync(HttpMethod.Post, pay, Newtonsoft.Json.JsonConvert.SerializeObject(dic), header);
            // A null or empty body gives no envelope; the envelope's Data is itself a JSON string,
            // which is parsed a second time into N7HDResponse.
            var task1 = string.IsNullOrEmpty(task) ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<DistributedResponseBase<string>>(task);

            if (task1 != null && task1.Success && !string.IsNullOrEmpty(task1.Data))
            {
                return task1.Data.GetObject<N7HDResponse>();
            }

            // Any failure is logged and yields an empty N7HDResponse rather than null.
            _logger.Error("获取N7设备异常");
            return new N7HDResponse();
        }

        /// <summary>
        /// 发送预下单
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<PayBaseResponse> SendPrePay(N7HDSendModel request)
        {
            PayBaseResponse N7resonponse = new PayBaseResponse();

            // to_terminal_no is the N7 terminal from the sale config and from_terminal_no is this
            // POS; trace, time, amount, body, goods detail and tag come from the caller.
            var signDic = new Dictionary<string, string>()
            {
                {"pay_ver", "200"},
                {"pay_type", "000"},
                {"pay_mode", "1"},
                {"merchant_no", PosInfo.MerchantNo},
                {"send_mode", "1"},
                {"from_terminal_no", PosInfo.TerminalNo},
                {"to_terminal_no", GlobalObject.SaleConfig.N7TerminalId},
                {"terminal_trace", request.terminal_trace},
                {"terminal_time", request.terminal_time},
                {"total_fee", request.total_fee},
                {"order_body", request.OrderInfo},
                {"goods_detail", request.GoodsDetail},
                {"goods_tag",  request.GoodsTag},
                {"repeated_trace", "1"}
            };
            // KeySign runs over the fourteen fields above, then the signature is appended and the
            // whole dictionary is the JSON body.
            signDic.Add("key_sign", KeySign(signDic));
            var so = UrlHelper.CreateUrl(ApplicationConfig.Pay, "/open/middleware/sendprepay");
            var task = await MiveDorHttpClient.SendAsync(HttpMethod.Post, so, Newtonsoft.Json.JsonConvert.SerializeObject(signDic));
            // A null body leaves the empty PayBaseResponse in place and is logged.
            if (task != null)
            {
                N7resonponse = Newtonsoft.Json.JsonConvert.DeserializeObject<PayBaseResponse>(task);
            }
            else
            {
                _logger.Error("请求支付没有返回结果");
            }

            return N7resonponse;
        }

        /// <summary>
        /// 发送查询
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<N7Query> QueryPrePay(N7HDSendModel request)
        {

            N7Query N7resonponse = new N7Query();
            // terminal_trace and terminal_time describe this query itself, a new sale trace and
            // the current local time, while pay_trace and pay_time point at the pre-order.
            var signDic = new Dictionary<string, string>()
            {
                {"pay_ver", "200"},
                {"pay_type", "000"},
                {"merchant_no", PosInfo.MerchantNo},
                {"terminal_no", PosInfo.TerminalNo},
                {"terminal_trace", OrderNoUtil.GetTerminalTrace(SysOrderType.Sale)},
                {"terminal_time", DateTime.Now.FormatyyyyMMddHHmmss()},
                {"pay_trace", request.terminal_trace},
                {"pay_time", request.terminal_time},
            };
            // Signed the same way as SendPrePay, over the eight fields before key_sign is added.
            signDic.Add("key_sign", KeySign(signDic));
            var so = UrlHelper.CreateUrl(ApplicationConfig.Pay, "/open/middleware/query");
            var task = await MiveDorHttpClient.SendAsync(HttpMethod.Post, so, Newtonsoft.Json.JsonConvert.SerializeObject(signDic));
            // A null body is not logged here; the empty N7Query is returned.
            if (task != null)
            {
                N7resonponse = Newtonsoft.Json.JsonConvert.DeserializeObject<N7Query>(task);
            }
            return N7resonponse;
        }

        /// <summary>
        /// 发送取消查询
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<N7Query> CancelPrePay(N7HDSendModel request)
        {
            N7Query N7resonponse = new N7Query();
            // A null request throws ServiceException before anything is signed or sent.
            if (request == null)
            {
                throw new ServiceException("查询对象为空");
            }
            // Same fields as QueryPrePay, with a new trace for this call and the pre-order's trace
            // and time.
            var signDic = new Dictionary<string, string>()
            {
                {"pay_ver", "200"},
                {"pay_type", "000"},
                {"merchant_no", PosInfo.MerchantNo},
                {"terminal_no", PosInfo.TerminalNo},
                {"terminal_trace", OrderNoUtil.GetTerminalTrace(SysOrderType.Sale)},
                {"terminal_time", DateTime.Now.FormatyyyyMMddHHmmss()},
                {"pay_trace", request.terminal_trace},
                {"pay_time", request.terminal_time},
            };

            // The signature covers the eight fields and is then added to the body.
            signDic.Add("key_sign", KeySign(signDic));
            var so = UrlHelper.CreateUrl(ApplicationConfig.Pay, "/open/middleware/cancel");
            var task = await MiveDorHttpClient.SendAsync(HttpMethod.Post, so, Newtonsoft.Json.JsonConvert.SerializeObject(signDic));
            // As in QueryPrePay, a null body returns the empty N7Query.
            if (task != null)
            {
                N7resonponse = Newtonsoft.Json.JsonConvert.DeserializeObject<N7Query>(task);
            }
            return N7resonponse;
        }
    }
}
