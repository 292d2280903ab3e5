/*
 * Wraps the backend endpoints for Douyin coupon vouchers: preparing a code for inspection,
 * verifying certificates, verifying with gift exchange, and revoking a verification by code.
 * Prepare and verify responses pass through CheckAndGetResult, which turns a missing response or a
 * nonzero platform error code into a ServiceException.
 */
using MiveDor.Cashier.Service.Http;
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Service.Hub.Douyin.Model;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Service.ServerService;

namespace MiveDor.Cashier.Service.Hub.Douyin
{
    /// <summary>
    /// DouYinCouponAPI
    /// </summary>
    public class DouyinCouponApi
    {


        public DouYinCouponResult VerifyPrepare(DouYinVerifyPrepareParam param)
        {
            // Flattens the prepare parameters into a dictionary so they can be sent as query
            // values of a GET.
            IDictionary<string, object> dictionary = param.ToDictionary();
            var res = ApiRequester.Get<HttpReturnData<DouYinCouponResult>>("/api/douyin/prepareVoucherInspection", dictionary);
            return CheckAndGetResult(res);
        }

        public DouYinCouponResult Verify(DouYinVerifyParam param)
        {
            // Posts the certificates and verify token as JSON; the returned data carries
            // verify_results, which the caller still has to inspect.
            var res = ApiRequester.PostJson<HttpReturnData<DouYinCouponResult>>("/api/douyin/verifyCertificate", param);
            return CheckAndGetResult(res);
        }

        public DouYinVerifyAndExchangeData VerifyAndExchange(DouYinVerifyParam param)
        {
            // The data is returned without going through CheckAndGetResult, so a platform error
            // code in extra does not raise here.
            var res = ApiRequester.PostJson<HttpReturnData<DouYinVerifyAndExchangeData>>("/api/douyin/verificationCoupon", param);
            return res.data;
        }


        /// <summary>
        /// A response lacking data or extra is reported as a network failure; otherwise any nonzero
        /// extra.error_code raises with the code and description, and only error code 0 returns the
        /// data.
        /// </summary>
        private static DouYinCouponResult CheckAndGetResult(HttpReturnData<DouYinCouponResult> returnData)
        {
            if (returnData == null || returnData.data == null || returnData.data.extra == null)
            {
                throw new ServiceException("请求错误，未收到响应，请检查网络是否正常");
            }
            var res = returnData.data;
            if (res.extra.error_code != 0)
            {
                throw new ServiceException($"抖音平台返回了错误：{res.extra.error_code} {res.extra.description}");
            }
            return res;
        }

        /// <summary>
        /// 撤销核销
        /// </summary>
        public void Revoke(string couponCode)
        {
            // The coupon code is URL-encoded into the query string and the response body is
            // discarded.
            var _ = ApiRequester.PostJson<ServerApi.Model.DefaultApiResponse>("/api/douyin/cancelCertificateByCode?couponCode=" + System.Web.HttpUtility.UrlEncode(couponCode), null);
        }
    }
}
