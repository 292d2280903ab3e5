/*
 * Sends the coupon pre-query parameters to the server as JSON and hands back only the data part of
 * the reply.
 */
using MiveDor.Cashier.Model.Promotion.Activities;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.ServerApi.Model.Activities;
using MiveDor.Cashier.Service.ServerService;

namespace MiveDor.Cashier.Service.ServerApi
{
    public class ActivityApi
    {
        public PresendCouponResult PresendCoupon(ApiPresendCouponParam param)
        {
            var url = "/coupon/query/pre";
            var result = ApiRequester.PostJson<HttpReturnData<PresendCouponResult>>(url, param, 3);
            // Yields null instead of throwing when the requester returns no reply.
            return result?.data;
        }
    }
}
