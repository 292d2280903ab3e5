using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Mapster;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Client.ViewModels.Pay.Cash;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Device.CustomerShow;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model.Content;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Model.ScanModel;
using MiveDor.Cashier.Service;
using MiveDor.Cashier.Service.MiveDorPay;
using MiveDor.Cashier.Service.PayService;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Tests.Devices;
using MiveDor.Cashier.Tests.Support;
using Prism.Events;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Pay
{
    /// <summary>
    /// Job 6 at the pay screens: cash handed over on the cash screen (CashMainViewModel), a scanned
    /// pay code sent as the pending screen (PayPendingViewModel) sends it, through PaymentService,
    /// to the back-end stand-in's pay gateway, and the customer display's serial commands during a
    /// sale. The pay screen that finishes orders (MorePayViewModel, which the pending screen holds)
    /// keeps WPF controls and cannot be made off Windows, so these tests stop where a screen hands
    /// the order to it and settle as it settles (OrderViewModel.FinishOrderSuccess).
    /// </summary>
    [Collection("Program")]
    public class PayScreenTests : IDisposable
    {
        private const string WeChatPayCode = "134567890123456789";

        private readonly BackEndServer _server = BackEnd.Start();
        private readonly OrderViewModel _order = OrderViewModel.Instance;

        public PayScreenTests()
        {
            BackEnd.Login(_server).GetAwaiter().GetResult();
            // the terminal's key at the pay gateway, as login keeps it
            PosInfo.Token = _server.Data.Sale.PayToken;
            Checkout.PrepareStore();
            Checkout.ClearProducts();
            Checkout.PutProduct(102, 1102, "6909876543210", "乐事薯片", 8m);
            _order.DropOrder();
        }

        public void Dispose()
        {
            _order.DropOrder();
            CustomerShowUtils.Instance.Close();
            CustomerShowUtils.Instance.IsEnabled = false;
            PosInfo.Token = null;
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public void The_cash_screen_shows_the_change_of_the_cash_handed_over_and_takes_none_that_is_too_little()
        {
            StartOrder(2);
            var cash = new CashMainViewModel(GlobalContainer.ContainerProvider);
            cash.OnNavigatedTo(null);
            Assert.Equal((16m, 16m, 0m), (cash.ReceivableMoney, cash.TenderedAmount, cash.ChangeAmount));

            cash.TenderedAmount = 20m;
            Assert.Equal(4m, cash.ChangeAmount);

            // too little is refused with the cash pay builder's reason, and nothing is taken
            cash.TenderedAmount = 10m;
            Assert.Equal(0m, cash.ChangeAmount);
            Assert.Equal("面额应大于应收金额", Assert.Throws<ServiceException>(() => cash.ConfirmCommand.Execute()).Message);
            Assert.Empty(_order.CurrentEntireOrder.OrderPays);
            Assert.Equal(16m, _order.CurrentEntireOrder.UnreceivedAmount);
        }

        [Fact]
        public async Task A_settled_sale_resets_the_pay_screen_and_the_customer_display_shows_each_price_added_and_the_change()
        {
            var display = DisplayOnTestPort();
            StartOrder(2);
            var price = Command(0x01, "8.00");
            await WaitFor(() => display.Written.Length == price.Length);

            // the cash screen's pay of 20 for 16, settled as the pay screen settles it; the pay
            // screen (PayHomeViewModel) clears itself on OrderSuccessEvent
            var settled = 0;
            var orderSuccess = GlobalContainer.Resolve<IEventAggregator>().GetEvent<OrderSuccessEvent>();
            var subscription = orderSuccess.Subscribe(() => settled++, ThreadOption.PublisherThread, true);
            _order.AddPayment(OrderBuilder.BuildCashPayDetailFully(Pos.Instance.GetPayMethods().Single(o => o.Pmsign == "02"), 20m, 16m));
            Assert.Equal(0, settled);
            _order.FinishOrderSuccess(true);
            orderSuccess.Unsubscribe(subscription);
            Assert.Equal(1, settled);

            var expected = price.Concat(Command(0x05, "4.00")).ToArray();
            await WaitFor(() => display.Written.Length == expected.Length);
            Assert.Equal(expected, display.Written);
        }

        [Fact]
        public async Task A_scanned_pay_code_is_charged_at_the_gateway_for_the_order_under_the_terminals_trade()
        {
            StartOrder(1);
            var payments = new PaymentService(new MiveDorPayService(), new EventAggregator());
            ResponsePay answer = null;
            payments.SuccessEvent += response => answer = response;

            // the pay the pending screen (PayPendingViewModel.PayAsync) starts for a scanned code:
            // put on the order first, under a new terminal trade number, then sent
            var context = new PayContext
            {
                ReceivableAmount = 8m,
                PayCode = WeChatPayCode,
                PayType = new PayCodeValidator().ValidatePayCode(WeChatPayCode).PayType,
                TerminalTrace = OrderNoUtil.GetTerminalTrace(SysOrderType.CashierPayNo),
                TerminalTime = DateTime.Now.FormatyyyyMMddHHmmss()
            };
            var payMode = Pos.Instance.GetPayMethods().Single(o => o.Pmsign == PayHelper.MapToPaymentSign(EnumUtil.GetOnlinePaymentType(context.PayType))).Adapt<MiveDorPosPayMode>();
            var request = new SancPayParameters
            {
                total_fee = MoneyHelper.YuanToFen(context.ReceivableAmount).ToString(),
                auth_no = context.PayCode,
                url = ApplicationConfig.Pay,
                terminal_trace = context.TerminalTrace,
                terminal_time = context.TerminalTime,
                operator_id = Global.UserInfo.userId
            };
            await payments.ProcessPaymentAsync(request, CancellationToken.None, () => _order.PreCreatePayInfo(payMode, context));

            var pay = _order.CurrentEntireOrder.OrderPays.Single();
            Assert.Equal((8m, context.TerminalTrace), (pay.Amount, pay.TerminalTrace));
            // the gateway's trade is made from the request
            var trade = _server.Data.Sale.PayTrades.Single();
            Assert.Equal((800L, WeChatPayCode, context.TerminalTrace), ((long)trade["total_fee"], (string)trade["auth_no"], (string)trade["terminal_trace"]));
            // and answered paid, as PaymentService and the pay screen read it
            Assert.NotNull(answer);
            Assert.Equal(("01", "01", context.TerminalTrace, "800"), (answer.ReturnCode, answer.ResultCode, answer.pay_trace, answer.total_fee));
            Assert.Equal(((string)trade["channel_trade_no"], (string)trade["out_trade_no"]), (answer.channel_trade_no, answer.out_trade_no));
        }

        [Fact]
        public async Task A_pay_answered_with_an_unknown_result_code_is_polled_until_the_gateway_says_paid()
        {
            var terminalTrace = OrderNoUtil.GetTerminalTrace(SysOrderType.CashierPayNo);
            // the gateway charges the code but answers a result code the cashier does not know
            _server.Map("pay/open/barcodepay", r =>
            {
                _server.Data.Sale.PutTrade((string)r.Json["terminal_trace"], 8m)["pay_time"] = (string)r.Json["terminal_time"];
                return BackEndResponse.Json(new JsonObject { ["return_code"] = "01", ["result_code"] = "04", ["return_msg"] = "处理中" });
            });
            var payments = new PaymentService(new MiveDorPayService(), new EventAggregator());
            var told = new List<string>();
            payments.SuccessEvent += response => told.Add("paid");
            payments.PayFailEvent += response => told.Add("failed");

            await payments.ProcessPaymentAsync(new SancPayParameters
            {
                total_fee = "800",
                auth_no = WeChatPayCode,
                url = ApplicationConfig.Pay,
                terminal_trace = terminalTrace,
                terminal_time = DateTime.Now.FormatyyyyMMddHHmmss(),
                operator_id = Global.UserInfo.userId
            }, CancellationToken.None);

            Assert.Equal(new[] { "paid" }, told);
        }

        [Fact]
        public void The_pay_home_is_told_the_receivable_as_the_goods_change_it_and_zero_once_the_order_is_emptied()
        {
            var told = new List<decimal>();
            var payAmount = GlobalContainer.Resolve<IEventAggregator>().GetEvent<UpdatePayAmountEvent>();
            var subscription = payAmount.Subscribe(told.Add, ThreadOption.PublisherThread, true);

            StartOrder(2);
            // the pay home's own round-off on the order, and a pay, leave the receivable as it is
            _order.AddOrderDiscount(PreferentialType.ErasionJiaoDiscount, 0.5m);
            _order.AddPayment(OrderBuilder.BuildCashPayDetail(Pos.Instance.GetPayMethods().Single(o => o.Pmsign == "02"), 10m));
            _order.DropOrder();
            payAmount.Unsubscribe(subscription);

            Assert.Equal(new[] { 8m, 16m, 0m }, told);
        }

        /// <summary>
        /// A new order of the chips, the quantity given, added as a scan adds it.
        /// </summary>
        private void StartOrder(decimal quantity)
        {
            _order.StartWith(Checkout.NewOrder());
            var chips = new ProductService().GetProductModelsByBarcode("6909876543210", true, EnumShowMode.Pay, false).Single();
            _order.AddOrderItem(chips, 0, WeightStatus.Stable, OrderItemAddSource.ScanBarcode);
            if (quantity != 1)
            {
                _order.ChangeQuantity(_order.SelectedOrderItem, quantity, null);
            }
        }

        /// <summary>
        /// The customer display switched on, its serial line (which this machine lacks) the test's
        /// port.
        /// </summary>
        private static TestPort DisplayOnTestPort()
        {
            var display = CustomerShowUtils.Instance;
            display.IsEnabled = true;
            display.PortName = "COM3";
            var port = new TestPort();
            port.Open();
            typeof(CustomerShowUtils).GetField("_transport", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(display, port);
            return port;
        }

        /// <summary>
        /// The display's command lighting an indicator (price 01H, change 05H) and showing the text.
        /// </summary>
        private static byte[] Command(byte indicator, string text)
        {
            var bytes = new List<byte> { 0x1B, (byte)'s', indicator, 0x1B, (byte)'Q', (byte)'A' };
            bytes.AddRange(System.Text.Encoding.ASCII.GetBytes(text));
            bytes.Add(0x0D);
            return bytes.ToArray();
        }

        private static async Task WaitFor(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.Elapsed > TimeSpan.FromSeconds(10))
                {
                    throw new TimeoutException();
                }

                await Task.Delay(20);
            }
        }
    }
}
