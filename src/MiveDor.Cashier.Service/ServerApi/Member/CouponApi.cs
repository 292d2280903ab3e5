/*
 * Server calls for member coupons: looking up one coupon by its code, with or without a member id;
 * returning coupons; and listing a member's unused or usable coupons. The two lookups build their
 * own requests through HttpHelper, using the shared token and server address. They throw
 * ServiceException when the response is empty or its code is not 200, and pass on the server's
 * message in that case. The other calls go through ApiRequester. Each coupon handed back has
 * InitDisplayInfo run on it first, and the usable list is the unused list filtered by
 * CouponHelper.CanUse.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Data;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Model.Member.Coupon;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.ServerService;

namespace MiveDor.Cashier.Service.ServerApi.Member
{
    public class CouponApi
    {
        /// <summary>
        ///     根据券号查询优惠券
        /// </summary>
        /// <param name="couponNo">券号</param>
        public MemberCouponItem GetCouponByNo(string couponNo)
        {
            // A null or empty code is refused before any request is made.
            if (string.IsNullOrEmpty(couponNo))
            {
                throw new ServiceException("券号不能为空，请确认！");
            }
            // The trimmed code is sent as the raw body, not wrapped in JSON, with the stored token
            // as authorization.
            var response = HttpHelper.HttpWebApiPostNoContent(new PostRequestParameter
            {
                AuthorizationPar = ShareData.Token,
                IsAuthorization = true,
                ServiceAddress = Consts.ServerAddress,
                ReqAddress = "memberCoupon/get/membercouponCode",
                ReqEntity = couponNo.Trim()
            });
            if (response.IsNullOrEmpty())
            {
                throw new ServiceException("未收到响应");
            }
            var result = JsonConvert.DeserializeObject<HttpReturnData<MemberCouponItem>>(response);
            // Only code 200 counts as success; any other code turns the server's msg into a
            // ServiceException.
            if (result.code != 200)
            {
                throw new ServiceException(result.msg);
            }
            // A 200 response with no data returns null and skips display setup.
            result.data?.InitDisplayInfo();
            return result.data;
        }

        public MemberCouponItem GetCouponByNoAndMemberId(string couponNo, long memberId)
        {
            if (string.IsNullOrEmpty(couponNo))
            {
                throw new ServiceException("券号不能为空，请确认！");
            }

            // Both values go into the body as strings, so the member id is converted with
            // ToStringEx before being serialized to a two-field JSON object.
            var para = new Dictionary<string, string>();
            para.Add("couponCode", couponNo);
            para.Add("memberId", memberId.ToStringEx());
            var response = HttpHelper.HttpWebApiPost(new PostRequestParameter
            {
                AuthorizationPar = ShareData.Token,
                IsAuthorization = true,
                ServiceAddress = Consts.ServerAddress,
                ReqAddress = "memberCoupon/get/memberCouponCodeAndMemberId",
                ReqEntity = JsonConvert.SerializeObject(para)
            }, true, false);

            if (response.IsNullOrEmpty())
            {
                throw new ServiceException("未收到响应");
            }
            var result = JsonConvert.DeserializeObject<HttpReturnData<MemberCouponItem>>(response);
            if (result.code != 200)
            {
                throw new ServiceException(result.msg);
            }
            result.data?.InitDisplayInfo();
            return result.data;
        }

        public void ReturnCoupon(IEnumerable<long> memberCouponIds)
        {
            // A null or empty id collection is rejected before the PUT.
            Assert.NotNullAndEmpty(memberCouponIds, "优惠券ID不能为空");
            // The response is not read here.
            ApiRequester.PutJson<HttpReturnData<object>>("/memberCoupon/returnCoupon", memberCouponIds);
        }

        public List<MemberCouponItem> GetMemberNotUsedCoupons(long memberId, int timeoutSeconds = -1)
        {
            // The member id is sent as a string in the id field.
            var param = new MemberCoupon() { id = memberId.ToString() };

            var response =
                ApiRequester.PostJson<HttpReturnData<List<MemberCouponItem>>>("memberCoupon/get/membercoupon", param,
                    timeoutSeconds);
            // Display setup runs only for a non-empty list, but null or empty data is still
            // returned as is.
            if (response.data.IsNotNullAndEmpty())
            {
                response.data.ForEach(o => { o.InitDisplayInfo(); });
            }
            return response.data;
        }

        public List<MemberCouponItem> GetMemberUsableCoupons(long memberId, int timeoutSeconds = -1)
        {
            // A null unused list becomes an empty list, so callers of this method never get null;
            // FindAll keeps the coupons for which CanUse is true.
            return GetMemberNotUsedCoupons(memberId, timeoutSeconds)?.FindAll(CouponHelper.CanUse)
                   ?? new List<MemberCouponItem>();
        }
    }
}
