/*
 * Drives a paged list of stock records (in-stock, out-stock, inventory check or waste), chosen by
 * the opType navigation parameter and filtered by type, date range and record number.
 * OnNavigatedTo sets the type and title and calls Init. Init fills the type dropdown from the
 * operate dictionary service, loads the per-type detail view and runs the first query. Each filter
 * change resets to page one and goes through ContionChangeQuery, which awaits the matching list
 * loader and then publishes the first record to the detail view, while CheckListNextPage appends
 * later pages. The _init and _query flags are shared by these paths: _init holds back
 * selection-triggered queries during setup, and _query holds back overlapping list requests.
 */
using Product.Core.Interfaces;
using Product.Infrastructure;
using Product.Model;
using Product.Model.Request;
using Product.Model.Response;
using Product.Stock.Model;
using Product.Infrastructure.Enums;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;
using MiveDor.Cashier.Common.Toast;
using System;
using System.Linq;
using System.Threading.Tasks;
using Product.Core.Events;
using System.Windows;
using Product.Model.Stock;
using Product.Core;
using Product.Infrastructure.Extensions;

namespace Product.Stock.ViewModels.Common
{
    /// <summary>
    /// Implements INavigationAware so Prism hands it the opType and Title parameters; one instance
    /// serves all four record types, switching on DataModel.CurrentType in every loader and detail
    /// path.
    /// </summary>
    public class RecordsViewModel : ProductBaseViewModel, INavigationAware
    {
        private readonly IContainerProvider _containerProvider;
        private readonly IRegionManager _regionManager;
        /// <summary>
        /// Carries the chosen record to the detail views: in/out records go as an
        /// InOutStockTotalInfo, check and waste records as an Id string or null.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Used both to load the per-type detail view into the RecordsDetail region and to close
        /// this view on cancel.
        /// </summary>
        private readonly INavRegionManager _navRegionManager;
        private readonly IProductStockService _productStockService;
        readonly IDialogService _dialogService;


        /// <summary>
        /// 是否正在初始化 事件
        /// </summary>
        private bool _init = false;
        /// <summary>
        /// 是否正在搜索
        /// </summary>
        private bool _query = false;
        /// <summary>
        /// 当前页码
        /// </summary>
        private int _listPageNum = 1;
        /// <summary>
        /// 每页数
        /// </summary>
        private int _pageSize = 10;

        /// <summary>
        /// Holds the filter values, the record list and the detail state; it is created in the
        /// constructor so OnNavigatedTo can write CurrentType and CheckNo on it straight away.
        /// </summary>
        Stock.Model.RecordsModel _dataModel;
        public Stock.Model.RecordsModel DataModel
        {
            get => _dataModel;
            set
            {
                if (Equals(_dataModel, value))
                    return;

                _dataModel = value;

                // Each command property builds a new DelegateCommand on every read, so these
                // notifications make bindings fetch the commands again after the model is
                // replaced.
                OnPropertyChanged(nameof(ClearTextCommand));
                OnPropertyChanged(nameof(StartDateTimeCommand));
                OnPropertyChanged(nameof(EndDateTimeCommand));
                OnPropertyChanged(nameof(RecordsSelectCommand));
                OnPropertyChanged(nameof(DataModel));
            }
        }

        string _title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get => _title;
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                    return;

                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        ComboxItemModel selectedOperatorType;
        /// <summary>
        /// 类型 状态
        /// </summary>
        public ComboxItemModel SelectedOperatorType
        {
            get => selectedOperatorType;
            set
            {
                // Assigning the current value returns before SetProperty, so re-selecting the same
                // item runs no query; any other value notifies first and then asks
                // OperatorTypeSelectChanged to reload, which Init blocks through _init.
                if (Equals(selectedOperatorType, value))
                    return;

                SetProperty(ref selectedOperatorType, value);
                OperatorTypeSelectChanged();
            }
        }

        /// <summary>
        /// 回车 搜搜
        /// </summary>
        public DelegateCommand EnterClickCommand => new DelegateCommand(SearchTextQuery);
        /// <summary>
        /// 搜索清除
        /// </summary>
        public DelegateCommand ClearTextCommand => new DelegateCommand(ClearText);

        /// <summary>
        /// 开始时间
        /// </summary>
        public DelegateCommand StartDateTimeCommand => new DelegateCommand(SetStartDateTime);
        /// <summary>
        /// 结束时间
        /// </summary>
        public DelegateCommand EndDateTimeCommand => new DelegateCommand(SetEndDateTime);

        /// <summary>
        /// 选中
        /// </summary>
        public DelegateCommand<object> RecordsSelectCommand => new DelegateCommand<object>(RecordsSelect);
        /// <summary>
        /// 取消
        /// </summary>
        public DelegateCommand CancelCommand => new DelegateCommand(CancelMethod);

        /// <summary>
        /// Exposes the injected region manager to the view.
        /// </summary>
        public IRegionManager TRegionManager => _regionManager;

        public RecordsViewModel(IContainerProvider containerProvider,
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            INavRegionManager navRegionManager,
            IProductStockService productStockService,
            IDialogService dialogService)
        {
            _regionManager = regionManager;
            _containerProvider = containerProvider;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _navRegionManager = navRegionManager;
            _productStockService = productStockService;
            _dialogService = dialogService;

            DataModel = new Stock.Model.RecordsModel();

        }

        /// <summary>
        /// 初始化 
        /// </summary>
        private async void Init()
        {
            // Set for the whole setup so the SelectedOperatorType assignment below does not start
            // its own query; the explicit ContionChangeQuery in each type case does the first load
            // instead.
            _init = true;
            _listPageNum = 1;
            // Cleared so the first load after a navigation is not blocked by the request guard.
            _query = false;
           

            #region 时间
            // The default range runs from one month back to today as date-only strings; the
            // loaders append start-of-day and end-of-day times.
            DataModel.StartTimes = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
            DataModel.EndTimes = DateTime.Now.ToString("yyyy-MM-dd");
            #endregion

            #region 类型
            // The list is rebuilt on every Init with a leading entry whose empty Id means no type
            // filter; its label depends on whether the view shows waste records.
            DataModel.OperatorTypeList = new System.Collections.ObjectModel.ObservableCollection<ComboxItemModel>()
            {
                new ComboxItemModel{ Id="",Name=(DataModel.CurrentType==BusinessTypeEnum.Waste? "全部原因":"全部类型")}
            };

            // The loading window covers only the dictionary fetch; the list loaders handle their
            // own state.
            LoadingWindowHelper.ShowLoading("查询中...");
            InvOperateDictReq invOperateDictReq = new InvOperateDictReq();
            // Fills the dictionary request from CurrentType; for a type outside the four cases the
            // request goes out with no filter set.
            GetBusinessType(invOperateDictReq);
            ProductStockResBase<InvOperateDictResultModel> res = await _productStockService.GetOperateDict(invOperateDictReq);
            LoadingWindowHelper.CloseLoading();

            // A null or empty reply leaves only the leading all-types entry in the dropdown.
            if (res != null && res.DataList != null && res.DataList.Any())
            {
                foreach (var item in res.DataList)
                {
                    // Each entry takes OperateType as its Id when that has text, otherwise
                    // BusinessType as text; this Id is what the list loaders later send as the
                    // type filter.
                    DataModel.OperatorTypeList.Add(new ComboxItemModel
                    {
                        Id = !string.IsNullOrEmpty(item.OperateType) ? item.OperateType : item.BusinessType?.ToString(),
                        Name = item.OperateName
                    });
                }
            }

            // Selects the all-types entry; because _init is set, this only notifies and does not
            // query.
            SelectedOperatorType = DataModel.OperatorTypeList.FirstOrDefault();

            #endregion

            #region 条件
            // Each case sets the search placeholder and operation label, loads its detail view
            // into the RecordsDetail region and runs the first page query; any other type stops
            // after the dropdown.
            switch (DataModel.CurrentType)
            {
                case BusinessTypeEnum.InStock:
                case BusinessTypeEnum.OutStock:
                    DataModel.SeachTextPlaceholder = DataModel.CurrentType == BusinessTypeEnum.InStock ? "入库单号" : "出库单号";
                    DataModel.OperType = DataModel.CurrentType == BusinessTypeEnum.InStock ? "入库" : "出库";
                    // In and out records share InStockDetailView; the event published next tells
                    // that view which of the two it is showing.
                    _navRegionManager.NavProductRegion("RecordsDetail", "入库", "InStockDetailView");
                    _eventAggregator.GetEvent<DetailViewChangeTextEvent>().Publish(DataModel.CurrentType);
                    ContionChangeQuery();
                    break;
                case BusinessTypeEnum.InvCheck:
                    DataModel.SeachTextPlaceholder = "盘点单号";
                    DataModel.OperType = "盘点";
                    _navRegionManager.NavProductRegion("RecordsDetail", "盘点", "InvCheckDetailView");
                    ContionChangeQuery();
                    break;
                case BusinessTypeEnum.Waste:
                    DataModel.SeachTextPlaceholder = "废弃单号";
                    DataModel.OperType = "废弃";
                    _navRegionManager.NavProductRegion("RecordsDetail", "废弃损耗", "InvWasteDetailView");
                    ContionChangeQuery();
                    break;
                default:
                    break;
            }
            #endregion

            // ContionChangeQuery is not awaited, so this runs once the list request is under way,
            // not after it ends; from here on paging and type changes may run, still held back by
            // _query while that request is pending.
            _init = false;
        }

        /// <summary>
        /// Maps the current record type onto the dictionary request: in and out set InvFlag and
        /// BusinessMode, check and waste set BusinessType, each with its own literal value.
        /// </summary>
        private void GetBusinessType(InvOperateDictReq model)
        {
            switch (DataModel.CurrentType)
            {
                case BusinessTypeEnum.InStock:
                    //入库
                    model.InvFlag = 2;
                    model.BusinessMode = 1;
                    break;
                case BusinessTypeEnum.OutStock:
                    //出库
                    model.InvFlag = 1;
                    model.BusinessMode = 1;
                    break;
                case BusinessTypeEnum.InvCheck:
                    //盘点
                    model.BusinessType = 7;
                    break;
                case BusinessTypeEnum.Waste:
                    //废弃
                    model.BusinessType = 15;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 回车 搜索
        /// </summary>
        private void SearchTextQuery()
        {
            // A new search always starts over at page one, which makes the loader clear the list
            // before filling it.
            _listPageNum = 1;
            ContionChangeQuery();
        }

        /// <summary>
        /// 清除输入
        /// </summary>
        private void ClearText()
        {
            // Clearing the number also re-runs the search, so the list drops the number filter at
            // once.
            DataModel.CheckNo = string.Empty;
            SearchTextQuery();
        }

        /// <summary>
        /// 下拉 选择
        /// </summary>
        private void OperatorTypeSelectChanged()
        {
            // While _init is set (during Init or while a change is already being handled) the new
            // selection is only stored; otherwise it resets to page one and reloads. The flag
            // drops as soon as ContionChangeQuery reaches its first await, so later overlap is
            // held back by _query instead.
            if (!_init)
            {
                _init = true;
                _listPageNum = 1;
                ContionChangeQuery();
                _init = false;
            }
        }

        /// <summary>
        /// 获取 盘点 列表
        /// </summary>
        /// <returns></returns>
        public async Task GetInvCheckList()
        {
            // Returns at once while another list request is pending; the caller still goes on to
            // publish detail for whatever is already in the list.
            if (_query) return;
            _query = true;

            LoadingWindowHelper.ShowLoading("数据加载中...");

            var req = new InvCheckListReq();
            req.pageNum = _listPageNum;
            req.pageSize = _pageSize;
            // The date-only strings are widened to cover the whole first and last day of the
            // range.
            req.startTime = DataModel.StartTimes + " 00:00:00";
            req.endTime = DataModel.EndTimes + " 23:59:59";
            // The all-types entry sends an empty checkType here, whereas the other two loaders
            // leave their type filter unset for it.
            req.checkType =  SelectedOperatorType?.Id;
            req.checkNo = DataModel.CheckNo;

            // Page one clears the list; later pages also send the Id of the last loaded record as
            // lastId alongside the page number.
            if (_listPageNum <= 1)
                DataModel.RecordsList.Clear();
            else if (DataModel.RecordsList.Any())
                req.lastId = DataModel.RecordsList.LastOrDefault()?.Id.ToString();

            // _query is cleared as soon as the reply arrives, before the loading window closes and
            // before the result is processed.
            var res = await _productStockService.GetInventoryCheckList(req);

            _query = false;
            LoadingWindowHelper.CloseLoading();

            // A failed or null reply hides the list and shows the service message, or a fixed
            // timeout text when none comes back.
            if (res != null && res.Success)
            {
                if (res.ListDatas != null && res.ListDatas.Any())
                {
                    foreach (var item in res.ListDatas)
                    {
                        InvCheckRecord model = new InvCheckRecord();
                        model.Id = item.Id;
                        model.CheckNo = item.CheckNo;
                        model.CheckTypeConvert = item.CheckTypeConvert;
                        model.CreateUser = item.CreateUser;
                        model.OperateTime = item.OperateTime;
                        model.Total = item.Total;
                        // Rounded to four places with midpoints away from zero, so 12.34565
                        // becomes 12.3457.
                        model.TotalPrice = Math.Round(item.TotalPrice.ToDecimal(), 4, MidpointRounding.AwayFromZero).ToString();
                        if (item.CheckList != null && item.CheckList.Any())
                        {
                            model.InvCheckItemList.Clear();
                            foreach (var checklist in item.CheckList)
                            {
                                // Keeps at most four preview rows. Once three rows exist and Total
                                // is above 3, an ellipsis row is added and the loop stops: five
                                // products with Total 5 give A, B, C, …. With Total 3 or less a
                                // fourth real product can still be added, and any later ones are
                                // skipped.
                                if (model.InvCheckItemList.Count < 4)
                                {
                                    model.InvCheckItemList.Add(new InvCheckItem()
                                    {
                                        ProductName = checklist.ProductName,
                                        CheckAfterQuantity = "x" + checklist.CheckAfterQuantity
                                    });
                                }
                                if (model.InvCheckItemList.Count == 3 && item.Total.ToDecimal() > 3)
                                {
                                    model.InvCheckItemList.Add(new InvCheckItem()
                                    {
                                        ProductName = "…",
                                        CheckAfterQuantity = ""
                                    });
                                    break;
                                }
                            }
                        }
                        // The total-count line is shown only when the preview has more than one
                        // row.
                        model.IsShowTotalNum = model.InvCheckItemList.Count > 1;
                        DataModel.RecordsList.Add(model);
                    }
                    // After every successful non-empty load, the first record is marked checked
                    // when no record is checked yet, so a selection on later pages is kept.
                    if (!DataModel.RecordsList.Any(r => r.IsCheck))
                        DataModel.RecordsList.FirstOrDefault().IsCheck = true;
                    DataModel.IsShowRecordsListData = true;
                }
                else
                {
                    // An empty page after page one marks the end of the data, so the loaded list
                    // stays; only an empty first page hides the list and resets the detail.
                    if (!DataModel.RecordsList.Any())
                    {
                        DataModel.IsShowRecordsListData = false;
                        DataModel.DetailInfo = new InvCheckDetailModel();
                        DataModel.IsShowDetailInfoListData = false;
                    }
                    
                }
            }
            else
            {
                DataModel.IsShowRecordsListData = false;
                Toast.Show(string.IsNullOrEmpty(res?.Message) ? "盘点列表查询超时" : res?.Message, MessageBoxImage.None);
            }
        }

       /// <summary>
       /// 获取下一页数据
       /// </summary>
        public void CheckListNextPage()
        {
            // Paging is ignored while a reload is starting or a list request is pending, so the
            // page number is not advanced under a fresh first page or a dropped query.
            if (!_init && !_query)
            {
                _listPageNum = _listPageNum + 1;
                // Passing false appends the page without republishing detail for the first record,
                // so the detail pane keeps the current selection.
                ContionChangeQuery(false);
            }
        }

        /// <summary>
        /// 查询出入库记录 
        /// </summary>
        /// <returns></returns>
        public async Task GetInOutStockList()
        {
            // Same guard and paging rules as GetInvCheckList, but no loading window is shown.
            if (_query) return;
            _query = true;

            var req = new ReceiptListReq();
            //入库、出库类型
            if (!string.IsNullOrEmpty(SelectedOperatorType?.Id))
            {
                // The type filter is sent only when a specific type is chosen; the all-types entry
                // leaves BusinessType unset.
                req.BusinessType = SelectedOperatorType?.Id;
            }
            req.PageNum = _listPageNum;
            req.PageSize = _pageSize;
            req.StartTime = DataModel.StartTimes + " 00:00:00";
            req.EndTime = DataModel.EndTimes + " 23:59:59";
            // OutStock sends InvType 1; every other type sends 2.
            req.InvType = DataModel.CurrentType == BusinessTypeEnum.OutStock ? 1 : 2;
            if (!string.IsNullOrEmpty(DataModel.CheckNo))
            {
                req.ReceiptNo = DataModel.CheckNo;
            }

            if (_listPageNum <= 1)
                DataModel.RecordsList.Clear();
            else if (DataModel.RecordsList.Any())
                req.LastId = DataModel.RecordsList.LastOrDefault()?.Id.ToString();
            var res = await _productStockService.GetInventoryReceiptList(req);
            _query = false;

            if (res != null && res.Success)
            {
                if (res.ListDatas != null && res.ListDatas.Any())
                {

                    foreach (var item in res.ListDatas)
                    {

                        InvCheckRecord model = new InvCheckRecord();
                        model.Id = item.Id;
                        // Receipts are mapped into the same InvCheckRecord shape used for check
                        // records, so RecordsList holds one record type for all four views.
                        model.CheckNo = item.ReceiptNo;
                        model.CheckTypeConvert = item.BusinessTypeConvert;
                        model.CreateUser = item.CreateUser;
                        model.OperateTime = item.CreateTime;
                        model.Total = item.Total;
                        model.TotalPrice = Math.Round(item.TotalPrice.ToDecimal(), 4, MidpointRounding.AwayFromZero).ToString();
                        model.ProductCategoryNum = item.ProductCategoryNum;
                        // SumTotal shows the product category count for in and out records and
                        // Total otherwise.
                        if (DataModel.CurrentType == BusinessTypeEnum.InStock || DataModel.CurrentType == BusinessTypeEnum.OutStock)
                        {
                            model.SumTotal = item.ProductCategoryNum;
                        }
                        else
                        {
                            model.SumTotal = item.Total;
                        }

                        if (item.ReceiptList != null && item.ReceiptList.Any())
                        {
                            model.InvCheckItemList.Clear();
                            foreach (var checklist in item.ReceiptList)
                            {
                                // Same four-row preview as the check list, but the cut-off is
                                // driven by ProductCategoryNum; quantities print with up to four
                                // decimals and no trailing zeros, so 2.5000 shows as x2.5.
                                if (model.InvCheckItemList.Count < 4)
                                {
                                    model.InvCheckItemList.Add(new InvCheckItem()
                                    {
                                        ProductName = checklist.ProductName,
                                        CheckAfterQuantity = "x" + checklist.ActualInvNum.ToDecimal().ToString("0.####")
                                    });
                                }
                                if (model.InvCheckItemList.Count == 3 && item.ProductCategoryNum.ToInt() > 3)
                                {
                                    model.InvCheckItemList.Add(new InvCheckItem()
                                    {
                                        ProductName = "…",
                                        CheckAfterQuantity = ""
                                    });
                                    break;
                                }
                            }
                        }
                        model.IsShowTotalNum = model.InvCheckItemList.Count > 1;
                        DataModel.RecordsList.Add(model);
                    }

                    if (!DataModel.RecordsList.Any(r => r.IsCheck))
                        DataModel.RecordsList.FirstOrDefault().IsCheck = true;
                    DataModel.IsShowRecordsListData = true;
                }
                else
                {
                    if (!DataModel.RecordsList.Any())
                    {
                        DataModel.IsShowRecordsListData = false;
                        DataModel.DetailInfo = new InvCheckDetailModel();
                        DataModel.IsShowDetailInfoListData = false;
                    }
                }
            }
            else
            {
                DataModel.IsShowRecordsListData = false;
                Toast.Show(string.IsNullOrEmpty(res?.Message) ? "盘点列表查询超时" : res?.Message, MessageBoxImage.None);
            }
        }

        /// <summary>
        /// 设置出入库详情信息
        /// </summary>
        /// <returns></returns>
        private void SetInOutStockTotalInfo(InvCheckRecord item)
        {
            // Builds the summary published to the in/out detail view from one list record; the
            // record's Id and totals are read directly, so callers pass a record taken from the
            // list.
            var totalInfo = new InOutStockTotalInfo();
            totalInfo.Id = item.Id.ToString();
            totalInfo.businessTypeEnum = DataModel.CurrentType;
            totalInfo.ProductCategoryNum = item.ProductCategoryNum;
            totalInfo.Total = item.Total;
            totalInfo.TotalPrice = item.TotalPrice;
            DataModel.InOutStockTotalInfo = totalInfo;

        }

        /// <summary>
        /// 查询废弃记录
        /// </summary>
        /// <returns></returns>
        public async Task GetInvWasteList()
        {
            // Waste loader with the same guard, paging and empty-reply rules as the other two, and
            // no loading window.
            if (_query) return;
            _query = true;

            var req = new InvWasteListReq();

            if (!string.IsNullOrEmpty(SelectedOperatorType?.Id))
            {
                // WasteType is sent only when a specific reason is chosen.
                req.WasteType = SelectedOperatorType?.Id;
            }
            req.PageNum = _listPageNum;
            req.PageSize = _pageSize;
            req.StartTime = DataModel.StartTimes + " 00:00:00";
            req.EndTime = DataModel.EndTimes + " 23:59:59";
            if (!string.IsNullOrEmpty(DataModel.CheckNo))
            {
                req.WasteNo = DataModel.CheckNo;
            }

            if (_listPageNum <= 1)
                DataModel.RecordsList.Clear();
            else if (DataModel.RecordsList.Any())
                req.LastId = DataModel.RecordsList.LastOrDefault()?.Id.ToString();
            var res = await _productStockService.GetInventoryWasteList(req);
            _query = false;
            if (res != null && res.Success)
            {
                if (res.ListDatas != null && res.ListDatas.Any())
                {
                    foreach (var item in res.ListDatas)
                    {
                        InvCheckRecord model = new InvCheckRecord();
                        model.Id = item.Id;
                        model.CheckNo = item.WasteNo;
                        model.CheckTypeConvert = item.WasteTypeConvert;
                        model.CreateUser = item.CreateUser;
                        model.OperateTime = item.WasteTime;
                        model.Total = item.Total;
                        // TotalPrice is copied as received, unlike the other two loaders, which
                        // round it to four places; SumTotal is the WasteSpecies count as text.
                        model.TotalPrice = item.TotalPrice;
                        model.SumTotal = item.WasteSpecies.ToString();
                        if (item.WasteList != null && item.WasteList.Any())
                        {
                            model.InvCheckItemList.Clear();
                            foreach (var checklist in item.WasteList)
                            {
                                if (model.InvCheckItemList.Count < 4)
                                {
                                    model.InvCheckItemList.Add(new InvCheckItem()
                                    {
                                        ProductName = checklist.ProductName,
                                        CheckAfterQuantity = "x" + checklist.WasteQuantity.ToDecimal().ToString("0.####")
                                    });
                                }
                                // Here the ellipsis row is triggered by WasteSpecies being above
                                // 3.
                                if (model.InvCheckItemList.Count == 3 && item.WasteSpecies > 3)
                                {
                                    model.InvCheckItemList.Add(new InvCheckItem()
                                    {
                                        ProductName = "…",
                                        CheckAfterQuantity = ""
                                    });
                                    break;
                                }
                            }
                        }
                        model.IsShowTotalNum = model.InvCheckItemList.Count > 1;
                        DataModel.RecordsList.Add(model);
                    }

                    if (!DataModel.RecordsList.Any(r => r.IsCheck))
                        DataModel.RecordsList.FirstOrDefault().IsCheck = true;
                    DataModel.IsShowRecordsListData = true;
                }
                else
                {
                    if (!DataModel.RecordsList.Any())
                    {
                        DataModel.IsShowRecordsListData = false;
                        DataModel.DetailInfo = new InvCheckDetailModel();
                        DataModel.IsShowDetailInfoListData = false;
                    }
                }
            }
            else
            {
                DataModel.IsShowRecordsListData = false;
                Toast.Show(string.IsNullOrEmpty(res?.Message) ? "盘点列表查询超时" : res?.Message, MessageBoxImage.None);
            }
        }

        /// <summary>
        /// 选择记录
        /// </summary>
        /// <param name="obj"></param>
        public void RecordsSelect(object obj)
        {
            // Clears the current check mark first, then checks the clicked record and requests its
            // detail. Because the mark is cleared first, clicking the record already selected
            // checks it again and reloads its detail.
            if (obj == null) return;
            var item = obj as InvCheckRecord;
            var selectPage = DataModel.RecordsList.Find(f => f.IsCheck == true);
            if (selectPage != null)
            {
                selectPage.IsCheck = false;
            }

            var current = DataModel.RecordsList.Find(f => f.Id == item?.Id);
            if (current != null && !current.IsCheck)
            {
                current.IsCheck = true;
                // Resetting DetailInfo blanks the old detail before the new one is requested.
                DataModel.DetailInfo = new InvCheckDetailModel();
                QueryDetailInfo(current.Id);
            }
        }

        /// <summary>
        /// 点击取消
        /// </summary>
        public void CancelMethod()
        {
            // Closes this view from the MainSecondRegion mask host through the nav region manager.
            _navRegionManager.CloseNavMaskHostRegion
                            ("MainSecondRegion",
                            "RecordsView", false);
        }

        #region 搜索

        /// <summary>
        /// Single entry point for every reload: awaits the list loader for CurrentType and then,
        /// when IsQueryDetail is true, publishes the first record to the detail view, or an empty
        /// value when the list is empty. Being async void, it returns to its callers as soon as the
        /// loader reaches its first await.
        /// </summary>
        private async void ContionChangeQuery(bool IsQueryDetail = true)
        {
            switch (DataModel.CurrentType)
            {
                case BusinessTypeEnum.InStock:
                case BusinessTypeEnum.OutStock:
                    await GetInOutStockList();
                    // In/out detail goes out as a full InOutStockTotalInfo rather than an Id; an
                    // empty list publishes a blank one so the detail view clears.
                    if (DataModel.RecordsList.Any() & IsQueryDetail)
                    {
                        var item = DataModel.RecordsList.FirstOrDefault();
                        SetInOutStockTotalInfo(item);
                        _eventAggregator.GetEvent<QueryInStockRecordsDetailEvent>().Publish(DataModel.InOutStockTotalInfo);
                    }
                    else if (IsQueryDetail)
                    {
                        DataModel.InOutStockTotalInfo = new InOutStockTotalInfo();
                        _eventAggregator.GetEvent<QueryInStockRecordsDetailEvent>().Publish(DataModel.InOutStockTotalInfo);
                    }
                    break;
                case BusinessTypeEnum.InvCheck:
                    await GetInvCheckList();
                    if (DataModel.RecordsList.Any() & IsQueryDetail)
                    {
                        DataModel.DetailInfo = new InvCheckDetailModel();
                        // Check and waste detail views receive the record Id as a string, or null
                        // when the list is empty.
                        long? InvCheckId = DataModel.RecordsList.FirstOrDefault().Id;
                        _eventAggregator.GetEvent<QueryInCheckRecordsDetailEvent>().Publish(InvCheckId.ToString());
                    }
                    else if (IsQueryDetail)
                    {
                        _eventAggregator.GetEvent<QueryInCheckRecordsDetailEvent>().Publish(null);
                    }
                    break;
                case BusinessTypeEnum.Waste:
                    await GetInvWasteList();
                    if (DataModel.RecordsList.Any() & IsQueryDetail)
                    {
                        long? InvCheckId = DataModel.RecordsList.FirstOrDefault().Id;
                        _eventAggregator.GetEvent<QueryWasteRecordsDetailEvent>().Publish(InvCheckId.ToString());
                    }
                    else if (IsQueryDetail)
                    {
                        _eventAggregator.GetEvent<QueryWasteRecordsDetailEvent>().Publish(null);
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 查询详情
        /// </summary>
        /// <param name="Id"></param>
        private void QueryDetailInfo(long? Id)
        {

            // Sends detail for a chosen record on the same per-type event as ContionChangeQuery;
            // for in/out the summary is rebuilt from the list record with that Id.
            switch (DataModel.CurrentType)
            {
                case BusinessTypeEnum.InStock:
                case BusinessTypeEnum.OutStock:
                    var InOutStockTotalInfo = DataModel.RecordsList.Find(f => f.Id == Id);
                    SetInOutStockTotalInfo(InOutStockTotalInfo);
                    _eventAggregator.GetEvent<QueryInStockRecordsDetailEvent>().Publish(DataModel.InOutStockTotalInfo);
                    break;
                case BusinessTypeEnum.InvCheck:
                        _eventAggregator.GetEvent<QueryInCheckRecordsDetailEvent>().Publish(Id.ToString());
                    break;
                case BusinessTypeEnum.Waste:
                    _eventAggregator.GetEvent<QueryWasteRecordsDetailEvent>().Publish(Id.ToString());
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The start and end commands open the same range dialog, which edits both dates together.
        /// </summary>
        private void SetStartDateTime()
        {
            SetDateTime();
        }

        private void SetEndDateTime()
        {
            SetDateTime();
        }

        private void SetDateTime()
        {
            // The dialog receives the current range under the start and end keys as its initial
            // values.
            IDialogParameters param = new DialogParameters();
            param.Add("start", DataModel.StartTimes);
            param.Add("end", DataModel.EndTimes);
            _dialogService.ShowDialog("SelectDateTimeView", param, OnCallback);
        }

        private void OnCallback(IDialogResult result)
        {
            // Any result other than OK leaves the range and the list untouched.
            if (result.Result != ButtonResult.OK)
                return;
            // An OK result carries a Tuple of start and end strings under result; both replace the
            // range, and the list reloads from page one.
            var data = result.Parameters.GetValue<Tuple<string, string>>("result");
            DataModel.StartTimes = data.Item1;
            DataModel.EndTimes = data.Item2;
            _listPageNum = 1;
            ContionChangeQuery();
        }

        #region Prism
        /// <summary>
        /// Returning true makes Prism reuse this instance, so each navigation runs OnNavigatedTo
        /// and a fresh Init on the same view model.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // opType picks which of the four record types every later query and detail path uses;
            // CheckNo is cleared so an earlier number search does not carry over.
            DataModel.CurrentType = navigationContext.Parameters.GetValue<BusinessTypeEnum>("opType");
            DataModel.CheckNo = string.Empty;
            Title = navigationContext.Parameters.GetValue<string>("Title");
            // Init is async void and not awaited, so navigation completes before the dictionary
            // and the list arrive.
            Init();

            
        }
        #endregion
    }
}
