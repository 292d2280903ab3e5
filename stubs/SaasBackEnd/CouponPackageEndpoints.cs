// Stand-in for the SaaS back end's coupon package service: the packages, a package's coupons and a
// member's purchase of packages, on the packages the server holds (BackEndData.Benefits).
// A purchase paid by the member's stored-value card ("02") is taken from the member's balance.
// Every call needs a login token the server handed out.
using System.Linq;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public static class CouponPackageEndpoints
    {
        public const int CodeCouponPackageFailed = 20201;
        public const string NoSuchPackage = "券包不存在";
        public const string NotEnoughBalance = "会员余额不足";
        public const string Bought = "购买成功";

        /// <summary>
        /// The pay sign of the member's stored-value card.
        /// </summary>
        public const string StoredValueCard = "02";

        public static void Register(BackEndServer server)
        {
            var data = server.Data;
            server.Map("couponPackage/getList", r => MemberEndpoints.Authorized(data, r, () =>
            {
                // the packages (without their coupons), by a part of their name when param is given
                var param = (string)r.Json["param"];
                var found = data.Benefits.CouponPackages
                    .Where(p => string.IsNullOrEmpty(param) || ((string)p["couponsPackageName"] ?? "").Contains(param))
                    .Select(p =>
                    {
                        var row = (JsonObject)p.DeepClone();
                        row.Remove("couponPackageDetailVos");
                        return (JsonNode)row;
                    });
                return BackEndResponse.Ok(new JsonArray(found.ToArray()));
            }));
            server.Map("couponPackage/query", r => MemberEndpoints.Authorized(data, r, () =>
            {
                var package = Package(data, r.Param("id"));
                return package == null ? BackEndResponse.Fail(CodeCouponPackageFailed, NoSuchPackage) : BackEndResponse.Ok(package);
            }));
            server.Map("coupon/package/order/v2/pay", r => MemberEndpoints.Authorized(data, r, () => Pay(data, r)));
        }

        private static BackEndResponse Pay(BackEndData data, BackEndRequest request)
        {
            var body = request.Json;
            var member = MemberEndpoints.ById(data, body["memberId"]);
            if (member == null)
            {
                return BackEndResponse.Fail(MemberEndpoints.CodeMemberFailed, MemberEndpoints.NoSuchMember);
            }

            var orderNo = (string)body["orderNo"];
            if (data.MemberOperations.Any(o => (string)o["path"] == request.Path && (string)o["orderNo"] == orderNo))
            {
                return BackEndResponse.Fail(CodeCouponPackageFailed, "订单号重复：" + orderNo);
            }

            var total = 0m;
            foreach (var line in (JsonArray)body["couponPackageOrderRequests"] ?? new JsonArray())
            {
                var package = Package(data, line["couponPackageId"]?.ToString());
                if (package == null || package["enabled"]?.GetValue<bool>() != true || package["sale"]?.GetValue<bool>() != true)
                {
                    return BackEndResponse.Fail(CodeCouponPackageFailed, NoSuchPackage);
                }

                total += MemberEndpoints.Decimal(package["salePrice"]) * MemberEndpoints.Decimal(line["quantity"]);
            }

            if ((string)body["pmSign"] == StoredValueCard)
            {
                if (MemberEndpoints.Decimal(member["totalBalanceAmount"]) < total)
                {
                    return BackEndResponse.Fail(CodeCouponPackageFailed, NotEnoughBalance);
                }

                // the principal first, then the gift amount
                var fromBalance = System.Math.Min(total, MemberEndpoints.Decimal(member["balanceAmount"]));
                member["balanceAmount"] = MemberEndpoints.Decimal(member["balanceAmount"]) - fromBalance;
                member["giftAmount"] = MemberEndpoints.Decimal(member["giftAmount"]) - (total - fromBalance);
                member["totalBalanceAmount"] = MemberEndpoints.Decimal(member["totalBalanceAmount"]) - total;
            }

            MemberEndpoints.Record(data, request, body);
            return BackEndResponse.Ok(orderNo, Bought);
        }

        private static JsonObject Package(BackEndData data, string id)
        {
            return data.Benefits.CouponPackages.FirstOrDefault(p => p["id"]?.ToString() == id);
        }
    }
}
