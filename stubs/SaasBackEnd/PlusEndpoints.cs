// Stand-in for the SaaS back end's PLUS member service: the PLUS schemes, a scheme's benefits and
// the opening of a PLUS membership for a member, on the schemes the server holds
// (BackEndData.Benefits). An opened membership gives the member the scheme's PLUS price, discount
// and monthly discount limit, from today (or from the end of the membership it extends) for the
// scheme's valid days. Every call needs a login token the server handed out.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public static class PlusEndpoints
    {
        public const int CodePlusFailed = 20301;
        public const string NoSuchScheme = "PLUS会员方案不存在";

        public static void Register(BackEndServer server)
        {
            var data = server.Data;
            server.Map("plusScheme/download/list", r => MemberEndpoints.Authorized(data, r, () =>
            {
                // enabled=1 asks for the enabled schemes; param for a part of the name
                var body = r.Json;
                var onlyEnabled = MemberEndpoints.Decimal(body["enabled"]) == 1;
                var param = (string)body["param"];
                var rows = data.Benefits.PlusSchemes
                    .Where(s => !onlyEnabled || (string)s["enabled"] == "1")
                    .Where(s => string.IsNullOrEmpty(param) || ((string)s["schemeName"] ?? "").Contains(param))
                    .Select(s => (JsonNode)new JsonObject
                    {
                        ["id"] = s["id"]?.DeepClone(),
                        ["schemeNo"] = s["schemeNo"]?.DeepClone(),
                        ["schemeName"] = s["schemeName"]?.DeepClone(),
                        ["sellingPrice"] = s["sellingPrice"]?.DeepClone(),
                        ["validDay"] = s["validDay"]?.DeepClone(),
                        ["memberType"] = s["memberType"]?.DeepClone(),
                        ["monthlyDiscountLimit"] = s["monthlyDiscountLimit"]?.DeepClone(),
                        ["enabled"] = s["enabled"]?.DeepClone()
                    });
                return BackEndResponse.Ok(new JsonArray(rows.ToArray()));
            }));
            server.Map("plusScheme/query", r => MemberEndpoints.Authorized(data, r, () =>
            {
                var scheme = Scheme(data, r.Param("id"));
                return scheme == null ? BackEndResponse.Fail(CodePlusFailed, NoSuchScheme) : BackEndResponse.Ok(scheme);
            }));
            server.Map("plusOrder/open", r => MemberEndpoints.Authorized(data, r, () => Open(data, r)));
        }

        private static BackEndResponse Open(BackEndData data, BackEndRequest request)
        {
            var body = request.Json;
            var member = MemberEndpoints.ById(data, body["memberId"]);
            if (member == null)
            {
                return BackEndResponse.Fail(MemberEndpoints.CodeMemberFailed, MemberEndpoints.NoSuchMember);
            }

            var scheme = Scheme(data, body["plusSchemeId"]?.ToString());
            if (scheme == null || (string)scheme["enabled"] != "1")
            {
                return BackEndResponse.Fail(CodePlusFailed, NoSuchScheme);
            }

            if (MemberEndpoints.Decimal(body["amount"]) != MemberEndpoints.Decimal(scheme["sellingPrice"]))
            {
                return BackEndResponse.Fail(CodePlusFailed, "支付金额与方案售价不符");
            }

            var orderNo = (string)body["orderNo"];
            if (data.MemberOperations.Any(o => (string)o["path"] == request.Path && (string)o["orderNo"] == orderNo))
            {
                return BackEndResponse.Fail(CodePlusFailed, "订单号重复：" + orderNo);
            }

            var today = DateTime.Today;
            var isPlus = member["isPlusMember"]?.GetValue<bool>() == true;
            var begin = isPlus ? (string)member["plusMemberBeginDateStr"] : DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            var end = (isPlus ? DateTime.Parse((string)member["plusMemberEndDate"]) : today)
                .AddDays((int)MemberEndpoints.Decimal(scheme["validDay"]));
            var limit = MemberEndpoints.Decimal(scheme["monthlyDiscountLimit"]);

            member["isPlusMember"] = true;
            member["plusSchemeId"] = scheme["id"]?.DeepClone();
            member["plusMemberBeginDateStr"] = begin;
            member["plusMemberEndDate"] = end.ToString("yyyy-MM-dd HH:mm:ss");
            member["daysRemaining"] = (int)(end - today).TotalDays;
            member["isPlusMemberPrice"] = scheme["isMemberPrice"]?.DeepClone() ?? false;
            member["plusMemberPriceType"] = int.Parse((string)scheme["memberPriceType"] ?? "0");
            member["plusDiscount"] = scheme["discount"]?.DeepClone() ?? 0;
            member["plusMonthlyDiscountLimit"] = limit;
            // what is left of the month's PLUS discount; -1 when there is no limit
            member["plusMemberDiscountAmount"] = limit > 0 ? limit : -1;
            MemberEndpoints.Record(data, request, body);

            return BackEndResponse.Ok(new JsonObject
            {
                ["memberId"] = member["id"]?.DeepClone(),
                ["memberNo"] = member["memberNo"]?.DeepClone(),
                ["orderNo"] = orderNo,
                ["beginDate"] = begin,
                ["endDate"] = end.ToString("yyyy-MM-dd HH:mm:ss")
            });
        }

        private static JsonObject Scheme(BackEndData data, string id)
        {
            return data.Benefits.PlusSchemes.FirstOrDefault(s => s["id"]?.ToString() == id);
        }
    }
}
