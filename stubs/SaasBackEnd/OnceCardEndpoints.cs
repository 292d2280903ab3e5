// Stand-in for the SaaS back end's once-card (limited card) service: the cards on sale, members'
// purchases of cards, a member's cards and the use of their items, on the cards the server holds
// (BackEndData.Benefits). Every call needs a login token the server handed out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public static class OnceCardEndpoints
    {
        public const int CodeOnceCardFailed = 20101;
        public const string NoSuchCard = "次卡不存在";
        public const string NotEnoughUses = "次卡项目剩余次数不足";

        public static void Register(BackEndServer server)
        {
            var data = server.Data;
            server.Map("limitedCard/list", r => MemberEndpoints.Authorized(data, r, () => List(data, r.Json)));
            server.Map("memberLimitedCard/purchase", r => MemberEndpoints.Authorized(data, r, () => Purchase(data, r)));
            server.Map("memberLimitedCard/memberPurchaseList", r => MemberEndpoints.Authorized(data, r, () =>
            {
                var memberId = r.Param("memberId");
                var cards = data.Benefits.MemberOnceCards.Where(c => c["memberId"]?.ToString() == memberId).Select(c => c.DeepClone());
                return BackEndResponse.Ok(new JsonArray(cards.ToArray()));
            }));
            server.Map("limitedCardOrder/consume", r => MemberEndpoints.Authorized(data, r, () => Consume(data, r)));
        }

        /// <summary>
        /// One page of the cards on sale (pageNum, pageSize), as {records, total, size, current, pages}.
        /// </summary>
        private static BackEndResponse List(BackEndData data, JsonObject body)
        {
            var pageNum = Math.Max(1, (int)MemberEndpoints.Decimal(body["pageNum"] ?? 1));
            var pageSize = Math.Max(1, (int)MemberEndpoints.Decimal(body["pageSize"] ?? 10));
            var records = data.Benefits.OnceCards.Skip((pageNum - 1) * pageSize).Take(pageSize).Select(c => c.DeepClone()).ToArray();
            return BackEndResponse.Ok(new JsonObject
            {
                ["records"] = new JsonArray(records),
                ["total"] = data.Benefits.OnceCards.Count,
                ["size"] = pageSize,
                ["current"] = pageNum,
                ["pages"] = (data.Benefits.OnceCards.Count + pageSize - 1) / pageSize
            });
        }

        /// <summary>
        /// Each request of the list buys one enabled card for a member (one order number each).
        /// A card that takes effect on the day of purchase (effectType "0") begins on buyDate, one
        /// that takes effect on first use begins when an item is first used. Answers the bought
        /// cards.
        /// </summary>
        private static BackEndResponse Purchase(BackEndData data, BackEndRequest request)
        {
            var requests = Array(request.Body);
            foreach (var req in requests)
            {
                if (MemberEndpoints.ById(data, req["memberId"]) == null)
                {
                    return BackEndResponse.Fail(MemberEndpoints.CodeMemberFailed, MemberEndpoints.NoSuchMember);
                }

                var card = data.Benefits.OnceCards.FirstOrDefault(c => c["id"]?.ToString() == req["limitedCardId"]?.ToString());
                if (card == null || (string)card["enabled"] != "1")
                {
                    return BackEndResponse.Fail(CodeOnceCardFailed, NoSuchCard);
                }

                if (UsedOrderNo(data, request.Path, (string)req["orderNo"]))
                {
                    return BackEndResponse.Fail(CodeOnceCardFailed, "订单号重复：" + (string)req["orderNo"]);
                }
            }

            var bought = new List<JsonNode>();
            foreach (var req in requests)
            {
                var card = data.Benefits.OnceCards.First(c => c["id"]?.ToString() == req["limitedCardId"]?.ToString());
                var buyDate = (string)req["buyDate"];
                var items = ((JsonArray)card["itemList"]).Select(i => (JsonNode)new JsonObject
                {
                    ["id"] = i["id"]?.DeepClone(),
                    ["itemName"] = i["itemName"]?.DeepClone(),
                    ["itemNo"] = i["itemNo"]?.DeepClone(),
                    ["buyNumber"] = i["buyNumber"]?.DeepClone(),
                    ["useNumber"] = 0,
                    ["surplusNumber"] = i["buyNumber"]?.DeepClone()
                }).ToArray();
                var total = items.Sum(i => (int)MemberEndpoints.Decimal(i["buyNumber"]));
                var memberCard = new JsonObject
                {
                    ["id"] = data.Benefits.MemberOnceCards.Select(c => (long)MemberEndpoints.Decimal(c["id"])).DefaultIfEmpty(500).Max() + 1,
                    ["memberId"] = req["memberId"]?.DeepClone(),
                    ["limitedCardId"] = card["id"]?.ToString(),
                    ["limitedCardName"] = card["limitedCardName"]?.DeepClone(),
                    ["limitedCardType"] = card["limitedCardType"]?.DeepClone(),
                    ["orderNo"] = req["orderNo"]?.DeepClone(),
                    ["posNo"] = req["posNo"]?.DeepClone(),
                    ["buyDate"] = buyDate,
                    ["createDate"] = buyDate,
                    ["paidAmount"] = Amount(MemberEndpoints.Decimal(req["paidAmount"])),
                    ["validityDays"] = card["validityDays"]?.DeepClone() ?? 0,
                    ["buyNumber"] = total,
                    ["useNumber"] = 0,
                    ["surplusNumber"] = total,
                    ["itemVos"] = new JsonArray(items)
                };
                if ((string)card["effectType"] == "0")
                {
                    Begin(memberCard, buyDate);
                }

                data.Benefits.MemberOnceCards.Add(memberCard);
                MemberEndpoints.Record(data, request, req);
                var answer = new JsonObject();
                foreach (var field in new[] { "id", "memberId", "orderNo", "posNo", "buyDate", "createDate", "beginDate", "endDate", "paidAmount", "buyNumber", "useNumber", "surplusNumber" })
                {
                    answer[field] = memberCard[field]?.DeepClone();
                }

                answer["limitedCardId"] = card["id"]?.DeepClone();
                bought.Add(answer);
            }

            return BackEndResponse.Ok(new JsonArray(bought.ToArray()));
        }

        /// <summary>
        /// Uses items of members' cards: every request and every item is checked before any is
        /// used (the member's card, the item, uses left on a limited item), then all are used.
        /// </summary>
        private static BackEndResponse Consume(BackEndData data, BackEndRequest request)
        {
            var requests = Array(request.Body);
            foreach (var req in requests)
            {
                var card = data.Benefits.MemberOnceCards.FirstOrDefault(c => c["id"]?.ToString() == req["memberLimitedCardId"]?.ToString()
                                                                     && c["memberId"]?.ToString() == req["memberId"]?.ToString());
                if (card == null)
                {
                    return BackEndResponse.Fail(CodeOnceCardFailed, NoSuchCard);
                }

                if (UsedOrderNo(data, request.Path, (string)req["orderNo"]))
                {
                    return BackEndResponse.Fail(CodeOnceCardFailed, "订单号重复：" + (string)req["orderNo"]);
                }

                foreach (var detail in (JsonArray)req["limitedCardDetails"] ?? new JsonArray())
                {
                    var item = Item(card, detail["itemId"]);
                    if (item == null)
                    {
                        return BackEndResponse.Fail(CodeOnceCardFailed, NoSuchCard);
                    }

                    var use = MemberEndpoints.Decimal(detail["useNumber"]);
                    if (use <= 0 || MemberEndpoints.Decimal(item["buyNumber"]) != 0 && use > MemberEndpoints.Decimal(item["surplusNumber"]))
                    {
                        return BackEndResponse.Fail(CodeOnceCardFailed, NotEnoughUses);
                    }
                }
            }

            foreach (var req in requests)
            {
                var card = data.Benefits.MemberOnceCards.First(c => c["id"]?.ToString() == req["memberLimitedCardId"]?.ToString());
                foreach (var detail in (JsonArray)req["limitedCardDetails"] ?? new JsonArray())
                {
                    var item = Item(card, detail["itemId"]);
                    var use = (int)MemberEndpoints.Decimal(detail["useNumber"]);
                    item["useNumber"] = (int)MemberEndpoints.Decimal(item["useNumber"]) + use;
                    card["useNumber"] = (int)MemberEndpoints.Decimal(card["useNumber"]) + use;
                    if (MemberEndpoints.Decimal(item["buyNumber"]) != 0)
                    {
                        item["surplusNumber"] = (int)MemberEndpoints.Decimal(item["surplusNumber"]) - use;
                        card["surplusNumber"] = (int)MemberEndpoints.Decimal(card["surplusNumber"]) - use;
                    }
                }

                if (card["beginDate"] == null)
                {
                    Begin(card, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                }

                MemberEndpoints.Record(data, request, req);
            }

            return BackEndResponse.Ok();
        }

        /// <summary>
        /// The card begins at that time and ends validityDays later (no end when 0).
        /// </summary>
        private static void Begin(JsonObject memberCard, string beginDate)
        {
            memberCard["beginDate"] = beginDate;
            var days = (int)MemberEndpoints.Decimal(memberCard["validityDays"]);
            memberCard["endDate"] = days > 0 ? DateTime.Parse(beginDate).AddDays(days).ToString("yyyy-MM-dd HH:mm:ss") : null;
        }

        private static JsonObject Item(JsonObject memberCard, JsonNode itemId)
        {
            return ((JsonArray)memberCard["itemVos"]).OfType<JsonObject>().FirstOrDefault(i => i["id"]?.ToString() == itemId?.ToString());
        }

        private static bool UsedOrderNo(BackEndData data, string path, string orderNo)
        {
            return data.MemberOperations.Any(o => (string)o["path"] == path && (string)o["orderNo"] == orderNo);
        }

        private static List<JsonObject> Array(string body)
        {
            return (JsonNode.Parse(body) as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
        }

        /// <summary>
        /// An amount as the back end writes it: whole amounts without decimals.
        /// </summary>
        internal static JsonNode Amount(decimal amount)
        {
            return amount == decimal.Truncate(amount) ? JsonValue.Create((long)amount) : JsonValue.Create(amount);
        }
    }
}
