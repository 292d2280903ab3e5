using System;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Orders
{
    /// <summary>
    /// Job 8: the scan pay of an order refunded through the order service and confirmed by the
    /// pay gateway's refund query (MobilePayment, the pay of the scan pay mode), against the
    /// back-end stand-in.
    /// </summary>
    [Collection("Program")]
    public class ScanRefundTests : IDisposable
    {
        private readonly BackEndServer _server = BackEnd.Start();

        public ScanRefundTests()
        {
            BackEnd.Login(_server).GetAwaiter().GetResult();
            Checkout.PrepareStore();
            // The refund is sent to the gateway under this token, so it has to be set before any
            // test runs.
            PosInfo.Token = _server.Data.Sale.PayToken;
        }

        public void Dispose()
        {
            PosInfo.Token = null;
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public void A_scan_pay_is_refunded_up_to_what_is_left_of_its_trade()
        {
            var trade = _server.Data.Sale.PutTrade("T3001", 12m);
            var refund = Checkout.NewOrder(SaleOrderType.Return);
            var pay = new PosOrderPay { Amount = 5m, OutTradeNo = "OTT3001" };
            var scan = PaymentFactory.CreatePayment(MiveDorPaymentMethod.Scan);

            scan.Refund(pay, refund, new PayingContext());

            // The gateway keeps refund_fee in fen, so the 5.00 refund reads 500.
            Assert.Equal(500, (long)trade["refund_fee"]);
            Assert.Equal((int)PayStatus.Paid, pay.Status);
            Assert.Equal("RF" + pay.RefundTerminalTrace, pay.ChannelRefundNo);
            // The 5.00 refund leaves 7.00 of the 12.00 trade, so 7.01 goes over by one fen and
            // throws; the next assert shows the gateway's refund_fee is still 500.
            Assert.Throws<ServiceException>(() => scan.Refund(new PosOrderPay { Amount = 7.01m, OutTradeNo = "OTT3001" }, refund, new PayingContext()));
            Assert.Equal(500, (long)trade["refund_fee"]);
        }
    }
}
