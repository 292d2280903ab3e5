/*
 * Checks CouponPackageService against a BackEndServer seeded with one member and four coupon
 * packages. Of these, only 401 and 404 are both sold offline and on sale. A purchase takes two
 * steps that the tests call in order. BuyCouponPackage sends the request built by
 * EnvelopedRequestData to the back end, and EnvelopedAndSaveData writes a PosCouponPackageOrder
 * row per package into pos.db for a shift. The member is fetched once in the constructor through
 * MemberApi. The pos.db order table is emptied before and after each test, so shift totals start
 * empty.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Service.Common;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Service.ServerApi.Member;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Member
{
    /// <summary>
    /// Job 9, coupon packages: the packages the till may sell, their coupons, a member's purchase
    /// sent to the back end and kept in pos.db for the shift, through CouponPackageService.
    /// </summary>
    [Collection("Program")]
    public class CouponPackageTests : IDisposable
    {
        private const long MemberId = 9201;
        private const long ShiftId = 6001;

        /// <summary>
        /// The pay mode passed decides the outcome: in these tests a StoredValueCard purchase
        /// counts for its shift, while MobilePay leaves the saved row waiting with valid and
        /// tradeStatus 0.
        /// </summary>
        private static readonly PosPayMode StoredValueCard = new PosPayMode { ID = 2, Pmname = "储值卡", Pmsign = "02" };
        private static readonly PosPayMode MobilePay = new PosPayMode { ID = 1, Pmname = "移动支付", Pmsign = "01" };

        private readonly BackEndServer _server = BackEnd.Start();
        private readonly CouponPackageService _service = new CouponPackageService();
        private readonly EntityBaseDAL<PosCouponPackageOrder> _orders = new EntityBaseDAL<PosCouponPackageOrder>();
        private readonly QueryMemberModel _member;

        public CouponPackageTests()
        {
            _server.Data.Members.Add(MemberRows.Member(MemberId, "13900001201", "C1201"));
            var packages = _server.Data.Benefits.CouponPackages;
            // 402 is online only and 403 is off sale, so the list the till may sell is 401 and
            // 404, priced 30 and 20.
            packages.Add(Package(401, "新人券包", 30, offline: true, sale: true));
            packages.Add(Package(402, "线上券包", 10, offline: false, sale: true));
            packages.Add(Package(403, "停售券包", 10, offline: true, sale: false));
            packages.Add(Package(404, "满减券包", 20, offline: true, sale: true));
            // The async login is blocked on here because an xUnit constructor cannot await.
            BackEnd.Login(_server).GetAwaiter().GetResult();
            _member = new MemberApi().GetMemberById(MemberId);
            _orders.DeleteAll();
        }

        public void Dispose()
        {
            _orders.DeleteAll();
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public void A_member_buys_packages_with_the_stored_value_card_and_they_count_for_the_shift()
        {
            var onSale = _service.GetCouponPackageList();
            Assert.Equal(new long[] { 401, 404 }, onSale.Select(p => p.id));
            var detail = _service.GetCouponPackageDetailList(401);
            Assert.Equal(new[] { "5元券", "满50减10" }, detail.couponPackageDetailVos.Select(c => c.couponName));

            var totalOrderNo = OrderNoService.GenerateOrderNo(TradeOrderType.COUPON_PACKAGE_ORDER);
            // Both steps share totalOrderNo, so every saved row carries the number sent to the
            // back end.
            var bought = _service.BuyCouponPackage(CouponPackageService.EnvelopedRequestData(StoredValueCard, onSale, _member, totalOrderNo));
            CouponPackageService.EnvelopedAndSaveData(onSale, StoredValueCard, _member, ShiftId, totalOrderNo);

            Assert.Equal(Tuple.Create(true, CouponPackageEndpoints.Bought), bought);
            // The balance of 100, less 30 for 401 and 20 for 404, leaves 50.
            Assert.Equal(50m, new MemberApi().GetMemberById(MemberId).totalBalanceAmount);
            var flows = _service.GetCouponPackageDal_FlowsByShiftId(ShiftId);
            Assert.Equal(new[] { 30m, 20m }, flows.Select(o => o.amount));
            Assert.All(flows, o => Assert.Equal((totalOrderNo, MemberId, "C1201"), (o.totalOrderNo, o.memberId, o.memberCardNo)));
            // Each package row gets its own orderNo under the one totalOrderNo.
            Assert.Equal(2, flows.Select(o => o.orderNo).Distinct().Count());
        }

        [Fact]
        public void A_package_not_paid_by_stored_value_card_waits_and_other_shifts_do_not_count()
        {
            // The keyword filters by package name, and only 404 holds it.
            var package = _service.GetCouponPackageList("满减");
            Assert.Equal(new long[] { 404 }, package.Select(p => p.id));

            var pending = CouponPackageService.EnvelopedAndSaveData(package, MobilePay, _member, ShiftId, "T0001").Single();
            CouponPackageService.EnvelopedAndSaveData(package, StoredValueCard, _member, ShiftId + 1, "T0002");

            // A row paid other than by stored value card is saved with valid 0 and tradeStatus 0
            // and does not count for its shift.
            Assert.Equal((0, 0), (pending.valid, pending.tradeStatus));
            Assert.Equal(pending.orderNo, _orders.GetById(pending.id).orderNo);
            // ShiftId holds only the waiting row, so it has no flows; the card-paid row counts on
            // ShiftId + 1 alone.
            Assert.Empty(_service.GetCouponPackageDal_FlowsByShiftId(ShiftId));
            Assert.Single(_service.GetCouponPackageDal_FlowsByShiftId(ShiftId + 1));
        }

        [Fact]
        public void A_purchase_beyond_the_balance_is_refused_with_the_servers_message()
        {
            // each of the two packages chosen three times: 150 for a balance of 100
            var packages = Enumerable.Repeat(_service.GetCouponPackageList(), 3).SelectMany(p => p).ToList();

            var refused = _service.BuyCouponPackage(CouponPackageService.EnvelopedRequestData(StoredValueCard, packages, _member, "T0003"));

            Assert.Equal(Tuple.Create(false, CouponPackageEndpoints.NotEnoughBalance), refused);
            // The request still reaches the server: one line per chosen package, each with
            // quantity 1, six in all.
            var lines = (JsonArray)_server.ReceivedAt("coupon/package/order/v2/pay").Single().Json["couponPackageOrderRequests"];
            Assert.Equal(6, lines.Count(l => (decimal)l["quantity"] == 1));
            // The refusal leaves the balance at 100.
            Assert.Equal(100m, new MemberApi().GetMemberById(MemberId).totalBalanceAmount);
            // a package the back end does not know has an empty detail
            Assert.Null(_service.GetCouponPackageDetailList(499).couponPackageDetailVos);
        }

        /// <summary>
        /// Builds a package row in the server's JSON shape; offline and sale decide whether the
        /// till lists it. Its two coupons get ids id*10+1 and id*10+2, for example 4011 and 4012
        /// for 401.
        /// </summary>
        private static JsonObject Package(long id, string name, decimal price, bool offline, bool sale)
        {
            return new JsonObject
            {
                ["id"] = id,
                ["couponsPackageName"] = name,
                ["couponsPackageNo"] = "CP" + id,
                ["quantity"] = 2,
                ["salePrice"] = price,
                ["enabled"] = true,
                ["couponOffline"] = offline,
                ["sale"] = sale,
                ["couponPackageDetailVos"] = new JsonArray(
                    new JsonObject { ["couponId"] = id * 10 + 1, ["couponName"] = "5元券", ["cmode"] = 0, ["faceAmount"] = 5, ["quantity"] = 1 },
                    new JsonObject { ["couponId"] = id * 10 + 2, ["couponName"] = "满50减10", ["cmode"] = 0, ["faceAmount"] = 10, ["quantity"] = 1, ["condition"] = "满50可用" })
            };
        }
    }
}
