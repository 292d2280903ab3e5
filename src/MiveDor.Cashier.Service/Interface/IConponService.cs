/*
 * Asynchronous member coupon lookups, wrapped in SaasResponseBase. One lists usable coupons by
 * member id, and the other fetches one coupon by coupon number and member id.
 */
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Model.MemberModel;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.Interface
{
    public interface IConponService : IService
    {
        Task<SaasResponseBase<List<MemberCouponItem>>> SearchCanUseConpon(long memberId);
        Task<SaasResponseBase<MemberCouponItem>> GetCouponByNoAndMemberId(string couponNo, long memberId);
    }
}
