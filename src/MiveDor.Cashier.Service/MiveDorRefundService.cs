/*
 * Sends refund and refund-status requests to the payment and order servers. RefundAsync and
 * QueryRefundResultAsync post a flat dictionary signed with KeySign to the pay address.
 * POSRefundAsync and SchoolRefundAsync wrap their payload in an envelope signed by UnifySignTool
 * and post it with the login token to the order address. The refund methods check the amount and
 * that some order identifier is present, logging and returning null instead of throwing.
 * RefundAsync and POSRefundAsync also write a missing terminal trace and time back into the
 * caller's request.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Model.RequestParam.Refund;
using MiveDor.Cashier.Service.Interface;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service
{
    public class MiveDorRefundService : BaseService, IMiveDorRefundService
    {
        /// <summary>
        /// 刷脸相关退款
        /// </summary>
        public async Task<ResponseRefund> RefundAsync(MiveDorRefundParam request)
        {
            if (request == null)
            {
                _logger.Info("退款请求参数为null");
                return null;
            }

            // The amount is a string converted with ToDecimal; zero or negative amounts are
            // rejected.
            if (request.refund_fee.ToDecimal() <= decimal.Zero)
            {
                _logger.Info("退款金额必须大于0");
                return null;
            }
            // The check passes when any one of out_trade_no, pay_trace or pay_time is present.
            if (string.IsNullOrWhiteSpace(request.out_trade_no) && string.IsNullOrWhiteSpace(request.pay_trace) && string.IsNullOrWhiteSpace(request.pay_time))
            {
                _logger.Info("查询参数错误,退款订单号，终端，流水不可同时为空");
                return null;
            }

            // Generated values are stored on request, so the caller can see the trace and time
            // that were sent.
            if (string.IsNullOrWhiteSpace(request.terminal_trace))
            {
                request.terminal_trace = OrderNoUtil.GetTerminalTrace(SysOrderType.Sale);
            }

            if (string.IsNullOrWhiteSpace(request.terminal_time))
            {
                request.terminal_time = DateTime.Now.FormatyyyyMMddHHmmss();
            }

            // out_trade_no is always included; KeySign skips it when null, but an empty string is
            // signed as "out_trade_no=".
            var dic = new Dictionary<string, string>
            {
                { "pay_ver", "201"},
                { "pay_type", "000" },
                { "service_id", "030" },
                { "merchant_no",PosInfo.MerchantNo},
                { "terminal_id", PosInfo.TerminalNo },
                { "terminal_trace",request.terminal_trace},
                { "terminal_time", request.terminal_time },
                { "refund_fee",request.refund_fee},
                { "out_trade_no",request.out_trade_no},
                {"operator_id",request.operator_id },
            };
            // Without an order number the original payment is identified by its trace and time
            // instead.
            if (string.IsNullOrWhiteSpace(request.out_trade_no))
            {
                dic.Add("pay_trace", request.pay_trace);
                dic.Add("pay_time", request.pay_time);
            }

            // Signing must come after every field is added, because KeySign covers the dictionary
            // as it stands at that moment.
            dic.Add("key_sign", KeySign(dic));

            return await MiveDorHttpClient.LcPostAsync<ResponseRefund>(UrlHelper.CreateUrl(ApplicationConfig.Pay, "/pay/open/refund"), JsonConvert.SerializeObject(dic));
        }

        /// <summary>
        /// POS相关退款
        /// </summary>
        public async Task<SaasProductResponseBase<OrderRefund>> POSRefundAsync(MiveDorRefundParam request)
        {
            if (request == null)
            {
                _logger.Info("退款请求参数为null");
                return null;
            }

            if (request.refund_fee.ToDecimal() <= decimal.Zero)
            {
                _logger.Info("退款金额必须大于0");
                return null;
            }
            if (string.IsNullOrWhiteSpace(request.out_trade_no) && string.IsNullOrWhiteSpace(request.pay_trace) && string.IsNullOrWhiteSpace(request.pay_time))
            {
                _logger.Info("查询参数错误,退款订单号，终端，流水不可同时为空");
                return null;
            }

            if (string.IsNullOrWhiteSpace(request.terminal_trace))
            {
                request.terminal_trace = OrderNoUtil.GetTerminalTrace(SysOrderType.Sale);
            }

            if (string.IsNullOrWhiteSpace(request.terminal_time))
            {
                request.terminal_time = DateTime.Now.FormatyyyyMMddHHmmss();
            }
            // The inner refund fields are built and signed with KeySign first, then serialized
            // into the data field of the outer envelope.
            var dic = OldRefundSetDic(request);

            var paraData = new Dictionary<string, string>
            {
                { "api_ver", "100"},
                { "sign_type", "2" },
                { "terminal_no",PosInfo.TerminalNo},
                { "trace_no",Guid.NewGuid().ToString("N")},
                { "user_id",Global.UserInfo.userId},
                { "data",JsonConvert.SerializeObject(dic)}
            };
            var headers = new Dictionary<string, string>
            {
                { "Authorization",Global.UserInfo.loginToken }
            };
            // UnifySignTool.UnifyAddSign returns the dictionary that is actually sent, so its
            // result replaces paraData.
            paraData = UnifySignTool.UnifyAddSign(paraData);
            var result = (await MiveDorHttpClient.SendAsync(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.OrderAddress, "/open/POS/orderRefund"), JsonConvert.SerializeObject(paraData), headers));

            // The payload arrives as a JSON string in data and is deserialized into ReturnData
            // only when non-empty.
            var response = result.GetObject<SaasProductResponseBase<OrderRefund>>();
            if (response != null && !string.IsNullOrEmpty(response.data))
            {
                response.ReturnData = JsonConvert.DeserializeObject<OrderRefund>(response.data);
            }
            return response;
        }
        /// <summary>
        /// 退款请求参数构建
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private Dictionary<string, string> OldRefundSetDic(MiveDorRefundParam request)
        {
            var dic = new Dictionary<string, string>
            {
                { "pay_ver", "201"},
                { "pay_type", "000" },
                { "service_id", "030" },
                { "merchant_no",PosInfo.MerchantNo},
                { "terminal_id", PosInfo.TerminalNo },
                { "terminal_trace",request.terminal_trace},
                { "terminal_time", request.terminal_time },
                { "refund_fee",request.refund_fee},
                { "out_trade_no",request.out_trade_no},
                {  "operator_id",request.operator_id },
            };
            if (string.IsNullOrWhiteSpace(request.out_trade_no))
            {
                dic.Add("pay_trace", request.pay_trace);
                dic.Add("pay_time", request.pay_time);
            }

            // phone_id and auth_code are added after key_sign, so they are sent but not covered by
            // the signature; phone_id takes its value from auth_id.
            dic.Add("key_sign", KeySign(dic));
            if (!string.IsNullOrWhiteSpace(request.auth_code))
            {
                dic.Add("phone_id", request.auth_id);
                dic.Add("auth_code", request.auth_code);
            }

            return dic;
        }

        /// <summary>
        /// 退款结果查询
        /// </summary>
        /// <returns></returns>
        public async Task<ResponseRefund> QueryRefundResultAsync(string out_trade_no, string pay_trace = "", string pay_time = "")
        {
            // Unlike the refund methods, this query needs no amount, only one of the three
            // identifiers.
            if (string.IsNullOrWhiteSpace(out_trade_no) && string.IsNullOrWhiteSpace(pay_trace) && string.IsNullOrWhiteSpace(pay_time))
            {
                _logger.Info("退款查询参数错误,退款订单号，终端，流水不可同时为空");
                return null;
            }

            var dic = new Dictionary<string, string>
            {
                { "pay_ver", "201"},
                { "pay_type", "000" },
                { "service_id", "031" },
                { "merchant_no",PosInfo.MerchantNo},
                { "terminal_id", PosInfo.TerminalNo },
                { "terminal_trace",Guid.NewGuid().ToString("N")},
                { "terminal_time", DateTime.Now.FormatyyyyMMddHHmmss() }
            };
            // A given order number replaces trace and time entirely; those two are sent only when
            // it is blank.
            if (string.IsNullOrWhiteSpace(out_trade_no))
            {
                dic.Add("pay_trace", pay_trace);
                dic.Add("pay_time", pay_time);
            }
            else
            {
                dic.Add("out_trade_no", out_trade_no);
            }
            dic.Add("key_sign", KeySign(dic));

            return await MiveDorHttpClient.LcPostAsync<ResponseRefund>(UrlHelper.CreateUrl(ApplicationConfig.Pay, "/pay/open/queryrefund"), JsonConvert.SerializeObject(dic));
        }

        /// <summary>
        /// 学校订单退款
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<SaasProductResponseBase<SchoolPayResponseRefund>> SchoolRefundAsync(SchoolPayRefundParam request)
        {
            var response = new SaasProductResponseBase<SchoolPayResponseRefund>();
            if (request == null)
            {
                _logger.Info("退款请求参数为null");
                return null;
            }
            if (request.refundFee.ToDecimal() <= decimal.Zero)
            {
                _logger.Info("退款金额必须大于0");
                return null;
            }
            // Same identifier rule as the other refund methods, applied to the camelCase fields of
            // SchoolPayRefundParam.
            if (string.IsNullOrWhiteSpace(request.outTradeNo) && string.IsNullOrWhiteSpace(request.payTrace) && string.IsNullOrWhiteSpace(request.payTime))
            {
                _logger.Info("查询参数错误,退款订单号，终端，流水不可同时为空");
                return null;
            }

            var paraData = new Dictionary<string, string>
            {
                { "api_ver", "100"},
                { "sign_type", "2" },
                { "terminal_no",PosInfo.TerminalNo},
                { "trace_no",Guid.NewGuid().ToString("N")},
                { "user_id",Global.UserInfo.userId},
                { "data",request.ToJson()}
            };
            var headers = new Dictionary<string, string>
            {
                { "Authorization",Global.UserInfo.loginToken }
            };
            paraData = UnifySignTool.UnifyAddSign(paraData);
            response = (await MiveDorHttpClient.SendAsync(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.OrderAddress, "/open/school/order/orderRefund"), JsonConvert.SerializeObject(paraData), headers)).GetObject<SaasProductResponseBase<SchoolPayResponseRefund>>();
            // ReturnData is filled from the data string only when the response parsed and data is
            // non-empty.
            if (response != null && !string.IsNullOrEmpty(response.data))
            {
                response.ReturnData = response.data.ToObject<SchoolPayResponseRefund>();
            }
            return response;
        }
    }
}
