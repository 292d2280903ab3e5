/*
 * Sells three orders through the till's OrderViewModel, lets SaleOrderUploader push them to the
 * back-end server the test starts, then asks StatisticalService for today's figures per product,
 * as the statistics screen does. The constructor logs in and sets up the store with two products
 * priced 3.50 and 8.00. It also marks every earlier order in pos.db as uploaded, so only the three
 * new orders reach the server. The OrderViewModel singleton is shared by the constructor, Sell and
 * Dispose, which is why DropOrder runs both before and after the test.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Statistical;
using MiveDor.Cashier.Service.HttpRequest;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Shift
{
    /// <summary>
    /// Job 10: the day's statistics (StatisticalService, as CollectionInfoViewModel asks for them)
    /// of the orders the till settled and uploaded (SaleOrderUploader).
    /// </summary>
    [Collection("Program")]
    public class DayReportTests : IDisposable
    {
        private readonly BackEndServer _server = BackEnd.Start();

        public DayReportTests()
        {
            BackEnd.Login(_server).GetAwaiter().GetResult();
            Checkout.PrepareStore();
            Checkout.ClearProducts();
            Checkout.PutProduct(101, 1101, "6901234567890", "可口可乐", 3.5m);
            Checkout.PutProduct(102, 1102, "6909876543210", "乐事薯片", 8m);
            // earlier orders of this till are not this report's
            new EntityBaseDAL<PosOrder>().ExecuteNonQuery("UPDATE pos_order SET uploadStatus=1");
            // OrderViewModel is a singleton shared across tests, so an order another test left
            // open is dropped before anything is sold.
            OrderViewModel.Instance.DropOrder();
        }

        public void Dispose()
        {
            OrderViewModel.Instance.DropOrder();
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task The_days_takings_and_sales_shares_come_from_the_orders_the_till_uploaded()
        {
            Sell(("6901234567890", 2));
            Sell(("6909876543210", 1));
            Sell(("6901234567890", 1), ("6909876543210", 1));
            // Each round starts the uploader and waits for one of its passes. The loop stops once
            // the server holds the three orders, or after five rounds; in that second case the
            // totals below fail.
            for (var i = 0; i < 5 && _server.Data.Sale.Orders.Count < 3; i++)
            {
                SaleOrderUploader.Instance.Start();
                SaleOrderUploader.Instance.WakeUpAndWaitOneDone();
            }

            var statistics = new StatisticalService();
            // CurrentDate is the end of today. ReportType day with SalesType product asks for the
            // day's figures per product.
            var info = new SaleInfo { StoreId = BackEnd.StoreId, CurrentDate = DateTime.Today.ToString("yyyy-MM-dd 23:59:59"), ReportType = "day", SalesType = "product" };
            var income = (await statistics.GetDoBusinessInfo(info)).OperatingIncome;
            var byProduct = await statistics.GetSalesInfo(info);

            // Takings are 7.00 + 8.00 + 11.50 = 26.50 over three orders.
            Assert.Equal((26.5m, 3), (income.ReceivedAmount, income.SalesNumber));
            // Shares are by amount, not quantity, to four places. The 3.50 product sold 3 units
            // for 10.50, and 10.50 / 26.50 = 0.3962. The 8.00 product sold 2 units for 16.00, and
            // 16.00 / 26.50 = 0.6038.
            Assert.Equal(new[] { ("可口可乐", 3m, 0.3962m), ("乐事薯片", 2m, 0.6038m) },
                byProduct.Select(p => (p.ProductName, p.SalesQuantity, p.SalesPercentage.Value)));
        }

        /// <summary>
        /// Builds one order on the shared OrderViewModel from barcode and quantity lines. Each
        /// product is found by barcode through ProductService and its quantity is set. The whole
        /// receivable amount is then paid with the pay method whose Pmsign is 02, and the order is
        /// settled.
        /// </summary>
        private static void Sell(params (string Barcode, decimal Quantity)[] lines)
        {
            var order = OrderViewModel.Instance;
            order.StartWith(Checkout.NewOrder());
            foreach (var line in lines)
            {
                order.AddOrderItem(new ProductService().GetProductModelsByBarcode(line.Barcode, true, EnumShowMode.Pay, false).Single(), 0, WeightStatus.Stable);
                order.ChangeQuantity(order.SelectedOrderItem, line.Quantity, null);
            }

            var amount = order.CurrentEntireOrder.ReceivableAmount;
            order.AddPayment(OrderBuilder.BuildCashPayDetail(Pos.Instance.GetPayMethods().Single(o => o.Pmsign == "02"), amount));
            order.FinishOrderSuccess(true);
        }
    }
}
