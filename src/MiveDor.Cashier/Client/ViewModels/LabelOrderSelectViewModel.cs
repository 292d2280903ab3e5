/*
 * Lets the user pick one label print order from a paged, date-bounded server search and turns that
 * order's detail lines into EssentialPricedProduct entries for IEssentialProductSelector. The
 * constructor sets the query window to the current day. InitData and the page command both go
 * through LoadOrdersPagedAsync, which runs the search inside the loading executor and hands the
 * returned page to SetOrders for the UI-thread update. SelectedOrderIndex is the shared state:
 * SetOrders and the Reset handler put it back to 0, and GetSelectedProdcts reads it to fetch the
 * chosen order's details on demand.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Prism.Commands;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Model.Product.Item;
using MiveDor.Cashier.Pages.PriceTag.SchemePrint.Schemes;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.ServerApi.Model.LablePrintOrder;
using MiveDor.Cashier.Service.ServerApi.Product;
using MiveDor.Cashier.UI.Manage.Processing;
using MiveDor.Cashier.Service.ServerApi.Model;
using MiveDor.Cashier.Service.ServerApi.Model.Product.Item;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class LabelOrderSelectViewModel : MiveDorViewModelBase, IEssentialProductSelector
    {

        /// <summary>
        /// Each instance owns its own API client and loading executor; the API client serves both
        /// the paged search and the per-order detail lookup.
        /// </summary>
        private readonly ProductLablePrintOrderApi _labelOrderApi = new ProductLablePrintOrderApi();
        private readonly LoadingShowExecutor _loadingShowExecutor = new LoadingShowExecutor();
        private readonly ProductService _productService = new ProductService();

        /// <summary>
        /// 创建我的模型实例，初始化必要数据。
        /// </summary>
        public LabelOrderSelectViewModel()
            : base() {
            Orders = new ObservableCollection<LabelPrintOrder>();
            // Clearing this collection raises a Reset, which the handler answers by moving the
            // selection back to the first row.
            Orders.CollectionChanged += Orders_CollectionChanged;
            // Builds today's local date as text and appends fixed times, so the default window
            // runs from 00:00:00 to 23:59:59 of the current day; ToDateTime turns the combined
            // string back into a DateTime.
            var date = DateTime.Now.ToString("yyyy-MM-dd");
            QueryStartTime = (date + " 00:00:00").ToDateTime();
            QueryEndTime = (date + " 23:59:59").ToDateTime();
        }

        private void Orders_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Reset is handled; adds, removes and replaces leave the selected index as it is.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                SelectedOrderIndex = 0; 
            }
        }

        private string _orderNo;
        public string OrderNo
        {
            get { return _orderNo; }
            set
            {
                // Ordinal comparison raises a change notification for any character difference,
                // including case, and for a switch between null and text.
                if (string.Equals(_orderNo, value, StringComparison.Ordinal)) return;
                _orderNo = value;
                OnPropertyChanged("OrderNo");
            }
        }

        private DateTime _queryStartTime;
        public DateTime QueryStartTime
        {
            get { return _queryStartTime; }
            set
            {
                if (DateTime.Equals(_queryStartTime, value)) return;
                _queryStartTime = value;
                OnPropertyChanged("QueryStartTime");
            }
        }

        private DateTime _queryEndTime;
        public DateTime QueryEndTime
        {
            get { return _queryEndTime; }
            set
            {
                if (DateTime.Equals(_queryEndTime, value)) return;
                _queryEndTime = value;
                OnPropertyChanged("QueryEndTime");
            }
        }

        /// <summary>
        /// Fixed at 200 rows and sent as pageSize on every search.
        /// </summary>
        public int PageSize => 200;

        private int _totalCount;
        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                if (_totalCount == value)
                {
                    return;
                }
                _totalCount = value;
                OnPropertyChanged("TotalCount");
            }
        }

        /// <summary>
        /// A new command object is built on each read; the view passes the page index as a string,
        /// which LoadOrdersPagedAsync converts with ToInt.
        /// </summary>
        public ICommand PageChangedCommand => new DelegateCommand<string>(LoadOrdersPagedAsync);

        private ObservableCollection<LabelPrintOrder> _orders;
        public ObservableCollection<LabelPrintOrder> Orders
        {
            get { return _orders; }
            set
            {
                if (Equals(_orders, value)) return;
                _orders = value;
                OnPropertyChanged("Orders");
            }
        }

        private int _selectedOrderIndex;
        public int SelectedOrderIndex
        {
            get { return _selectedOrderIndex; }
            set
            {
                if (_selectedOrderIndex == value)
                {
                    return;
                }
                _selectedOrderIndex = value;
                OnPropertyChanged("SelectedOrderIndex");
            }
        }

        public List<EssentialPricedProduct> GetSelectedProdcts()
        {
            return GetOrderDetails();
        }

        public override void InitData()
        {
            // The first load requests page index 0 with whatever filter values are current.
            LoadOrdersPagedAsync("0");
        }

        private List<EssentialPricedProduct> GetOrderDetails()
        {
            // An empty page or an out-of-range selection returns an empty list instead of indexing
            // past the end of Orders.
            if (Orders == null || !IsSelectedIndexValid())
            {
                return new List<EssentialPricedProduct>();
            }
          
            var selectedOrder = Orders[SelectedOrderIndex];
            // The detail lookup is a synchronous API call made every time products are requested;
            // nothing is cached between calls.
            var details = _labelOrderApi.GetLabelPrintOrderDetail(selectedOrder.id);
            if (details != null && details.details.IsNotNullAndEmpty())
            {
                var productList =
                    details.details.Select(o => new EssentialPricedProduct()
                    {
                        SpecId = o.specId,
                        ProductId = o.productId,
                        BarCode = o.barCode
                    }).ToList();
                // Quantities come from a lookup keyed by specId, so detail lines A (quantity 2)
                // and B (quantity 5) give two products with 2 and 5. Lines that share a specId all
                // receive the quantity held by the single dictionary entry for that key.
                var dictionary = details.details.ToDictionaryUnique(o => o.specId);
                foreach (var product in productList)
                {
                    LabelPrintOrderItem detail;
                    if (dictionary.TryGetValue(product.SpecId, out detail))
                    {
                        product.Quantity = detail.quantity;
                    }
                }
                return productList;
            }
            else
            {
                return new List<EssentialPricedProduct>();
            }
        }

        private bool IsSelectedIndexValid()
        {
            // A negative index, or any index at or past Count, such as 0 on an empty list, counts
            // as invalid.
            return SelectedOrderIndex >= 0 && SelectedOrderIndex < Orders.Count;
        }

        private void LoadOrdersPagedAsync(string pageIndex)
        {
            _loadingShowExecutor.ExecuteActionAsync(() =>
            {
                LoadOrdersPagedInternal(pageIndex.ToInt());
            }, null);
        }

        private void LoadOrdersPagedInternal(int pageIndex)
        {
            var filterParam = new LabelPrintOrderListParam()
            {
                storeIds = ShareData.StoreId.ToString(),
                beginDate = QueryStartTime.ToDateTimeString(),
                endDate = QueryEndTime.ToDateTimeString(),
                pageSize = PageSize,
                pageNum = pageIndex
            };

            // The order number is trimmed, and only a non-empty result becomes a filter, so null,
            // "" or "   " search by date range alone.
            if (OrderNo?.Trim() is string orderNo && !string.IsNullOrEmpty(orderNo))
            {
                filterParam.orderNo = orderNo;
            }
            var result = _labelOrderApi.SearchOrders(filterParam);

            SetOrders(result.data);
            // TotalCount is assigned here, outside the action that SetOrders dispatches to the UI
            // thread.
            TotalCount = result.total;
        }

        private void SetOrders(List<LabelPrintOrder> orders)
        {
            InvocationHelper.DispatchInUiThreadAsync(() =>
            {
                // Clearing the old collection fires its Reset handler before the fresh collection
                // replaces it; the index is then set to 0 explicitly, so the first order is
                // selected after every load.
                Orders.Clear();
                Orders = new ObservableCollection<LabelPrintOrder>(orders);
                SelectedOrderIndex = 0;
            });
        }
    }
}
