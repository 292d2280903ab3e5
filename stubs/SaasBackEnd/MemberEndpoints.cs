// Stand-in for the SaaS back end's member service: look-up by member number, mobile, card number,
// id or the member code the member's app shows (memberCode), registration, recharges, their
// reversal and refund, point changes, on the members the server holds (BackEndData.Members), and
// the address of the store's member registration page (its QR code). Every call needs a login
// token the server handed out.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public static class MemberEndpoints
    {
        public const int CodeMemberFailed = 20001;
        public const string NoSuchMember = "会员不存在";

        public static void Register(BackEndServer server)
        {
            var data = server.Data;
            server.Map("member/get/member", r => Authorized(data, r, () =>
            {
                var member = Find(data, (string)r.Json["searchValue"]);
                return member == null ? BackEndResponse.Fail(CodeMemberFailed, NoSuchMember) : BackEndResponse.Ok(member);
            }));
            server.Map("member/get/memberList", r => Authorized(data, r, () =>
            {
                var keyword = (string)r.Json["searchValue"] ?? "";
                var found = data.Members.Where(m => Keys(m).Any(k => k.Contains(keyword))).Select(m => m.DeepClone()).ToArray();
                return BackEndResponse.Ok(new JsonObject { ["records"] = new JsonArray(found), ["total"] = found.Length.ToString() });
            }));
            server.Map("member/pos/savemember", r => Authorized(data, r, () => SaveMember(data, r.Json)));
            server.Map("member/memberrecharge", r => Authorized(data, r, () =>
            {
                var body = r.Json;
                var member = ById(data, body["memberId"]);
                if (member == null)
                {
                    return BackEndResponse.Fail(CodeMemberFailed, NoSuchMember);
                }

                var orderNo = (string)body["orderNo"];
                if (data.MemberOperations.Any(o => (string)o["path"] == r.Path && (string)o["orderNo"] == orderNo))
                {
                    return BackEndResponse.Fail(CodeMemberFailed, "充值单已上传：" + orderNo);
                }

                var amount = Decimal(body["amount"]);
                var give = Decimal(body["giveAmount"]);
                Add(member, "balanceAmount", amount);
                Add(member, "giftAmount", give);
                Add(member, "totalBalanceAmount", amount + give);
                Record(data, r, body);
                return BackEndResponse.Ok();
            }));
            server.Map("member/reverseTopUp", r => Authorized(data, r, () => TakeBackRecharge(data, r)));
            server.Map("member/rechargeRefund", r => Authorized(data, r, () => TakeBackRecharge(data, r)));
            server.Map("mallConfig/qrcode", r => Authorized(data, r, () =>
            {
                var store = data.StoreOf(data.AccountByToken(r.Header("Authorization")));
                return BackEndResponse.Ok(server.BaseAddress + "member/register?tenantId=" + store?.TenantId + "&storeId=" + store?.StoreId);
            }));
            server.Map("member/changePoint", r => Authorized(data, r, () =>
            {
                var body = r.Json;
                var member = ById(data, body["memberId"]);
                if (member == null)
                {
                    return BackEndResponse.Fail(CodeMemberFailed, NoSuchMember);
                }

                // sources 0 (order reward) and 13 (points paid back) give points; 8 (reward
                // revoked) and 12 (points paid) take them
                var source = (int)Decimal(body["source"]);
                var point = Decimal(body["point"]);
                var change = source == 0 || source == 13 ? point : -point;
                if (Decimal(member["point"]) + change < 0)
                {
                    return BackEndResponse.Fail(CodeMemberFailed, "会员积分不足");
                }

                Add(member, "point", change);
                Record(data, r, body);
                return BackEndResponse.Ok();
            }));
        }

        internal static BackEndResponse Authorized(BackEndData data, BackEndRequest request, Func<BackEndResponse> answer)
        {
            return data.AccountByToken(request.Header("Authorization")) == null
                ? BackEndResponse.Fail(LoginEndpoints.CodeUnauthorized, "登录已失效")
                : answer();
        }

        /// <summary>
        /// A recharge reversed or refunded (one upload of each order number): its amount and gift
        /// leave the member's balance, which must hold them.
        /// </summary>
        private static BackEndResponse TakeBackRecharge(BackEndData data, BackEndRequest request)
        {
            var body = request.Json;
            var member = ById(data, body["memberId"]);
            if (member == null)
            {
                return BackEndResponse.Fail(CodeMemberFailed, NoSuchMember);
            }

            var orderNo = (string)body["orderNo"];
            if (data.MemberOperations.Any(o => (string)o["path"] == request.Path && (string)o["orderNo"] == orderNo))
            {
                return BackEndResponse.Fail(CodeMemberFailed, "充值单已上传：" + orderNo);
            }

            var amount = Decimal(body["amount"]);
            var give = Decimal(body["giveAmount"]);
            if (Decimal(member["balanceAmount"]) < amount || Decimal(member["giftAmount"]) < give)
            {
                return BackEndResponse.Fail(CodeMemberFailed, "会员余额不足");
            }

            Add(member, "balanceAmount", -amount);
            Add(member, "giftAmount", -give);
            Add(member, "totalBalanceAmount", -(amount + give));
            Record(data, request, body);
            return BackEndResponse.Ok();
        }

        /// <summary>
        /// A new member (the mobile must be new); a given id updates nothing here. Answers the new
        /// member's id.
        /// </summary>
        private static BackEndResponse SaveMember(BackEndData data, JsonObject body)
        {
            var mobile = (string)body["mobile"];
            if (string.IsNullOrWhiteSpace(mobile))
            {
                return BackEndResponse.Fail(CodeMemberFailed, "手机号不能为空");
            }

            if (data.Members.Any(m => (string)m["mobile"] == mobile))
            {
                return BackEndResponse.Fail(CodeMemberFailed, "该手机号已注册会员");
            }

            var id = data.Members.Select(m => (long)Decimal(m["id"])).DefaultIfEmpty(1000).Max() + 1;
            var member = new JsonObject
            {
                ["id"] = id,
                ["memberNo"] = "M" + id,
                ["mname"] = (string)body["mname"],
                ["mobile"] = mobile,
                ["cardNo"] = (string)body["cardNo"],
                ["birthday"] = (string)body["birthdayStr"] ?? (string)body["birthday"],
                ["mstatus"] = "1",
                ["memberLevelId"] = body["memberLevelId"]?.DeepClone() ?? 0,
                ["balanceAmount"] = 0,
                ["giftAmount"] = 0,
                ["totalBalanceAmount"] = 0,
                ["point"] = 0
            };
            data.Members.Add(member);
            return BackEndResponse.Ok(id.ToString());
        }

        private static JsonObject Find(BackEndData data, string keyword)
        {
            if (string.IsNullOrWhiteSpace(keyword))
            {
                return null;
            }

            return data.Members.FirstOrDefault(m => Keys(m).Contains(keyword));
        }

        private static string[] Keys(JsonObject member)
        {
            return new[] { member["id"]?.ToString(), (string)member["memberNo"], (string)member["mobile"], (string)member["cardNo"], (string)member["memberCode"] }
                .Where(k => !string.IsNullOrEmpty(k)).ToArray();
        }

        internal static JsonObject ById(BackEndData data, JsonNode id)
        {
            return id == null ? null : data.Members.FirstOrDefault(m => m["id"]?.ToString() == id.ToString());
        }

        internal static void Record(BackEndData data, BackEndRequest request, JsonObject body)
        {
            var operation = (JsonObject)body.DeepClone();
            operation["path"] = request.Path;
            data.MemberOperations.Add(operation);
        }

        private static void Add(JsonObject member, string field, decimal amount)
        {
            member[field] = Decimal(member[field]) + amount;
        }

        internal static decimal Decimal(JsonNode node)
        {
            if (node == null)
            {
                return 0m;
            }

            var text = node is JsonValue value && value.TryGetValue<string>(out var s) ? s : node.ToJsonString();
            return decimal.Parse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
