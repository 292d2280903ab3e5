/*
 * Drives the cashier's shift through opening, closing and upload, and checks the reports, over the
 * local pos.db and the back-end server each test starts. A shift is opened per cashier by
 * GetOrAddShift and closed with takings rows and product rows. It then stays listed for upload,
 * counting failed tries, until the Upload helper hands it over. The change-shift test runs the
 * same path through ShiftViewModel, with orders sold on the sell screen's view model, a refund and
 * a receipt printer writing to a file. The remaining tests seed discount rows or back-end sale
 * lines and check the figures the report and statistics services derive from them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Interop.SysHosting;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Text;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.SaleOrder;
using MiveDor.Cashier.Model.Statistical;
using MiveDor.Cashier.Print;
using MiveDor.Cashier.Service.HttpRequest;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.ServerApi;
using MiveDor.Cashier.Service.ServerApi.Member;
using MiveDor.Cashier.Service.Shift;
using MiveDor.Cashier.Service.Store;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.Service.Sys.Print;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Shift
{
    /// <summary>
    /// Job 10: shift and reports. The cashier's shift over pos.db (ShiftService: opened at login,
    /// closed with its takings, handed over to the back end as SaleOrderUploader.UploadShifts
    /// does), the change of shift of the change-shift screen (ShiftViewModel.ChangeShift: the
    /// takings of the shift's orders saved, the shift ticket printed, the shift uploaded), the
    /// daily report's promotion summary of the orders in pos.db
    /// (SaleOrderReportService), and the statistics the back end computes (StatisticalService).
    /// </summary>
    [Collection("Program")]
    public class ShiftTests : IDisposable
    {
        private readonly BackEndServer _server = BackEnd.Start();
        private readonly ShiftService _shiftService = new ShiftService();
        /// <summary>
        /// Device details stored on every shift opened here; the first test checks DeviceId on the
        /// shift it opens.
        /// </summary>
        private readonly LocalInfo _localInfo = new LocalInfo { DeviceId = "TEST-DEVICE-0001", ComputerName = "TEST-POS", Ip = "127.0.0.1" };

        public ShiftTests()
        {
            BackEnd.Login(_server).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            OrderViewModel.Instance.DropOrder();
            // The printer, the ticket settings, the print-goods flag and the login info are global
            // and are set by the change-shift test. They are reset here so other test classes of
            // the Program collection start without them.
            PrintManager.Instance.CurPrinterObject = null;
            new DictionaryService().DeleteByKey("tickets");
            new DictionaryService().DeleteByKey("IsPrintShiftGoods");
            Pos.Instance.LoginResultInfo = null;
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public void A_cashier_keeps_one_open_shift_until_it_is_closed_and_handed_over()
        {
            // Two calls with the same login and worker must return the same open shift, while a
            // different user gets a shift of its own.
            var login = Login(7701);
            var worker = new PosWorker { ID = 7701, Uno = "0701", Uname = "张三" };

            var shift = _shiftService.GetOrAddShift(login, worker, _localInfo, out var isNew);
            Assert.True(isNew);
            // A new shift starts open (Status 0), carrying the worker, the login's store and the
            // LocalInfo device. Its No begins with today's date as yyMMdd.
            Assert.Equal((7701L, "张三", 0, BackEnd.StoreId, "TEST-DEVICE-0001"), (shift.WorkerID, shift.Workername, shift.Status, shift.StoreID, shift.DeviceId));
            Assert.StartsWith(DateTime.Today.ToString("yyMMdd"), shift.No);
            var again = _shiftService.GetOrAddShift(login, worker, _localInfo, out isNew);
            Assert.False(isNew);
            Assert.Equal(shift.ID, again.ID);
            var other = _shiftService.GetOrAddShift(Login(7702), new PosWorker { ID = 7702, Uname = "李四" }, _localInfo, out isNew);
            Assert.True(isNew);
            Assert.NotEqual(shift.ID, other.ID);

            // the hand-over: the shift closed with its takings by pay mode and its products
            shift.Status = 1;
            // Closing means Status 1 plus a close time and ShiftAmount. Here 130 is the 150.00
            // taken in less the 20.00 of the PayDirection -1 row.
            shift.Shifttime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            shift.ShiftAmount = 130m;
            _shiftService.SaveShift(shift,
                new List<ShiftItem>
                {
                    new ShiftItem { PaymentMethodName = "现金", PayDirection = 1, Quantity = 3, Amount = 150m },
                    new ShiftItem { PaymentMethodName = "现金", PayDirection = -1, Quantity = 1, Amount = 20m }
                },
                new List<ShiftProductItem> { new ShiftProductItem { SpecId = 2001, ProductName = "可口可乐", Quantity = 4, Price = 3.5m, Amount = 14m } });

            // SaveShift stamps each item with the shift's ID, store and tenant, which the next
            // assertion checks. The items come back in the order they were saved.
            var items = _shiftService.GetShiftItemsByShiftId(shift.ID);
            Assert.Equal(new[] { 150m, 20m }, items.Select(i => i.Amount));
            Assert.All(items, i => Assert.Equal((shift.ID, BackEnd.StoreId, ProductCatalog.TenantId), (i.ShiftId, i.StoreId, i.TenantId)));
            Assert.Equal("可口可乐", Assert.Single(_shiftService.GetShiftProductItems(shift.ID)).ProductName);
            // Only the closed shift is due for upload; the other cashier's open shift is not
            // listed.
            Assert.Equal(new[] { shift.ID }, _shiftService.GetShiftLogsForUpload().Select(s => s.ID));

            // handed over to the back end as SaleOrderUploader.UploadShifts does: a refused upload
            // is tried again later
            _server.Data.Report.ShiftUploadRefusal = "服务繁忙";
            // The server refuses, so Upload raises the shift's try count to 1 and the shift stays
            // in the upload list.
            Upload();
            Assert.Equal(1, _shiftService.GetShiftLogsForUpload().Single().Trycount);
            _server.Data.Report.ShiftUploadRefusal = null;
            // With the refusal cleared the same shift goes through and is marked uploaded, leaving
            // nothing to upload.
            Upload();
            Assert.Empty(_shiftService.GetShiftLogsForUpload());
            var ticket = Assert.Single(_server.Data.Report.ShiftTickets);
            // The server received the shift's number, its 130.00 amount and both takings rows.
            Assert.Equal((shift.No, 130m, 2), ((string)ticket["shiftNo"], (decimal)ticket["shiftAmount"], ticket["shiftItems"].AsArray().Count));

            // the next login opens a new shift
            Assert.NotEqual(shift.ID, _shiftService.GetOrAddShift(login, worker, _localInfo, out isNew).ID);
            // The earlier shift is closed, so GetOrAddShift no longer returns it; isNew confirms
            // the shift just returned was created rather than found.
            Assert.True(isNew);
        }

        [Fact]
        public void Change_of_shift_saves_the_takings_of_the_shifts_paid_orders_less_refunds_prints_and_uploads_the_shift()
        {
            // the till after login (Pos.LoadData): the uploader, the shift, the ticket types, a
            // receipt printer writing to a file
            SaleOrderUploader.Instance.Start();
            // a shift of its own: the one the cashier sold in in other tests is taken as handed over
            var earlier = _shiftService.GetCurrentShiftLogByUser(BackEnd.StoreId, ShareData.UserId);
            // A shift the same user left open would otherwise be returned again by GetOrAddShift
            // and mix earlier sales into these takings. Closing it and marking it uploaded also
            // keeps it out of the upload list.
            if (earlier != null)
            {
                earlier.Status = 1;
                _shiftService.SetShiftUploaded(earlier);
            }

            Checkout.PrepareStore();
            Checkout.ClearProducts();
            Checkout.PutProduct(101, 1101, "6901234567890", "可口可乐", 3.5m);
            Checkout.PutProduct(102, 1102, "6909876543210", "乐事薯片", 8m);
            // A member with 20.00 on the card, who pays 5.00 of the second order.
            _server.Data.Members.Add(new JsonObject { ["id"] = 8201, ["memberNo"] = "M8201", ["mobile"] = "13900000201", ["mname"] = "王会员", ["mstatus"] = "1", ["balanceAmount"] = 20, ["giftAmount"] = 0, ["totalBalanceAmount"] = 20 });
            // The ticket's 门店 line prints this store name.
            Pos.Instance.LoginResultInfo = new LoginResultModel { storeName = "一号店", storeId = BackEnd.StoreId, posNo = "POS0001" };
            TicketTypeViewModel.LoadTicketsSettingWithCompensation();
            // The receipt printer is a driver port whose port name is a new file, so everything
            // printed lands in that file for the ticket checks. The brand is picked by name from
            // the supported brands.
            var printerFile = Path.Combine(TestDataFolder.Root, Guid.NewGuid().ToString("N") + ".prn");
            var brand = new ReceiptPrintService().GetSupportedBrands().Single(o => o.BrandName == "佳傅");
            PrintManager.Instance.CurPrinterObject = new PrinterObject { Id = 1, BrandId = brand.BrandId, BrandName = brand.BrandName, PrintMethodName = brand.PrintMethodName, PortType = PortType.DRIVE, COM_PORT_NAME = printerFile, PageType = PagerType._58mmTicket };
            // The current shift that every order and refund below is booked to.
            var shift = Checkout.Shift;

            // two cokes for 10.00 cash; a coke and chips, 5.00 from the member's card and 6.50 cash;
            // one coke of the first order given back (3.50 cash); an order left unpaid
            var first = Sell(null, ("6901234567890", 2, 10m, "02"));
            // The member is found by member number. The 5.00 card payment is made through the
            // member API before the sale whose card pay records it.
            var member = new MemberApi().SearchMemberByKeyword("M8201");
            new MemberApi().MemberCardPay(member.id, 5m, "", 0, "", false, 0, 0);
            Sell(member, ("6901234567890", 1, 5m, "03"), ("6909876543210", 1, 6.5m, "02"));
            var orders = new SaleOrderService();
            // The first order's only line holds the two units of the 3.50 product; one of them is
            // refunded on the same shift.
            var coke = orders.GetRefundModelsByOrderId(first.OrderID).Single();
            new OrderRefunder().Refund(orders.GetSharedEntireOrderByOrderId(first.OrderID),
                new List<ImpactRefundItem> { new ImpactRefundItem { OriginalOrderItemId = coke.Id, RefundQuantity = 1, SpecId = 1101 } },
                new StoreService().GetCurrentWarehouse(), ShareData.DeviceInfo, shift, "质量问题");
            // An unpaid order on the same shift with a 50.00 cash row whose Status is 0. The 15.00
            // takings below show that neither is counted.
            new EntityBaseDAL<PosOrder>().Insert(new PosOrder { Id = 9200001, Orderno = "NO9200001", StoreID = BackEnd.StoreId, TenantID = ProductCatalog.TenantId, ShiftID = shift.ID, WorkerId = ShareData.UserId, Paymentstatus = TradeStatus.NotPaid });
            new EntityBaseDAL<PosOrderPay>().Insert(new PosOrderPay { Id = 9200002, OrderID = 9200001, No = "02", Name = "现金", Status = 0, Amount = 50m, ShiftId = shift.ID });

            // the change-shift screen shows the shift's takings and goods sold so far, then its
            // command changes shift (without its confirmation and the logout); the shift's goods
            // are to be printed
            new UserService().SavePrintShiftGoods(true);
            // InitShift(false) loads the shift's figures for the screen. The 15.00 is cash 13.50
            // plus card 5.00, less the 3.50 refund.
            var screen = new ShiftViewModel();
            screen.InitShift(false);
            Assert.Equal(15m, screen.TotalAmount);
            // Goods are net of refunds: three units of the 3.50 product were sold and one was
            // given back, leaving 2. Row order is not fixed, so both sides are sorted.
            Assert.Equal(new[] { ("可口可乐", 2m), ("乐事薯片", 1m) }.OrderBy(o => o.ToString()),
                screen.ShiftProductItems.Select(o => (o.ProductName, o.Quantity)).OrderBy(o => o.ToString()));
            screen.ChangeShift();

            var items = _shiftService.GetShiftItemsByShiftId(shift.ID);
            // Cash income counts 2 orders for 13.50. That is 7.00 for the first order, although
            // 10.00 was tendered, plus 6.50 of the second. The refund is a separate Expense row.
            Assert.Equal(new[] { ("Income", "现金", 2, 13.5m), ("Income", "会员卡", 1, 5m), ("Expense", "现金", 1, 3.5m) }.OrderBy(o => o.ToString()),
                items.Select(o => (o.BusinessType, o.PaymentMethodName, o.Quantity, o.Amount)).OrderBy(o => o.ToString()));
            // Product amounts are net too: 2 × 3.50 = 7.00 for the first product and 1 × 8.00 for
            // the second.
            Assert.Equal(new[] { ("可口可乐", 2m, 7m), ("乐事薯片", 1m, 8m) }.OrderBy(o => o.ToString()),
                _shiftService.GetShiftProductItems(shift.ID).Select(o => (o.ProductName, o.Quantity, o.Amount)).OrderBy(o => o.ToString()));
            // ChangeShift closes the stored shift with Status 1, the 15.00 takings, a close time,
            // and first and last deal times of today in order.
            var closed = new EntityBaseDAL<PosShiftLog>().GetById(shift.ID);
            Assert.Equal((1, 15m), (closed.Status, closed.ShiftAmount));
            Assert.False(string.IsNullOrEmpty(closed.Shifttime));
            Assert.StartsWith(DateTime.Today.ToString("yyyy-MM-dd"), closed.Firstdealtime);
            Assert.True(string.CompareOrdinal(closed.Firstdealtime, closed.Enddealtime) <= 0);

            // the shift ticket, printed as its ticket type is ticked
            var lines = Regex.Replace(CharsetUtil.GB18030.GetString(File.ReadAllBytes(printerFile)), "\u001b(@|[!a].)", "")
                .Split('\n').Select(o => string.Join(" ", o.Split(new[] { ' ', '\u3000' }, StringSplitOptions.RemoveEmptyEntries))).ToList();
            // The printed file was decoded as GB18030. The ESC @ command and the two-byte ESC !
            // and ESC a commands were removed, and runs of plain or full-width spaces were
            // collapsed, so each line compares as plain text.
            Assert.Equal("交班对账", lines.First(o => o.Length > 0));
            Assert.Contains("门店：一号店", lines);
            Assert.Contains("交易笔数：3", lines);
            Assert.Contains("退款笔数：1", lines);
            Assert.Contains("现金 2 13.50", lines);
            Assert.Contains("会员卡 1 5.00", lines);
            // The refund prints under its pay mode with a negative amount.
            Assert.Contains("现金(退款) 1 -3.50", lines);
            // the goods sold, though the shift has no member business
            Assert.DoesNotContain("充值明细", lines);
            // SkipWhile stops at the 商品对账 heading, Skip(2) passes the heading and the line after
            // it, and the next two lines are the goods, in either order.
            Assert.Equal(new[] { "可口可乐 2 7.00", "乐事薯片 1 8.00" }.OrderBy(o => o), lines.SkipWhile(o => o != "商品对账").Skip(2).Take(2).OrderBy(o => o));

            // handed over to the back end before the screen logs out
            var ticket = Assert.Single(_server.Data.Report.ShiftTickets, t => (long)t["id"] == shift.ID);
            // ChangeShift uploaded the shift itself. Its ticket on the server carries the shift
            // number, the 15.00 amount and the three takings rows.
            Assert.Equal((shift.No, 15m, 3), ((string)ticket["shiftNo"], (decimal)ticket["shiftAmount"], ticket["shiftItems"].AsArray().Count));
            Assert.Empty(_shiftService.GetShiftLogsForUpload());

            // the next login opens the next shift (Pos.LoadData)
            ShiftViewModel.EnsureShift(new LoginResultModel { userId = ShareData.UserId, userName = BackEnd.UserName, storeId = BackEnd.StoreId, posNo = "POS0001", tenantId = ProductCatalog.TenantId });
            Assert.NotEqual(shift.ID, Checkout.Shift.ID);
            Assert.Equal(0, Checkout.Shift.Status);
        }

        [Fact]
        public void The_daily_report_sums_the_discounts_of_the_stores_paid_orders_in_the_period()
        {
            // orders of the report's day (fixed, apart from the other tests' orders)
            AddOrder(9100001, "2024-03-01 10:00:00", (PreferentialType.Member, 5m), (PreferentialType.WholeDiscount, 10m));
            // Counted: the first two paid orders of this store inside the day.
            AddOrder(9100002, "2024-03-01 18:30:00", (PreferentialType.Member, 5m));
            // Left out: an unpaid order, a paid order of store 9999 and an order finished the
            // evening before. Each carries a 100.00 member discount that would show in the totals
            // if it were counted.
            AddOrder(9100003, "2024-03-01 11:00:00", TradeStatus.NotPaid, BackEnd.StoreId, (PreferentialType.Member, 100m));
            AddOrder(9100004, "2024-03-01 11:00:00", TradeStatus.Paid, 9999, (PreferentialType.Member, 100m));
            AddOrder(9100005, "2024-02-29 23:00:00", (PreferentialType.Member, 100m));

            var summary = new SaleOrderReportService().GetOrderPromotionsWithSummary("2024-03-01 00:00:00", "2024-03-01 23:59:59");

            // Percent is text ending in %, so the sign is trimmed before parsing.
            var byType = summary.ToDictionary(s => s.PromotionType, s => (s.PromotionAmount, s.Count, Percent: decimal.Parse(s.Percent.TrimEnd('%'))));
            // Member discount is 5.00 + 5.00 = 10.00 over 2 rows, and whole-order discount is
            // 10.00 over 1 row. Each is 10 / 20 = 50% of the total.
            Assert.Equal((10m, 2, 50m), byType[PreferentialType.Member]);
            Assert.Equal((10m, 1, 50m), byType[PreferentialType.WholeDiscount]);
            // The totals, read from the first summary row, count discount rows, not orders: 3 rows
            // over 2 orders, 20.00 in all.
            Assert.Equal((20m, 3), (summary[0].TotalPromotionAmount, summary[0].TotalCount));
            // The next day has none of these orders, so its summary is empty.
            Assert.Empty(new SaleOrderReportService().GetOrderPromotionsWithSummary("2024-03-02 00:00:00", "2024-03-02 23:59:59"));
        }

        [Fact]
        public async Task Statistics_show_the_back_ends_takings_and_sales_ranking_of_the_period()
        {
            var today = DateTime.Today;
            var report = _server.Data.Report;
            // Sale lines go straight into the server's report data with store, order number, time,
            // product, category, quantity and amount. S1's first line also carries a 0.50
            // discount.
            report.PutSaleLine(BackEnd.StoreId, "S1", today.ToString("yyyy-MM-dd 09:00:00"), "可口可乐", "饮料", 3, 10.5m, 0.5m);
            report.PutSaleLine(BackEnd.StoreId, "S1", today.ToString("yyyy-MM-dd 09:00:00"), "薯片", "零食", 1, 6m);
            report.PutSaleLine(BackEnd.StoreId, "S2", today.ToString("yyyy-MM-dd 10:00:00"), "可口可乐", "饮料", 2, 7m);
            // A refund line, flagged by name.
            report.PutSaleLine(BackEnd.StoreId, "R1", today.ToString("yyyy-MM-dd 11:00:00"), "可口可乐", "饮料", 1, 3.5m, refund: true);
            report.PutSaleLine(BackEnd.StoreId, "S0", today.AddDays(-40).ToString("yyyy-MM-dd 09:00:00"), "薯片", "零食", 9, 54m);
            report.PutSaleLine(9999, "X1", today.ToString("yyyy-MM-dd 09:00:00"), "薯片", "零食", 9, 54m);

            // as CollectionInfoViewModel asks for today
            var statistics = new StatisticalService();
            var info = new SaleInfo { StoreId = BackEnd.StoreId, CurrentDate = today.ToString("yyyy-MM-dd 23:59:59"), ReportType = "day", SalesType = "product" };
            var business = await statistics.GetDoBusinessInfo(info);
            var income = business.OperatingIncome;
            // Takings of 23.50 are S1 (10.50 + 6.00) plus S2 (7.00), two orders. The refund is
            // reported apart, 3.50 in one return, and is not subtracted. The discount is S1's
            // 0.50.
            Assert.Equal((23.5m, 2, 3.5m, 1, 0.5m), (income.ReceivedAmount, income.SalesNumber, income.RefundAmount, income.ReturnNumber, income.DiscountAmount));

            var byProduct = await statistics.GetSalesInfo(info);
            // By product the refund is netted: the 3.50 product sold 3 + 2 − 1 = 4 units for 10.50
            // + 7.00 − 3.50 = 14.00, and the other sold 1 unit for 6.00.
            Assert.Equal(new[] { ("可口可乐", 4m, 14m), ("薯片", 1m, 6m) }, byProduct.Select(p => (p.ProductName, p.SalesQuantity, p.PaidAmount)));
            // The top product's share is by amount: 14.00 / (14.00 + 6.00) = 0.7.
            Assert.Equal(0.7m, byProduct[0].SalesPercentage);

            info.SalesType = "category";
            var byCategory = await statistics.GetSalesInfo(info);
            // The same lines grouped by category.
            Assert.Equal(new[] { "饮料", "零食" }, byCategory.Select(c => c.CategoryName));
        }

        [Fact]
        public async Task Statistics_of_yesterday_show_the_takings_of_the_day_before()
        {
            // Yesterday holds one sale line; the day before it and today each hold another that
            // must not count.
            var yesterday = DateTime.Today.AddDays(-1);
            var report = _server.Data.Report;
            report.PutSaleLine(BackEnd.StoreId, "Y1", yesterday.ToString("yyyy-MM-dd 09:00:00"), "可口可乐", "饮料", 2, 7m);
            report.PutSaleLine(BackEnd.StoreId, "Y0", yesterday.AddDays(-1).ToString("yyyy-MM-dd 09:00:00"), "薯片", "零食", 1, 6m);
            report.PutSaleLine(BackEnd.StoreId, "T1", DateTime.Today.ToString("yyyy-MM-dd 09:00:00"), "薯片", "零食", 3, 18m);

            // the statistics screen's 昨日
            var screen = new CollectionInfoViewModel(null);
            screen.QueryOrderDetailCommand.Execute(DateTypeEnum.Yesterday);

            var watch = System.Diagnostics.Stopwatch.StartNew();
            // The command fills RankingModels later, so the test polls every 20 ms for up to 10
            // seconds before asserting.
            while (screen.RankingModels == null && watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                await Task.Delay(20);
            }

            Assert.Equal(yesterday.ToString("yyyy-MM-dd"), screen.DateTitle);
            // Only Y1 counts: 7.00 in one order, shown with the 笔 suffix.
            Assert.Equal(("7.00", "1笔"), (screen.SalesAmount, screen.SalesNumb));
            Assert.Equal("可口可乐", Assert.Single(screen.RankingModels).Name);
        }

        [Fact]
        public void Offline_statistics_show_the_takings_before_refunds_and_the_net_after_them()
        {
            Checkout.PrepareStore();
            Checkout.ClearProducts();
            Checkout.PutProduct(101, 1101, "6901234567890", "可口可乐", 3.5m);
            var sale = Sell(null, ("6901234567890", 2, 7m, "02"));
            var orders = new SaleOrderService();
            var coke = orders.GetRefundModelsByOrderId(sale.OrderID).Single();
            new OrderRefunder().Refund(orders.GetSharedEntireOrderByOrderId(sale.OrderID),
                new List<ImpactRefundItem> { new ImpactRefundItem { OriginalOrderItemId = coke.Id, RefundQuantity = 1, SpecId = 1101 } },
                new StoreService().GetCurrentWarehouse(), ShareData.DeviceInfo, Checkout.Shift, "质量问题");

            // the statistics screen's 今日 with the till offline: figures from the orders in pos.db
            GlobalData.Instance.IsOnline = false;
            // With IsOnline false the screen takes its figures from pos.db. Here it is built with
            // the product category service resolved from the container.
            var screen = new CollectionInfoViewModel(GlobalContainer.Resolve<Product.Core.Interfaces.IProductCategoryService>());
            screen.QueryOrderDetailCommand.Execute(DateTypeEnum.Today);

            var sales = decimal.Parse(screen.SalesAmount, System.Globalization.CultureInfo.InvariantCulture);
            var refunds = decimal.Parse(screen.ReturnAmount, System.Globalization.CultureInfo.InvariantCulture);
            var net = decimal.Parse(screen.NetProfit, System.Globalization.CultureInfo.InvariantCulture);
            // pos.db also holds other tests' orders of today, so refunds are only checked against
            // a lower bound and net against sales minus refunds.
            Assert.True(refunds >= 3.5m);
            Assert.Equal(sales - refunds, net);
        }

        /// <summary>
        /// A sale as the sell screen makes it (OrderViewModel): the lines (barcode, quantity), each
        /// paid by its pay mode, settled.
        /// </summary>
        private static EntireOrder Sell(QueryMemberModel member, params (string Barcode, decimal Quantity, decimal Pay, string PayMode)[] lines)
        {
            var order = OrderViewModel.Instance;
            order.StartWith(Checkout.NewOrder());
            // The member is applied before any line is added.
            if (member != null)
            {
                order.ApplyOrderMember(member);
            }

            foreach (var line in lines)
            {
                order.AddOrderItem(new ProductService().GetProductModelsByBarcode(line.Barcode, true, EnumShowMode.Pay, false).Single(), 0, WeightStatus.Stable);
                // Lines of quantity 1 are left as added; other quantities are set on the line just
                // selected.
                if (line.Quantity != 1)
                {
                    order.ChangeQuantity(order.SelectedOrderItem, line.Quantity, null);
                }
            }

            // Each line brings one payment. Pay mode 03 is drawn from the member's card through
            // BuildMemberCardPay, and any other goes through BuildCashPayDetail.
            foreach (var line in lines)
            {
                var payMode = Pos.Instance.GetPayMethods().Single(o => o.Pmsign == line.PayMode);
                order.AddPayment(line.PayMode == "03" ? OrderBuilder.BuildMemberCardPay(member, payMode, line.Pay) : OrderBuilder.BuildCashPayDetail(payMode, line.Pay));
            }

            // FinishOrderSuccess settles and returns the order; OnOrderSuccessComplete then runs
            // the sell screen's after-sale step before the order is returned.
            var settled = order.FinishOrderSuccess(true);
            order.OnOrderSuccessComplete();
            return settled;
        }

        private void Upload()
        {
            // Each shift listed for upload is sent with its takings rows. An accepted upload marks
            // the shift uploaded, while a false answer raises its try count so it stays listed.
            var orderApi = new OrderApi();
            foreach (var shiftLog in _shiftService.GetShiftLogsForUpload())
            {
                try
                {
                    if (orderApi.UploadShiftLog(shiftLog, _shiftService.GetShiftItemsByShiftId(shiftLog.ID)))
                    {
                        _shiftService.SetShiftUploaded(shiftLog);
                    }
                    else
                    {
                        _shiftService.IncreaseTryCount(shiftLog);
                    }
                }
                catch (ServiceException)
                {
                    // a refusal the program's HTTP layer raises
                    _shiftService.IncreaseTryCount(shiftLog);
                }
            }
        }

        private static LoginResultModel Login(long userId)
        {
            // A login of the given user at the test store and tenant; only the user fields differ
            // between calls.
            return new LoginResultModel
            {
                userId = userId,
                userName = "cashier" + userId,
                storeId = BackEnd.StoreId,
                storeCode = "S3001",
                posNo = "POS0001",
                tenantId = ProductCatalog.TenantId
            };
        }

        private static void AddOrder(long id, string finishDate, params (PreferentialType Type, decimal Amount)[] preferentials)
        {
            // Paid and of the test store, unless the longer overload is used.
            AddOrder(id, finishDate, TradeStatus.Paid, BackEnd.StoreId, preferentials);
        }

        private static void AddOrder(long id, string finishDate, TradeStatus status, long storeId, params (PreferentialType Type, decimal Amount)[] preferentials)
        {
            // One order row, then one discount row per preferential, each tied to the order id and
            // store.
            new EntityBaseDAL<PosOrder>().Insert(new PosOrder { Id = id, Orderno = "NO" + id, StoreID = storeId, TenantID = ProductCatalog.TenantId, Paymentstatus = status, Finishdate = finishDate });
            var dal = new EntityBaseDAL<OrderPreferential>();
            foreach (var preferential in preferentials)
            {
                dal.Insert(new OrderPreferential { OrderId = id, StoreId = storeId, PreferentialType = preferential.Type, PreferentialAmount = preferential.Amount });
            }
        }
    }
}
