/*
 * Checks the cash box and customer display. The receipt printer is a driver-brand `PrinterObject`
 * whose port name is a fresh file, so everything printed lands in that file and `Printed` polls it
 * until a predicate holds. One test shows that paying with a pay mode set to open the box appends
 * the drawer bytes after the receipts. Another shows that a printer not set to open the box sends
 * nothing, yet the home cash box flag still opens it. The display test applies saved settings,
 * swaps a `TestPort` into the display's private transport and compares every byte written.
 * `Dispose` resets the shared singletons, pay modes, display setting and `Global.UserInfo`.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MiveDor.Cashier.Business.GenericOrdering.TicketPrinting;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Device.CustomerShow;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Text;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Print;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.Service.Sys.Setting;
using MiveDor.Cashier.Tests.Support;
using Xunit;

namespace MiveDor.Cashier.Tests.Devices
{
    /// <summary>
    /// Job 19: the cash box, opened by the receipt printer (PrintManager, PosDriverPrint) when a
    /// sale is paid with a pay mode set to open it, and the customer display's serial commands
    /// (CustomerShowUtils) with the display settings the till applies after login.
    /// </summary>
    [Collection("Program")]
    public class CashBoxAndDisplayTests : IDisposable
    {
        /// <summary>
        /// The exact bytes the printer file must end with once a drawer opening has run; one check
        /// also looks for just its first three bytes.
        /// </summary>
        private static readonly byte[] OpenDrawer = { 27, 112, 0, 60, 120, 27, 112, 1, 60, 120 };

        /// <summary>
        /// xUnit builds a new instance per test, so each test writes to its own file and jobs never
        /// mix.
        /// </summary>
        private readonly string _printerFile = Path.Combine(TestDataFolder.Root, Guid.NewGuid().ToString("N") + ".prn");

        public void Dispose()
        {
            PrintManager.Instance.CurPrinterObject = null;
            PrintManager.Instance.IsHomeOpenCashBox = false;
            new EntityBaseDAL<PosPayMode>().DeleteAll();
            new DictionaryService().DeleteByKey("customerShowSetting");
            CustomerShowUtils.Instance.Close();
            CustomerShowUtils.Instance.IsEnabled = false;
            Global.UserInfo = null;
        }

        [Fact]
        public async Task Paying_with_a_pay_mode_set_to_open_the_cash_box_opens_it_after_the_receipt_on_both_drawer_pins()
        {
            // no receipt printer set: no way to open the cash box
            PrintManager.Instance.CurPrinterObject = null;
            // With no printer set, OpenCashBox throws ServiceException with this message instead
            // of doing nothing.
            Assert.Equal("未配置开钱箱方式", Assert.Throws<ServiceException>(() => PrintManager.Instance.OpenCashBox()).Message);

            var payModes = new EntityBaseDAL<PosPayMode>();
            // Only pay sign "02" has openCashBox set; "01" prints a receipt without opening the
            // box.
            payModes.Insert(new PosPayMode { ID = 1, Pmname = "现金", Pmsign = "02", Pmreception = true, openCashBox = true });
            payModes.Insert(new PosPayMode { ID = 2, Pmname = "扫码支付", Pmsign = "01", Pmreception = true });
            PrintManager.Instance.CurPrinterObject = Printer(openCashbox: true);

            // "01" is printed first, so the drawer bytes may only follow the second receipt.
            TicketPrintHelper.PrintTicketAndOpenCashBox(Receipt(), "01");
            TicketPrintHelper.PrintTicketAndOpenCashBox(Receipt(), "02");

            var bytes = await Printed(o => EndsWith(o, OpenDrawer));
            // Searched as GB18030 bytes because that is how the receipt title appears in the file.
            var receipts = Occurrences(bytes, Gb18030("结账单"));
            Assert.Equal(2, receipts.Count);
            // Exactly one drawer command, at the very end: for a 900-byte file the only match is
            // at 890, after both receipts.
            Assert.Equal(new[] { bytes.Length - OpenDrawer.Length }, Occurrences(bytes, OpenDrawer));
        }

        [Fact]
        public async Task A_printer_not_set_to_open_the_cash_box_sends_no_drawer_command_but_the_tills_cash_box_button_opens_it()
        {
            PrintManager.Instance.CurPrinterObject = Printer(openCashbox: false);
            // Does not throw here, since a printer is set, but writes no drawer bytes for a
            // printer with OpenCashbox false.
            PrintManager.Instance.OpenCashBox();
            // the queue prints one job after the other: once the next job is out, the drawer job
            // has run
            PrintManager.Instance.TestPrint(PrintManager.Instance.CurPrinterObject, Receipt());

            var bytes = await Printed(o => Occurrences(o, Gb18030("结账单")).Count == 1);
            // Even the first three bytes of the command are absent, so no partial drawer command
            // was written either.
            Assert.Empty(Occurrences(bytes, OpenDrawer.Take(3).ToArray()));

            // the cash box button of the till (SettingViewModel.OpenCashBox) opens it all the same
            PrintManager.Instance.IsHomeOpenCashBox = true;
            // With IsHomeOpenCashBox set, the same call opens the box although the printer's own
            // flag is false.
            PrintManager.Instance.OpenCashBox();
            bytes = await Printed(o => EndsWith(o, OpenDrawer));
            Assert.Single(Occurrences(bytes, OpenDrawer));
        }

        [Fact]
        public void The_customer_display_set_in_the_settings_shows_prices_and_totals_with_its_serial_commands()
        {
            // the display set up in the settings (saved there) is applied after login
            var settings = new DictionaryService();
            // Saved as JSON under the key that `ApplySavedCustomerShow` reads and `Dispose`
            // deletes.
            settings.SaveConfigJson("customerShowSetting", new { IsEnabled = true, PortName = "COM3", BaudRate = 9600 });
            SettingViewModel.ApplySavedCustomerShow();
            var display = CustomerShowUtils.Instance;
            Assert.True(display.IsEnabled);
            Assert.Equal("COM3", display.PortName);
            Assert.Equal(9600, display.BaudRate);
            // this machine has no COM3: nothing is shown, nothing fails
            Assert.False(display.DisplayData(CustomerDisplayType.Price, "12.50"));

            // the display's serial line, which this machine lacks, is the test's port
            var port = new TestPort();
            port.Open();
            // The display's private `_transport` field is set by reflection to the opened
            // `TestPort`, so `DisplayData` now succeeds and its bytes can be read back.
            typeof(CustomerShowUtils).GetField("_transport", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(display, port);
            Assert.True(display.DisplayData(CustomerDisplayType.Price, "12.50"));
            Assert.True(display.DisplayData(CustomerDisplayType.Total, "25.00"));
            Assert.True(display.DisplayData(CustomerDisplayType.Change, "4.50"));
            Assert.True(display.DisplayData(CustomerDisplayType.Initial, "0.00"));
            Assert.True(display.DisplayData(CustomerDisplayType.Clear, null));

            // Price, Total and Change differ only in the third byte (0x01, 0x02, 0x05), each
            // followed by ESC Q A, the ASCII text and CR; Initial sends ESC @ instead of a
            // selector, and Clear is the single byte 0x0C with no text.
            var expected = new List<byte>();
            expected.AddRange(new byte[] { 0x1B, (byte)'s', 0x01, 0x1B, (byte)'Q', (byte)'A' }.Concat(Ascii("12.50")).Append((byte)0x0D));
            expected.AddRange(new byte[] { 0x1B, (byte)'s', 0x02, 0x1B, (byte)'Q', (byte)'A' }.Concat(Ascii("25.00")).Append((byte)0x0D));
            expected.AddRange(new byte[] { 0x1B, (byte)'s', 0x05, 0x1B, (byte)'Q', (byte)'A' }.Concat(Ascii("4.50")).Append((byte)0x0D));
            expected.AddRange(new byte[] { 0x1B, (byte)'@', 0x1B, (byte)'Q', (byte)'A' }.Concat(Ascii("0.00")).Append((byte)0x0D));
            expected.Add(0x0C);
            // Compared as one stream, so the order of the five calls matters as well.
            Assert.Equal(expected.ToArray(), port.Written);

            // switched off in the settings: the port is let go and nothing more is sent
            settings.SaveConfigJson("customerShowSetting", new { IsEnabled = false, PortName = "COM3", BaudRate = 9600 });
            // Turning the display off closes the port; later `DisplayData` calls return false, and
            // the written length stays the same.
            SettingViewModel.ApplySavedCustomerShow();
            Assert.False(port.IsOpen);
            Assert.False(display.DisplayData(CustomerDisplayType.Total, "30.00"));
            Assert.Equal(expected.Count, port.Written.Length);
        }

        /// <summary>
        /// A receipt printer of a driver brand (the printer settings' choice), this machine's file.
        /// </summary>
        private PrinterObject Printer(bool openCashbox)
        {
            return new PrinterObject
            {
                Id = 1,
                BrandId = 2,
                BrandName = "佳傅",
                PrintMethodName = "PosDriverPrint",
                PortType = PortType.DRIVE,
                COM_PORT_NAME = _printerFile,
                PageType = PagerType._58mmTicket,
                OpenCashbox = openCashbox
            };
        }

        /// <summary>
        /// The receipt of a cash sale, filled as PayTicketViewModel fills it.
        /// </summary>
        private static PayTicket Receipt()
        {
            // Sets `Global.UserInfo` with a store name for the receipt's header; `Dispose` sets it
            // back to null.
            Global.UserInfo = new UserInfo { user_info = new LoginCgOldData { storeName = "一号店" } };
            var order = new EntireOrder
            {
                OrderInfo = new PosOrder { Orderno = "SO20260801002", SerialNo = 8, Finishdate = "2026-08-01 11:00:00", Totalquantity = 1, Amount = 3.5m, Receivedamount = 3.5m },
                OrderItems = new List<PosOrderItem> { new PosOrderItem { Productname = "可乐", Price = 3.5m, Saleprice = 3.5m, Quantity = 1, TotalQuantity = 1 } },
                OrderPays = new List<PosOrderPay> { new PosOrderPay { Name = "现金", PayNo = "02", PaymentMethod = MiveDorPaymentMethod.Cash, Status = 1, Amount = 3.5m, PaidAmount = 3.5m } }
            };
            var ticket = new ReceiptSettingService().GetDefaultReceipt();
            // Fills the default receipt template with the current printer and this one-item cash
            // order.
            ticket.InitData(PrintManager.Instance.CurPrinterObject, order, null, null, false, false, new List<PosStoreInfo>(), false, new List<MemberCouponItem>(), false);
            return ticket;
        }

        /// <summary>
        /// Rereads the whole file every 20 ms, because the print queue appends to it
        /// asynchronously, and throws TimeoutException after 10 seconds without a match.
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

        private static byte[] Gb18030(string text)
        {
            return CharsetUtil.GB18030.GetBytes(text);
        }

        private static byte[] Ascii(string text)
        {
            return System.Text.Encoding.ASCII.GetBytes(text);
        }

        private static bool EndsWith(byte[] bytes, byte[] end)
        {
            // False when the file is shorter than the ending, so a nearly empty file never
            // matches.
            return bytes.Length >= end.Length && bytes.Skip(bytes.Length - end.Length).SequenceEqual(end);
        }

        private static List<int> Occurrences(byte[] bytes, byte[] part)
        {
            // Tries every start offset, with Max(0, …) giving no offsets when the part is longer
            // than the data; 12 bytes and a 10-byte part give the offsets 0, 1 and 2.
            return Enumerable.Range(0, Math.Max(0, bytes.Length - part.Length + 1)).Where(i => bytes.Skip(i).Take(part.Length).SequenceEqual(part)).ToList();
        }
    }
}
