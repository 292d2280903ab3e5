using System;
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Tests.Support;
using Prism.Events;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Sell
{
    /// <summary>
    /// Job 4, hang and recall from the sell screen's cart: its 挂单 button
    /// (PayMentViewModel.HangOrRecallOrder, which like the rest of that view model needs WPF) hangs
    /// the sale in hand, and with the cart empty opens the held orders (GetOrderView), whose pick
    /// takes one back; what runs here is the order view model under both and the pay home's amount
    /// due (UpdatePayAmountEvent, PayHomeViewModel.ReceivableMoney).
    /// </summary>
    [Collection("Program")]
    public class HangAndRecallTests : IDisposable
    {
        private readonly BackEndServer _server = BackEnd.Start();
        private readonly OrderViewModel _order = OrderViewModel.Instance;

        public HangAndRecallTests()
        {
            BackEnd.Login(_server).GetAwaiter().GetResult();
            Checkout.PrepareStore();
            Checkout.ClearProducts();
            Checkout.PutProduct(102, 1102, "6909876543210", "乐事薯片", 8m);
            _order.DropOrder();
            _order.DeleteAllPosOrders();
        }

        public void Dispose()
        {
            _order.DropOrder();
            _order.DeleteAllPosOrders();
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public void A_sale_hung_from_the_cart_and_recalled_comes_back_to_the_pay_home_with_its_total()
        {
            var told = new List<decimal>();
            var payAmount = GlobalContainer.Resolve<IEventAggregator>().GetEvent<UpdatePayAmountEvent>();
            var subscription = payAmount.Subscribe(told.Add, ThreadOption.PublisherThread, true);

            _order.StartWith(Checkout.NewOrder());
            var chips = new ProductService().GetProductModelsByBarcode("6909876543210", true, EnumShowMode.Pay, false).Single();
            _order.AddOrderItem(chips, 0, WeightStatus.Stable, OrderItemAddSource.ScanBarcode);
            _order.AddOrderItem(chips, 0, WeightStatus.Stable, OrderItemAddSource.ScanBarcode);
            // the button with goods in the cart
            _order.HangOrder();
            Assert.True(_order.IsEmptyOrder);
            // the button with the cart empty, then the held order picked as GetOrderView picks it
            _order.CheckOutPosOrderItem(_order.HangOrders.Single());
            payAmount.Unsubscribe(subscription);

            Assert.Equal(new[] { 8m, 16m, 0m, 16m }, told);
            Assert.Equal((16m, 0), (_order.CurrentEntireOrder.ReceivableAmount, _order.HangOrderCount));
        }
    }
}
