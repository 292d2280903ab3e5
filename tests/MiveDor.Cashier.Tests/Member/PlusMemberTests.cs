/*
 * Checks PLUS membership end to end. PlusMemberService lists schemes, opens them at the back end,
 * keeps PLUS purchase orders in pos.db and lists and totals them. OrderPricer prices a sale for a
 * member before and after the member becomes PLUS. The constructor seeds a member, three schemes,
 * the store, and a milk at 10.00 with a VIP price of 8.00. It also gives the pricer the 5% member
 * level, so a plain member pays 9.50 and a PLUS member 8.00. Orders are built by Order, then
 * created and marked paid by Paid or BuyFree; BuyFree also opens the membership. pos.db's PLUS
 * orders are emptied before and after each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Member.PLUSMember;
using MiveDor.Cashier.Service.Common;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Service.PayService;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;
using MiveDor.Cashier.Service.ServerApi.Member;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Member
{
    /// <summary>
    /// Job 9, PLUS members: a PLUS scheme bought the way BuyPlusMemberViewModel buys a free one
    /// (the order kept in pos.db and paid, the membership opened at the back end) through
    /// PlusMemberService, the PLUS orders listed and totalled for the shift, and the PLUS price the
    /// order pricer gives a PLUS member within the month's discount limit.
    /// </summary>
    [Collection("Program")]
    public class PlusMemberTests : IDisposable
    {
        private const long MemberId = 9401;
        private const long MilkSpec = 1401;
        private const string Milk = "6900000001401";

        /// <summary>
        /// The members' level: the sale price less 5%.
        /// </summary>
        private static readonly PosMemberLevel Level = new PosMemberLevel
        {
            ID = 1,
            Mlname = "普通会员",
            Discountmode = ((int)Model.Enums.Member.MemberLevelPriceType.SalePrice).ToString(),
            Discountrate = 95
        };

        private readonly BackEndServer _server = BackEnd.Start();
        private readonly PlusMemberService _plus = new PlusMemberService();
        private readonly MemberApi _memberApi = new MemberApi();
        private readonly ProductService _products = new ProductService();
        private readonly OrderPricer _pricer = new OrderPricer();
        private readonly EntityBaseDAL<PlusPurchaseOrder> _orders = new EntityBaseDAL<PlusPurchaseOrder>();

        public PlusMemberTests()
        {
            _server.Data.Members.Add(MemberRows.Member(MemberId, "13900001401"));
            var schemes = _server.Data.Benefits.PlusSchemes;
            // Schemes 801 and 803 are enabled ("1") and 802 is not, so the till lists 801 and 803;
            // 801 is free and 803 costs 199.
            schemes.Add(Scheme(801, "PLUS月卡", 0m, "1", 30));
            schemes.Add(Scheme(802, "PLUS周卡", 0m, "0", 7));
            schemes.Add(Scheme(803, "PLUS年卡", 199m, "1", 365));
            BackEnd.Login(_server).GetAwaiter().GetResult();
            Checkout.PrepareStore();
            Checkout.ClearProducts();
            // milk: 10.00, VIP price 8.00
            Checkout.PutProduct(1400, MilkSpec, Milk, "牛奶", 10m, vipPrice: 8m);
            // The pricer needs the member levels to give the member price: 10.00 at 95% is 9.50.
            _pricer.SetMemberLevels(new List<PosMemberLevel> { Level });
            _orders.DeleteAll();
        }

        public void Dispose()
        {
            _orders.DeleteAll();
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public void A_member_who_takes_a_free_PLUS_scheme_is_sold_at_the_PLUS_price()
        {
            var schemes = _plus.GetPlusSchemeList();
            Assert.Equal(new long[] { 801, 803 }, schemes.Select(s => s.id));
            var scheme = schemes[0];
            Assert.Equal("10元券", _plus.QueryPlusSchemeDetail(scheme.id).coupons.Single().couponName);
            Sell(_memberApi.GetMemberById(MemberId), 1);
            // Before the purchase the member gets only the level price, 9.50.
            Assert.Equal(9.5m, _pricer.EntireOrder.ReceivableAmount);

            var order = BuyFree(_memberApi.GetMemberById(MemberId), scheme);

            var stored = _orders.GetById(order.Id);
            // The paid row is a success, is valid and carries the scheme's 30 days.
            Assert.Equal((TradeStatus.Success, true, 30), (stored.TradeStatus, stored.Valid, stored.ValidDay));
            var member = _memberApi.GetMemberById(MemberId);
            // Read again from the server, the member is now PLUS with 30 days left.
            Assert.Equal((true, 30), (member.isPlusMember, member.DaysRemaining));
            Sell(member, 1);
            var line = _pricer.EntireOrder.OrderItems.Single();
            // The milk line now takes the 8.00 VIP price as a PLUS price, with PlusPrice as its
            // first preferential type.
            Assert.Equal((8m, true, PreferentialType.PlusPrice), (line.Price, line.IsPlusPrice, line.FirstPreferentialType));
            Assert.Equal(8m, _pricer.EntireOrder.ReceivableAmount);
        }

        [Fact]
        public void A_scheme_disabled_meanwhile_is_refused_with_the_servers_message_and_the_member_stays_as_he_was()
        {
            var member = _memberApi.GetMemberById(MemberId);
            // Scheme 802 is seeded disabled, so its model is built by hand; the scheme list leaves
            // it out.
            var disabled = new PlusSchemeModel { id = 802, schemeName = "PLUS周卡", validDay = 7, sellingPrice = 0m };

            var result = _plus.OpenPlusPurchase(OpenParameter(member, disabled, "P0001"));

            Assert.Equal(Tuple.Create(false, PlusEndpoints.NoSuchScheme), result);
            // The refused opening leaves the member not PLUS.
            Assert.False(_memberApi.GetMemberById(MemberId).isPlusMember);
        }

        [Fact]
        public void The_months_PLUS_discount_limit_prices_the_rest_at_the_member_price()
        {
            // 5.00 of the month's 100.00 PLUS discount left: two milks (2.00 off each) at the PLUS
            // price, the third at the member price
            Sell(PlusMember(limit: 100m, left: 5m), 3);

            // Each PLUS milk saves 2.00, so two use 4.00 of the 5.00 left and a third would need
            // 6.00. The order becomes a line of 2 at 8.00 and a line of 1 at 9.50: 16.00 + 9.50 =
            // 25.50.
            var lines = _pricer.EntireOrder.OrderItems.OrderBy(o => o.Price).ToList();
            Assert.Equal(new[] { (8m, 2m), (9.5m, 1m) }, lines.Select(o => (o.Price, o.Quantity)));
            Assert.Equal(25.5m, _pricer.EntireOrder.ReceivableAmount);
            Assert.True(_pricer.EntireOrder.IsExceedLimit);

            // nothing left this month: the member price only
            Sell(PlusMember(limit: 100m, left: 0m), 3);

            // With nothing left, all three milks go at 9.50: 3 × 9.50 = 28.50, and the order is
            // still marked over the limit.
            Assert.Equal(28.5m, _pricer.EntireOrder.ReceivableAmount);
            Assert.True(_pricer.EntireOrder.IsExceedLimit);
        }

        [Fact]
        public void Only_paid_PLUS_orders_are_listed_and_the_shifts_paid_ones_totalled()
        {
            var member = _memberApi.GetMemberById(MemberId);
            // The current shift gets 801 free and 803 at 199; one 199 order stays unpaid and one
            // paid 199 order goes to the next shift.
            var free = Paid(Order(member, 801, 0m, "P1001"), Checkout.Shift.ID);
            var yearCard = Paid(Order(member, 803, 199m, "P1002"), Checkout.Shift.ID);
            _plus.CreatePlusPurchaseOrder(Order(member, 803, 199m, "P1003"));                  // not paid
            var otherShift = Paid(Order(member, 803, 199m, "P1004"), Checkout.Shift.ID + 1);
            // The list asks for the whole of today in the store, so every order created above
            // falls within it.
            var today = DateTime.Now.ToString("yyyy-MM-dd");
            var param = new PlusPurchaseListParam { storeId = ShareData.StoreId, StartTime = today + " 00:00:00", EndTime = today + " 23:59:59" };

            var listed = _plus.SearchPointExchangeListItemsPage(10, 1, param, out var total);

            // Only the three paid orders are listed, in the reverse of the order they were
            // created: P1004, P1002, P1001.
            Assert.Equal(new[] { otherShift.Id, yearCard.Id, free.Id }, listed.DataList.Select(o => o.Id));
            // 0 + 199 + 199 = 398 over 3 orders; the unpaid P1003 counts in neither.
            Assert.Equal((3, 398m), (total, listed.Summary.Amount));
            var shift = Assert.Single(_plus.GetBuyPlusMemberShiftItemsByShiftId(Checkout.Shift.ID));
            // The shift has two paid orders, yet its single item shows 1 order for 199, so the
            // free one is not counted; Quantity and Amount come as strings.
            Assert.Equal((1m, 199m), (decimal.Parse(shift.Quantity), decimal.Parse(shift.Amount)));
            // The member's mobile 13900001401 does not hold 1399, so nothing is listed and the
            // summary is null.
            param.MemberKeyword = "1399";
            var none = _plus.SearchPointExchangeListItemsPage(10, 1, param, out total);
            Assert.Equal((0, null), (total, none.Summary));
        }

        /// <summary>
        /// A new order of milks on the pricer with the member on it.
        /// </summary>
        private void Sell(QueryMemberModel member, decimal quantity)
        {
            // Each call begins a new order on the pricer, so the totals read afterwards are those
            // of the latest sale.
            Checkout.BeginOrder(_pricer);
            _pricer.AddOrderItem(_products.GetProductModelsByBarcode(Milk, true, EnumShowMode.Pay, false).Single(), OrderItemAddSource.ScanBarcode);
            var line = _pricer.EntireOrder.OrderItems.Single();
            // The scan adds one milk; any other quantity is set on that line before the member is
            // put on the order.
            if (quantity != 1)
            {
                _pricer.ChangeQuantity(line, quantity, null);
            }

            _pricer.ApplyMember(member);
        }

        /// <summary>
        /// A PLUS member on the VIP price with the month's limit and what is left of it.
        /// </summary>
        private QueryMemberModel PlusMember(decimal limit, decimal left)
        {
            // Sets the PLUS fields on the server's row, then reads the member back through
            // MemberApi; left is what remains of this month's limit.
            var row = _server.Data.Members.Single(m => (long)m["id"] == MemberId);
            row["isPlusMember"] = true;
            row["isPlusMemberPrice"] = true;
            row["plusMemberPriceType"] = (int)PlusVipPriceType.VIP;
            row["plusMonthlyDiscountLimit"] = limit;
            row["plusMemberDiscountAmount"] = left;
            return _memberApi.GetMemberById(MemberId);
        }

        /// <summary>
        /// A free scheme bought as BuyPlusMemberViewModel.ExecuteBuyPlusMemberPay buys it: the order
        /// kept with the empty pay mode, paid at once, the membership opened at the back end.
        /// </summary>
        private PlusPurchaseOrder BuyFree(QueryMemberModel member, PlusSchemeModel scheme)
        {
            // The number is generated as a sale order number, and the amount is the scheme price
            // after RoundPrice, which is 0 for a free scheme.
            var order = Order(member, scheme.id, scheme.sellingPrice.RoundPrice(), OrderNoService.GenerateOrderNo(TradeOrderType.SaleOrder));
            order.ValidDay = scheme.validDay;
            order.BeginDate = DateTime.Now.ToDateTimeString();
            order.EndDate = DateTime.Now.AddDays(scheme.validDay).ToDateTimeString();
            // The order takes PosPayMode.Empty. Its sign gives the pay type, and that pay type
            // gives the paymentType sent when opening.
            var paymentMethod = PosPayMode.Empty;
            order.PayMethodId = paymentMethod.ID;
            order.PayMethodSign = paymentMethod.Pmsign;
            order.PayMethodName = paymentMethod.Pmname;
            order.PayMethodType = PayHelper.MapPaymentSignToPaymentType(paymentMethod.Pmsign);
            _plus.CreatePlusPurchaseOrder(order);

            // The order is marked paid before the membership is opened, and OpenPlusPurchase must
            // return true with an empty message.
            _plus.SetPlusOrderPaySuccess(order.Id, DateTime.Now);
            var opened = _plus.OpenPlusPurchase(OpenParameter(member, scheme, order.OrderNo,
                PayHelper.ConvertPaymentMethodToUsualPayType(order.PayMethodType).ToInt()));
            Assert.Equal(Tuple.Create(true, ""), opened);
            return order;
        }

        /// <summary>
        /// Creates the order on the given shift with a fixed pay mode and marks it paid at once.
        /// </summary>
        private PlusPurchaseOrder Paid(PlusPurchaseOrder order, long shiftId)
        {
            order.ShiftId = shiftId;
            order.PayMethodId = 2;
            order.PayMethodSign = "01";
            order.PayMethodName = "扫码支付";
            _plus.CreatePlusPurchaseOrder(order);
            _plus.SetPlusOrderPaySuccess(order.Id, DateTime.Now);
            return order;
        }

        /// <summary>
        /// The PLUS order BuyPlusMemberViewModel.BuildPlusPurchaseOrder begins (not yet paid).
        /// </summary>
        private static PlusPurchaseOrder Order(QueryMemberModel member, long schemeId, decimal amount, string orderNo)
        {
            // Every order starts as Opening, not valid and not uploaded, with TradeTime set to the
            // null date. Its Id comes from IdWorker and OrderPayNo from the order number.
            return new PlusPurchaseOrder
            {
                Id = IdWorker.Instance.nextId(),
                TenantId = ShareData.TenantId,
                StoreId = ShareData.StoreId,
                ShiftId = Checkout.Shift.ID,
                PosId = ShareData.posId,
                PosNo = ShareData.posNo,
                OrderNo = orderNo,
                MemberId = member.id,
                MemberName = member.mname,
                MemberNo = member.memberNo,
                MemberMobile = member.mobile,
                MemberCardNo = member.cardNo,
                Amount = amount,
                PlusSchemeId = schemeId,
                SaleTime = DateTime.Now.ToDateTimeString(),
                CreateUserId = ShareData.UserId,
                CreateUserNo = Global.UserInfo.merchantName,
                CreateUserName = ShareData.UserName,
                UploadStatus = TaskHandleStatus.NoHandle,
                OrderPayNo = OrderPaymentHelper.GenerateTradeNo(orderNo),
                TradeStatus = TradeStatus.Opening,
                Valid = false,
                TradeTime = Consts.NullDateTime.ToDateTimeString()
            };
        }

        /// <summary>
        /// paymentType is 0 unless the caller gives one, as in the disabled-scheme test.
        /// </summary>
        private static OpenPlusPurchaseParameter OpenParameter(QueryMemberModel member, PlusSchemeModel scheme, string orderNo, int paymentType = 0)
        {
            return new OpenPlusPurchaseParameter
            {
                amount = scheme.sellingPrice,
                memberId = member.id,
                orderNo = orderNo,
                plusSchemeId = scheme.id,
                posNo = ShareData.posNo,
                paymentType = paymentType
            };
        }

        /// <summary>
        /// A PLUS scheme with its benefits: the VIP price, two 10-yuan coupons.
        /// </summary>
        private static JsonObject Scheme(long id, string name, decimal price, string enabled, int validDay)
        {
            // enabled is a string, "1" when on. Each scheme gives the VIP price as its member
            // price, with no discount and no monthly limit.
            return new JsonObject
            {
                ["id"] = id,
                ["schemeNo"] = "PS" + id,
                ["schemeName"] = name,
                ["sellingPrice"] = price,
                ["validDay"] = validDay,
                ["memberType"] = 2,
                ["enabled"] = enabled,
                ["isMemberPrice"] = true,
                ["memberPriceType"] = ((int)PlusVipPriceType.VIP).ToString(),
                ["discount"] = 0,
                ["monthlyDiscountLimit"] = 0,
                ["coupons"] = new JsonArray(new JsonObject { ["couponName"] = "10元券", ["quantity"] = 2 })
            };
        }
    }
}
