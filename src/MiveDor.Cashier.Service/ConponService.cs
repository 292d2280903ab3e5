/*
 * Fetches member coupons from the server using the logged-in user's token.
 * GetCouponByNoAndMemberId returns the server response for one coupon code and member unchanged.
 * SearchCanUseConpon fetches all of a member's coupons and filters the list in place down to those
 * usable at the current store.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Service;
using MiveDor.Cashier.Service.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service
{
    /// <summary>
    /// 优惠券服务
    /// </summary>
    public class ConponService : BaseService, IConponService
    {
        /// <summary>
        /// 根据优惠券编号
        /// </summary>
        /// <param name="couponNo"></param>
        /// <param name="memberId"></param>
        /// <returns></returns>
        public async Task<SaasResponseBase<MemberCouponItem>> GetCouponByNoAndMemberId(string couponNo, long memberId)
        {
            // Both values travel as strings; memberId is converted with ToStringEx.
            var reqData = new Dictionary<string, string> { { "couponCode", couponNo }, { "memberId", memberId.ToStringEx() } };
            var headers = new Dictionary<string, string>
            {
                { "Authorization",Global.UserInfo.loginToken }
            };
            return await HttpClientRequest.RequestAsync<SaasResponseBase<MemberCouponItem>>(HttpMethod.Post, UrlHelper.CreateUrl(Consts.ServerAddress, "memberCoupon/get/memberCouponCodeAndMemberId"), JsonConvert.SerializeObject(reqData), headers);
        }
        /// <summary>
        /// 查询可用优惠券
        /// </summary>
        /// <returns></returns>
        public async Task<SaasResponseBase<List<MemberCouponItem>>> SearchCanUseConpon(long memberId)
        {
            // The member id is sent in the id field of a MemberCoupon body.
            MemberCoupon reqData = new MemberCoupon { id = memberId.ToString() };
            var headers = new Dictionary<string, string>
            {
                { "Authorization",Global.UserInfo.loginToken }
            };
            var result = await HttpClientRequest.RequestAsync<SaasResponseBase<List<MemberCouponItem>>>(HttpMethod.Post, UrlHelper.CreateUrl(Consts.ServerAddress, "memberCoupon/get/membercoupon"), JsonConvert.SerializeObject(reqData), headers);
            if (result.Data != null)
            {
                // Coupons already marked Used are dropped first.
                result.Data.RemoveAll(o => o.mcStatus == Model.Enums.AvailabilityStatus.Used);
                // Then coupons restricted to stores are dropped unless one listed storeId equals
                // ShareData.StoreId as a string; a null store list means no restriction and the
                // coupon stays. Example: at store 12, a coupon listing stores 5 and 7 is removed,
                // one listing 12 is kept.
                result.Data.RemoveAll(o =>
                {
                    if (o.couponStoreList != null)
                    {
                        return !o.couponStoreList.Any(a => a.storeId == ShareData.StoreId.ToString());
                    }
                    return false;
                });
            }
            return result;
        }
    }
}
