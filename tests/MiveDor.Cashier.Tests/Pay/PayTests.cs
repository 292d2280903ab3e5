/*
 * Tests paying a till order end to end: each test builds an order on the shared OrderViewModel
 * singleton, adds cash, member card or scan pays, and checks the amounts, the change, what is
 * saved on settling and how each pay is shared over the items. The constructor logs in to a
 * BackEndServer that each test instance starts, seeds two products and one member, and drops any
 * open order. Dispose drops the order again, clears the pay token and ends the session, so the
 * next test in the "Program" collection starts clean. Gateway and refund tests set PosInfo.Token
 * to the server's pay token before asking PayApiFactory or PaymentFactory for a channel.
 */
using System;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using MiveDor.Cashier.Business.Pay.BusinessHandlers;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Service.Hub.PayProvider.Model;
using MiveDor.Cashier.Service.PayService;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;
using MiveDor.Cashier.Service.ServerApi.Member;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Pay
{
    /// <summary>
    /// Job 6: paying the order on the till (OrderViewModel over the pricer and the payments of
    /// PaymentFactory): cash and change, member card (stored value) on the back-end stand-in, pays
    /// shared over the goods (OrderPaySharer), scan pay results, and the pay gateway channel made
    /// by PayApiFactory.
    /// </summary>
    [Collection("Program")]
    public class PayTests : IDisposable
    {
        /// <summary>
        /// Id of the seeded member row; the tests find this member by its mobile or its member
        /// number, not by this id.
        /// </summary>
        private const long MemberId = 8001;

        /// <summary>
        /// Each test class instance starts its own server, and Dispose disposes it.
        /// </summary>
        private readonly BackEndServer _server = BackEnd.Start();
        private readonly ProductService _products = new ProductService();
        /// <summary>
        /// A singleton shared by every test, which is why the constructor and Dispose both call
        /// DropOrder.
        /// </summary>
        private readonly OrderViewModel _order = OrderViewModel.Instance;

        public PayTests()
        {
            // Login is asynchronous, and a constructor cannot await, so the call blocks until
            // login finishes.
            BackEnd.Login(_server).GetAwaiter().GetResult();
            Checkout.PrepareStore();
            Checkout.ClearProducts();
            // The prices set the totals the tests assert: 2 colas and 1 chips make 7 + 8 = 15, 2
            // chips make 16, and 1 chips makes 8.
            Checkout.PutProduct(101, 1101, "6901234567890", "可口可乐", 3.5m);
            Checkout.PutProduct(102, 1102, "6909876543210", "乐事薯片", 8m);
            // The balance of 8 plus the gift of 2 gives the total of 10. A card pay of 10 takes
            // the total to 0, and a card pay of 5 leaves a balanceAmount of 3.
            _server.Data.Members.Add(new JsonObject
            {
                ["id"] = MemberId,
                ["memberNo"] = "M8001",
                ["mobile"] = "13900000001",
                ["mname"] = "王会员",
                ["mstatus"] = "1",
                ["balanceAmount"] = 8,
                ["giftAmount"] = 2,
                ["totalBalanceAmount"] = 10,
                ["point"] = 0
            });
            // Clears any order a previous test left on the singleton.
            _order.DropOrder();
        }

        public void Dispose()
        {
            _order.DropOrder();
            // Clears the gateway key the gateway and refund tests set, so later tests do not reuse
            // it.
            PosInfo.Token = null;
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public void An_order_paid_by_member_card_and_cash_settles_with_change_and_each_pay_shared_over_the_goods()
        {
            // cola 2 + chips 1 = 15.00
            StartOrder(("6901234567890", 2), ("6909876543210", 1));
            // Searches by mobile number; the card-removal test finds the same member by its member
            // number.
            var member = new MemberApi().SearchMemberByKeyword("13900000001");
            _order.ApplyOrderMember(member);

            // the card is debited on the back end, then the pay is added (MemberPayProcess)
            new MemberApi().MemberCardPay(member.id, 10m, string.Empty, _order.CurrentEntireOrder.OrderID, _order.CurrentEntireOrder.OrderNo, false, 0m, 0m);
            // The card pays 10 of the 15, which leaves 5 unpaid, so the order is not yet fully
            // paid.
            _order.AddPayment(OrderBuilder.BuildMemberCardPay(member, PayMode("03"), 10m, ""));
            Assert.False(_order.IsFullyPaid);

            // the rest in cash: 20 handed over
            _order.AddPayment(OrderBuilder.BuildCashPayDetail(PayMode("02"), 20m));
            Assert.True(_order.IsFullyPaid);
            // The card's 10 and the cash's 20 make 30 against 15, which gives 15 of change. The
            // cash pay is saved as 5 with 15 of change.
            Assert.Equal(15m, _order.CurrentEntireOrder.OrderInfo.Changeamount);
            var settled = _order.FinishOrderSuccess(true);

            // The back end's total falls from 10 to 0 because of the MemberCardPay debit, not
            // because of AddPayment.
            Assert.Equal(0m, SaleData.Amount(_server.Data.Members.Single()["totalBalanceAmount"]));
            var service = new SaleOrderService();
            var saved = service.GetOrderById(settled.OrderID);
            Assert.Equal(TradeStatus.Success, saved.Paymentstatus);
            Assert.Equal(15m, saved.Receivedamount);
            var pays = service.GetOrderPaysByOrderId(settled.OrderID);
            // Ordering by a bool key puts the member pay (false) before the cash pay (true), which
            // gives a fixed order to compare.
            Assert.Equal(new[] { (MiveDorPaymentMethod.Member, 10m, 0m), (MiveDorPaymentMethod.Cash, 5m, 15m) },
                pays.OrderBy(o => o.PaymentMethod == MiveDorPaymentMethod.Cash).Select(o => (o.PaymentMethod, o.Amount, o.ChangeAmount)));

            // every pay is shared out over the goods, and every line is covered by its pays
            var shares = service.GetOrderItemPaysByOrderId(settled.OrderID);
            foreach (var pay in pays)
            {
                // Each pay's shares add up to that pay's amount: 10 for the card and 5 for the
                // cash.
                Assert.Equal(pay.Amount, shares.Where(o => o.OrderPayId == pay.Id).Sum(o => o.SharedAmount));
            }

            foreach (var item in service.GetPosOrderItemsByOrderId(settled.OrderID))
            {
                // Each item's shares add up to that item's amount: 7 for the colas and 8 for the
                // chips.
                Assert.Equal(item.Amount, shares.Where(o => o.OrderItemId == item.Id).Sum(o => o.SharedAmount));
            }
        }

        [Fact]
        public void Cash_handed_over_in_parts_is_one_cash_pay_with_change_and_nothing_more_is_taken_once_paid()
        {
            StartOrder(("6909876543210", 2));

            // Two chips come to 16. Cash of 10 leaves 6 unreceived, and there is no change while
            // cash is short.
            _order.AddPayment(OrderBuilder.BuildCashPayDetail(PayMode("02"), 10m));
            Assert.Equal(6m, _order.CurrentEntireOrder.UnreceivedAmount);
            Assert.Equal(0m, _order.CurrentEntireOrder.OrderInfo.Changeamount);

            // only cash may be more than the order comes to (it gives change)
            Assert.Throws<ServiceException>(() => _order.AddPayment(ScanPay(16.5m)));
            // The second 10 in cash joins the existing cash pay: 20 is handed over, 16 is counted
            // and 4 is change.
            _order.AddPayment(OrderBuilder.BuildCashPayDetail(PayMode("02"), 10m));

            // Single proves that the two cash hand-overs became one pay.
            var cash = _order.CurrentEntireOrder.OrderPays.Single();
            Assert.Equal((16m, 4m), (cash.Amount, cash.ChangeAmount));
            Assert.True(_order.IsFullyPaid);
            // Once the order is fully paid, even 1 more in cash is refused with a
            // ServiceException.
            Assert.Throws<ServiceException>(() => _order.AddPayment(OrderBuilder.BuildCashPayDetail(PayMode("02"), 1m)));
        }

        [Fact]
        public void A_card_pay_taken_off_the_order_gives_the_balance_back_to_the_member_on_the_order()
        {
            StartOrder(("6909876543210", 1));
            var member = new MemberApi().SearchMemberByKeyword("M8001");
            _order.ApplyOrderMember(member);

            // No back-end debit is made here. The view model takes 5 off the member's
            // balanceAmount of 8, leaving 3, and records 5 as the pay's PostAmount.
            var result = _order.AddPayment(OrderBuilder.BuildMemberCardPay(member, PayMode("03"), 5m, ""));
            Assert.Equal(3m, _order.CurMemberInfo.balanceAmount);
            Assert.Equal(5m, result.CurrentOrderPay.PostAmount);

            // Deleting the pay gives the 5 back (balanceAmount 8) and leaves the whole price of 8
            // unreceived.
            _order.DeletePaymentById(result.CurrentOrderPay.Id);
            Assert.Equal(8m, _order.CurMemberInfo.balanceAmount);
            Assert.Empty(_order.CurrentEntireOrder.OrderPays);
            Assert.Equal(8m, _order.CurrentEntireOrder.UnreceivedAmount);
        }

        [Fact]
        public void A_scan_pay_counts_once_its_result_is_paid_and_a_failed_one_is_taken_off()
        {
            StartOrder(("6909876543210", 1));

            // Records a pending scan pay under trace T0001. ReceivedAmount stays 0 until a result
            // marks it paid.
            _order.PreCreatePayInfo(ScanPayMode, ScanContext(8m, "T0001"));
            Assert.Equal(0m, _order.CurrentEntireOrder.ReceivedAmount);
            Assert.False(_order.IsFullyPaid);

            // the channel says it failed: the pay is dropped and the order may be paid again
            _order.DeleteFailedMobilePay("T0001", false);
            // The failed pay is gone, so a new attempt can be made.
            Assert.Empty(_order.CurrentEntireOrder.OrderPays);

            // A fresh attempt under another terminal trace, T0002.
            _order.PreCreatePayInfo(ScanPayMode, ScanContext(8m, "T0002"));
            var pay = _order.CurrentEntireOrder.OrderPays.Single();
            // The channel's query result marks the pending pay as paid and brings the channel's
            // trade and order numbers onto it.
            _order.SetMobilePaySuccess(_order.CurrentEntireOrder.OrderInfo, pay,
                new PayQueryResult { Amount = 8m, ChannelTradeNo = "CH0002", ChannelOrderNo = "CO0002", TradeStatus = ChannelTradeStatus.Success });

            Assert.True(_order.IsFullyPaid);
            var settled = _order.FinishOrderSuccess(true);
            var saved = new SaleOrderService().GetOrderPaysByOrderId(settled.OrderID).Single();
            // The saved pay keeps the amount, the channel trade number and a Status of 1.
            Assert.Equal((8m, "CH0002", 1), (saved.Amount, saved.ChannelPayNo, saved.Status));
        }

        [Fact]
        public void A_scan_pay_verified_as_failed_is_taken_off_the_order()
        {
            StartOrder(("6909876543210", 1));
            _order.PreCreatePayInfo(ScanPayMode, ScanContext(8m, "T0003"));

            // The verification names the order by its id and the sale business type. Handle
            // matches the pending pay through MerchantTradeNo T0003.
            var verification = new PayMentStateModel { OrderId = _order.CurrentEntireOrder.OrderInfo.Id, BusinessType = TradeOrderType.Sale };
            PostPayManager.Handle(verification, new PayQueryResult { MerchantTradeNo = "T0003", TradeStatus = ChannelTradeStatus.Failed });

            // A failed result sets the verification's status to Failed and removes the pay, so the
            // full 8 is unreceived again.
            Assert.Equal(TradeStatus.Failed, verification.Paymentstatus);
            Assert.Empty(_order.CurrentEntireOrder.OrderPays);
            Assert.Equal(8m, _order.CurrentEntireOrder.UnreceivedAmount);
        }

        [Fact]
        public void The_pay_gateway_channel_reports_trades_and_refunds_them_on_signed_requests()
        {
            // the terminal's key, which login takes from the session (terminalToken)
            PosInfo.Token = _server.Data.Sale.PayToken;
            // The returned trade object is kept so that its refund_fee can be read after the
            // refunds.
            var paid = _server.Data.Sale.PutTrade("T1001", 12.5m);
            // T1002 is stored with the NOTPAY state.
            _server.Data.Sale.PutTrade("T1002", 3m, "NOTPAY");
            // The channel is built after the token is set. A second channel is built after the
            // token changes.
            var payApi = PayApiFactory.Instance.GetPayApi(new PayConfigService().GetOnlinePayConfig(true));

            var result = payApi.PayQuery(new PayQueryParam { MerchantTradeNo = "T1001", OrderTime = DateTime.Now });
            Assert.Equal(ChannelTradeStatus.Success, result.TradeStatus);
            // In the server data the channel trade number is the merchant trade number prefixed
            // with "CH".
            Assert.Equal("CHT1001", result.ChannelTradeNo);
            // A NOTPAY trade reports Unknowned, and a trade number the server does not hold
            // (T1009) reports Closed.
            Assert.Equal(ChannelTradeStatus.Unknowned, payApi.PayQuery(new PayQueryParam { MerchantTradeNo = "T1002", OrderTime = DateTime.Now }).TradeStatus);
            Assert.Equal(ChannelTradeStatus.Closed, payApi.PayQuery(new PayQueryParam { MerchantTradeNo = "T1009", OrderTime = DateTime.Now }).TradeStatus);

            // A refund of 2.5 against the T1001 trade is recorded as a refund_fee of 250, in
            // cents.
            var refund = payApi.Refund(new RefundParam { MerchantRefundNo = "R1001", ChannelTradeNo = "OTT1001", RefundAmount = 2.5m });
            Assert.Equal(ChannelRefundStatus.Success, refund.RefundStatus);
            // 12.5 minus 2.5 leaves 10 refundable, so the 10.01 below is over that limit.
            Assert.Equal(250, (long)paid["refund_fee"]);
            // more than is left of the trade is refused
            Assert.Equal(ChannelRefundStatus.Failed, payApi.Refund(new RefundParam { MerchantRefundNo = "R1002", ChannelTradeNo = "OTT1001", RefundAmount = 10.01m }).RefundStatus);

            // a terminal without the right key is turned away
            PosInfo.Token = "wrong";
            // A channel made with the wrong key throws a ServiceException on its first query.
            var stranger = PayApiFactory.Instance.GetPayApi(new PayConfigService().GetOnlinePayConfig(true));
            Assert.Throws<ServiceException>(() => stranger.PayQuery(new PayQueryParam { MerchantTradeNo = "T1001", OrderTime = DateTime.Now }));
        }

        [Fact]
        public void A_scan_pay_is_refunded_through_the_order_service_and_a_refused_refund_shows_the_back_ends_reason()
        {
            PosInfo.Token = _server.Data.Sale.PayToken;
            var trade = _server.Data.Sale.PutTrade("T2001", 8m);
            // A Return-type order carries the refunds.
            var refundOrder = Checkout.NewOrder(SaleOrderType.Return);

            // what OrderManipulator.ExecuteActualRefund does for each pay of a refund
            var payment = PaymentFactory.CreatePayment(MiveDorPaymentMethod.Scan);
            // The pay copies the trade's out_trade_no, terminal_trace and pay_time, which the
            // refund sends to the gateway.
            var pay = PaidByScan(trade, 5m);
            // Refunding 5 raises refund_fee to 500. Refund also gives the pay a
            // RefundTerminalTrace, and the channel refund number is built from it.
            payment.Refund(pay, refundOrder, new PayingContext());
            Assert.Equal(500L, (long)trade["refund_fee"]);
            Assert.Equal("RF" + pay.RefundTerminalTrace, pay.ChannelRefundNo);

            // more than is left of the trade: the refund screen is told the back end's reason
            var refused = Assert.Throws<ServiceException>(() => payment.Refund(PaidByScan(trade, 5m), refundOrder, new PayingContext()));
            Assert.Equal("退款金额超过可退金额", refused.Message);
            // A second refund of 5 goes over the 3 left, so the back end's message is raised and
            // refund_fee stays at 500.
            Assert.Equal(500L, (long)trade["refund_fee"]);
        }

        [Fact]
        public void A_scan_pay_refund_the_order_service_gives_no_answer_to_is_refused_as_failed()
        {
            PosInfo.Token = _server.Data.Sale.PayToken;
            var trade = _server.Data.Sale.PutTrade("T2002", 8m);
            var refundOrder = Checkout.NewOrder(SaleOrderType.Return);
            // The refund endpoint now answers 502 with an empty JSON body.
            _server.Map("open/POS/orderRefund", r => BackEndResponse.Json(new JsonObject(), HttpStatusCode.BadGateway));

            foreach (var method in new[] { MiveDorPaymentMethod.Scan, MiveDorPaymentMethod.QrCode })
            {
                // Scan and QrCode refunds both reach the failing endpoint, and each throws the
                // same generic failure message rather than a back-end reason.
                var refused = Assert.Throws<ServiceException>(() => PaymentFactory.CreatePayment(method).Refund(PaidByScan(trade, 5m), refundOrder, new PayingContext()));
                Assert.Equal("退款失败", refused.Message);
            }
        }

        /// <summary>
        /// A scan pay of the gateway's trade, as the pay screen keeps it on the order.
        /// </summary>
        private static PosOrderPay PaidByScan(JsonObject trade, decimal amount)
        {
            // Only the fields the refund reads are filled; Id and RefundTerminalTrace stay unset
            // until Refund runs.
            return new PosOrderPay
            {
                PaymentMethod = MiveDorPaymentMethod.Scan,
                Amount = amount,
                OutTradeNo = (string)trade["out_trade_no"],
                TerminalTrace = (string)trade["terminal_trace"],
                TerminalTime = (string)trade["pay_time"]
            };
        }

        private void StartOrder(params (string Barcode, decimal Quantity)[] lines)
        {
            // Each line is added as a scanned barcode with a weight of 0 and a stable weighing
            // status.
            _order.StartWith(Checkout.NewOrder());
            foreach (var (barcode, quantity) in lines)
            {
                _order.AddOrderItem(Product(barcode), 0, WeightStatus.Stable, OrderItemAddSource.ScanBarcode);
                if (quantity != 1)
                {
                    // The change is applied to SelectedOrderItem right after the add, so it lands
                    // on that barcode's line; a quantity of 1 needs no change.
                    _order.ChangeQuantity(_order.SelectedOrderItem, quantity, null);
                }
            }
        }

        private PosProductModelDto Product(string barcode)
        {
            // Single throws if the barcode matches no product or more than one.
            return _products.GetProductModelsByBarcode(barcode, true, EnumShowMode.Pay, false).Single();
        }

        private static PosPayMode PayMode(string sign)
        {
            // Finds a pay mode by its Pmsign: "02" is used for cash and "03" for the member card.
            // Single throws if the sign is absent or repeated.
            return Pos.Instance.GetPayMethods().Single(o => o.Pmsign == sign);
        }

        /// <summary>
        /// The scan pay mode of the store's pay modes as the pay screen hands it on.
        /// </summary>
        private static MiveDorPosPayMode ScanPayMode => new MiveDorPosPayMode { ID = 2, Pmname = "扫码支付", Pmsign = "01", Pmreception = true };

        /// <summary>
        /// A scanned pay code sent to the channel under a terminal trace.
        /// </summary>
        private static Model.Content.PayContext ScanContext(decimal amount, string terminalTrace)
        {
            // TerminalTime is the local time formatted as yyyyMMddHHmmss.
            return new Model.Content.PayContext
            {
                ReceivableAmount = amount,
                TerminalTrace = terminalTrace,
                TerminalTime = DateTime.Now.ToString("yyyyMMddHHmmss")
            };
        }

        /// <summary>
        /// A scan pay as OrderViewModel.PreCreatePayInfo records it before the channel answers.
        /// </summary>
        private static PayDetail ScanPay(decimal amount)
        {
            // The receivable and the paid amount are equal, under the fixed trace T0000. The pay
            // is only used to check that a non-cash pay larger than the amount owed is refused.
            return OrderBuilder.BuildScanPayDetail(ScanPayMode, amount, amount, ScanContext(amount, "T0000"));
        }
    }
}
