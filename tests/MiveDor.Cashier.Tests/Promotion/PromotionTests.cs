/*
 * These tests check how promotions price an order in two ways. One path uses the till's
 * OrderViewModel singleton, with a plan the back end serves and DataDownloader stores. The other
 * uses a standalone OrderPricer, given schemes that Scheme builds in memory. The constructor
 * clears plans, details and sync points, prepares the store and seeds cola (3.50, member price
 * 3.00) and chips (8.00). Both the constructor and Dispose drop the singleton's order, because
 * every test shares it. Price starts a pricer order, scans each barcode, sets the wanted quantity
 * and returns the receivable amount for the assertions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Service.DataSync;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Promotion
{
    /// <summary>
    /// Job 5: promotions downloaded into pos.db and loaded by PromotionService price the order the
    /// till places (OrderPricer and the executors PreferentialExecutorFactory makes), member prices,
    /// whole-order discounts, rounding and coupons.
    /// </summary>
    [Collection("Program")]
    public class PromotionTests : IDisposable
    {
        /// <summary>
        /// This is the download path the plan rows are served under.
        /// </summary>
        private const string PlanPath = "promotion/incremental/download/ordeLlist";
        /// <summary>
        /// These spec ids are the ones PutProduct seeds, and Line finds order lines by them.
        /// </summary>
        private const long ColaSpec = 1101;
        private const long ChipsSpec = 1102;

        /// <summary>
        /// The weekdays a plan runs on (promotionDay): every day.
        /// </summary>
        private const string EveryDay = "{\"1\":true,\"2\":true,\"3\":true,\"4\":true,\"5\":true,\"6\":true,\"7\":true}";

        /// <summary>
        /// A new server and a new pricer are created for every test.
        /// </summary>
        private readonly BackEndServer _server = BackEnd.Start();
        private readonly ProductService _products = new ProductService();
        private readonly OrderPricer _pricer = new OrderPricer();

        public PromotionTests()
        {
            BackEnd.Login(_server).GetAwaiter().GetResult();
            // Plans, details and sync points are cleared, so nothing an earlier test left is
            // loaded again.
            new EntityBaseDAL<PromotionPlan>().DeleteAll();
            new EntityBaseDAL<PromotionPlanDetail>().DeleteAll();
            new DataSyncPointService().ResetAll();
            Checkout.PrepareStore();
            Checkout.ClearProducts();
            // cola has a member price, the chips none
            Checkout.PutProduct(101, ColaSpec, "6901234567890", "可口可乐", 3.5m, vipPrice: 3m);
            Checkout.PutProduct(102, ChipsSpec, "6909876543210", "乐事薯片", 8m);
            // OrderViewModel.Instance is shared by every test, so any order still open is dropped.
            OrderViewModel.Instance.DropOrder();
        }

        public void Dispose()
        {
            OrderViewModel.Instance.DropOrder();
            new EntityBaseDAL<PromotionPlan>().DeleteAll();
            new EntityBaseDAL<PromotionPlanDetail>().DeleteAll();
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task A_downloaded_promotion_prices_the_order_the_till_places_and_settles()
        {
            // 8 折 on cola, from the back end
            _server.Data.PutDownloadRow(PlanPath, Plan(9001, PromotionMode.DirectDiscount, ProductScope.Product,
                new JsonObject { ["id"] = 90011, ["masterId"] = 9001, ["specId"] = ColaSpec, ["productId"] = 101, ["ppDiscount"] = 80 }));
            // This waits until the download of the plan rows has finished.
            await Download<DownLoadPromotionPlan>();
            // The till loads the promotions only after the download has stored them.
            Checkout.LoadTill();

            var order = OrderViewModel.Instance;
            order.StartWith(Checkout.NewOrder());
            // The two cola scans merge into one line, which is why Single finds it below.
            order.AddOrderItem(Product("6901234567890"), 0, WeightStatus.Stable, OrderItemAddSource.ScanBarcode);
            order.AddOrderItem(Product("6901234567890"), 0, WeightStatus.Stable, OrderItemAddSource.ScanBarcode);
            order.AddOrderItem(Product("6909876543210"), 0, WeightStatus.Stable, OrderItemAddSource.ScanBarcode);

            var cola = order.CurrentEntireOrder.OrderItems.Single(o => o.SpecID == ColaSpec);
            // 3.50 at 80% is 2.80.
            Assert.Equal(2.8m, cola.Price);
            Assert.Equal(PromotionMode.DirectDiscount, cola.PromotionMode);
            // 2 × 2.80 + 8.00 = 13.60.
            Assert.Equal(13.6m, order.CurrentEntireOrder.ReceivableAmount);

            // The order is paid in cash, 20.00, with the pay method signed "02".
            order.AddPayment(OrderBuilder.BuildCashPayDetail(Pos.Instance.GetPayMethods().Single(o => o.Pmsign == "02"), 20m));
            var settled = order.FinishOrderSuccess(true);

            // the order and the promotion it had are kept in pos.db
            var saved = new SaleOrderService().GetOrderById(settled.OrderID);
            Assert.Equal(13.6m, saved.Receivableamount);
            // The change is 20.00 − 13.60 = 6.40.
            Assert.Equal(6.4m, saved.Changeamount);
            var preferential = new EntityBaseDAL<OrderPreferential>().GetListByWhere("OrderId = " + settled.OrderID).Single();
            Assert.Equal(PreferentialType.DirectDiscount, preferential.PreferentialType);
            // The saved discount is 2 × (3.50 − 2.80) = 1.40.
            Assert.Equal(1.4m, preferential.PreferentialAmount);
        }

        [Fact]
        public void Spend_thresholds_take_the_highest_tier_met_and_nothing_below_the_lowest()
        {
            // 满20减3, 满30减8
            _pricer.SetPromotions(new List<PromotionScheme>
            {
                Scheme(1, PromotionMode.AmountMetMoneyOff, ProductScope.All,
                    new PromotionItem { Id = 11, BuyAmount = 20, ReduceAmount = 3 },
                    new PromotionItem { Id = 12, BuyAmount = 30, ReduceAmount = 8 })
            });

            // 3.50 + 2 × 8.00 = 19.50 is below the lowest tier of 20, so nothing comes off.
            Assert.Equal(19.5m, Price(("6901234567890", 1), ("6909876543210", 2)));
            // 7.00 + 16.00 = 23.00 meets 20 but not 30, so 3 comes off.
            Assert.Equal(23m - 3, Price(("6901234567890", 2), ("6909876543210", 2)));
            // 3.50 + 24.00 + 3.50 = 31.00 meets 30, so only the higher tier's 8 comes off.
            Assert.Equal(31m - 8, Price(("6901234567890", 1), ("6909876543210", 3), ("6901234567890", 1)));

            // the reduction is shared out over the lines it was earned by
            Assert.Equal(23m, _pricer.EntireOrder.OrderItems.Sum(o => o.Amount));
            // Every line gets part of the reduction, so each amount is below its total.
            Assert.All(_pricer.EntireOrder.OrderItems, o => Assert.True(o.Amount < o.Totalamount));
        }

        [Fact]
        public void Goods_excluded_from_a_store_wide_discount_keep_their_price()
        {
            // 9 折 on everything but the chips
            _pricer.SetPromotions(new List<PromotionScheme>
            {
                Scheme(2, PromotionMode.DirectDiscount, ProductScope.All,
                    new PromotionItem { Id = 21, SpecId = ChipsSpec, IsExcluded = true, Discount = 90 }).With(s => s.Discount = 90)
            });

            // The result is not used; only the line prices are checked.
            Price(("6901234567890", 2), ("6909876543210", 1));

            // 3.50 at 90% is 3.15.
            Assert.Equal(3.15m, Line(ColaSpec).Price);
            // The chips are excluded by their spec id and keep 8.00.
            Assert.Equal(8m, Line(ChipsSpec).Price);
        }

        [Fact]
        public void A_limited_special_price_covers_the_limit_and_the_rest_is_sold_at_full_price()
        {
            // cola at 2.00, two per order
            _pricer.SetPromotions(new List<PromotionScheme>
            {
                Scheme(3, PromotionMode.DirectSpecial, ProductScope.Product,
                    new PromotionItem { Id = 31, SpecId = ColaSpec, SpecialPrice = 2, LimitQty = 2 })
            });

            // Three colas with a limit of 2 make 2 × 2.00 + 3.50 = 7.50.
            Assert.Equal(2 * 2m + 3.5m, Price(("6901234567890", 3)));
            // The scanned line is split into a special-price line of 2 and a full-price line of 1.
            Assert.Equal(new[] { (2m, 2m), (1m, 3.5m) },
                _pricer.EntireOrder.OrderItems.Select(o => (o.Quantity, o.Price)).OrderBy(o => o.Item2));
        }

        [Fact]
        public void A_brand_time_slot_discount_prices_the_brands_lines_within_its_slot()
        {
            // 8 折 all day on brand 71 (the cola's); the slot row names a brand and no goods
            _pricer.SetPromotions(new List<PromotionScheme>
            {
                Scheme(5, PromotionMode.TimeDiscount, ProductScope.Brand,
                    new PromotionItem { Id = 51, BrandId = 71, ItemStartTime = "00:00:00", ItemEndTime = "23:59:59", ItemDiscount = 80 })
            });
            var cola = Product("6901234567890");
            // The brand is set on the product model before it is added, so the brand scope can
            // match it.
            cola.brandId = 71;

            // BeginOrder starts a new order on the pricer before any line is added.
            Checkout.BeginOrder(_pricer);
            _pricer.AddOrderItem(cola, OrderItemAddSource.ScanBarcode);
            _pricer.AddOrderItem(Product("6909876543210"), OrderItemAddSource.ScanBarcode);

            // The slot runs all day, so the brand's cola is 3.50 × 80% = 2.80.
            Assert.Equal(2.8m, Line(ColaSpec).Price);
            Assert.Equal(2.8m + 8m, _pricer.EntireOrder.ReceivableAmount);
        }

        [Fact]
        public void A_brand_direct_discount_prices_the_brands_lines()
        {
            // 8 折 on brand 71 (the cola's); the row names a brand and no goods
            _pricer.SetPromotions(new List<PromotionScheme>
            {
                Scheme(6, PromotionMode.DirectDiscount, ProductScope.Brand,
                    new PromotionItem { Id = 61, BrandId = 71, ItemDiscount = 80 })
            });
            var cola = Product("6901234567890");
            cola.brandId = 71;

            Checkout.BeginOrder(_pricer);
            _pricer.AddOrderItem(cola, OrderItemAddSource.ScanBarcode);
            _pricer.AddOrderItem(Product("6909876543210"), OrderItemAddSource.ScanBarcode);

            Assert.Equal(2.8m, Line(ColaSpec).Price);
            Assert.Equal(8m, Line(ChipsSpec).Price);
        }

        [Fact]
        public void A_members_only_promotion_and_the_member_price_apply_once_a_member_is_on_the_order()
        {
            // The level's price mode is the member price, with a rate of 100.
            var level = new PosMemberLevel { ID = 51, Mlname = "金卡", Discountmode = ((int)Model.Enums.Member.MemberLevelPriceType.VipPrice).ToString(), Discountrate = 100 };
            _pricer.SetMemberLevels(new List<PosMemberLevel> { level });
            // chips 6.00 for members
            _pricer.SetPromotions(new List<PromotionScheme>
            {
                Scheme(4, PromotionMode.DirectSpecial, ProductScope.Product,
                    new PromotionItem { Id = 41, SpecId = ChipsSpec, SpecialPrice = 6 }).With(s => s.OnlyMemberFlag = true)
            });

            // Without a member, neither price applies: 3.50 + 8.00 = 11.50.
            Assert.Equal(11.5m, Price(("6901234567890", 1), ("6909876543210", 1)));

            // The member's level id, 51, picks the level set above.
            _pricer.ApplyMember(new QueryMemberModel { id = 7001, memberNo = "M7001", mname = "王会员", memberLevelId = level.ID });

            // cola at its member price, the chips at the members' special
            Assert.Equal(3m, Line(ColaSpec).Price);
            // Once a member is on the order, the members-only special of 6.00 applies.
            Assert.Equal(6m, Line(ChipsSpec).Price);
            // 3.00 + 6.00 = 9.00.
            Assert.Equal(9m, _pricer.EntireOrder.ReceivableAmount);

            _pricer.CancelMember();
            // Cancelling the member brings back the prices without the member: 11.50.
            Assert.Equal(11.5m, _pricer.EntireOrder.ReceivableAmount);
        }

        [Fact]
        public void Whole_order_discount_rounding_and_coupon_replace_each_other_and_add_up_to_the_new_total()
        {
            var order = OrderViewModel.Instance;
            order.StartWith(Checkout.NewOrder());
            order.AddOrderItem(Product("6901234567890"), 0, WeightStatus.Stable);
            order.AddOrderItem(Product("6909876543210"), 0, WeightStatus.Stable);
            // The chips line goes to 2: 3.50 + 16.00 = 19.50.
            order.ChangeQuantity(order.CurrentEntireOrder.OrderItems[1], 2, null);
            Assert.Equal(19.5m, order.CurrentEntireOrder.ReceivableAmount);

            // 整单 9 折: 17.55
            order.ManualChangeWholeDiscount(1.95m, 90, null);
            // The 1.95 passed in is 10% of 19.50.
            Assert.Equal(17.55m, order.CurrentEntireOrder.ReceivableAmount);

            // 抹角 of the order before the discount: 19.00, not 17.50
            var jiao = MaLing.MaLingJiao(order.PreWholePreferentialReceivableAmount);
            // Rounding replaces the discount and starts from the pre-discount total, 19.50, which
            // gives 19.00.
            order.ManualChangeRoundJiao(jiao.Item2, jiao.Item1, null);
            Assert.Equal(19m, order.CurrentEntireOrder.ReceivableAmount);
            // The rounding is shared over the lines, so their amounts add up to 19.
            Assert.Equal(19m, order.CurrentEntireOrder.OrderItems.Sum(o => o.Amount));

            // a coupon of 5 off
            order.ManualUseCoupon(88, 5, order.PreWholePreferentialReceivableAmount - 5, null);
            // The coupon replaces the rounding: 19.50 − 5 = 14.50.
            Assert.Equal(14.5m, order.CurrentEntireOrder.ReceivableAmount);
            Assert.Equal(14.5m, order.CurrentEntireOrder.OrderItems.Sum(o => o.Amount));
            // Each line then holds exactly one shared discount, the coupon.
            Assert.All(order.CurrentEntireOrder.OrderItems, o => Assert.Equal(PreferentialType.Coupon, o.PreferentialShareds.Single().PreferentialType));
        }

        private decimal Price(params (string Barcode, decimal Quantity)[] lines)
        {
            Checkout.BeginOrder(_pricer);
            foreach (var (barcode, quantity) in lines)
            {
                _pricer.AddOrderItem(Product(barcode), OrderItemAddSource.ScanBarcode);
                // SelectedItemIndex points at the line the scan just added to or created.
                var line = _pricer.EntireOrder.OrderItems[_pricer.EntireOrder.SelectedItemIndex];
                if (quantity != line.Quantity)
                {
                    // A scan adds 1, so the target is the quantity before the scan plus the
                    // quantity wanted. For example, 3 chips on a new line become 1 − 1 + 3 = 3.
                    _pricer.ChangeQuantity(line, line.Quantity - 1 + quantity, null);
                }
            }

            return _pricer.EntireOrder.ReceivableAmount;
        }

        private PosOrderItem Line(long specId)
        {
            // Single throws unless exactly one line has the spec, so a split line fails here.
            return _pricer.EntireOrder.OrderItems.Single(o => o.SpecID == specId);
        }

        private PosProductModelDto Product(string barcode)
        {
            // Exactly one product model must match the barcode.
            return _products.GetProductModelsByBarcode(barcode, true, EnumShowMode.Pay, false).Single();
        }

        /// <summary>
        /// A scheme as PromotionService makes it of a plan and its detail rows.
        /// </summary>
        private static PromotionScheme Scheme(long id, PromotionMode mode, ProductScope scope, params PromotionItem[] items)
        {
            // Every item is stamped with the scheme's id, mode and scope, and allows coupons and
            // points.
            foreach (var item in items)
            {
                item.PromotionId = id;
                item.Mode = mode;
                item.Scope = scope;
                item.AllowUseCoupon = true;
                item.AllowRewardPoint = true;
            }

            // The scheme runs from yesterday to tomorrow on every weekday and covers all member
            // levels, so it is in effect whenever the test runs.
            return new PromotionScheme
            {
                PromotionId = id,
                PromotionName = "促销" + id,
                Mode = mode,
                Scope = scope,
                MemberLevelALL = true,
                AllowUseCoupon = true,
                AllowRewardPoint = true,
                PromotionStartDate = DateTime.Today.AddDays(-1),
                PromotionEndDate = DateTime.Today.AddDays(1),
                PromotionWeekday = EveryDay,
                ConfirmDate = DateTime.Today,
                AllItems = items.ToList(),
                IncludedItems = items.Where(o => !o.IsExcluded).ToList(),
                ExcludedItems = items.Where(o => o.IsExcluded).ToList()
            };
        }

        /// <summary>
        /// A plan of the promotion download, confirmed, for every store, running today.
        /// </summary>
        private static JsonObject Plan(long id, PromotionMode mode, ProductScope scope, params JsonObject[] details)
        {
            // The dates use the "yyyy-MM-dd HH:mm:ss" format of the download rows. poStatus 1 and
            // storeall make the plan confirmed for every store.
            return new JsonObject
            {
                ["id"] = id,
                ["modifyDate"] = "2024-05-01 08:00:00",
                ["poName"] = "促销" + id,
                ["orderNo"] = "P" + id,
                ["poMode"] = (int)mode,
                ["poType"] = (int)scope,
                ["poStatus"] = 1,
                ["storeall"] = true,
                ["memberLevelALL"] = true,
                ["startDate"] = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss"),
                ["endDate"] = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"),
                ["confirmDate"] = DateTime.Today.ToString("yyyy-MM-dd HH:mm:ss"),
                ["promotionDay"] = EveryDay,
                ["tenantId"] = 2001,
                ["promotionDetailList"] = new JsonArray(details.Select(d => (JsonNode)d).ToArray())
            };
        }

        private static async Task Download<T>()
            where T : MiveDor.Cashier.Infrastructure.Model.Sync.DownloadItem, new()
        {
            // The download reports through a callback, which this source turns into an awaitable
            // task.
            var done = new TaskCompletionSource<List<Task>>();
            // TrySetResult does not throw if the callback runs more than once.
            DataDownloader.Instance.DownloadOneSilence<T>(tasks => done.TrySetResult(tasks));
            // WaitAsync throws a TimeoutException if the callback does not come within 20 seconds.
            await done.Task.WaitAsync(TimeSpan.FromSeconds(20));
        }
    }

    internal static class SchemeExtensions
    {
        /// <summary>
        /// This changes the scheme in place and returns the same object, so a change can be chained
        /// inside a list initializer.
        /// </summary>
        public static PromotionScheme With(this PromotionScheme scheme, Action<PromotionScheme> change)
        {
            change(scheme);
            return scheme;
        }
    }
}
