using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Client.Business.Print;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Client.ViewModels.Goods;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Text;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Print;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.Service.Sys.Print;
using MiveDor.Cashier.Service.Sys.Setting;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Printing
{
    /// <summary>
    /// Job 7: receipts built by the program's receipt template (PayTicket with the receipt settings
    /// ReceiptSettingService gives) and shift tickets, turned into ESC/POS by PrintManager and the
    /// printer class of a driver printer brand (PosDriverPrint); the receipt and cash box of a sale
    /// as it finishes (OrderViewModel.FinishOrderSuccess, OrderPrint) and of a refund (the refund
    /// screen). The printer is this machine's file (the TSC driver's file mode off Windows), so the
    /// test reads the bytes the printer gets.
    /// </summary>
    [Collection("Program")]
    public class ReceiptPrintingTests : IDisposable
    {
        private static readonly byte[] OpenDrawer = { 27, 112, 0, 60, 120, 27, 112, 1, 60, 120 };

        private readonly BackEndServer _server = BackEnd.Start();
        private readonly SaleConfig _saleConfig = GlobalObject.SaleConfig;
        private readonly string _printerFile = Path.Combine(TestDataFolder.Root, Guid.NewGuid().ToString("N") + ".prn");

        public ReceiptPrintingTests()
        {
            BackEnd.Login(_server).GetAwaiter().GetResult();
            // A receipt printer as the printer settings add one: a brand that prints through the
            // printer's driver, named by this machine's printer (here a file), 58 mm paper.
            var brand = new ReceiptPrintService().GetSupportedBrands().Single(o => o.BrandName == "佳傅");
            PrintManager.Instance.CurPrinterObject = new PrinterObject
            {
                Id = 1,
                BrandId = brand.BrandId,
                BrandName = brand.BrandName,
                PrintMethodName = brand.PrintMethodName,
                PortType = PortType.DRIVE,
                COM_PORT_NAME = _printerFile,
                PageType = PagerType._58mmTicket,
                Usage = ReceiptPrinterUsage.CustomerReceipt
            };
        }

        public void Dispose()
        {
            OrderViewModel.Instance.DropOrder();
            new DictionaryService().DeleteByKey("payParament");
            GlobalObject.SaleConfig = _saleConfig;
            PrintManager.Instance.CurPrinterObject = null;
            PrintManager.Instance.TicketTemplate = null;
            new DictionaryService().DeleteByKey("TicketTeplate");
            new DictionaryService().DeleteByKey("tickets");
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public void A_sale_receipt_prints_the_store_the_items_each_on_its_own_line_the_totals_and_payments_in_GB18030()
        {
            var template = new ReceiptSettingService().GetReceiptSettingForUse();

            var result = PayTicketViewModel.Print(Sale(), template, false, false, false, false);

            Assert.True(result.Item1, result.Item2);
            var bytes = File.ReadAllBytes(_printerFile);
            var lines = Lines(bytes);
            // the store name and the ticket type head the receipt, centred and double size
            Assert.Equal("一号店", lines[0]);
            Assert.Equal("结账单", lines[1]);
            Assert.Contains(Esc("27,33,48,27,97,1") + "     一号店     ", CharsetUtil.GB18030.GetString(bytes));
            Assert.Contains("流水号：7", lines);
            Assert.Contains("单号：SO20260801001", lines);
            Assert.Contains("收银员：[收银员一]", lines);
            Assert.Contains("销售时间：2026-08-01 10:00:00", lines);
            // an item's name, then its quantity, sale price and amount on the next line
            Assert.Equal(new[] { "1.000", "5.5", "5.50" }, Words(lines[lines.IndexOf("苹果") + 1]));
            Assert.Equal(new[] { "2.000", "10", "20.00" }, Words(lines[lines.IndexOf("牛奶") + 1]));
            Assert.Contains("共3件商品", lines);
            AssertRow(lines, "原价金额：", "25.50");
            AssertRow(lines, "优惠金额：", "-1.50");
            AssertRow(lines, "实付金额：", "24.00");
            AssertRow(lines, "现金：", "30.00");
            AssertRow(lines, "找", "零：", "6.00");
            // Chinese goes out in GB18030 (一号店 = D2 BB BA C5 B5 EA)
            Assert.True(Contains(bytes, new byte[] { 0xD2, 0xBB, 0xBA, 0xC5, 0xB5, 0xEA }));
        }

        [Fact]
        public async Task A_reprint_of_a_stored_order_is_marked_as_such_and_leaves_the_tills_template_alone()
        {
            // after login the till takes the receipt template to use (Pos.LoadData)
            PrintManager.Instance.TicketTemplate = new ReceiptSettingService().GetReceiptSettingForUse();
            Pos.Instance.Data.ProductShowInfo = new ProductSettingService().GetProductShowInfo();
            var order = Sale();
            var orders = new SaleOrderService();
            orders.SaveOrder(order.OrderInfo);
            orders.SaveOrderItems(order.OrderItems);
            orders.SaveOrderPays(order.OrderPays);

            new OrderPrint().AgainPrint(order.OrderInfo.Id);

            var lines = await PrintedLines();
            Assert.Equal("一号店", lines[0]);
            Assert.Equal("称重订单(补打)", lines[1]);
            Assert.Contains("单号：SO20260801001", lines);
            Assert.Equal(new[] { "2.000", "10", "20.00" }, Words(lines[lines.IndexOf("牛奶") + 1]));
            Assert.False(PrintManager.Instance.TicketTemplate.IsReprinting);
            Assert.Equal("结账单", ((PayTicket)PrintManager.Instance.TicketTemplate).OrderType);
        }

        [Fact]
        public void A_receipt_template_saved_on_this_till_is_used_and_its_unticked_lines_are_left_out()
        {
            var settings = new ReceiptSettingService();
            var template = settings.GetDefaultReceipt();
            template.Contents.Single(o => o.TicketKeyType == TicketKeyType.OrderNo).IsChecked = false;
            template.Contents.Single(o => o.TicketKeyType == TicketKeyType.BarCode).IsChecked = true;
            settings.SaveLocalReceiptSetting(template);

            var result = PayTicketViewModel.Print(Sale(), settings.GetReceiptSettingForUse(), false, false, false, false);

            Assert.True(result.Item1, result.Item2);
            var lines = Lines(File.ReadAllBytes(_printerFile));
            Assert.DoesNotContain(lines, o => o.StartsWith("单号"));
            Assert.Contains("苹果(6901234567890)", lines);
            Assert.Contains("收银员：[收银员一]", lines);
        }

        [Fact]
        public void A_qr_code_row_stores_as_many_bytes_as_its_text_sends()
        {
            var rows = new PrintContentParse { RowTemplateDatas = new List<RowTemplate> { new RowTemplate { ControlType = ControlType.QrCode, Content = "会员码" } } };

            var qrCode = rows.Parse(new PrinterObject()).Single(o => o.Format == RowFormat.QrCode).Content.ToString();

            // GS ( k pL pH 49 80 48: pL counts the 6 GB18030 bytes of 会员码 and the 3 of 49 80 48
            var store = qrCode.IndexOf(Esc("29,40,107"), StringComparison.Ordinal);
            Assert.Equal(9, qrCode[store + 3]);
        }

        [Fact]
        public void A_receipt_starts_by_initialising_the_printer()
        {
            var result = PayTicketViewModel.Print(Sale(), new ReceiptSettingService().GetReceiptSettingForUse(), false, false, false, false);

            Assert.True(result.Item1, result.Item2);
            // ESC @
            Assert.Equal(new byte[] { 27, 64 }, File.ReadAllBytes(_printerFile).Take(2));
        }

        [Fact]
        public void A_receipt_template_whose_only_item_column_is_the_barcode_still_prints_the_receipt()
        {
            var settings = new ReceiptSettingService();
            var template = settings.GetDefaultReceipt();
            template.Contents.Where(o => o.DataSource == DataSource.OrderItemContent).ToList().ForEach(o => o.IsChecked = o.TicketKeyType == TicketKeyType.BarCode);
            settings.SaveLocalReceiptSetting(template);

            var result = PayTicketViewModel.Print(Sale(), settings.GetReceiptSettingForUse(), false, false, false, false);

            Assert.True(result.Item1, result.Item2);
            var lines = Lines(File.ReadAllBytes(_printerFile));
            Assert.Contains("单号：SO20260801001", lines);
            AssertRow(lines, "实付金额：", "24.00");
        }

        [Fact]
        public void A_shift_ticket_prints_when_its_ticket_type_is_ticked_and_is_refused_once_it_is_unticked()
        {
            // after login the till loads the ticket types (Pos.LoadData); shift tickets are ticked
            // by default
            TicketTypeViewModel.LoadTicketsSettingWithCompensation();

            var result = PrintManager.Instance.DoPrint(Shift(), false);

            Assert.True(result.Item1, result.Item2);
            var lines = Lines(File.ReadAllBytes(_printerFile));
            Assert.Equal("交班对账", lines[0]);
            Assert.Contains("门店：一号店", lines);
            Assert.Contains("收银员：收银员一", lines);
            Assert.Contains("末笔：2026-08-01 20:00:00", lines);
            AssertRow(lines, "现金", "12", "360.50");
            AssertRow(lines, "扫码支付", "3", "88.00");
            AssertRow(lines, "备用金", "200.00");
            Assert.Contains("交班备注：无", lines);

            // the cashier unticks shift tickets in the ticket type settings
            var ticketTypes = new TicketTypeViewModel();
            var shiftType = ticketTypes.PrintTicketConfigs.Single(o => o.PrintTicketEnum == PrintTicketEnum.ShiftTicket);
            shiftType.IsChecked = false;
            shiftType.CheckedCommand.Execute(null);
            File.Delete(_printerFile);

            Assert.Equal(Tuple.Create(false, "未选择收银小票类型，请在设置中勾选"), PrintManager.Instance.DoPrint(Shift(), false));
            TicketTypeViewModel.LoadTicketsSettingWithCompensation();
            Assert.False(PrintManager.Instance.DoPrint(Shift(), false).Item1);
            Assert.False(File.Exists(_printerFile));
            // a receipt of a sale is printed whatever is ticked
            Assert.True(PayTicketViewModel.Print(Sale(), new ReceiptSettingService().GetReceiptSettingForUse(), false, false, false, false).Item1);
        }

        [Fact]
        public async Task A_paid_order_prints_its_receipt_and_opens_the_cash_box_unless_the_settings_switch_them_off()
        {
            // the till after login (Pos.LoadData): the store, the receipt template, the ticket
            // types; cash set to open the cash box (pay mode download), a printer that drives it,
            // the cash box settings as the settings screen loads them (CashBoxView)
            Checkout.PrepareStore();
            Checkout.ClearProducts();
            Checkout.PutProduct(101, 1101, "6901234567890", "可口可乐", 3.5m);
            Checkout.PutProduct(102, 1102, "6909876543210", "乐事薯片", 8m);
            PrintManager.Instance.TicketTemplate = new ReceiptSettingService().GetReceiptSettingForUse();
            Pos.Instance.Data.ProductShowInfo = new ProductSettingService().GetProductShowInfo();
            TicketTypeViewModel.LoadTicketsSettingWithCompensation();
            var payModes = new EntityBaseDAL<PosPayMode>();
            var cash = payModes.GetById(1);
            cash.openCashBox = true;
            payModes.UpdateById(cash);
            PrintManager.Instance.CurPrinterObject.OpenCashbox = true;
            var settings = new SettingViewModel(null);
            settings.QueryCashBoxConfig();

            // two colas and chips (15.00), 20.00 in cash, settled as the pay screens settle it
            var sale = Sell(20m);

            var bytes = await Printed(o => EndsWith(o, OpenDrawer));
            var lines = Lines(bytes);
            Assert.Equal("结账单", lines[1]);
            Assert.Contains("单号：" + sale.OrderNo, lines);
            Assert.Equal(new[] { "2.000", "3.5", "7.00" }, Words(lines[lines.IndexOf("可口可乐") + 1]));
            AssertRow(lines, "现金：", "20");
            AssertRow(lines, "找", "零：", "5.00");
            Assert.Single(Occurrences(bytes, OpenDrawer));

            // receipts unticked in the ticket types, the cash box set not to open
            var payTicket = new TicketTypeViewModel().PrintTicketConfigs.Single(o => o.PrintTicketEnum == PrintTicketEnum.PayTicket);
            payTicket.IsChecked = false;
            payTicket.CheckedCommand.Execute(null);
            settings.SaleConfig.CashBoxSelected = "不弹出";
            settings.SaveSaleConfigCommand.Execute();
            File.Delete(_printerFile);
            Sell(15m);
            // the queue prints one job after the other: once the next job is out, the sale's are done
            PrintManager.Instance.TestPrint(PrintManager.Instance.CurPrinterObject, Shift());

            bytes = await Printed(o => Lines(o).Contains("交班对账"));
            Assert.DoesNotContain("结账单", Lines(bytes));
            Assert.Empty(Occurrences(bytes, OpenDrawer));
        }

        [Fact]
        public async Task Goods_returned_without_their_order_print_a_refund_ticket()
        {
            Checkout.PrepareStore();
            Checkout.ClearProducts();
            Checkout.PutProduct(101, 1101, "6901234567890", "可口可乐", 3.5m);
            PrintManager.Instance.TicketTemplate = new ReceiptSettingService().GetReceiptSettingForUse();
            Pos.Instance.Data.ProductShowInfo = new ProductSettingService().GetProductShowInfo();
            TicketTypeViewModel.LoadTicketsSettingWithCompensation();

            // OrderViewModel.FinishNoOrderRefund: the cart turned into a return order, its amount
            // paid back in cash and settled (its cash pay mode is looked up through WPF resource
            // strings there, so it is taken here as the till loaded it)
            var order = OrderViewModel.Instance;
            order.StartWith(Checkout.NewOrder());
            order.AddOrderItem(new ProductService().GetProductModelsByBarcode("6901234567890", true, EnumShowMode.Pay, false).Single(), 0, WeightStatus.Stable);
            order.ChangeQuantity(order.SelectedOrderItem, 2, null);
            order.CurrentEntireOrder.OrderInfo.OrderType = SaleOrderType.Return;
            var amount = order.CurrentEntireOrder.ReceivableAmount;
            order.AddPayment(OrderBuilder.BuildCashPayDetailFully(Pos.Instance.GetPayMethods().Single(o => o.Pmsign == "02"), amount, amount));
            var refund = order.FinishOrderSuccess(true);

            var lines = await PrintedLines();
            Assert.Equal("退款单", lines[1]);
            Assert.Contains("单号：" + refund.OrderNo, lines);
            Assert.Equal(new[] { "-2.000", "3.5", "-7.00" }, Words(lines[lines.IndexOf("可口可乐") + 1]));
            AssertRow(lines, "现金：", "-7.00");
            Assert.Equal("结账单", ((PayTicket)PrintManager.Instance.TicketTemplate).OrderType);
        }

        /// <summary>
        /// Two colas and chips (15.00) sold on the sell screen (OrderViewModel) and paid in cash,
        /// settled as MorePayViewModel.FinishOrderIfFullyPaid settles a fully paid order.
        /// </summary>
        private static EntireOrder Sell(decimal cash)
        {
            var order = OrderViewModel.Instance;
            order.StartWith(Checkout.NewOrder());
            var products = new ProductService();
            order.AddOrderItem(products.GetProductModelsByBarcode("6901234567890", true, EnumShowMode.Pay, false).Single(), 0, WeightStatus.Stable);
            order.ChangeQuantity(order.SelectedOrderItem, 2, null);
            order.AddOrderItem(products.GetProductModelsByBarcode("6909876543210", true, EnumShowMode.Pay, false).Single(), 0, WeightStatus.Stable);
            order.AddPayment(OrderBuilder.BuildCashPayDetail(Pos.Instance.GetPayMethods().Single(o => o.Pmsign == "02"), cash));
            var settled = order.FinishOrderSuccess(true);
            order.OnOrderSuccessComplete();
            return settled;
        }

        /// <summary>
        /// A paid sale: two items (25.50), 1.50 off, 30 in cash, 6 change.
        /// </summary>
        private static EntireOrder Sale()
        {
            const long orderId = 880001;
            return new EntireOrder
            {
                OrderInfo = new PosOrder
                {
                    Id = orderId,
                    Orderno = "SO20260801001",
                    SerialNo = 7,
                    OrderType = SaleOrderType.Sale,
                    Paymentstatus = TradeStatus.Success,
                    Createuser = "收银员一",
                    Finishdate = "2026-08-01 10:00:00",
                    Totalquantity = 3,
                    Amount = 25.50m,
                    Receivableamount = 24.00m,
                    Receivedamount = 24.00m,
                    Discountamount = 1.50m
                },
                OrderItems = new List<PosOrderItem>
                {
                    new PosOrderItem { Id = orderId * 10 + 1, OrderID = orderId, Orderno = "SO20260801001", Productname = "苹果", Barcode = "6901234567890", Price = 5.5m, Saleprice = 5.5m, Quantity = 1, TotalQuantity = 1, Amount = 5.5m },
                    new PosOrderItem { Id = orderId * 10 + 2, OrderID = orderId, Orderno = "SO20260801001", Productname = "牛奶", Barcode = "6909876543210", Price = 10m, Saleprice = 10m, Quantity = 2, TotalQuantity = 2, Amount = 18.5m }
                },
                OrderPays = new List<PosOrderPay>
                {
                    new PosOrderPay { Id = orderId * 10 + 3, OrderID = orderId, OrderNo = "SO20260801001", Name = "现金", PayNo = "02", PaymentMethod = MiveDorPaymentMethod.Cash, Status = 1, Amount = 24.00m, PaidAmount = 30.00m, ChangeAmount = 6.00m }
                }
            };
        }

        /// <summary>
        /// A shift ticket with the values its template reads.
        /// </summary>
        private static ShiftTicket Shift()
        {
            return new ShiftTicket
            {
                values = new List<VariableValueTemplate>
                {
                    Value(TicketKeyType.ShortName, "一号店"),
                    Value(TicketKeyType.UserCode, "POS0001"),
                    Value(TicketKeyType.UserName, "收银员一"),
                    Value(TicketKeyType.ShiftDate, "2026-08-01"),
                    Value(TicketKeyType.FirstShiftTime, "2026-08-01 08:00:00"),
                    Value(TicketKeyType.LastShiftTime, "2026-08-01 20:00:00"),
                    Value(TicketKeyType.OrderCount, "15"),
                    Value(TicketKeyType.SuccOrderCount, "15"),
                    Value(TicketKeyType.FailOrderCount, "0"),
                    Value(TicketKeyType.OrderList, new List<Tuple<string, string, string>> { Tuple.Create("现金", "12", "360.50"), Tuple.Create("扫码支付", "3", "88.00") }),
                    Value(TicketKeyType.QuickOrderList, new List<Tuple<string, string, string>>()),
                    Value(TicketKeyType.CashJOList, new List<Tuple<string, string>> { Tuple.Create("备用金", "200.00") }),
                    Value(TicketKeyType.Memo1, "无")
                }
            };
        }

        private static VariableValueTemplate Value(TicketKeyType key, object value)
        {
            return new VariableValueTemplate { Key = key.ToString(), Value = value };
        }

        /// <summary>
        /// The printed lines as read on paper: GB18030 text without the ESC @, ESC ! and ESC a
        /// commands, trimmed.
        /// </summary>
        private static List<string> Lines(byte[] bytes)
        {
            var text = Regex.Replace(CharsetUtil.GB18030.GetString(bytes), "\u001b(@|[!a].)", "");
            return text.Split('\n').Select(o => o.Trim().Trim('\u3000').Trim()).Where(o => o.Length > 0).ToList();
        }

        /// <summary>
        /// A printed line whose words (split at the padding) are the given ones.
        /// </summary>
        private static void AssertRow(List<string> lines, params string[] words)
        {
            Assert.True(lines.Any(o => Words(o).SequenceEqual(words)), "no line \"" + string.Join(" ", words) + "\" in:\n" + string.Join("\n", lines));
        }

        private static string[] Words(string line)
        {
            return line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        }

        private static string Esc(string command)
        {
            return EscPosCommand.ParseEscPosCommand(command);
        }

        private static bool Contains(byte[] bytes, byte[] part)
        {
            return Occurrences(bytes, part).Any();
        }

        private static List<int> Occurrences(byte[] bytes, byte[] part)
        {
            return Enumerable.Range(0, Math.Max(0, bytes.Length - part.Length + 1)).Where(i => bytes.Skip(i).Take(part.Length).SequenceEqual(part)).ToList();
        }

        private static bool EndsWith(byte[] bytes, byte[] end)
        {
            return bytes.Length >= end.Length && bytes.Skip(bytes.Length - end.Length).SequenceEqual(end);
        }

        /// <summary>
        /// The lines of a job the print queue prints, once the printer has the whole ticket.
        /// </summary>
        private async Task<List<string>> PrintedLines()
        {
            return Lines(await Printed(o => Lines(o).Any(l => l.StartsWith("付款方式")) && Lines(o).Last().Contains("---")));
        }

        /// <summary>
        /// What the print queue has sent the printer, once done says it is all there.
        /// </summary>
        private async Task<byte[]> Printed(Func<byte[], bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                if (File.Exists(_printerFile))
                {
                    var bytes = File.ReadAllBytes(_printerFile);
                    if (done(bytes))
                    {
                        return bytes;
                    }
                }

                await Task.Delay(20);
            }

            throw new TimeoutException("the printer did not get the expected jobs");
        }
    }
}
