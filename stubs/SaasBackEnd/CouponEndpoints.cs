// Stand-in for the SaaS back end's member coupon service: a member's coupons not used yet, a
// member's coupon by its code, coupons used by an order and given back by a refund, on the coupons
// the server holds (MemberBenefitData.MemberCoupons). Every call needs a login token.
using System.Linq;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public static class CouponEndpoints
    {
        public const string CouponUsed = "优惠券已使用";
        public const string NoSuchCoupon = "优惠券不存在";

        public static void Register(BackEndServer server)
        {
            var data = server.Data;
            var coupons = data.Benefits.MemberCoupons;
            server.Map("memberCoupon/get/membercoupon", r => MemberEndpoints.Authorized(data, r, () => BackEndResponse.Ok(
                new JsonArray(coupons.Where(c => Same(c["memberId"], r.Json["id"]) && Status(c) == 0).Select(c => c.DeepClone()).ToArray()))));
            server.Map("memberCoupon/get/memberCouponCodeAndMemberId", r => MemberEndpoints.Authorized(data, r, () => BackEndResponse.Ok(
                coupons.FirstOrDefault(c => (string)c["couponCode"] == (string)r.Json["couponCode"] && Same(c["memberId"], r.Json["memberId"])))));
            server.Map("memberCoupon/update/membercoupon", r => MemberEndpoints.Authorized(data, r, () =>
            {
                var body = r.Json;
                var used = (body["ids"] as JsonArray ?? new JsonArray()).Select(id => coupons.FirstOrDefault(c => Same(c["id"], id))).ToList();
                if (used.Count == 0 || used.Any(c => c == null))
                {
                    return BackEndResponse.Fail(MemberEndpoints.CodeMemberFailed, NoSuchCoupon);
                }

                if (used.Any(c => Status(c) != 0))
                {
                    return BackEndResponse.Fail(MemberEndpoints.CodeMemberFailed, CouponUsed);
                }

                used.ForEach(c =>
                {
                    c["mcStatus"] = 1;
                    c["orderNo"] = (string)body["orderNo"];
                });
                return BackEndResponse.Ok();
            }));
            server.Map("memberCoupon/returnCoupon", r => MemberEndpoints.Authorized(data, r, () =>
            {
                var ids = JsonNode.Parse(r.Body) as JsonArray ?? new JsonArray();
                var returned = coupons.Where(c => Status(c) == 1 && ids.Any(id => Same(c["id"], id))).ToList();
                if (returned.Count == 0)
                {
                    return BackEndResponse.Fail(MemberEndpoints.CodeMemberFailed, NoSuchCoupon);
                }

                returned.ForEach(c =>
                {
                    c["mcStatus"] = 0;
                    c.Remove("orderNo");
                });
                return BackEndResponse.Ok();
            }));
        }

        private static int Status(JsonObject coupon)
        {
            return (int)MemberEndpoints.Decimal(coupon["mcStatus"]);
        }

        private static bool Same(JsonNode a, JsonNode b)
        {
            return a != null && b != null && MemberEndpoints.Decimal(a) == MemberEndpoints.Decimal(b);
        }
    }
}
