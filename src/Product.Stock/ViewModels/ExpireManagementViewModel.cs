/*
 * Shows a paged, filterable list of stock batches with their expiry status. Changing the search
 * text or the status filter resets to page one and queries the stock service; QueryNextPage
 * appends the next page. _isQuary and _isRequery keep one request in flight; a newer first-page
 * query replaces the stale results once the current one ends. Opening a row navigates to the batch
 * warning editor with the row as JSON. The editor publishes UpdateListSingleDataEvent after a
 * save, and the matching row is updated in place.
 */
#region using

using HandyControl.Controls;
using HandyControl.Data;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Core.Models;
using Product.Infrastructure.Extensions;
using Product.Infrastructure.Utils;
using Product.Model;
using Product.Model.Request;
using Product.Model.Response;
using Product.Stock.Model;
using Product.Detail.Model;
using Product.Stock.Views;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Common.Util;
using System;
using System.Linq;
using System.Windows.Controls;
using Newtonsoft.Json;
using Path = System.IO.Path;

#endregion

namespace Product.Stock.ViewModels
{
    public class ExpireManagementViewModel : ProductBaseViewModel, INavigationAware
    {
        #region 变量

        private readonly IContainerProvider _containerProvider;

        private readonly IRegionManager _regionManager;

        private readonly IEventAggregator _eventAggregator;

        private readonly INavRegionManager _navRegionManager;

        private readonly IProductStockService _productStockService;

        /// <summary>
        /// While true, the SearchText and SelectedExpireStatus setters start no queries, so the
        /// query that OnNavigatedTo issues itself is not doubled.
        /// </summary>
        private bool _isInit;//进入页面时设置=true，设置后取消

        /// <summary>
        /// Guards against overlapping queries; it is reset when QueryExpireList finishes, even if
        /// the call throws.
        /// </summary>
        private bool _isQuary;//防止回车多次进入查询

        /// <summary>
        /// Set when a first-page query is requested while another is running. The running query
        /// then drops its results, and its finally block starts the query again.
        /// </summary>
        private bool _isRequery;

        private ExpireManagementModel dataModel;

        /// <summary>
        /// 相关数据
        /// </summary>
        public ExpireManagementModel DataModel
        {
            get { return dataModel; }
            set
            {
                if (object.Equals(dataModel, value))
                {
                    return;
                }
                dataModel = value;
                OnPropertyChanged(nameof(DataModel));
            }
        }

        private string _searchText;
        /// <summary>
        /// 查询条件
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (string.Equals(_searchText, value))
                {
                    return;
                }

                // Any real text change starts over at page 1. For example, typing while page 3 is
                // shown queries page 1 with the new text.
                if (SetProperty(ref _searchText, value))
                {
                    if (!_isInit)
                    {
                        _pageNum = 1;
                        QueryExpireList();
                    }
                }
            }
        }

        private ComboBoxInfo _selectedExpireStatus;
        public ComboBoxInfo SelectedExpireStatus
        {
            get
            {
                return _selectedExpireStatus;
            }
            set
            {
                if (object.Equals(_selectedExpireStatus, value))
                {
                    return;
                }

                // A new status selection restarts the list at page 1 through
                // CommoboxChangedMethod.
                if (SetProperty(ref _selectedExpireStatus, value))
                {
                    CommoboxChangedMethod();
                }
            }
        }

        public IRegionManager TRegionManager
        {
            get { return _regionManager; }
        }

        /// <summary>
        /// _pageNum is the page sent with the next request. It is set to 1 by every filter change
        /// and rises by one with each QueryNextPage.
        /// </summary>
        int _pageSize = 20;//分页大小
        int _pageNum = 1;//第几页
        #endregion

        #region 命令

        public DelegateCommand<ExpireManagementView> LoadedCommand
        {
            get { return new DelegateCommand<ExpireManagementView>(Loaded); }
        }

        public DelegateCommand ClearTextCommand
        {
            get
            {
                return new DelegateCommand(this.ClearText);
            }
        }

        public DelegateCommand<object> UpdateWarnInfoCommand
        {
            get { return new DelegateCommand<object>(this.UpdateWarnInfo); }
        }
        #endregion

        #region    "构造函数"

        public ExpireManagementViewModel(IContainerProvider containerProvider, IRegionManager regionManager, IEventAggregator eventAggregator, INavRegionManager navRegionManager, IProductStockService productStockService)
        {
            _containerProvider = containerProvider;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _navRegionManager = navRegionManager;
            _productStockService = productStockService;

            //接收单个数据刷新消息
            _eventAggregator.GetEvent<UpdateListSingleDataEvent>().Subscribe(UpdateListSingleData);
            // Init assigns SelectedExpireStatus through its setter. Since _isInit is still false
            // here, that assignment also starts a first query with the all-statuses filter and no
            // search text.
            DataModel = new ExpireManagementModel();
            Init();//筛选条件数据 初始化
        }

        #endregion

        #region 方法

        private void Loaded(ExpireManagementView currentView)
        {

        }

        /// <summary>
        /// 筛选条件数据 初始化方法
        /// </summary>
        private void Init()
        {
            // Status Ids are sent to the service as they are. The first entry's empty Id is
            // treated by QueryExpireList as no status filter.
            DataModel.ExpireStatus.Clear();
            DataModel.ExpireStatus.Add(new ComboBoxInfo() { Id = "", Name = "全部状态" });
            DataModel.ExpireStatus.Add(new ComboBoxInfo() { Id = "0", Name = "未过期" });
            DataModel.ExpireStatus.Add(new ComboBoxInfo() { Id = "1", Name = "即将过期" });
            DataModel.ExpireStatus.Add(new ComboBoxInfo() { Id = "2", Name = "已过期" });
            DataModel.ExpireStatus.Add(new ComboBoxInfo() { Id = "3", Name = "无生产日期" });
            SelectedExpireStatus = DataModel.ExpireStatus.FirstOrDefault();
            DataModel.ExpirList.Clear();
        }

        /// <summary>
        /// 效期管理查询列表
        /// </summary>
        public async void QueryExpireList()
        {
            // During a running query, a page-1 request is remembered through _isRequery and
            // replayed later, while a later-page request is dropped. QueryNextPage already refuses
            // to advance while a query runs.
            if (_isQuary)
            {
                if (_pageNum <= 1)
                {
                    _isRequery = true;
                }
                return;
            }
            _isQuary = true;

            ExpireListReq reqData = new ExpireListReq();
            reqData.PageNum = _pageNum;
            reqData.PageSize = _pageSize;
            // Empty filter values are left out of the request instead of being sent as empty
            // strings.
            if (!string.IsNullOrEmpty(SelectedExpireStatus.Id))
            {
                reqData.Status = SelectedExpireStatus.Id;
            }
            if (!string.IsNullOrEmpty(SearchText))
            {
                reqData.Input = SearchText;
            }
            try
            {
            var res = await _productStockService.GetExpireList(reqData);
            // A newer first-page request arrived during the await, so these results are stale. For
            // example, typing "a" and then "ab" drops the "a" results, and the finally block
            // reruns the query with "ab".
            if (_isRequery)
            {
                return;
            }
            if (res != null && res.ExpireList != null && res.ExpireList.Any())
            {
                // Page 1 replaces the list, and later pages append to it.
                if (_pageNum <= 1)
                {
                    DataModel.ExpirList.Clear();
                    GCUtil.BigDataGC();
                }
                foreach (var item in res.ExpireList)
                {
                    var model = new ExpireInfo();
                    model.Id = item.Id;
                    model.BatchNo = item.BatchNo;
                    // Masks the middle of the batch number, keeping 3 leading and 5 trailing
                    // characters; shorter or missing numbers are shown as they are.
                    model.BatchNoListShowText = item.BatchNo != null && item.BatchNo.Length >= 5
                        ? item.BatchNo.Substring(0, 3) + "***" + item.BatchNo.Substring(item.BatchNo.Length - 5)
                        : item.BatchNo;
                    model.CoverImageAddress = item.CoverImageAddress;
                    model.GoodsBitmapImage = ResourceUtil.BuildOssmapImageUrl(item.CoverImageAddress);
                    model.DataStatus = item.DataStatus;
                    // Maps status codes to display text. Code 4 appears only here, not among the
                    // filter options, and any other code shows "--".
                    switch (item.DataStatus)
                    {
                        case "0":
                            model.DataStatusText = "未过期";
                            break;
                        case "1":
                            model.DataStatusText = "即将过期";
                            break;
                        case "2":
                            model.DataStatusText = "已过期";
                            break;
                        case "3":
                            model.DataStatusText = "无生产日期";
                            break;
                        case "4":
                            model.DataStatusText = "无保质期";
                            break;
                        default:
                            model.DataStatusText = "--";
                            break;
                    }
                    // Days gain the unit suffix, so "30" is shown as "30天"; a missing value shows
                    // "--".
                    model.ExpireDays = !string.IsNullOrEmpty(item.ExpireDays) ? item.ExpireDays + "天" : "--";
                    model.ProductBarCode = item.ProductBarCode;
                    model.ProductName = item.ProductName;
                    model.ProductExpireDays = !string.IsNullOrEmpty(item.ProductExpireDays) ? item.ProductExpireDays : "--";
                    if (!string.IsNullOrEmpty(item.ProductProductionTime))
                    {
                        // Only the date part is kept. A value TryParse cannot read leaves dt at
                        // its default, and that default is formatted.
                        DateTime.TryParse(item.ProductProductionTime, out DateTime dt);
                        model.ProductProductionTime = dt.ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        model.ProductProductionTime = "--";
                    }
                    model.Ptype = item.Ptype;
                    model.ResidualNum = item.ResidualNum;
                    model.UnitName = item.UnitName;
                    model.WeightWay = item.WeightWay;
                    DataModel.ExpirList.Add(model);
                }
                DataModel.IsShowMessage = false;
            }
            else
            {
                // An empty result on page 1 shows the no-data message; on later pages nothing on
                // screen changes.
                if (_pageNum <= 1)
                {
                    DataModel.IsShowMessage = true;
                }
            }
            }
            finally
            {
                // _isQuary is cleared before any replay so the recursive call is not blocked.
                // _isRequery is cleared first so the replay runs only once.
                _isQuary = false;
                if (_isRequery)
                {
                    _isRequery = false;
                    QueryExpireList();
                }
            }
        }

        /// <summary>
        /// 分页
        /// </summary>
        public void QueryNextPage()
        {
            // Paging is ignored during page entry and while a query runs, so each increment of
            // _pageNum goes with exactly one started request.
            if (!_isInit && !_isQuary)
            {
                _pageNum++;
                QueryExpireList();
            }
        }

        /// <summary>
        /// 状态更改
        /// </summary>
        public void CommoboxChangedMethod()
        {
            // Same rule as the SearchText setter: outside page entry, a filter change reloads from
            // page 1.
            if (!_isInit)
            {
                _pageNum = 1;
                QueryExpireList();
            }
        }

        /// <summary>
        /// 清除文本框
        /// </summary>
        public void ClearText()
        {
            // Going through the SearchText setter means clearing also reloads page 1, unless the
            // text was already empty.
            SearchText = string.Empty;
        }
        public void UpdateWarnInfo(object obj)
        {
            if (obj == null)
            {
                return;
            }
            // A null InventoryCache makes this comparison false, so the editor still opens; only
            // an explicit false blocks it.
            if (Global.InventoryCache?.WarningDaysType == false)
            {
                Toast.Show("保质期管理未开启");
                return;
            }
            // The row is passed as JSON under "jsondata", which
            // BatchNoExpireWarnViewModel.OnNavigatedTo reads back as ExpireInfo.
            var json = JsonConvert.SerializeObject(obj);
            NavigationParameters paramaters = new NavigationParameters();
            paramaters.Add("jsondata", json);
            paramaters.Add("warnType", "expire");
            paramaters.Add("isSingle", "true");
            _navRegionManager.NavProductRegion("MaskHost", "预警", nameof(BatchNoExpireWarnView), "", "", paramaters);

        }

        /// <summary>
        /// 更新单个数据消息处理
        /// </summary>
        public void UpdateListSingleData(InvBatchExpireResp info)
        {
            if (info != null)
            {
                // The row is matched by BatchNo, which the editor sets on the published data. With
                // duplicate batch numbers Find updates only the first match, and a missing row is
                // ignored.
                var model = DataModel.ExpirList?.Find(f => f.BatchNo == info.BatchNo);
                if (model != null)
                {
                    model.ExpireDays = info.ExpireDays;//保质期
                    model.ProductExpireDays = info.ProductExpireDays;
                    if (!string.IsNullOrEmpty(info.ProductionDate))
                    {
                        // Keeps the text before the first space, so a "yyyy-MM-dd HH:mm:ss" value
                        // becomes just its date part.
                        model.ProductProductionTime = info.ProductionDate.Split(' ')[0];//生产日期
                    }
                }
            }
        }
        #endregion

        #region 激活导航

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // When RequireOnline returns false, the page keeps whatever list it already had and
            // loads nothing.
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }
            // _isQuary is forced false so a query left over from construction or an earlier visit
            // cannot block this load. _isInit is true only until QueryExpireList reaches its first
            // await, so no setter can start a query in that window.
            _isQuary = false;
            _isInit = true;
            _pageNum = 1;
            DataModel.ExpirList.Clear();
            QueryExpireList();
            _isInit = false;
        }
        #endregion
    }
}
