/*
 * Tests the points exchange flow against pos.db and a back end started for each test.
 * MemberPointService creates exchange orders with their items, records a channel trade number and
 * marks them paid, and PointExchangeOrderListViewModel lists, filters, pages and totals them. The
 * Order and Item helpers copy the logged-in store, cashier and shift into every row, and Paid
 * creates and settles an order in one call. The constructor logs in, then clears the three tables
 * and seeds two products whose keyword column joins name, barcode and mnemonic, so a product
 * search can match any of them. Dispose clears the tables again, then ends the session.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Member
{
    /// <summary>
    /// Job 9, points exchange: exchange orders kept in pos.db by MemberPointService (created,
    /// paid), listed by the exchange order list screen (PointExchangeOrderListViewModel), totalled
    /// for the shift and loaded again for a reprint.
    /// </summary>
    [Collection("Program")]
    public class PointExchangeTests : IDisposable
    {
        /// <summary>
        /// Every order built by Order lands in this shift, and GetExchangeShiftItemsByShiftId is
        /// queried with it, so an order moved to ShiftId + 1 must fall out of the totals.
        /// </summary>
        private const long ShiftId = 6001;
        /// <summary>
        /// Each spec id is used as the product's Id, ProductId and SpecId in Product, and Item
        /// picks the item's product name by comparing against TowelSpec, so any other spec gets the
        /// second name.
        /// </summary>
        private const long TowelSpec = 7101;
        private const long CupSpec = 7102;

        /// <summary>
        /// The server starts while the fields initialize, before the constructor body logs in
        /// against it.
        /// </summary>
        private readonly BackEndServer _server = BackEnd.Start();
        private readonly MemberPointService _service = new MemberPointService();
        /// <summary>
        /// Table access used only to clear and seed rows and to inspect what the service left
        /// behind, without going through MemberPointService.
        /// </summary>
        private readonly EntityBaseDAL<PointExchangeOrder> _orders = new EntityBaseDAL<PointExchangeOrder>();
        private readonly EntityBaseDAL<PointExchangeOrderItem> _items = new EntityBaseDAL<PointExchangeOrderItem>();
        private readonly EntityBaseDAL<ProductInfoDto> _products = new EntityBaseDAL<ProductInfoDto>();

        public PointExchangeTests()
        {
            // Blocking on the login task keeps the constructor from returning before the session
            // exists; the tables are cleared only after it.
            BackEnd.Login(_server).GetAwaiter().GetResult();
            // The rows persist between tests in the collection, so all three tables are emptied
            // and each test sees only the rows it creates.
            _orders.DeleteAll();
            _items.DeleteAll();
            _products.DeleteAll();
            // the exchange goods as the product download leaves them in pos.db, searchable by name,
            // barcode and mnemonic code (keyword)
            _products.Insert(Product(TowelSpec, "毛巾", "MJ"));
            _products.Insert(Product(CupSpec, "水杯", "SB"));
            // The keyword is filled in by SQL after the inserts as name, barcode and mnemonic
            // joined by spaces. For TowelSpec the barcode part is "690000" + 7101 = "6900007101",
            // and the mnemonic "SB" in the filter test finds CupSpec through this column.
            _products.ExecuteNonQuery("UPDATE pos_product_info SET keyword = pName || ' ' || BarCode || ' ' || MnemonicCode");
        }

        public void Dispose()
        {
            // Cleared on the way out too, so rows from this class do not reach other tests in the
            // collection.
            _orders.DeleteAll();
            _items.DeleteAll();
            _products.DeleteAll();
            // The session is ended while the server is still running, and only then is the server
            // disposed.
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public void A_paid_exchange_is_listed_totalled_for_the_shift_and_loaded_for_a_reprint()
        {
            // Order 1 costs 100 points plus 5m; pay id 3 makes Order set PayMethodSign "03".
            var order = Order(1, "13900001301", 100, 5m, "现金", 3);
            _service.CreateExchangeOrder(order, new List<PointExchangeOrderItem> { Item(11, order, TowelSpec, 100, 5m) });
            // The trade number is stored before the order is marked paid; the reprint bundle below
            // must still carry it as ChannelPayNo.
            _service.SaveExchangeChannelTradeNo(order.Id, "CH0001");
            // A fixed trade time lets the bundle's TradeTime be compared as the yyyy-MM-dd
            // HH:mm:ss string.
            _service.SetExchangePaySuccess(order.Id, new DateTime(2024, 5, 1, 10, 0, 0));

            var screen = new PointExchangeOrderListViewModel();
            // With no filter set, the search lists every exchange order in the table.
            screen.SearchCommand.Execute(null);

            var row = Assert.Single(screen.OrderItems);
            Assert.Equal(("毛巾", 100, 5m, "现金"), (row.ProductName, row.PointSpent, row.AmountSpent, row.PayMethodName));
            // After a search the screen selects its first row, which here is the only one.
            Assert.Same(row, screen.SelectedItem);
            // TotalCount and the summary row add up the listed orders: one order, 100 points, 5m.
            Assert.Equal((1, 100, 5m), (screen.TotalCount, screen.SummaryItem.PointSpent, screen.SummaryItem.AmountSpent));
            var shift = Assert.Single(_service.GetExchangeShiftItemsByShiftId(ShiftId));
            // Quantity and Amount come back as strings. One paid order of 5m under its pay
            // method's name gives quantity 1 and amount 5.
            Assert.Equal(("现金", 1m, 5m), (shift.PName, decimal.Parse(shift.Quantity), decimal.Parse(shift.Amount)));
            var bundle = _service.GetPointExchangeOrderBundle(row.ExchangeOrderId);
            Assert.Equal((TradeStatus.Success, true, "CH0001", "2024-05-01 10:00:00"),
                (bundle.Order.TradeStatus, bundle.Order.Valid, bundle.Order.ChannelPayNo, bundle.Order.TradeTime));
            // The bundle holds the one item saved with the order, id 11.
            Assert.Equal(new long[] { 11 }, bundle.OrderItems.Select(i => i.Id));
        }

        [Fact]
        public void An_order_whose_items_cannot_be_kept_is_not_kept_either()
        {
            // Order 2 is paid by points only: pay id 0 makes Order leave PayMethodSign null.
            var order = Order(2, "13900001302", 60, 0m, null, 0);
            // Both items carry id 21. The save is expected to throw SQLiteException, and
            // afterwards neither the order nor the first item may remain, so the order and its
            // items are kept together or not at all.
            var items = new List<PointExchangeOrderItem> { Item(21, order, TowelSpec, 30, 0m), Item(21, order, CupSpec, 30, 0m) };

            Assert.ThrowsAny<SQLiteException>(() => _service.CreateExchangeOrder(order, items));

            // A missing order yields a null bundle rather than an exception.
            Assert.Null(_service.GetPointExchangeOrderBundle(order.Id));
            Assert.Empty(_items.GetAll());
        }

        [Fact]
        public void Only_paid_exchanges_with_money_of_the_shift_are_totalled_per_pay_method()
        {
            // Orders 3 and 4 are both paid under pay id 3, so their totals merge: quantity 2,
            // amount 5 + 7 = 12.
            Paid(Order(3, "13900001303", 100, 5m, "现金", 3), TowelSpec, 100, 5m);
            Paid(Order(4, "13900001304", 100, 7m, "现金", 3), TowelSpec, 100, 7m);
            // An order with no money taken must not appear in the totals at all.
            Paid(Order(5, "13900001305", 200, 0m, null, 0), CupSpec, 200, 0m);              // points only
            // Pay id 1 gives sign "01", which sorts before "03"; this fixes the order of the
            // expected arrays below.
            Paid(Order(6, "13900001306", 100, 5m, "移动支付", 1), TowelSpec, 100, 5m);
            // Created but never marked paid, so it stays in TradeStatus.Opening and must be left
            // out.
            var unpaid = Order(7, "13900001307", 100, 5m, "现金", 3);
            _service.CreateExchangeOrder(unpaid, new List<PointExchangeOrderItem> { Item(71, unpaid, TowelSpec, 100, 5m) });
            var otherShift = Order(8, "13900001308", 100, 5m, "现金", 3);
            // Paid, but in the next shift, so it must not be counted for ShiftId.
            otherShift.ShiftId = ShiftId + 1;
            Paid(otherShift, TowelSpec, 100, 5m);

            // Sorting by PmSign makes the comparison independent of the order the service returns.
            var totals = _service.GetExchangeShiftItemsByShiftId(ShiftId).OrderBy(t => t.PmSign).ToList();

            Assert.Equal(new[] { "移动支付", "现金" }, totals.Select(t => t.PName));
            Assert.Equal(new[] { 1m, 2m }, totals.Select(t => decimal.Parse(t.Quantity)));
            Assert.Equal(new[] { 5m, 12m }, totals.Select(t => decimal.Parse(t.Amount)));
        }

        [Fact]
        public void The_list_is_filtered_by_member_goods_cashier_and_pay_method_and_paged()
        {
            // Three paid orders: 11 cash with TowelSpec, 12 points-only with CupSpec, 13 under pay
            // id 1 with CupSpec by another cashier.
            Paid(Order(11, "13900001311", 100, 5m, "现金", 3), TowelSpec, 100, 5m);
            Paid(Order(12, "13900001312", 200, 0m, null, 0), CupSpec, 200, 0m);
            var byOther = Order(13, "13900001313", 100, 5m, "移动支付", 1);
            byOther.CreateUserId = 5999;
            Paid(byOther, CupSpec, 100, 5m);
            var screen = new PointExchangeOrderListViewModel();

            // The member keyword, padded with spaces, finds only order 12, whose mobile ends in
            // 1312. A points-only order shows "-" as its pay method name.
            screen.MemberKeyword = " 1312 ";
            screen.SearchCommand.Execute(null);
            Assert.Equal(new[] { ("水杯", "-") }, screen.OrderItems.Select(o => (o.ProductName, o.PayMethodName)));

            screen.MemberKeyword = null;
            // "SB" is CupSpec's mnemonic, so the product filter finds orders 13 and 12, listed
            // with 13 first.
            screen.ProductKeyword = "SB";
            screen.SearchCommand.Execute(null);
            Assert.Equal(new[] { 13L, 12L }, screen.OrderItems.Select(o => o.ExchangeOrderId));

            screen.ProductKeyword = null;
            // Filtering by the logged-in user drops order 13, whose CreateUserId is 5999.
            screen.SelectedWorker = new PosWorker { ID = ShareData.UserId };
            screen.SearchCommand.Execute(null);
            Assert.Equal(new[] { 12L, 11L }, screen.OrderItems.Select(o => o.ExchangeOrderId));

            screen.SelectedWorker = null;
            // Pay mode ID 1 matches only order 13, the one built with pay id 1.
            screen.SelectedPayMode = new PosPayMode { ID = 1 };
            screen.SearchCommand.Execute(null);
            Assert.Equal(new[] { 13L }, screen.OrderItems.Select(o => o.ExchangeOrderId));

            screen.SelectedPayMode = null;
            // With two rows a page, page 2 holds the third order, 11. The summary still covers all
            // three: 100 + 200 + 100 = 400 points and 5 + 0 + 5 = 10m.
            screen.PageSize = 2;
            screen.PageChangedCommand.Execute(2);
            Assert.Equal(new[] { 11L }, screen.OrderItems.Select(o => o.ExchangeOrderId));
            Assert.Equal((3, 400, 10m), (screen.TotalCount, screen.SummaryItem.PointSpent, screen.SummaryItem.AmountSpent));
        }

        /// <summary>
        /// Creates the order with a single item and marks it paid now, with no channel trade
        /// number.
        /// </summary>
        private void Paid(PointExchangeOrder order, long specId, int points, decimal amount)
        {
            // The item id comes from the order id, so order 3 gets item 31 and ids never collide
            // between orders.
            _service.CreateExchangeOrder(order, new List<PointExchangeOrderItem> { Item(order.Id * 10 + 1, order, specId, points, amount) });
            _service.SetExchangePaySuccess(order.Id, DateTime.Now);
        }

        /// <summary>
        /// An exchange order of the logged-in store and cashier, taken now in the shift, as the
        /// exchange screen begins it (not yet paid).
        /// </summary>
        private static PointExchangeOrder Order(long id, string mobile, int points, decimal amount, string payName, long payId)
        {
            // Member fields come from the id: order 3 gets MemberId 9303, MemberNo "M9303" and
            // OrderNo "PE3". A non-zero pay id is written as two digits, so 3 gives PayMethodSign
            // "03".
            return new PointExchangeOrder
            {
                Id = id,
                TenantId = ShareData.TenantId,
                StoreId = ShareData.StoreId,
                ShiftId = ShiftId,
                PosNo = ShareData.posNo,
                OrderNo = "PE" + id,
                MemberId = 9300 + id,
                MemberName = "会员" + id,
                MemberMobile = mobile,
                MemberNo = "M" + (9300 + id),
                MemberCardNo = "C" + id,
                PointSpent = points,
                ReceivableAmount = amount,
                SaleTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                PayMethodId = payId,
                PayMethodSign = payId == 0 ? null : payId.ToString("00"),
                PayMethodName = payName,
                TradeStatus = TradeStatus.Opening,
                CreateUserId = ShareData.UserId,
                CreateUserName = ShareData.UserName
            };
        }

        /// <summary>
        /// One unit of the given spec. Tenant, store and shift are copied from the order, and
        /// ExchangeOrderId links the item back to it.
        /// </summary>
        private static PointExchangeOrderItem Item(long id, PointExchangeOrder order, long specId, int points, decimal amount)
        {
            return new PointExchangeOrderItem
            {
                Id = id,
                TenantId = order.TenantId,
                StoreId = order.StoreId,
                ShiftId = order.ShiftId,
                ExchangeOrderId = order.Id,
                SpecId = specId,
                ProductName = specId == TowelSpec ? "毛巾" : "水杯",
                ExchangeQuantity = 1,
                PointSpent = points,
                AmountSpent = amount
            };
        }

        /// <summary>
        /// The product as pos.db would hold it, with barcode "690000" + specId. Its keyword is
        /// filled in by SQL after the insert.
        /// </summary>
        private static ProductInfoDto Product(long specId, string name, string mnemonic)
        {
            return new ProductInfoDto
            {
                Id = specId,
                StoreId = ShareData.StoreId,
                ProductId = specId,
                SpecId = specId,
                pName = name,
                MnemonicCode = mnemonic,
                BarCode = "690000" + specId,
                CreateDate = DateTime.Now,
                ModifyDate = DateTime.Now
            };
        }
    }
}
