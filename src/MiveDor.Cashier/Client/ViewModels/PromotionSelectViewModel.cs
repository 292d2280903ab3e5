/*
 * Backs a view for choosing a promotion order of the whole-order discount mode and hands that
 * order's product lines to callers through IEssentialProductSelector. The status, order number and
 * date range (initially today) are only read when a page load runs. InitData and
 * PageChangedCommand both call LoadOrdersPagedAsync, which runs LoadOrdersPagedInternal through
 * the loading executor. That method searches PromotionApi, after which SetOrders replaces Orders
 * via InvocationHelper and resets SelectedOrderIndex to 0. GetSelectedProdcts uses Orders and
 * SelectedOrderIndex together to load the selected promotion's detail lines and map them to
 * EssentialPricedProduct.
 */
using Prism.Commands;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Product.Item;
using MiveDor.Cashier.Pages.PriceTag.SchemePrint.Schemes;
using MiveDor.Cashier.Service.ServerApi.Model.Promotion;
using MiveDor.Cashier.Service.ServerApi.Promotion;
using MiveDor.Cashier.UI.Manage.Processing;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 促销单选择视图模型
    /// </summary>
    public class PromotionSelectViewModel : MiveDorViewModelBase, IEssentialProductSelector
    {
        #region Private Fields

        /// <summary>
        /// 促销API
        /// </summary>
        private readonly PromotionApi _promotionApi = new PromotionApi();

        /// <summary>
        /// 加载指示执行器
        /// </summary>
        private readonly LoadingShowExecutor _loadingShowExecutor = new LoadingShowExecutor();

        /// <summary>
        /// 订单状态列表
        /// </summary>
        private ObservableCollection<IdNameModel> _orderStatusList;

        /// <summary>
        /// 选中的订单状态
        /// </summary>
        private IdNameModel _selectedOrderStatus;

        /// <summary>
        /// 订单号
        /// </summary>
        private string _orderNo;

        /// <summary>
        /// 查询开始时间
        /// </summary>
        private DateTime _queryStartTime;

        /// <summary>
        /// 查询结束时间
        /// </summary>
        private DateTime _queryEndTime;

        /// <summary>
        /// 总条数
        /// </summary>
        private int _totalCount;

        /// <summary>
        /// 订单列表
        /// </summary>
        private ObservableCollection<PromotionOrder> _orders;

        /// <summary>
        /// 选中的订单索引
        /// </summary>
        private int _selectedOrderIndex;

        #endregion

        #region Constructor

        /// <summary>
        /// 构造函数
        /// </summary>
        public PromotionSelectViewModel() : base(null)
        {
            // Status choices: Index -1 ("all statuses") means no filter in
            // LoadOrdersPagedInternal, while 1 (reviewed) and 0 (not reviewed) are sent as
            // poStatus.
            OrderStatusList = new ObservableCollection<IdNameModel>()
            {
                new IdNameModel(){ Index = -1, Name = "全部状态" },
                new IdNameModel(){ Index = 1, Name = "已审核" },
                new IdNameModel(){ Index = 0, Name = "未审核" }
            };
            // The first entry is selected so the initial load covers every status.
            SelectedOrderStatus = OrderStatusList[0];
            Orders = new ObservableCollection<PromotionOrder>();
            // This handler only watches the collection created here. A Reset raised on it sets
            // SelectedOrderIndex back to 0.
            Orders.CollectionChanged += Orders_CollectionChanged;
            // The date is formatted without time and then given fixed start and end times, so the
            // default range covers the whole local day up to 23:59:59. ToDateTime parses the
            // strings back.
            var today = DateTime.Now.ToString("yyyy-MM-dd");
            QueryStartTime = (today + " 00:00:00").ToDateTime();
            QueryEndTime = (today + " 23:59:59").ToDateTime();
        }

        /// <summary>
        /// Clear in SetOrders raises Reset, and the old index could point past the end of a shorter
        /// list, so the selection returns to the first row.
        /// </summary>
        private void Orders_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                //避免索引范围不正确的情况
                SelectedOrderIndex = 0;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// 订单状态列表
        /// </summary>
        public ObservableCollection<IdNameModel> OrderStatusList
        {
            get => _orderStatusList;
            set
            {
                // The setters in this class skip assignment and notification when the new value
                // equals the old one, so reassigning the same collection raises nothing.
                if (Equals(_orderStatusList, value))
                {
                    return;
                }

                _orderStatusList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 选中的订单状态
        /// </summary>
        public IdNameModel SelectedOrderStatus
        {
            get => _selectedOrderStatus;
            set
            {
                if (Equals(_selectedOrderStatus, value))
                {
                    return;
                }

                _selectedOrderStatus = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo
        {
            get => _orderNo;
            set
            {
                if (string.Equals(_orderNo, value))
                {
                    return;
                }

                _orderNo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 查询开始时间
        /// </summary>
        public DateTime QueryStartTime
        {
            get => _queryStartTime;
            set
            {
                // Unlike the other view model's date setters, these assign the field and notify
                // directly.
                if (_queryStartTime == value)
                {
                    return;
                }

                _queryStartTime = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 查询结束时间
        /// </summary>
        public DateTime QueryEndTime
        {
            get => _queryEndTime;
            set
            {
                if (_queryEndTime == value)
                {
                    return;
                }

                _queryEndTime = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 分页大小
        /// </summary>
        public int PageSize => 200;

        /// <summary>
        /// 总条数
        /// </summary>
        public int TotalCount
        {
            get => _totalCount;
            set
            {
                if (_totalCount == value)
                {
                    return;
                }

                _totalCount = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 分页加载数据命令
        /// </summary>
        public ICommand PageChangedCommand => new DelegateCommand<string>(LoadOrdersPagedAsync);

        /// <summary>
        /// 订单列表
        /// </summary>
        public ObservableCollection<PromotionOrder> Orders
        {
            get => _orders;
            set
            {
                if (Equals(_orders, value))
                {
                    return;
                }

                _orders = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 选中的订单索引
        /// </summary>
        public int SelectedOrderIndex
        {
            get => _selectedOrderIndex;
            set
            {
                // GetOrderDetails indexes Orders with this value, so IsSelectedIndexValid checks
                // it before each use.
                if (_selectedOrderIndex == value)
                {
                    return;
                }

                _selectedOrderIndex = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region IEssentialProductSelector Methods

        /// <summary>
        /// 获取选中的商品列表
        /// </summary>
        public List<EssentialPricedProduct> GetSelectedProdcts()
        {
            // Each call goes to the promotion API again, because no detail is kept between calls.
            return GetOrderDetails();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// 初始化数据
        /// </summary>
        public override void InitData()
        {
            // The first load asks for page index "0"; ToInt turns it into pageNum, with today's
            // range, all statuses and no order number.
            LoadOrdersPagedAsync("0");
        }

        #endregion

        #region Private methods

        /// <summary>
        /// 获取订单详情
        /// </summary>
        private List<EssentialPricedProduct> GetOrderDetails()
        {
            // An empty list, never null, comes back when there is no list or the index is out of
            // range.
            if (Orders == null || !IsSelectedIndexValid())
            {
                return new List<EssentialPricedProduct>();
            }
            var order = Orders[SelectedOrderIndex];
            // The promotion detail is fetched synchronously by the selected order's id.
            var detail = _promotionApi.GetPromotionOrderDetail(order.id);
            if (detail == null || detail.promotionDetailList == null)
            {
                return new List<EssentialPricedProduct>();
            }

            // Each promotion detail line becomes one product. The supplier id, supplier name and
            // special price have no source here and are fixed to 0 and an empty name.
            return detail.promotionDetailList.Select(item => new EssentialPricedProduct
            {
                SpecId = item.specId,
                ProductId = item.productId,
                ProductName = item.productName,
                BarCode = item.barCode,
                SubNo = item.subNo,
                UnitId = item.unitId,
                UnitName = item.unitName,
                SupplierId = 0,
                SupplierName = "",
                SpecName = item.specName,
                SalePrice = item.salePrice,
                VipPrice = item.vipPrice,
                SpecialPrice = 0
            }).ToList();
        }

        /// <summary>
        /// 判断索引是否有效
        /// </summary>
        private bool IsSelectedIndexValid()
        {
            // For a list of three orders only indexes 0 to 2 pass; 3 or -1 fail and make
            // GetOrderDetails return an empty list.
            return SelectedOrderIndex >= 0 && SelectedOrderIndex < Orders.Count;
        }

        /// <summary>
        /// 分页加载订单数据
        /// </summary>
        private void LoadOrdersPagedAsync(string pageIndex)
        {
            // InitData and PageChangedCommand both pass the page index as a string. Every read of
            // PageChangedCommand creates a new DelegateCommand bound here.
            _loadingShowExecutor.ExecuteActionAsync(() =>
            {
                LoadOrdersPagedInternal(pageIndex.ToInt());
            }, null);
        }

        /// <summary>
        /// 分页加载订单数据
        /// </summary>
        private void LoadOrdersPagedInternal(int pageIndex)
        {
            // The search is always limited to the OverallDiscount mode, whatever status is chosen.
            // PageSize is 200, so 450 matches would arrive as pages of 200, 200 and 50.
            var queryParam = new PromotionListApiParam
            {
                poMode = PromotionMode.OverallDiscount, // 固定为整单折扣
                pageSize = PageSize,
                pageNum = pageIndex,
                startDate = QueryStartTime.ToDateTimeString(),
                endDate = QueryEndTime.ToDateTimeString()
            };
            //状态
            if (SelectedOrderStatus != null && SelectedOrderStatus.Index != -1)
            {
                // Only a concrete status is sent; the -1 entry or a null selection leaves poStatus
                // unset.
                queryParam.poStatus = SelectedOrderStatus.Index;
            }

            //订单号
            if (OrderNo != null)
            {
                // Trimming means an order number of only spaces ends up empty and adds no filter.
                var orderNo = OrderNo.Trim();
                if (orderNo != "")
                {
                    queryParam.orderNo = orderNo;
                }
            }

            //查询
            var result = _promotionApi.SearchPromotionOrders(queryParam);
            // The list update is only queued through SetOrders, but TotalCount is assigned at
            // once, so the count can change before the rows do.
            SetOrders(result.data);
            TotalCount = result.total;
        }

        /// <summary>
        /// 设置订单列表
        /// </summary>
        private void SetOrders(List<PromotionOrder> orders)
        {
            InvocationHelper.DispatchInUiThreadAsync(() =>
            {
                // Clear raises Reset on the current collection before the new one takes its place.
                // The index is then set to 0 again so it points at the first row of the new list.
                Orders.Clear();
                Orders = new ObservableCollection<PromotionOrder>(orders);
                SelectedOrderIndex = 0;
            });
        }

        #endregion
    }
}
