/*
 * Queries trades and refunds trades through a barcode payment channel over HTTP. Config validates
 * the merchant settings and stores them. PayQuery and Refund each check that Config has run, build
 * a dictionary of string request fields, and pass it to InvokeApi. InvokeApi signs the dictionary
 * with the configured token and posts it to api_url plus the endpoint path. It rejects empty
 * replies and failed return codes, then hands the parsed JSON to a mapper supplied by the caller,
 * which turns result_code into a status through MapToTradeStatus or ConvertToRefundStatus. Pay,
 * ClosePay and RefundQuery throw instead of calling the channel.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.Security;
using MiveDor.Cashier.Service.Hub.PayProvider.Channel.MiveDor;
using MiveDor.Cashier.Service.Hub.PayProvider.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Service.Hub.PayProvider.Channel
{
    /// <summary>
    /// Holds one configuration per instance in payConfig, so an instance keeps using the same
    /// merchant's settings until Config is called again.
    /// </summary>
    public class mivedorPayApi : IPayApi
    {
        /// <summary>
        /// Used only by MapToTradeStatus, to record closed trades together with the channel's
        /// message.
        /// </summary>
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 支付方法
        /// </summary>
        private const string UrlPay = "/pay/open/barcodepay";

        /// <summary>
        /// 订单查询
        /// </summary>
        private const string UrlPayQuery = "/pay/open/query";

        /// <summary>
        /// 扫呗退款申请
        /// </summary>
        private const string UrlRefund = "/pay/open/refund";

        /// <summary>
        /// 扫呗支付配置
        /// </summary>
        private MiveDorPayConfig payConfig;

        /// <summary>
        /// Throws ServiceException, while Pay and RefundQuery throw NotSupportedException, so
        /// callers that catch by exception type see a different exception here.
        /// </summary>
        public ClosePayResult ClosePay(ClosePayParam param)
        {
            throw new ServiceException("当前通道不支持取消支付");
        }

        /// <summary>
        /// 初始化(组装扫呗配置)
        /// </summary>
        public void Config(IDictionary<string, string> payConfigItems)
        {
            // ResolveConfig throws before the assignment when validation fails, so a failed call
            // leaves any earlier configuration in place.
            payConfig = ResolveConfig(payConfigItems);
        }

        /// <summary>
        /// 功能描述：检查初始化配置
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        private void CheckConfig()
        {
            // Guards PayQuery and Refund, whose request building reads payConfig fields and would
            // otherwise fail with a null reference.
            if (payConfig == null)
            {
                throw new InvalidOperationException("请先配置支付参数（调用Config方法）再调用此方法");
            }
        }

        /// <summary>
        /// 功能描述：交易时间
        /// </summary>
        /// <param name="orderTime"></param>
        /// <returns></returns>
        private static string ToOrderTimeString(DateTime orderTime)
        {
            // Produces 14 digits, from the four-digit year down to seconds on a 24-hour clock,
            // using the DateTime as given with no time-zone conversion.
            return orderTime.ToString("yyyyMMddHHmmss");
        }

        /// <summary>
        /// 功能描述：查询请求
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public PayQueryResult PayQuery(PayQueryParam param)
        {
            CheckConfig();
            // Query request fields; service_id is the only fixed code that differs from the one
            // Refund sends.
            Dictionary<string, string> requestParams = new Dictionary<string, string>
            {
                { "pay_ver", "201" },
                { "pay_type", "000" },
                { "service_id", "020" },
                { "merchant_no", payConfig.merchant_no },
                { "terminal_id", payConfig.terminal_id },
                { "terminal_trace", param.MerchantTradeNo },
                { "terminal_time", ToOrderTimeString(DateTime.Now) },
            };
            // The channel trade number takes priority: when it is present, out_trade_no alone
            // identifies the order and OrderTime is not sent.
            if (param.ChannelTradeNo.IsNotNullAndEmpty())
            {
                requestParams.Add("out_trade_no", param.ChannelTradeNo);
            }
            else
            {
                // With no channel number the merchant number is the only key, so both being null
                // or empty is rejected before any request is made.
                if (!param.MerchantTradeNo.IsNotNullAndEmpty())
                {
                    throw new ArgumentException("商户交易号与支付通道交易号不能同时为空");
                }
                requestParams.Add("pay_trace", param.MerchantTradeNo);
                // pay_time carries the original order time, not the current time, in the same
                // format as terminal_time.
                requestParams.Add("pay_time", ToOrderTimeString(param.OrderTime));
            }

            // The mapper reads fields from the raw JSON, and Amount, PayTime and SubStatus are
            // left at their defaults.
            return InvokeApi(UrlPayQuery, requestParams, jObject =>
                new PayQueryResult()
                {
                    MerchantTradeNo = (string)jObject["terminal_trace"],
                    ChannelTradeNo = (string)jObject["channel_trade_no"],
                    ChannelOrderNo = (string)jObject["channel_order_no"],
                    TradeStatus = MapToTradeStatus((string)jObject["result_code"], (string)jObject["return_msg"]),
                });
        }

        /// <summary>
        /// 功能描述：扫呗退款请求
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public RefundResult Refund(RefundParam param)
        {
            CheckConfig();
            // Refund fields: terminal_trace carries this refund's own number, out_trade_no carries
            // the ChannelTradeNo from the parameter, and refund_fee passes RefundAmount through
            // DecimalUtils.Yuan2Fen.
            Dictionary<string, string> requestParams = new Dictionary<string, string>
            {
                { "pay_ver", "201" },
                { "pay_type", "000" },
                { "service_id", "030" },
                { "merchant_no", payConfig.merchant_no },
                { "terminal_id", payConfig.terminal_id },
                { "terminal_trace", param.MerchantRefundNo },
                { "terminal_time", DateTime.Now.ToString("yyyyMMddHHmmss") },
                { "refund_fee", DecimalUtils.Yuan2Fen(param.RefundAmount) },
                { "out_trade_no", param.ChannelTradeNo }
            };
            // RefundAmount is copied from the request, not read from the reply; out_refund_no goes
            // into ChannelTradeNo, and MerchantRefundNo and ChannelRefundNo are not set.
            return InvokeApi(UrlRefund, requestParams, jObject => new RefundResult
            {
                ChannelTradeNo = (string)jObject["out_refund_no"],
                MerchantTradeNo = (string)jObject["terminal_trace"],
                RefundAmount = param.RefundAmount,
                RefundStatus = ConvertToRefundStatus((string)jObject["result_code"], (string)jObject["return_msg"]),
            });

        }

        public RefundQueryResult RefundQuery(RefundQueryParam param)
        {
            // Throws NotSupportedException without contacting the channel.
            throw new NotSupportedException("当前通道不支持退款查询");
        }

        /// <summary>
        /// 功能描述：调用扫呗api请求
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="urlPath">请求路径</param>
        /// <param name="requestParams">请求参数列表</param>
        /// <param name="resultMapper">结果集映射</param>
        /// <param name="ignoreErrorCodes">忽略的api错误代码</param>
        /// <returns></returns>
        /// <exception cref="ServiceException"></exception>
        private TResult InvokeApi<TResult>(string urlPath, Dictionary<string, string> requestParams,
            Func<JObject, TResult> resultMapper, string[] ignoreErrorCodes = null) where TResult : PayResponseBase, new()
        {
            //签名
            requestParams.Add("key_sign", Md5Util.Md5Encryption(requestParams, payConfig.token));
            //post给扫呗接口
            var api_url = payConfig.api_url + urlPath;
            // By this point the dictionary holds key_sign, computed by Md5Util from the dictionary
            // as it stood. Every field must therefore be added before InvokeApi is called, and the
            // same dictionary cannot be sent twice, because Add throws on the existing key_sign
            // key.
            string responseBody = HttpRequestUtil.HttpPostMiveDor(api_url, requestParams);
            // A null, empty or whitespace-only body counts as no response and stops here, before
            // any parsing.
            if (string.IsNullOrWhiteSpace(responseBody))
            {
                //扫呗服务器不响应，抛异常
                throw new ServiceException("支付错误：支付平台未返回任何内容");
            }
            //反序列化
            MiveDorPayResponse miveDorPayResponse = JsonConvert.DeserializeObject<MiveDorPayResponse>(responseBody);
            // The body is parsed a second time as a JObject so the mappers can read fields that
            // MiveDorPayResponse does not declare, such as terminal_trace and out_refund_no.
            JObject jObject = JObject.Parse(responseBody);
            // A reply without return_code is rejected outright. These checks read return_code,
            // while the status mappers later read result_code.
            if (null != miveDorPayResponse && null == miveDorPayResponse.return_code)
            {
                throw new ServiceException("支付失败，当前订单存在异常，请联系管理员!");
            }
            // return_code "02" aborts with the channel's message. Any other return_code falls
            // through to the mapper, where result_code decides the status.
            if (null != miveDorPayResponse && miveDorPayResponse.return_code.Equals("02"))
            {
                throw new ServiceException("支付失败，平台返回码（" + miveDorPayResponse.return_code + "）和错误原因" + miveDorPayResponse.return_msg);
            }
            // Exceptions thrown by the mapper, such as those for unknown result codes, reach the
            // caller unchanged.
            return resultMapper.Invoke(jObject);
        }

        /// <summary>
        /// 功能描述：加载扫呗参数信息
        /// </summary>
        /// <param name="payConfigItems"></param>
        /// <returns></returns>
        /// <exception cref="ServiceException"></exception>
        private static MiveDorPayConfig ResolveConfig(IDictionary<string, string> payConfigItems)
        {
            // Null or empty settings fail before conversion. ToModelStrict then builds the config
            // from the key/value pairs, and a null result fails with the same message.
            if (payConfigItems == null || payConfigItems.Count == 0)
            {
                throw new ServiceException("扫呗支付未配置，请前往后台完善");
            }
            var chargeConfig = payConfigItems.ToDictionary(o => o.Key, o => (object)o.Value).ToModelStrict<MiveDorPayConfig>();
            if (null == chargeConfig)
            {
                throw new ServiceException("扫呗支付未配置，请前往后台完善");
            }
            // merchant_no, token and terminal_id must each be non-blank. They are checked in that
            // order, so only the first missing one is reported.
            if (string.IsNullOrWhiteSpace(chargeConfig.merchant_no))
            {
                throw new ServiceException("扫呗支付配置不完善，缺少【商户号 】");
            }
            if (string.IsNullOrWhiteSpace(chargeConfig.token))
            {
                throw new ServiceException("扫呗支付配置不完善，缺少【密钥】");
            }
            if (string.IsNullOrWhiteSpace(chargeConfig.terminal_id))
            {
                throw new ServiceException("扫呗支付配置不完善，缺少【终端号】");
            }
            return chargeConfig;
        }

        /// <summary>
        /// 功能描述：状态码转换-》支付
        /// </summary>
        /// <param name="state"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        /// <exception cref="ServiceException"></exception>
        private ChannelTradeStatus MapToTradeStatus(string state, string msg = "")
        {
            // Maps result_code: "01" gives Success, "03" gives Unknowned, and "02" gives Closed
            // after the message is logged. "99" and every other code, including null, throw.
            if (state == "01")
            {
                return ChannelTradeStatus.Success;
            }
            else if (state == "03")
            {
                return ChannelTradeStatus.Unknowned;
            }
            else if (state == "02")
            {
                _logger.Info("扫呗支付发送返回状态:" + state + ",错误信息:" + msg);
                return ChannelTradeStatus.Closed;
            }
            else if (state == "99")
            {
                // "99" has its own message, about automatic pay-type matching for the barcode, so
                // it can be told apart from an unrecognized code.
                throw new ServiceException("该条码暂不支持支付类型自动匹配：" + state + "," + msg);
            }
            throw new ServiceException("支付平台返回了未知的付款状态：" + state + "," + msg);
        }
        /// <summary>
        /// 扫呗退款结果-》退款状态
        /// </summary>
        /// <param name="status"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        /// <exception cref="ServiceException"></exception>
        private ChannelRefundStatus ConvertToRefundStatus(string status, string errMsg)
        {
            // Only "01" and "02" map to a status; any other value, including null, throws with the
            // channel's message, so this method never returns an undecided refund status.
            switch (status)
            {
                case "01": return ChannelRefundStatus.Success;
                case "02": return ChannelRefundStatus.Failed;
                default: throw new ServiceException("支付平台返回了错误的状态：" + status + " " + errMsg);
            }
        }



        /// <summary>
        /// Throws without contacting the channel; this class handles only queries and refunds.
        /// </summary>
        public PayResult Pay(PayParam param)
        {
            throw new NotSupportedException("当前通道不支持付款");
        }

    }
}
