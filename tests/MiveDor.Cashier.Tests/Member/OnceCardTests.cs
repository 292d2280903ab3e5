/*
 * Tests selling and using once cards against a local back-end server, whose benefit data is seeded
 * as JSON built by Card and Held. The constructor adds member 9101 and two cards, 301 enabled and
 * 302 disabled. It then logs in synchronously and loads the member through MemberApi, and both
 * screen view models take that member. Purchase and Consume build requests in the shape the
 * screens send. Each test checks the outcome by listing the member's cards again through
 * LimitedCardService, and Dispose ends the session and stops the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Member.OnceCard;
using MiveDor.Cashier.Service.Common;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Service.PayService;
using MiveDor.Cashier.Service.ServerApi.Member;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Member
{
    /// <summary>
    /// Job 9, once cards: the cards on sale, a member's purchase, the member's cards and the use of
    /// their items, through LimitedCardService as the buy-card and use-card screens
    /// (MemberBuyOnceCardViewModel, PurchaseOnceCardViewModel) call it.
    /// </summary>
    [Collection("Program")]
    public class OnceCardTests : IDisposable
    {
        /// <summary>
        /// Used for seeding the member, in every Held row and when listing the member's cards.
        /// </summary>
        private const long MemberId = 9101;

        private readonly BackEndServer _server = BackEnd.Start();
        private readonly LimitedCardService _service = new LimitedCardService();
        private readonly QueryMemberModel _member;

        public OnceCardTests()
        {
            _server.Data.Members.Add(MemberRows.Member(MemberId, "13900001101"));
            // Card 301 has an item of 10 uses and one of 0 uses, which Card counts as unlimited.
            _server.Data.Benefits.OnceCards.Add(Card(301, "洗车10次卡", "1", effectType: "0", (3011, "精洗", 10), (3012, "打蜡", 0)));
            // Disabled ("0"), so the buy screen must leave it out and list only card 301.
            _server.Data.Benefits.OnceCards.Add(Card(302, "停售卡", "0", effectType: "0", (3021, "精洗", 5)));
            // A constructor cannot await, so it blocks until login finishes, before the member is
            // fetched.
            BackEnd.Login(_server).GetAwaiter().GetResult();
            _member = new MemberApi().GetMemberById(MemberId);
        }

        public void Dispose()
        {
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public void A_member_buys_a_once_card_and_uses_its_items()
        {
            var buyScreen = new MemberBuyOnceCardViewModel(_member);
            var card = Assert.Single(buyScreen.OnceCardBuyList);
            // Items are numbered from 1 in list order.
            Assert.Equal(new[] { 1, 2 }, card.itemList.Select(i => i.Index));
            card.IsChecked = true;
            // Checking the card brings the total to its salePrice of 99.9, set in Card.
            Assert.Equal(99.9m, buyScreen.TotalPrice);

            var bought = _service.MemberLimitedCardPurchase(new List<PurchaseOnceCardReq> { Purchase(card) });

            Assert.Equal(301, Assert.Single(bought).limitedCardId);
            Assert.Equal(99.9m, bought[0].paidAmount);
            var useScreen = new PurchaseOnceCardViewModel(_member);
            var held = Assert.Single(useScreen.MemberPurchaseBuyList);
            // With a single held card, the use screen selects it by itself.
            Assert.Same(held, useScreen.SelectedMemberPurchaseModel);
            // surplusNumber is a string; the unlimited item shows "0".
            Assert.Equal(new[] { "10", "0" }, held.itemVos.Select(i => i.surplusNumber));

            held.itemVos[0].tmpNumber = 3;
            held.itemVos[1].tmpNumber = 2;
            // TotalCount sums the chosen tmpNumber values: 3 + 2 = 5.
            Assert.Equal(5, useScreen.TotalCount);
            Assert.True(_service.OnceCardConsume(new List<OnceConsumeReq> { Consume(held) }));

            var after = Assert.Single(_service.OnceCardOrderList(MemberId.ToString()));
            // 10 - 3 leaves "7"; the unlimited item stays "0" although 2 of its uses were made.
            Assert.Equal(new[] { "7", "0" }, after.itemVos.Select(i => i.surplusNumber));
            Assert.Equal(new[] { 3, 2 }, after.itemVos.Select(i => i.useNumber));
            // The list is fetched again, so every chosen count starts at 0.
            Assert.Equal(new[] { 0, 0 }, after.itemVos.Select(i => i.tmpNumber));
        }

        [Fact]
        public void The_members_cards_leave_out_used_up_and_not_yet_begun_cards_newest_first()
        {
            var cards = _server.Data.Benefits.MemberOnceCards;
            // All 5 uses made leaves 0, so the card is used up and must not be listed.
            cards.Add(Held(601, "2024-01-01 09:00:00", "2024-01-01 09:00:00", (6011, 5, 5)));            // used up
            // The begin date lies three days ahead, so the card has not begun yet.
            cards.Add(Held(602, "2024-02-01 09:00:00", DateTime.Now.AddDays(3).ToString("yyyy-MM-dd HH:mm:ss"), (6021, 5, 0)));
            // Item 6031 is used up, but 6032 was bought with 0 uses (unlimited), so the card still
            // counts as usable.
            cards.Add(Held(603, "2024-03-01 09:00:00", "2024-03-01 09:00:00", (6031, 5, 5), (6032, 0, 9)));   // one item unlimited
            // A null begin date is read as beginning on first use, not as not yet begun.
            cards.Add(Held(604, "2024-04-01 09:00:00", null, (6041, 2, 0)));                              // begins on first use

            var shown = _service.OnceCardOrderList(MemberId.ToString());

            // 604, bought in April, comes before 603, bought in March; 601 and 602 are left out.
            Assert.Equal(new[] { "604", "603" }, shown.Select(c => c.id));
        }

        [Fact]
        public void Using_more_than_is_left_is_refused_and_nothing_is_used()
        {
            // Remaining uses are 5 - 3 = 2 and 5 - 4 = 1.
            _server.Data.Benefits.MemberOnceCards.Add(Held(605, "2024-05-01 09:00:00", "2024-05-01 09:00:00", (6051, 5, 3), (6052, 5, 4)));
            var held = Assert.Single(_service.OnceCardOrderList(MemberId.ToString()));
            held.itemVos[0].tmpNumber = 1;
            // The second item asks 2 of its 1 remaining use, while the first fits.
            held.itemVos[1].tmpNumber = 2;

            // The back end's refusal surfaces as a ServiceException carrying its message.
            var refused = Assert.Throws<ServiceException>(() => _service.OnceCardConsume(new List<OnceConsumeReq> { Consume(held) }));

            Assert.Equal(OnceCardEndpoints.NotEnoughUses, refused.Message);
            var after = Assert.Single(_service.OnceCardOrderList(MemberId.ToString()));
            // Neither item changed, not even the first one, which had enough uses.
            Assert.Equal(new[] { "2", "1" }, after.itemVos.Select(i => i.surplusNumber));
        }

        [Fact]
        public void Offline_no_card_is_listed_bought_or_used()
        {
            _server.Data.Benefits.MemberOnceCards.Add(Held(606, "2024-06-01 09:00:00", "2024-06-01 09:00:00", (6061, 5, 0)));
            var held = Assert.Single(_service.OnceCardOrderList(MemberId.ToString()));
            held.itemVos[0].tmpNumber = 1;
            // Request count taken before going offline, so only requests made offline are
            // compared.
            var requestsBefore = _server.Received.Count;

            GlobalData.Instance.IsOnline = false;

            Assert.Empty(_service.GetLimitedCardList());
            Assert.Empty(_service.OnceCardOrderList(MemberId.ToString()));
            Assert.False(_service.OnceCardConsume(new List<OnceConsumeReq> { Consume(held) }));
            // All three calls return empty or false without throwing, and none reaches the server.
            Assert.Equal(requestsBefore, _server.Received.Count);
        }

        [Fact]
        public void A_store_record_keeps_its_fractional_coordinates()
        {
            var store = "{\"id\":1,\"sname\":\"一号店\",\"lat\":31.2304,\"lng\":121.4737}".ToObject<StoresList>();

            // Fractional latitude and longitude must survive reading as written, not be truncated.
            Assert.Equal((31.2304, 121.4737), (store.lat, store.lng));
        }

        /// <summary>
        /// The purchase MemberBuyOnceCardViewModel sends once the customer paid for the card.
        /// </summary>
        private PurchaseOnceCardReq Purchase(OnceCardBuyListModel card)
        {
            // The amount paid is the card's salePrice, under an order number of the OnceCard type.
            return new PurchaseOnceCardReq
            {
                buyDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                limitedCardId = card.id,
                memberId = _member.id,
                memo = string.Empty,
                orderNo = OrderNoService.GenerateOrderNo(TradeOrderType.OnceCard),
                paidAmount = card.salePrice,
                paymentMethodType = PayHelper.ConvertPaymentMethodToUsualPayType(MiveDorPaymentMethod.Mobilepayment).ToInt(),
                posNo = ShareData.posNo
            };
        }

        /// <summary>
        /// The use of a card's chosen items as PurchaseOnceCardViewModel.OnceCardDeduction sends it.
        /// </summary>
        private OnceConsumeReq Consume(MemberPurchaseModel card)
        {
            // Only items with a chosen count are sent; id is the held card's id, itemId the
            // item's, and the string surplus is read with ToIntEx.
            var details = card.itemVos.Where(o => o.tmpNumber > 0).Select(l => new LimitedCardDetailsItem
            {
                buyNumber = l.buyNumber,
                id = card.id,
                itemId = l.id,
                surplusNumber = l.surplusNumber.ToIntEx(),
                type = "0",
                useNumber = l.tmpNumber
            }).ToList();
            // The request's useNumber is the total over the sent items, 3 + 2 = 5 in the first
            // test.
            return new OnceConsumeReq
            {
                limitedCardDetails = details,
                memberId = _member.id.ToStringEx(),
                memberLimitedCardId = card.id,
                memo = string.Empty,
                orderNo = OrderNoService.GenerateOrderNo(TradeOrderType.OnceCard),
                posNo = ShareData.posNo,
                useNumber = details.Sum(o => o.useNumber)
            };
        }

        /// <summary>
        /// A once card on sale, its items (id, name, uses; 0 uses: unlimited).
        /// </summary>
        private static JsonObject Card(long id, string name, string enabled, string effectType, params (long id, string name, int uses)[] items)
        {
            // limitNumber sums the item uses: 10 + 0 = 10 for card 301.
            return new JsonObject
            {
                ["id"] = id.ToString(),
                ["limitedCardNo"] = "LC" + id,
                ["limitedCardName"] = name,
                ["limitedCardType"] = "0",
                ["effectType"] = effectType,
                ["validityDays"] = 365,
                ["limitNumber"] = items.Sum(i => i.uses),
                ["salePrice"] = 99.9m,
                ["enabled"] = enabled,
                ["itemList"] = new JsonArray(items.Select(i => (JsonNode)new JsonObject
                {
                    // Item ids are written as strings here, like the card id.
                    ["id"] = i.id.ToString(),
                    ["itemName"] = i.name,
                    ["itemNo"] = "X" + i.id,
                    ["buyNumber"] = i.uses
                }).ToArray())
            };
        }

        /// <summary>
        /// A card the member bought earlier: its items (id, uses bought, uses made).
        /// </summary>
        private static JsonObject Held(long id, string buyDate, string beginDate, params (long id, int bought, int used)[] items)
        {
            // Unlike Card, the id is written as a number, and every held card points to card 301.
            return new JsonObject
            {
                ["id"] = id,
                ["memberId"] = MemberId,
                ["limitedCardId"] = "301",
                ["limitedCardName"] = "卡" + id,
                ["orderNo"] = "OC" + id,
                ["buyDate"] = buyDate,
                ["createDate"] = buyDate,
                ["beginDate"] = beginDate,
                ["itemVos"] = new JsonArray(items.Select(i => (JsonNode)new JsonObject
                {
                    // Remaining uses are bought minus used, except that 0 bought (unlimited) gives
                    // 0: (6032, 0, 9) gives 0, not -9.
                    ["id"] = i.id.ToString(),
                    ["itemName"] = "项目" + i.id,
                    ["itemNo"] = "X" + i.id,
                    ["buyNumber"] = i.bought,
                    ["useNumber"] = i.used,
                    ["surplusNumber"] = i.bought == 0 ? 0 : i.bought - i.used
                }).ToArray())
            };
        }
    }
}
