/*
 * Shows one sale order's items in the mask host. The order comes from the "Order" navigation
 * parameter. When that parameter is absent, the service is asked for the current shift's orders
 * with 1 as the second argument, and the first result is used. With no order found, the title
 * stays plain and the list is emptied. Otherwise the title carries the order number and the items
 * are loaded by the order id.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Service.SaleOrder;

namespace MiveDor.Cashier.Client.ViewModels.Goods
{
    /// <summary>
    /// 上一单：遮罩层里列出一张销售单的商品。导航参数 "Order" 给出订单，未给出时取当前班次最近付款的一单
    /// </summary>
    public class PreOrderViewModel : BindableBase, INavigationAware
    {
        private readonly Mask.NavManager _navManager;
        private readonly SaleOrderService _saleOrderService = new SaleOrderService();

        public PreOrderViewModel(Mask.NavManager navManager)
        {
            _navManager = navManager;
            // Closes the "MaskHost" region that this view is shown in.
            CloseCommand = new DelegateCommand(() => _navManager.CloseMask("MaskHost"));
        }

        public DelegateCommand CloseCommand { get; }

        private string _title;

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        private PosOrder _order;

        public PosOrder Order
        {
            get { return _order; }
            set { SetProperty(ref _order, value); }
        }

        private ObservableCollection<PosOrderItem> _orderItems = new ObservableCollection<PosOrderItem>();

        public ObservableCollection<PosOrderItem> OrderItems
        {
            get { return _orderItems; }
            set { SetProperty(ref _orderItems, value); }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The fallback reads ShiftViewModel.PosShiftLog, so a shift log must be set whenever
            // no order is passed in.
            var order = navigationContext.Parameters.GetValue<PosOrder>("Order")
                        ?? _saleOrderService.GetOrdersByShiftId(ShiftViewModel.PosShiftLog.ID, 1).FirstOrDefault();
            Order = order;
            if (order == null)
            {
                Title = "上一单";
                // A new empty collection replaces the old one, so a previous order's items do not
                // remain on screen.
                OrderItems = new ObservableCollection<PosOrderItem>();
                return;
            }

            Title = string.Format("上一单({0})", order.Orderno);
            // Each navigation builds a new collection rather than editing the bound one.
            OrderItems = new ObservableCollection<PosOrderItem>(_saleOrderService.GetPosOrderItemsByOrderId(order.Id));
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
