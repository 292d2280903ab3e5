/*
 * Implements the return screen. Search trims the order number, and LoadOrder fetches the local
 * sale, asserts it is a paid sale order, and builds one row per refundable RefundModel, linked to
 * _refundModels by its Index. Changing a row's Quantity recomputes that row's amount and the
 * screen total through the PropertyChanged handler. Refund validates the rows and, after
 * CustomerReturns authorization, runs OrderRefunder behind a loading tip, raises the refund event,
 * prints, and reloads the order to show the quantities still refundable. NoOrderRefund instead
 * refunds the current cart as cash after a confirmation view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Prism.Commands;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using MiveDor.Cashier.Client.Business.Print;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Client.Views.Pay.Home;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.SaleOrder;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.SaleOrder.Events;
using MiveDor.Cashier.Service.Store;
using MiveDor.Cashier.Service.Sys.Setting;
using MiveDor.Cashier.UI.Manage.Processing;

namespace MiveDor.Cashier.Client.ViewModels.Goods
{
    /// <summary>
    /// 退货：按订单号查出本地的销售单，列出还可退的商品，输入各商品的退货数量后按单退货（按原付款方式退款）；
    /// 没有原单时，购物车里的商品按无单退货以现金退款
    /// </summary>
    public class RefundGoodsViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// 无单退货的退款提示所在的区域（点击空白处不关闭）
        /// </summary>
        private const string HintRegion = "MaskHost_NoClose";

        private readonly Mask.NavManager _navManager;
        private readonly IContainerProvider _containerProvider;
        private readonly SaleOrderService _saleOrderService = new SaleOrderService();
        private readonly OrderRefunder _orderRefunder = new OrderRefunder();
        private readonly IOrderPrint _orderPrint = new OrderPrint();
        private readonly StoreService _storeService = new StoreService();
        private readonly SystemSettingService _systemSettingService = new SystemSettingService();
        private readonly AbnormalOrderService _abnormalOrderService = new AbnormalOrderService();
        /// <summary>
        /// Runs the refund work in the background behind the "退货中" tip, then runs the completion
        /// callback.
        /// </summary>
        private readonly LoadingShowExecutor _loadingShowExecutor = new LoadingShowExecutor { Tip = "退货中" };

        /// <summary>
        /// 订单里还可退的商品明细；退货行的行号是它在这里的位置
        /// </summary>
        private List<RefundModel> _refundModels = new List<RefundModel>();

        public RefundGoodsViewModel(Mask.NavManager navManager, IContainerProvider containerProvider)
        {
            _navManager = navManager;
            _containerProvider = containerProvider;
            SearchCmd = new DelegateCommand(Search);
            AllRefundCmd = new DelegateCommand(AllRefund);
            RefundCmd = new DelegateCommand(Refund);
            NoOrderRefundCmd = new DelegateCommand(NoOrderRefund);
            CloseCmd = new DelegateCommand(Close);
        }

        /// <summary>
        /// 键盘区域所在的区域管理器
        /// </summary>
        public IRegionManager TRegionManager => _navManager.IRegionManager;

        private string _orderNo;

        /// <summary>
        /// 输入的订单号
        /// </summary>
        public string OrderNo
        {
            get { return _orderNo; }
            set { SetProperty(ref _orderNo, value); }
        }

        private PosOrder _order;

        /// <summary>
        /// 查到的原单
        /// </summary>
        public PosOrder Order
        {
            get { return _order; }
            set { SetProperty(ref _order, value); }
        }

        private ObservableCollection<RefundProductItemModel> _refundItems = new ObservableCollection<RefundProductItemModel>();

        /// <summary>
        /// 退货行：原单还可退的商品，数量为本次退货数量（0为不退）
        /// </summary>
        public ObservableCollection<RefundProductItemModel> RefundItems
        {
            get { return _refundItems; }
            set { SetProperty(ref _refundItems, value); }
        }

        private RefundProductItemModel _selectedItem;

        /// <summary>
        /// 选中的退货行
        /// </summary>
        public RefundProductItemModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                SetProperty(ref _selectedItem, value);
                // SelectedRefundModel is computed from the selection, so its change has to be
                // announced here by hand.
                RaisePropertyChanged(nameof(SelectedRefundModel));
            }
        }

        /// <summary>
        /// 选中行的可退明细（可退数量、已退数量、可退金额）
        /// </summary>
        public RefundModel SelectedRefundModel => _selectedItem == null ? null : _refundModels[_selectedItem.Index];

        private decimal _refundAmount;

        /// <summary>
        /// 本次退款金额
        /// </summary>
        public decimal RefundAmount
        {
            get { return _refundAmount; }
            set { SetProperty(ref _refundAmount, value); }
        }

        private List<UploadSubjectInfoMode> _refundReasons = new List<UploadSubjectInfoMode>();

        /// <summary>
        /// 退货原因
        /// </summary>
        public List<UploadSubjectInfoMode> RefundReasons
        {
            get { return _refundReasons; }
            set { SetProperty(ref _refundReasons, value); }
        }

        private UploadSubjectInfoMode _selectedReason;

        public UploadSubjectInfoMode SelectedReason
        {
            get { return _selectedReason; }
            set { SetProperty(ref _selectedReason, value); }
        }

        public DelegateCommand SearchCmd { get; }

        public DelegateCommand AllRefundCmd { get; }

        public DelegateCommand RefundCmd { get; }

        public DelegateCommand NoOrderRefundCmd { get; }

        public DelegateCommand CloseCmd { get; }

        /// <summary>
        /// 按订单号查询原单
        /// </summary>
        private void Search()
        {
            // Whitespace-only input is rejected, and other input is trimmed before the lookup.
            if (string.IsNullOrWhiteSpace(OrderNo))
            {
                Toast.Show("请输入订单号");
                return;
            }

            try
            {
                LoadOrder(OrderNo.Trim());
            }
            catch (Exception ex)
            {
                // A failed lookup also clears any previously loaded order, so Refund's Order null
                // check stops it from acting on an earlier result.
                ClearOrder();
                ExceptionHandler.Handle(ex, "查询退货订单失败");
                Toast.Show(ExceptionHandler.GetFriendlyMessage(ex), MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// 查出本地的销售单及还可退的商品，退货数量都从0开始
        /// </summary>
        private void LoadOrder(string orderNo)
        {
            // Nothing on the screen is assigned until both checks pass and the refund models are
            // fetched. An exception anywhere here therefore leaves the old state for Search's
            // catch to clear.
            var order = _saleOrderService.GetPosOrderByNo(orderNo, true);
            Assert.True(order.OrderType == SaleOrderType.Sale, $"订单{orderNo}不是销售单，不能退货");
            Assert.True(order.Paymentstatus == TradeStatus.Success, $"订单{orderNo}未完成付款，不能退货");

            _refundModels = _saleOrderService.GetRefundModelsByOrderId(order.Id);
            var refundItems = new ObservableCollection<RefundProductItemModel>();
            for (var i = 0; i < _refundModels.Count; i++)
            {
                var refundModel = _refundModels[i];
                var refundItem = new RefundProductItemModel
                {
                    Index = i,
                    SpecId = refundModel.SpecId,
                    ProductName = refundModel.showName,
                    SalePrice = refundModel.SalePrice,
                    RefundPrice = PriceHelper.ComputePriceByAmount(refundModel.RefundAmount, refundModel.RefundQuantity),
                    WeightWay = refundModel.WeightWay,
                    // 计重商品可退小数数量
                    allowDecimal = refundModel.WeightWay == 1 ? 1 : 0
                };
                refundItem.PropertyChanged += RefundItem_PropertyChanged;
                refundItems.Add(refundItem);
            }

            Order = order;
            RefundItems = refundItems;
            // Selects the first row, or null when nothing is left to refund.
            SelectedItem = refundItems.FirstOrDefault();
            // All quantities start at their default here, so the total starts at 0.
            RefreshRefundAmount();
            if (refundItems.Count == 0)
            {
                Toast.Show($"订单{orderNo}的商品已全部退货");
            }
        }

        private void ClearOrder()
        {
            _refundModels = new List<RefundModel>();
            Order = null;
            RefundItems = new ObservableCollection<RefundProductItemModel>();
            SelectedItem = null;
            RefreshRefundAmount();
        }

        /// <summary>
        /// 退货数量变化时重算该行金额：退完剩余数量时为剩余可退金额，否则按单价计算
        /// </summary>
        private void RefundItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(RefundProductItemModel.Quantity))
            {
                return;
            }

            var refundItem = (RefundProductItemModel)sender;
            var refundModel = _refundModels[refundItem.Index];
            // Returning the whole remaining quantity takes the stored amount exactly. For example,
            // if the unit price for 10.00 over 3 units were rounded to 3.33, three units would
            // compute 9.99, while this branch gives 10.00.
            refundItem.Amount = refundItem.Quantity == refundModel.RefundQuantity
                ? refundModel.RefundAmount
                : PriceHelper.ComputeAmount(refundItem.RefundPrice, refundItem.Quantity);
            RefreshRefundAmount();
        }

        private void RefreshRefundAmount()
        {
            // Only positive quantities count, so rows left at 0, or negative, add nothing.
            RefundAmount = RefundItems.Where(o => o.Quantity > 0).Sum(o => o.Amount);
        }

        /// <summary>
        /// 全部退货：每行的退货数量设为可退数量
        /// </summary>
        private void AllRefund()
        {
            foreach (var refundItem in RefundItems)
            {
                // Each assignment raises Quantity's change, so RefundItem_PropertyChanged
                // recomputes every row's amount and the total.
                refundItem.Quantity = _refundModels[refundItem.Index].RefundQuantity;
            }
        }

        /// <summary>
        /// 按单退货：退货数量大于0的行，授权后退货，原付款方式退款，打印退款小票
        /// </summary>
        private void Refund()
        {
            if (Order == null)
            {
                Toast.Show("请先输入订单号查询订单");
                return;
            }

            // Rows with a quantity of 0 or less are left out rather than rejected.
            var refundItems = RefundItems.Where(o => o.Quantity > 0).ToList();
            if (refundItems.Count == 0)
            {
                Toast.Show("请输入退货数量");
                return;
            }

            foreach (var refundItem in refundItems)
            {
                var refundModel = _refundModels[refundItem.Index];
                // Any row over its refundable quantity stops the whole refund before authorization
                // is asked for.
                if (refundItem.Quantity > refundModel.RefundQuantity)
                {
                    Toast.Show($"[{refundItem.ProductName}]最多还可退{refundModel.RefundQuantity}", MessageBoxImage.Warning);
                    return;
                }

                // Only weighed rows (WeightWay 1) may have fractions. A quantity of 1.5 on a
                // non-weighed row is rejected.
                if (refundItem.allowDecimal == 0 && refundItem.Quantity != decimal.Truncate(refundItem.Quantity))
                {
                    Toast.Show($"[{refundItem.ProductName}]的退货数量须为整数", MessageBoxImage.Warning);
                    return;
                }
            }

            // The order and the refund lines are captured now, so a later search that changes
            // Order does not alter what the authorized callback refunds.
            var order = Order;
            var impactRefundItems = refundItems.Select(o => new ImpactRefundItem
            {
                OriginalOrderItemId = _refundModels[o.Index].Id,
                RefundQuantity = o.Quantity,
                SpecId = o.SpecId
            }).ToList();
            // With no reason selected, an empty string is passed as the cause.
            var refundCause = SelectedReason?.Name ?? "";
            AuthorityManager.Instance.Authorize(AuthorityKey.CustomerReturns, () =>
            {
                EntireOrder refundOrder = null;
                // refundOrder is written by the background work and read by the completion
                // callback, which is dispatched to the UI thread.
                _loadingShowExecutor.ExecuteActionAsync(() =>
                {
                    var originalEntireOrder = _saleOrderService.GetSharedEntireOrderByOrderId(order.Id);
                    refundOrder = _orderRefunder.Refund(originalEntireOrder, impactRefundItems, _storeService.GetCurrentWarehouse(),
                        Pos.Instance.LocalInfo, ShiftViewModel.PosShiftLog, refundCause);
                    Singleton<OrderEventMonitor>.Instance.OnRefund(refundOrder);
                    _orderPrint.Print(refundOrder);
                }, () => InvocationHelper.DispatchInUiThread(() =>
                {
                    // Math.Abs shows the refund amount as a positive number whatever sign
                    // ReceivableAmount carries.
                    Toast.Show($"退货成功，退款金额：{Math.Abs(refundOrder.ReceivableAmount)}");
                    // Reloading refreshes the quantities still refundable. When nothing remains,
                    // LoadOrder shows the "fully returned" toast.
                    LoadOrder(order.Orderno);
                }));
            });
        }

        /// <summary>
        /// 无单退货：购物车里的商品不按原单退货。授权后提示退款金额，确认时以现金退款并结算为退货单，取消时记为取消退货的异常单
        /// </summary>
        private void NoOrderRefund()
        {
            var currentOrder = OrderViewModel.Instance;
            // The cart must exist and hold at least one item.
            if (currentOrder.IsEmptyOrder || currentOrder.CurrentEntireOrder.OrderItems.Count == 0)
            {
                Toast.Show("请先在购物车添加要退货的商品");
                return;
            }

            // Any successful payment already on the cart blocks a no-order return.
            if (currentOrder.CurrentEntireOrder.SuccessfulOrderPays.Any())
            {
                Toast.Show("订单已有付款，不能无单退货");
                return;
            }

            AuthorityManager.Instance.Authorize(AuthorityKey.CustomerReturns, () =>
            {
                var hintView = new NoOrdernoRefundHintView(currentOrder.CurrentEntireOrder.ReceivableAmount);
                hintView.Closehandler = isRefund =>
                {
                    // The hint is closed first on both the confirm and cancel paths.
                    _navManager.CloseMask(HintRegion);
                    if (!isRefund)
                    {
                        // A cancelled no-order return is still recorded, as an abnormal order of
                        // the ReturnCancleOrder type.
                        _abnormalOrderService.BuildPosOrderAbnormal(currentOrder.CurrentEntireOrder, EnumAbnormalType.ReturnCancleOrder, isNoOrderReturn: true);
                        return;
                    }

                    try
                    {
                        // On failure the message is shown and the return screen stays open. Only
                        // success closes it.
                        var refundOrder = currentOrder.FinishNoOrderRefund();
                        Toast.Show($"退货成功，退款金额：{Math.Abs(refundOrder.ReceivableAmount)}");
                        Close();
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.Handle(ex, "无单退货失败");
                        Toast.Show(ExceptionHandler.GetFriendlyMessage(ex), MessageBoxImage.Warning);
                    }
                };
                // The hint is loaded into HintRegion through the shell.
                _containerProvider.Resolve<ShellViewModel>().LoadSubContent(hintView, HintRegion);
            });
        }

        /// <summary>
        /// 关闭退货页：超市版右侧回到结算页，其他版本关闭遮罩层
        /// </summary>
        private void Close()
        {
            // The supermarket version shows PayHomeView in the right-hand region instead of
            // closing the mask. The no-order return's success path also goes through here.
            if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.SuperMarket)
            {
                _navManager.RequestNavigate<PayHomeView>("SuperMarket_Right");
                return;
            }

            _navManager.CloseMask("MaskHost");
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Every navigation starts from an empty order and reloads the reasons. If there are no
            // reasons, SelectedReason is null and Refund sends an empty cause.
            OrderNo = string.Empty;
            ClearOrder();
            RefundReasons = _systemSettingService.GetReturnReasons();
            SelectedReason = RefundReasons.FirstOrDefault();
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
