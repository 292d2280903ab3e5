/*
 * Builds signed requests for a payment gateway and the school-payment and authentication
 * endpoints. Barcode pay, query and close build a flat string dictionary: version 201, pay type
 * 000, a service code, and the merchant and terminal numbers from PosInfo. They then add key_sign
 * from KeySign and post the JSON to a path under the caller's Url, returning the raw response
 * text. The school query and authentication query use another envelope (api_ver, sign_type,
 * trace_no, user_id and a JSON data string). That envelope is signed by UnifySignTool.UnifyAddSign
 * and sent with the login token. The nested data string is decoded into ReturnData.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Infrastructure.IO;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Data;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Infrastructure.Helper;
using System;
using System.Collections.Concurrent;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Service.Interface;

namespace MiveDor.Cashier.Service
{
    /// <summary>
    /// 服务端支付服务
    /// </summary>
    public class MiveDorPayService : BaseService, IMiveDorPayService
    {
        /// <summary>
        /// 条码支付
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public async Task<string> BarcodePaAsync(RequestPay obj)
        {
            // Any exception from building or sending goes to ExceptionHandler, and the method
            // returns an empty string. Callers must treat "" as failure.
            try
            {
                // The caller supplies terminal_trace and terminal_time. total_fee is a string in
                // fen, for example "1250" for 12.50.
                var parameters = new Dictionary<string, string>
                {
                     {"pay_ver","201"},  //版本  201
                    {"pay_type","000"},  //支付类型 000
                    {"service_id","010"},  //条码支付编码
                    {"merchant_no", PosInfo.MerchantNo}, //    商户号
                    {"terminal_id", PosInfo.TerminalNo}, //    终端号
                    {"terminal_trace",obj.terminal_trace},   // 终端流水号
                    {"terminal_time",obj.terminal_time},   // 终端的交易时间    
                    {"auth_no",obj.auth_no},   //授权码
                    {"total_fee",obj.total_fee},   //消费者需支付的金额，单位分
                };
                // Optional fields are added only when non-empty, so an absent field is neither
                // sent nor signed.
                if (!string.IsNullOrEmpty(obj.operator_id))
                {
                    parameters.Add("operator_id", obj.operator_id);
                }
                if (!string.IsNullOrEmpty(obj.attach))
                {
                    parameters.Add("attach", obj.attach);
                }
                if (!string.IsNullOrEmpty(obj.order_body))
                {
                    parameters.Add("order_body", obj.order_body);
                }
                // key_sign is computed from the dictionary as it stands here, so it covers the
                // optional fields. Any field added after this line would be sent unsigned.
                parameters.Add("key_sign", KeySign(parameters));
                // No headers are sent. The gateway response is returned as raw text for the caller
                // to parse.
                return await MiveDorHttpClient.SendAsync(HttpMethod.Post, UrlHelper.CreateUrl(obj.Url, "pay/open/barcodepay"), JsonConvert.SerializeObject(parameters), null);
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "条码支付异常");
                return string.Empty;
            }
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="request">请求对象</param>
        /// <returns></returns>
        public async Task<string> QueryAsync(RequestQueryPay request)
        {
            // Unlike BarcodePaAsync, bad input throws a ServiceException, and send failures
            // propagate to the caller.
            if (request == null)
            {
                throw new ServiceException("查询对象为空");
            }
            // Rejects the request only when all three identifiers are blank. If any one of them is
            // set, validation passes.
            if (string.IsNullOrWhiteSpace(request.out_trade_no) && string.IsNullOrWhiteSpace(request.terminal_time) && string.IsNullOrWhiteSpace(request.terminal_trace))
            {
                throw new ServiceException("查询参数错误");
            }
            // Each query carries its own new terminal_trace: a GUID in "N" form, 32 hex digits
            // with no hyphens. It also carries the current local time. The order being looked up
            // is named by the fields added below.
            var parameters = new Dictionary<string, string>
            {
                {"pay_ver","201"},  //版本  201
                {"pay_type","000"},  //支付类型 000
                {"service_id","020"},  //查询业务编码
                {"merchant_no",PosInfo.MerchantNo}, //    商户号
                {"terminal_id", PosInfo.TerminalNo}, //    终端号
                {"terminal_trace",Guid.NewGuid().ToString("N")},   // 终端流水号：商户为了确保每次支付请求终端流水号在商户内具有唯一性。
                {"terminal_time",DateTime.Now.FormatyyyyMMddHHmmss()}   // 终端的交易时间    
            };
            // out_trade_no wins when present. Otherwise terminal_trace and terminal_time are sent
            // as pay_trace and pay_time, whatever their values.
            if (!string.IsNullOrWhiteSpace(request.out_trade_no))
            {
                parameters.Add("out_trade_no", request.out_trade_no);//外部交易号，必须确保在商户系统内唯一
            }
            else
            {
                parameters.Add("pay_trace", request.terminal_trace);//交易系统内部的订单号
                parameters.Add("pay_time", request.terminal_time);//交易系统内部生成此笔订单的时间
            }
            // Signed after the identifying fields are added, so they are covered by key_sign.
            parameters.Add("key_sign", KeySign(parameters));
            return await MiveDorHttpClient.SendAsync(HttpMethod.Post, UrlHelper.CreateUrl(request.Url, "/pay/open/query"), JsonConvert.SerializeObject(parameters), null);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="request">请求对象</param>
        /// <returns></returns>
        public async Task<string> Close(RequestQueryPay request)
        {
            // Validation matches QueryAsync and throws on a null request or all-blank identifiers.
            if (request == null)
            {
                throw new ServiceException("查询对象为空");
            }
            if (string.IsNullOrWhiteSpace(request.out_trade_no) && string.IsNullOrWhiteSpace(request.terminal_time) && string.IsNullOrWhiteSpace(request.terminal_trace))
            {
                throw new ServiceException("查询参数错误");
            }
            // Same envelope as QueryAsync except for service_id "041", and the request is posted
            // to /pay/open/close.
            var parameters = new Dictionary<string, string>
            {
                {"pay_ver","201"},  //版本  201
                {"pay_type","000"},  //支付类型 000
                {"service_id","041"},  //撤销业务编码
                {"merchant_no",PosInfo.MerchantNo}, //    商户号
                {"terminal_id", PosInfo.TerminalNo}, //    终端号
                {"terminal_trace",Guid.NewGuid().ToString("N")},   // 终端流水号：商户为了确保每次支付请求终端流水号在商户内具有唯一性。
                {"terminal_time",DateTime.Now.FormatyyyyMMddHHmmss()}   // 终端的交易时间    
            };
            // The same precedence applies: out_trade_no first, otherwise pay_trace and pay_time.
            if (!string.IsNullOrWhiteSpace(request.out_trade_no))
            {
                parameters.Add("out_trade_no", request.out_trade_no);//外部交易号，必须确保在商户系统内唯一
            }
            else
            {
                parameters.Add("pay_trace", request.terminal_trace);//交易系统内部的订单号
                parameters.Add("pay_time", request.terminal_time);//交易系统内部生成此笔订单的时间
            }
            parameters.Add("key_sign", KeySign(parameters));
            return await MiveDorHttpClient.SendAsync(HttpMethod.Post, UrlHelper.CreateUrl(request.Url, "/pay/open/close"), JsonConvert.SerializeObject(parameters), null);
        }


        /// <summary>
        /// 学校收款查询
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<SaasProductResponseBase<SchoolPayResponseQuery>> SchoolQueryAsync(SchoolPayQueryParam request)
        {
            // This placeholder is replaced by the parsed response. It is never returned on the
            // validation paths, which return null.
            SaasProductResponseBase<SchoolPayResponseQuery> result = new SaasProductResponseBase<SchoolPayResponseQuery>();
            // Bad input is logged at Info and returns null instead of throwing, so callers must
            // check for null.
            if (request == null)
            {
                _logger.Info("查询请求参数为null");
                return null;
            }
            // The fields checked here are outTradeNo, payTrace and payTime. At least one must be
            // non-blank.
            if (string.IsNullOrWhiteSpace(request.outTradeNo) && string.IsNullOrWhiteSpace(request.payTrace) && string.IsNullOrWhiteSpace(request.payTime))
            {
                _logger.Info("查询参数错误,退款订单号，终端，流水不可同时为空");
                return null;
            }
            // The whole request object is serialized into "data" as a JSON string, so it travels
            // as text nested inside the outer JSON. sign_type "2" selects the signing variant used
            // by UnifyAddSign.
            var parameters = new Dictionary<string, string>
            {
                {"api_ver","100"},
                {"sign_type","2"},
                {"terminal_no",PosInfo.TerminalNo},//终端号
                 {"trace_no",Guid.NewGuid().ToString("N")},//流水号
                {"user_id",Global.UserInfo.userId},//操作人工号
                {"data",request.ToJson()},//数据区
            };
            var headers = new Dictionary<string, string>
            {
                {"Authorization",Global.UserInfo.loginToken},//JWT
            };
            // UnifyAddSign returns the dictionary that is actually sent, so the result must
            // replace parameters.
            parameters = MiveDor.Cashier.Common.Util.UnifySignTool.UnifyAddSign(parameters);
            // Posted to ApplicationConfig.OrderAddress rather than the caller's Url, with the
            // login token as Authorization.
            result = (await MiveDorHttpClient.SendAsync(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.OrderAddress, "/open/school/order/orderQuery"), JsonConvert.SerializeObject(parameters), headers)).GetObject<SaasProductResponseBase<SchoolPayResponseQuery>>();
            // The payload arrives as a JSON string in data and is decoded a second time into
            // ReturnData. When data is empty, ReturnData is left as GetObject produced it.
            if (result != null && !string.IsNullOrEmpty(result.data))
            {
                result.ReturnData = result.data.ToObject<SchoolPayResponseQuery>();
            }
            return result;
        }

        /// <summary>
        /// 打开服务端
        /// </summary>
        /// <returns></returns>
        public async Task OpenSchoolPay()
        {
            var headers = new Dictionary<string, string>
            {
                {"Authorization",Global.UserInfo.loginToken},//JWT
            };
            // A GET with an empty body. The response is discarded, so the task completes whatever
            // the server answered.
            await MiveDorHttpClient.SendAsync(HttpMethod.Get, UrlHelper.CreateUrl(Consts.ServerAddress, "/pay/master/open/schoolpay"), "", headers);
        }
        /// <summary>
        /// 获取平台移动支付开关信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<SaasProductResponseBase<MobilePayAuthResult>> QueryAuthentication(MobilePayAuthReq model)
        {
            // Same envelope as SchoolQueryAsync but with sign_type "4", and it is sent to
            // ApplicationConfig.ServerLoginAddress.
            var parameters = new Dictionary<string, string>
            {
                {"api_ver","100"},
                {"sign_type","4"},
                {"terminal_no",PosInfo.TerminalNo},//终端号
                 {"trace_no",Guid.NewGuid().ToString("N")},//流水号
                {"user_id",Global.UserInfo.userId},//操作人工号
                {"data",model.ToJson()},//数据区
            };
            var headers = new Dictionary<string, string>
            {
                {"Authorization",Global.UserInfo.loginToken},//JWT
            };
            parameters = MiveDor.Cashier.Common.Util.UnifySignTool.UnifyAddSign(parameters);
            var result = (await MiveDorHttpClient.SendAsync(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.ServerLoginAddress, "/open/authentication/query"), JsonConvert.SerializeObject(parameters), headers)).GetObject<SaasProductResponseBase<MobilePayAuthResult>>();
            // As in SchoolQueryAsync, the nested data string is decoded into ReturnData only when
            // present.
            if (result != null && !string.IsNullOrEmpty(result.data))
            {
                result.ReturnData = result.data.ToObject<MobilePayAuthResult>();
            }
            return result;
        }
    }
}
