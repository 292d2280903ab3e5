/*
 * Drives the shared OrderViewModel instance through sales, refunds, offline settling and an
 * uncertain pay, then checks what SaleOrderService, OrderRefunder, SaleOrderUploader and
 * ErrorOrderService leave in pos.db and on the back end started for each test. The constructor
 * logs in, prepares the store, replaces the products with two barcoded goods and adds one member
 * with a balance of 20 to the server data. It drops any open order so each test starts from an
 * empty till, and Dispose drops it again before ending the session. Sell settles a cash sale
 * through the till's own calls, Refund builds a refund as the refund screen does, and the wait
 * helpers poll the server until an uploaded order appears.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Client.ViewModels.Order;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay.Verifition;
using MiveDor.Cashier.Model.SaleOrder;
using MiveDor.Cashier.Model.SaleOrder.Search;
using MiveDor.Cashier.Service.Pay;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.ServerApi.Member;
using MiveDor.Cashier.Service.Store;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Orders
{
    /// <summary>
    /// Job 8: the settled orders in pos.db (SaleOrderService and the order list's filters), refund
    /// against the original order (OrderRefunder) and without one, the upload of orders to the
    /// back-end stand-in (SaleOrderUploader) and what waits while offline, error orders of
    /// uncertain pays (ErrorOrderService).
    /// </summary>
    [Collection("Program")]
    public class OrdersTests : IDisposable
    {
        /// <summary>
        /// Matches the id of the member row the constructor adds to the server data.
        /// </summary>
        private const long MemberId = 8101;

        private readonly BackEndServer _server = BackEnd.Start();
        private readonly ProductService _products = new ProductService();
        private readonly SaleOrderService _orders = new SaleOrderService();
        /// <summary>
        /// OrderViewModel.Instance is one object shared by every test, so leftovers must be dropped
        /// both in the constructor and in Dispose.
        /// </summary>
        private readonly OrderViewModel _order = OrderViewModel.Instance;

        public OrdersTests()
        {
            BackEnd.Login(_server).GetAwaiter().GetResult();
            // Prepares the store, then empties the product table before the two goods are put in.
            Checkout.PrepareStore();
            Checkout.ClearProducts();
            // The second number is the spec id that refund lines are picked by (1101 for the cola,
            // 1102 for the chips), and the last is the price, 3.5 and 8, behind every amount
            // asserted below.
            Checkout.PutProduct(101, 1101, "6901234567890", "可口可乐", 3.5m);
            Checkout.PutProduct(102, 1102, "6909876543210", "乐事薯片", 8m);
            // The member starts with 20 in both balance fields. Balance reads totalBalanceAmount
            // from this single row, so the card pay and the refund tests see it fall to 15 and
            // come back to 20.
            _server.Data.Members.Add(new JsonObject
            {
                ["id"] = MemberId,
                ["memberNo"] = "M8101",
                ["mobile"] = "13900000101",
                ["mname"] = "李会员",
                ["mstatus"] = "1",
                ["balanceAmount"] = 20,
                ["giftAmount"] = 0,
                ["totalBalanceAmount"] = 20
            });
            // Clears any order left open on the shared view model.
            _order.DropOrder();
        }

        public void Dispose()
        {
            _order.DropOrder();
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public void The_order_list_finds_settled_orders_by_number_its_tail_member_and_time()
        {
            // One cola at 3.5 with no member, paid with 10 cash.
            var first = Sell(null, 10m, ("6901234567890", 1));
            // The member is found by mobile and applied to the chips sale, so member-based
            // searches can tell the two orders apart.
            var second = Sell(new MemberApi().SearchMemberByKeyword("13900000101"), 10m, ("6909876543210", 1));
            // an order given up is never listed
            _order.StartWith(Checkout.NewOrder());
            _order.AddOrderItem(Product("6909876543210"), 0, WeightStatus.Stable);
            var dropped = _order.CurrentEntireOrder.OrderNo;
            _order.DropOrder();

            Assert.Equal(new[] { first.OrderNo }, Search(new OrderSearchOption { OrderNo = first.OrderNo }));
            // The last six characters of the number are enough to find the order.
            Assert.Equal(new[] { first.OrderNo }, Search(new OrderSearchOption { OrderNo = first.OrderNo.Substring(first.OrderNo.Length - 6) }));
            // The OrderNo field also matches the member's mobile, which finds the member's sale.
            Assert.Equal(new[] { second.OrderNo }, Search(new OrderSearchOption { OrderNo = "13900000101" }));
            // SearchSaleOrders finds the order by member number.
            Assert.Equal(new[] { second.OrderNo }, _orders.SearchSaleOrders("M8101").Select(o => o.Orderno));
            // A matching number with the Return type, or with a start time of tomorrow, lists
            // nothing.
            Assert.Empty(Search(new OrderSearchOption { OrderNo = first.OrderNo, OrderType = SaleOrderType.Return }));
            Assert.Empty(Search(new OrderSearchOption { OrderNo = first.OrderNo, StartTime = DateTime.Today.AddDays(1) }));
            Assert.Equal(new[] { first.OrderNo }, Search(new OrderSearchOption { OrderNo = first.OrderNo, StartTime = DateTime.Today, EndTime = DateTime.Today.AddDays(1) }));
            Assert.Empty(Search(new OrderSearchOption { OrderNo = dropped }));
        }

        [Fact]
        public void Goods_refunded_against_their_order_give_back_their_share_of_each_pay_until_nothing_is_left()
        {
            // 15.00: 5.00 from the member's card, 10.00 cash
            _order.StartWith(Checkout.NewOrder());
            _order.ApplyOrderMember(new MemberApi().SearchMemberByKeyword("M8101"));
            _order.AddOrderItem(Product("6901234567890"), 0, WeightStatus.Stable);
            // Two colas and one chips: 2 × 3.5 + 8 = 15.
            _order.ChangeQuantity(_order.SelectedOrderItem, 2, null);
            _order.AddOrderItem(Product("6909876543210"), 0, WeightStatus.Stable);
            var member = _order.CurMemberInfo;
            // The card part is debited on the server before the pay is added to the order, which
            // takes the member's balance from 20 to 15.
            new MemberApi().MemberCardPay(member.id, 5m, "", _order.CurrentEntireOrder.OrderID, _order.CurrentEntireOrder.OrderNo, false, 0, 0);
            // The two pays, 5 by member card (sign "03") and 10 cash (sign "02"), together cover
            // the 15.
            _order.AddPayment(OrderBuilder.BuildMemberCardPay(member, PayMode("03"), 5m));
            _order.AddPayment(OrderBuilder.BuildCashPayDetail(PayMode("02"), 10m));
            var sale = _order.FinishOrderSuccess(true);
            Assert.Equal(15m, Balance());

            // one cola back
            var colaLine = _orders.GetRefundModelsByOrderId(sale.OrderID).Single(o => o.SpecId == 1101);
            // Refunds one of the two colas; the return order points at the sale by Orgtradeno and
            // takes back 3.5.
            var first = Refund(sale.OrderID, (colaLine.Id, 1));

            Assert.Equal(SaleOrderType.Return, first.OrderInfo.OrderType);
            Assert.Equal(sale.OrderNo, first.OrderInfo.Orgtradeno);
            Assert.Equal(-3.5m, first.ReceivableAmount);
            // RefundQuantity reports what can still be refunded on each line: cola 2 − 1 = 1 and
            // chips 1.
            Assert.Equal(new[] { 1m, 1m }, _orders.GetRefundModelsByOrderId(sale.OrderID).Select(o => o.RefundQuantity).OrderBy(o => o));

            // asking back more than is left is refused
            Assert.Throws<ServiceException>(() => Refund(sale.OrderID, (colaLine.Id, 2)));

            // the rest back: everything the order took is given back, each pay in full
            var chipsLine = _orders.GetRefundModelsByOrderId(sale.OrderID).Single(o => o.SpecId == 1102);
            // Refunds the rest, one cola and the chips: 3.5 + 8 = 11.5, shown as −11.5.
            var second = Refund(sale.OrderID, (colaLine.Id, 1), (chipsLine.Id, 1));

            Assert.Equal(-11.5m, second.ReceivableAmount);
            // Once every quantity has been refunded, the order has no refundable lines left.
            Assert.Empty(_orders.GetRefundModelsByOrderId(sale.OrderID));
            var salePays = _orders.GetOrderPaysByOrderId(sale.OrderID);
            var refundPays = _orders.GetOrderPaysByOrderId(first.OrderID).Concat(_orders.GetOrderPaysByOrderId(second.OrderID)).ToList();
            // Across both refunds, each sale pay is returned in full: its Ramount reaches its
            // Amount, and the refund pays with the same No add up to minus that amount, for
            // example −5 for the card.
            foreach (var pay in salePays)
            {
                Assert.Equal(pay.Amount, pay.Ramount);
                Assert.Equal(-pay.Amount, refundPays.Where(o => o.No == pay.No).Sum(o => o.Amount));
            }

            // the card's part went back to the member on the back end
            Assert.Equal(20m, Balance());
        }

        /// <summary>
        /// The till's return without a sale: the open order becomes a return and is settled with a
        /// cash pay-out.
        /// </summary>
        [Fact]
        public void Goods_returned_without_an_order_are_paid_back_in_cash_and_kept_as_a_negative_return_order()
        {
            _order.StartWith(Checkout.NewOrder());
            _order.AddOrderItem(Product("6901234567890"), 0, WeightStatus.Stable);
            // Two colas, 2 × 3.5 = 7, which is stored as −7 once the order is a return.
            _order.ChangeQuantity(_order.SelectedOrderItem, 2, null);

            // OrderViewModel.FinishNoOrderRefund: the order turned into a return order, its amount
            // paid back in cash and settled (its cash pay mode is looked up through WPF resource
            // strings there, so it is taken here as the till loaded it)
            _order.CurrentEntireOrder.OrderInfo.OrderType = SaleOrderType.Return;
            // The amount is read after the type change, and the same value is passed as both
            // amounts of the cash pay.
            var amount = _order.CurrentEntireOrder.ReceivableAmount;
            _order.AddPayment(OrderBuilder.BuildCashPayDetailFully(PayMode("02"), amount, amount));
            var refund = _order.FinishOrderSuccess(true);

            // Settling clears the till.
            Assert.True(_order.IsEmptyOrder);
            var saved = _orders.GetOrderById(refund.OrderID);
            Assert.Equal(SaleOrderType.Return, saved.OrderType);
            Assert.Equal(TradeStatus.Success, saved.Paymentstatus);
            Assert.Equal(-7m, saved.Receivableamount);
            Assert.Equal((MiveDorPaymentMethod.Cash, -7m), _orders.GetOrderPaysByOrderId(refund.OrderID).Select(o => (o.PaymentMethod, o.Amount)).Single());
            // The returned quantity is stored negative: −2 for the two colas.
            Assert.Equal(-2m, _orders.GetPosOrderItemsByOrderId(refund.OrderID).Single().TotalQuantity);
        }

        [Fact]
        public void Orders_settled_offline_wait_and_are_uploaded_once_the_till_is_online_again()
        {
            // While offline, the settled order must stay local with Uploadstatus 0 after one
            // uploader pass.
            GlobalData.Instance.IsOnline = false;
            var offline = Sell(null, 20m, ("6901234567890", 1), ("6909876543210", 1));
            SaleOrderUploader.Instance.Start();
            // Start followed by WakeUpAndWaitOneDone runs one upload pass and waits for it to
            // finish.
            SaleOrderUploader.Instance.WakeUpAndWaitOneDone();

            Assert.Null(_server.Data.Sale.OrderByNo(offline.OrderNo));
            Assert.Equal(0, _orders.GetOrderById(offline.OrderID).Uploadstatus);

            // back online, but the order service refuses for now: the order keeps waiting
            GlobalData.Instance.IsOnline = true;
            // A refusal text makes the server turn uploads down; the order stays at Uploadstatus 0
            // and is tried again later.
            _server.Data.Sale.OrderUploadRefusal = "服务繁忙";
            SaleOrderUploader.Instance.Start();
            SaleOrderUploader.Instance.WakeUpAndWaitOneDone();
            Assert.Null(_server.Data.Sale.OrderByNo(offline.OrderNo));
            Assert.Equal(0, _orders.GetOrderById(offline.OrderID).Uploadstatus);

            _server.Data.Sale.OrderUploadRefusal = null;
            // The refusal is lifted, but a pass may already be under way, so up to five passes are
            // allowed.
            var uploaded = WaitForUpload(offline.OrderNo);

            Assert.NotNull(uploaded);
            Assert.Equal(11.5m, SaleData.Amount(uploaded["receivableAmount"]));
            Assert.Equal(new[] { "6901234567890", "6909876543210" }, uploaded["orderDetails"].AsArray().Select(o => (string)o["barCode"]).OrderBy(o => o));
            // 3.5 + 8 = 11.5 is due. The 20 cash leaves 8.5 change, sent as one flow with sign
            // "02".
            Assert.Equal(("02", 11.5m, 8.5m), uploaded["orderFlows"].AsArray().Select(o => ((string)o["pmSign"], SaleData.Amount(o["amount"]), SaleData.Amount(o["changeAmount"]))).Single());
            // Uploadstatus turns to 1 once the server has the order.
            Assert.Equal(1, _orders.GetOrderById(offline.OrderID).Uploadstatus);
        }

        [Fact]
        public void An_order_kept_offline_goes_up_when_the_till_is_online_again_and_one_sold_online_at_once()
        {
            // the uploader running since a login online
            SaleOrderUploader.Instance.Start();
            // One pass while online, so the uploader is already running when the till goes
            // offline.
            SaleOrderUploader.Instance.WakeUpAndWaitOneDone();
            GlobalData.Instance.IsOnline = false;
            var offline = Sell(null, 5m, ("6901234567890", 1));

            // the network back: the till is loaded again (TriggerNetworkCheckPolicy, Pos.LoadData),
            // which starts the uploader
            GlobalData.Instance.IsOnline = true;
            // Start is called again on going back online, and the kept order must then appear on
            // the server within the wait, with no WakeUp.
            SaleOrderUploader.Instance.Start();
            Assert.NotNull(UploadedWithoutWaking(offline.OrderNo));

            var online = Sell(null, 10m, ("6909876543210", 1));
            // A sale settled while online must reach the server on its own as well.
            Assert.NotNull(UploadedWithoutWaking(online.OrderNo));
        }

        [Fact]
        public void The_order_flow_with_all_chosen_lists_orders_of_every_business_and_a_type_narrows_it()
        {
            var sale = Sell(null, 5m, ("6901234567890", 1));
            // A times-card order written straight to pos.db, with a business type other than a
            // sale, to check that the flow screen's default filter lists it.
            var onceCard = new PosOrder
            {
                Id = 9300001,
                Orderno = "NO9300001",
                StoreID = BackEnd.StoreId,
                TenantID = ProductCatalog.TenantId,
                BusinessType = TradeOrderType.BuyTimesLimitCard,
                Paymentstatus = TradeStatus.Success,
                Saledate = DateTime.Now.ToDateTimeString()
            };
            // Deleting by id first keeps the insert from failing on a row left by an earlier run.
            new EntityBaseDAL<PosOrder>().DeleteByIds(new[] { onceCard.Id });
            new EntityBaseDAL<PosOrder>().Insert(onceCard);

            // the order flow screen with its filter as it opens: today, every type and source
            var filter = new OrderFilterViewModel();
            var flow = new OrderFlowViewModel(filter, null);
            filter.SearchCommand.Execute();
            Assert.Contains(sale.OrderNo, flow.Orders.Select(o => o.Orderno));
            Assert.Contains(onceCard.Orderno, flow.Orders.Select(o => o.Orderno));

            // Narrowing to returns removes both the sale and the times-card order.
            filter.OrderType = SaleOrderType.Return;
            filter.SearchCommand.Execute();
            Assert.DoesNotContain(flow.Orders, o => o.Orderno == sale.OrderNo || o.Orderno == onceCard.Orderno);
        }

        [Fact]
        public void An_order_whose_pay_is_uncertain_is_kept_once_as_an_error_order_until_it_is_verified()
        {
            _order.StartWith(Checkout.NewOrder());
            _order.AddOrderItem(Product("6909876543210"), 0, WeightStatus.Stable);
            // a scan pay sent to the channel (PayPendingViewModel), whose answer never comes
            _order.PreCreatePayInfo(new Model.Pay.MiveDorPosPayMode { ID = 2, Pmname = "扫码支付", Pmsign = "01", Pmreception = true },
                new Model.Content.PayContext { ReceivableAmount = 8m, TerminalTrace = "T2001", TerminalTime = DateTime.Now.ToString("yyyyMMddHHmmss") });
            var order = _order.CurrentEntireOrder.OrderInfo;
            var pay = _order.CurrentEntireOrder.OrderPays.Single();

            // Recording the error order empties the till and marks the order Pending for
            // verification.
            _order.AddErrorOrder(order);

            Assert.True(_order.IsEmptyOrder);
            Assert.Equal(OrderVerificationStatus.Pending, _orders.GetOrderById(order.Id).VerificationStatus);
            var errorOrders = new ErrorOrderService();
            var pending = errorOrders.GetPendingErrorOrders().Single(o => o.OrderId == order.Id);
            // The pending error order carries the pay's amount and terminal trace.
            Assert.Equal((8m, "T2001"), (pending.Amount, pending.TerminalTrace));

            // the same order recorded again replaces its error order
            errorOrders.AddErrorOrder(OrderBuilder.BuildErrorOrder(order, pay));
            Assert.Single(errorOrders.GetPendingErrorOrders(), o => o.OrderId == order.Id);

            var error = errorOrders.GetPendingErrorOrders().Single(o => o.OrderId == order.Id);
            // Verifying as paid clears the pending entry. The order then lists as Success, and its
            // verification status is no longer Pending.
            errorOrders.SetVerifiedPaySuccess(error.Id, order.Id, new PosWorker { ID = 5001, Uname = "收银员一" }, Checkout.Shift.ID);

            Assert.DoesNotContain(errorOrders.GetPendingErrorOrders(), o => o.OrderId == order.Id);
            var verified = errorOrders.GetErrorOrders(10, 1, false, out var count, new PayVerificationListParam { OrderNo = order.Orderno }).Single();
            Assert.Equal(TradeStatus.Success, verified.PaymentStatus);
            Assert.NotEqual(OrderVerificationStatus.Pending, _orders.GetOrderById(order.Id).VerificationStatus);
        }

        /// <summary>
        /// A sale on the till, paid in cash and settled.
        /// </summary>
        private EntireOrder Sell(QueryMemberModel member, decimal cash, params (string Barcode, decimal Quantity)[] lines)
        {
            // Each call starts a fresh order; the member is applied only when given.
            _order.StartWith(Checkout.NewOrder());
            if (member != null)
            {
                _order.ApplyOrderMember(member);
            }

            foreach (var (barcode, quantity) in lines)
            {
                _order.AddOrderItem(Product(barcode), 0, WeightStatus.Stable);
                // Each barcode adds one unit, so the quantity is changed only when another is
                // asked for.
                if (quantity != 1)
                {
                    _order.ChangeQuantity(_order.SelectedOrderItem, quantity, null);
                }
            }

            // The cash may exceed the total; the 20 paid for 11.5 is what produces the 8.5 change
            // checked in the offline test.
            _order.AddPayment(OrderBuilder.BuildCashPayDetail(PayMode("02"), cash));
            var settled = _order.FinishOrderSuccess(true);
            // Called after settling, as the till does, before the settled order is returned.
            _order.OnOrderSuccessComplete();
            return settled;
        }

        /// <summary>
        /// A refund as the refund screen makes it (RefundGoodsViewModel): the original order from
        /// pos.db, the quantities per line.
        /// </summary>
        private EntireOrder Refund(long orderId, params (long ItemId, decimal Quantity)[] items)
        {
            // The original is loaded again on each call, so a later refund sees the quantities
            // earlier refunds left.
            var original = _orders.GetSharedEntireOrderByOrderId(orderId);
            // Each line's SpecId is copied from the original order item with the given id; an
            // unknown id makes Single throw.
            var refundItems = items.Select(o => new ImpactRefundItem
            {
                OriginalOrderItemId = o.ItemId,
                RefundQuantity = o.Quantity,
                SpecId = original.OrderItems.Single(i => i.Id == o.ItemId).SpecID
            }).ToList();
            // Refunds against the current warehouse, device and shift, with a fixed reason text.
            return new OrderRefunder().Refund(original, refundItems, new StoreService().GetCurrentWarehouse(), ShareData.DeviceInfo, Checkout.Shift, "质量问题");
        }

        /// <summary>
        /// Wakes the uploader until the back end has the order (a pass already under way when the
        /// refusal was lifted may still have been refused).
        /// </summary>
        private JsonObject WaitForUpload(string orderNo)
        {
            // Stops as soon as the order appears, after at most five passes; the result may still
            // be null, which the caller's NotNull reports.
            for (var i = 0; i < 5 && _server.Data.Sale.OrderByNo(orderNo) == null; i++)
            {
                SaleOrderUploader.Instance.WakeUpAndWaitOneDone();
            }

            return _server.Data.Sale.OrderByNo(orderNo);
        }

        /// <summary>
        /// The order as the back end has it once the uploader took it up by itself (no WakeUp).
        /// </summary>
        private JsonObject UploadedWithoutWaking(string orderNo)
        {
            var watch = Stopwatch.StartNew();
            // Polls every 50 ms for up to 10 seconds and returns null if the order never arrives.
            while (_server.Data.Sale.OrderByNo(orderNo) == null && watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                Thread.Sleep(50);
            }

            return _server.Data.Sale.OrderByNo(orderNo);
        }

        private string[] Search(OrderSearchOption option)
        {
            // Only order numbers are returned, in the order the service lists them.
            return _orders.SearchOrdersByOption(option).Select(o => o.Orderno).ToArray();
        }

        private decimal Balance()
        {
            // Reads the one member row on the server, so the balance there reflects card pays and
            // refunds made through the API.
            return SaleData.Amount(_server.Data.Members.Single()["totalBalanceAmount"]);
        }

        private Dtos.Product.PosProductModelDto Product(string barcode)
        {
            // Each test barcode must match exactly one product; Single throws otherwise.
            return _products.GetProductModelsByBarcode(barcode, true, EnumShowMode.Pay, false).Single();
        }

        private static PosPayMode PayMode(string sign)
        {
            // The pay mode is taken from the till's loaded list by sign: "02" is the cash pay that
            // the refund test stores as MiveDorPaymentMethod.Cash, and "03" the member card pay.
            return Pos.Instance.GetPayMethods().Single(o => o.Pmsign == sign);
        }
    }
}
