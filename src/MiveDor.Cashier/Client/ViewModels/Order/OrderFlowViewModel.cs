/*
 * Lists saved orders for the filter's conditions and shows the detail of the picked one. The
 * constructor subscribes Search to the filter's SearchRequested, and each navigation here also
 * searches with the filter's current option. Search swaps in a new Orders collection and clears
 * the selection. Setting SelectedOrder loads that order's full detail synchronously from
 * SaleOrderService. RePrintCommand reprints the selected order by its Id.
 */
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Regions;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.SaleOrder.Search;
using MiveDor.Cashier.Service.SaleOrder;

namespace MiveDor.Cashier.Client.ViewModels.Order
{
    /// <summary>
    /// 订单流水：按筛选条件列出订单，查看选中订单的明细，补打小票
    /// </summary>
    public class OrderFlowViewModel : MiveDorViewModelBase, INavigationAware
    {
        /// <summary>
        /// Created directly rather than injected, so each view model instance has its own service.
        /// </summary>
        private readonly SaleOrderService _saleOrderService = new SaleOrderService();
        private readonly OrderFilterViewModel _filter;
        private readonly IOrderPrint _orderPrint;

        public OrderFlowViewModel(OrderFilterViewModel filter, IOrderPrint orderPrint)
        {
            _filter = filter;
            _orderPrint = orderPrint;
            // The filter's event holds a reference to this view model, so it keeps receiving
            // searches for as long as the filter instance lives.
            _filter.SearchRequested += Search;
            RePrintCommand = new DelegateCommand(RePrint);
        }

        private ObservableCollection<PosOrder> _orders = new ObservableCollection<PosOrder>();

        /// <summary>
        /// 查到的订单
        /// </summary>
        public ObservableCollection<PosOrder> Orders
        {
            get { return _orders; }
            set { SetProperty(ref _orders, value); }
        }

        private PosOrder _selectedOrder;

        /// <summary>
        /// 选中的订单，选中后读取明细
        /// </summary>
        public PosOrder SelectedOrder
        {
            get { return _selectedOrder; }
            set
            {
                if (SetProperty(ref _selectedOrder, value))
                {
                    // Runs on every selection change. Clearing the selection also clears the
                    // detail.
                    SelectedEntireOrder = value == null ? null : _saleOrderService.GetEntireOrderByOrderId(value.Id);
                }
            }
        }

        private EntireOrder _selectedEntireOrder;

        /// <summary>
        /// 选中订单的明细
        /// </summary>
        public EntireOrder SelectedEntireOrder
        {
            get { return _selectedEntireOrder; }
            set { SetProperty(ref _selectedEntireOrder, value); }
        }

        public DelegateCommand RePrintCommand { get; }

        /// <summary>
        /// 按条件查询
        /// </summary>
        public void Search(OrderSearchOption option)
        {
            // A new collection rather than a cleared one, so bindings are told through the Orders
            // setter.
            Orders = new ObservableCollection<PosOrder>(_saleOrderService.SearchOrdersByOption(option));
            // The previous selection may not be in the new results, so it is cleared together with
            // its detail.
            SelectedOrder = null;
        }

        private void RePrint()
        {
            if (SelectedOrder == null)
            {
                ShowToast("请先选择订单");
                return;
            }

            // The reprint is keyed by the order's Id; the printing itself belongs to IOrderPrint.
            _orderPrint.AgainPrint(SelectedOrder.Id);
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Repeats the filter's current conditions each time the page is shown, so the list is
            // fresh on return.
            Search(_filter.BuildOption());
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
