/*
 * Drives a view that lists stock check records page by page, with a detail panel for the selected
 * record and a print action. Navigating to the view takes the check number filter from the
 * navigation parameters and runs Init. Init loads the reason options, selects the first one and
 * queries the list. Each filter change (search text, reason, date range) resets the list to page 1
 * and queries again, which also loads the detail of the first returned record. Both the list and
 * the detail load more pages by sending the last loaded Id as lastId. The _query and _detailQuery
 * flags drop a request of the same kind while one is still in flight.
 */
using Mapster;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;
using Product.Core;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Infrastructure.Extensions;
using Product.Model;
using Product.Model.Request;
using Product.Model.Stock;
using Product.Stock.Model;
using MiveDor.Cashier.Common.Toast;
using NLog;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Product.Stock.ViewModels;

/// <summary>
/// Implements INavigationAware so that Prism calls OnNavigatedTo and OnNavigatedFrom. These load
/// the view's data on entry and clear it on exit.
/// </summary>
public class InvCheckRecordViewModel : ProductBaseViewModel, INavigationAware
{
    private readonly IContainerProvider _containerProvider;
    private readonly IRegionManager _regionManager;
    private readonly IEventAggregator _eventAggregator;
    private readonly INavRegionManager _navRegionManager;
    private readonly IProductStockService _productStockService;
    private readonly IDialogService _dialogService;
    private readonly ILogger _logger;

    #region 控制变量

    /// <summary>
    /// 列表点了下一页 但是加载数据还没有完成 不允许调用下一页接口
    /// </summary>
    private bool _init;
    /// <summary>
    /// Set while InitDetail resets the detail paging, so that InvCheckDetailListNextPage ignores
    /// requests during that reset.
    /// </summary>
    private bool _detailInit;
    /// <summary>
    /// True while a list request is awaiting its response; GetInvCheckList returns at once when it
    /// is set.
    /// </summary>
    private bool _query;
    /// <summary>
    /// True while a detail request is awaiting its response; GetInventoryCheckDetail returns at
    /// once when it is set.
    /// </summary>
    private bool _detailQuery;

    #endregion 控制变量

    private InvCheckRecordModel _dataModel;
    /// <summary>
    /// Besides DataModel itself, the setter raises change notifications for five command
    /// properties, so that bindings read them again after the model is replaced.
    /// </summary>
    public InvCheckRecordModel DataModel
    {
        get => _dataModel;
        set
        {
            if (Equals(_dataModel, value))
                return;
            _dataModel = value;
            OnPropertyChanged(nameof(ClearTextCommand));
            OnPropertyChanged(nameof(StartDateTimeCommand));
            OnPropertyChanged(nameof(EndDateTimeCommand));
            OnPropertyChanged(nameof(RecordsSelectCommand));
            OnPropertyChanged(nameof(PrintInCheckCommand));
            OnPropertyChanged(nameof(DataModel));
        }
    }


    ComboxItemModel selectedOperatorType;
    /// <summary>
    /// After storing the value, the setter runs OperatorTypeSelectChanged. That method requeries
    /// only when _init is false, so Init can pick the first entry without starting a second query.
    /// </summary>
    public ComboxItemModel SelectedOperatorType
    {
        get => selectedOperatorType;
        set
        {
            if (Equals(selectedOperatorType, value))
                return;
            SetProperty(ref selectedOperatorType, value);
            OperatorTypeSelectChanged();
        }
    }

    /// <summary>
    /// Each command property builds a new DelegateCommand every time it is read.
    /// </summary>
    public DelegateCommand CancelCommand => new DelegateCommand(CancelMethod);
    public DelegateCommand EnterClickCommand => new DelegateCommand(SearchTextQuery);
    public DelegateCommand ClearTextCommand => new DelegateCommand(ClearText);
    public DelegateCommand StartDateTimeCommand => new DelegateCommand(SetStartDateTime);
    public DelegateCommand EndDateTimeCommand => new DelegateCommand(SetEndDateTime);
    public DelegateCommand<object> RecordsSelectCommand => new DelegateCommand<object>(RecordsSelect);
    public DelegateCommand PrintInCheckCommand => new DelegateCommand(PrintInCheck);
    public IRegionManager TRegionManager => _regionManager;

    /// <summary>
    /// _listPageNum is the page of the record list and _pageNum the page of the detail lines. Page
    /// 1 clears the loaded rows before the request; higher pages append to them.
    /// </summary>
    private int _listPageNum = 1;
    private int _pageNum = 1;
    /// <summary>
    /// Both the list request and the detail request use this page size.
    /// </summary>
    private int _pageSize = 500;

    public InvCheckRecordViewModel(IContainerProvider containerProvider, IRegionManager regionManager, IEventAggregator eventAggregator,
        INavRegionManager navRegionManager, IProductStockService productStockService, IDialogService dialogService, ILogger logger)
    {
        _containerProvider = containerProvider;
        _regionManager = regionManager;
        _eventAggregator = eventAggregator;
        _navRegionManager = navRegionManager;
        _productStockService = productStockService;
        _dialogService = dialogService;
        _logger = logger;
        // The model exists from construction, so bindings have a target before OnNavigatedTo calls
        // Init to fill it.
        DataModel = new InvCheckRecordModel();
    }

    /// <summary>
    /// Resets paging and busy flags and sets the date range to run from one month before today up
    /// to today, as yyyy-MM-dd strings. It then rebuilds the reason list and runs the first list
    /// query.
    /// </summary>
    private async void Init()
    {
        _init = true;
        _listPageNum = 1;
        _pageNum = 1;
        _query = false;
        _detailQuery = false;
        DataModel.StartTimes = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
        DataModel.EndTimes = DateTime.Now.ToString("yyyy-MM-dd");
        // The first entry has an empty Id and is the default selection; it is sent as checkType
        // when selected.
        DataModel.OperatorTypeList = new System.Collections.ObjectModel.ObservableCollection<ComboxItemModel>() { new ComboxItemModel() { Id = "", Name = "全部原因" } };
        LoadingWindowHelper.ShowLoading("查询中...");
        InvOperateDictReq req = new InvOperateDictReq();
        // The dictionary request is sent with business type 7.
        req.BusinessType = 7;
        var result = await _productStockService.GetOperateDict(req);
        LoadingWindowHelper.CloseLoading();
        if (result != null && result.DataList != null && result.DataList.Any())
        {
            foreach (var item in result.DataList)
            {
                // Id falls back to the item's BusinessType when OperateType is null or empty.
                DataModel.OperatorTypeList.Add(new ComboxItemModel()
                {
                    Id = !string.IsNullOrEmpty(item.OperateType) ? item.OperateType : item.BusinessType?.ToString(),
                    Name = item.OperateName
                });
            }
        }
        // This assignment happens while _init is true, so the setter does not query;
        // ContionChangeQuery below runs the single query explicitly.
        SelectedOperatorType = DataModel.OperatorTypeList.FirstOrDefault();
        ContionChangeQuery();
        // ContionChangeQuery is not awaited, so _init becomes false once the query reaches its
        // first await, before the list has finished loading.
        _init = false;
    }

    private void CancelMethod()
    {
        // Closes this view in the navigation mask host region.
        _navRegionManager.CloseNavMaskHostRegion("MaskHost", "InvCheckRecordView", true);
    }

    private void SearchTextQuery()
    {
        // Page 1 makes GetInvCheckList clear the rows and reload them with the current filters.
        _listPageNum = 1;
        ContionChangeQuery();
    }

    private void ClearText()
    {
        // Empties the check number filter, then reloads from page 1 through SearchTextQuery.
        DataModel.CheckNo = string.Empty;
        SearchTextQuery();
    }

    private void OperatorTypeSelectChanged()
    {
        // Runs only outside Init; _init is also held true around this query so that a nested
        // selection change does not start another one.
        if (!_init)
        {
            _init = true;
            _listPageNum = 1;
            ContionChangeQuery();
            _init = false;
        }
    }

    /// <summary>
    /// Awaits the list load. When IsQueryDetail is true and rows exist, it clears the detail panel
    /// and loads the first record's detail; with no rows it hides the detail panel. Next-page calls
    /// pass false, so appending a page keeps the current detail.
    /// </summary>
    private async void ContionChangeQuery(bool IsQueryDetail = true)
    {
        await GetInvCheckList();
        if (DataModel.RecordsList.Any() && IsQueryDetail)
        {
            DataModel.DetailInfo = new InvCheckDetailModel();  //清空右侧商品详情
            var id = DataModel.RecordsList.FirstOrDefault().Id;
            QueryDetailInfo(id);
        }
        else if (IsQueryDetail)
        {
            DataModel.IsShowDetailInfoListData = false;
        }
    }

    /// <summary>
    /// Builds the request from the filters and adds the returned records to DataModel.RecordsList.
    /// The start date gets " 00:00:00" and the end date " 23:59:59" appended, so both boundary days
    /// are fully covered.
    /// </summary>
    public async Task GetInvCheckList()
    {
        if (_query)
        {
            return;
        }
        try
        {            
            _query = true;
            LoadingWindowHelper.ShowLoading("数据加载中...");
            InvCheckListReq requestModel = new InvCheckListReq
            {
                pageNum = _listPageNum,
                pageSize = _pageSize,
                startTime = DataModel.StartTimes + " 00:00:00",
                endTime = DataModel.EndTimes + " 23:59:59",
                checkType = SelectedOperatorType?.Id,
                checkNo = DataModel.CheckNo
            };
            // Page 1 replaces the list. A later page keeps the rows and sends the last row's Id as
            // lastId, so the server continues after it.
            if (_listPageNum <= 1)
            {
                DataModel.RecordsList.Clear();
            }
            else
            {
                if (DataModel.RecordsList.Any())
                {
                    requestModel.lastId = DataModel.RecordsList.LastOrDefault()?.Id?.ToString();
                }
            }
            var result = await _productStockService.GetInventoryCheckList(requestModel);
            _query = false;
            LoadingWindowHelper.CloseLoading();

            if (result != null && result.Success)
            {
                if (result.ListDatas != null && result.ListDatas.Any())
                {
                    // Each returned record becomes a list card holding a short preview of its
                    // product lines.
                    foreach (var item in result.ListDatas)
                    {
                        InvCheckRecord InvCheckRecordItems = new InvCheckRecord();
                        InvCheckRecordItems.Id = item.Id;
                        InvCheckRecordItems.CheckNo = item.CheckNo;
                        InvCheckRecordItems.CheckTypeConvert = item.CheckTypeConvert;
                        InvCheckRecordItems.CreateUser = item.CreateUser;
                        InvCheckRecordItems.OperateTime = item.OperateTime;
                        InvCheckRecordItems.Total = item.Total;
                        InvCheckRecordItems.TotalPrice = item.TotalPrice;
                        if (item.CheckList != null && item.CheckList.Any())
                        {
                            // The preview is rebuilt from the response's check lines; quantities
                            // are shown as "x" followed by the number in format 0.##.
                            InvCheckRecordItems.InvCheckItemList.Clear();
                            foreach (var items in item.CheckList)
                            {
                                //限制列表显示三条数据，如果显示三条数据的时候总数大于3，添加一条省略的数据
                                if (InvCheckRecordItems.InvCheckItemList.Count < 4)
                                {
                                    InvCheckRecordItems.InvCheckItemList.Add(new InvCheckItem
                                    {
                                        ProductName = items.ProductName,
                                        CheckAfterQuantity = "x" + items.CheckAfterQuantity.ToDecimal().ToString("0.##"),
                                    });
                                }
                                // Example: with Total 5 and five lines, the first three lines are
                                // added, then this check adds an "…" row and stops, giving four
                                // rows. With Total 3, no ellipsis row is added.
                                if (InvCheckRecordItems.InvCheckItemList.Count == 3 && item.Total.ToDecimal() > 3)
                                {
                                    InvCheckRecordItems.InvCheckItemList.Add(new InvCheckItem
                                    {
                                        ProductName = "…",
                                        CheckAfterQuantity = "",
                                    });
                                    break;
                                }
                            }
                        }
                        // The total count is shown only when the card holds more than one preview
                        // row.
                        InvCheckRecordItems.IsShowTotalNum = InvCheckRecordItems.InvCheckItemList.Count > 1;
                        DataModel.RecordsList.Add(InvCheckRecordItems);
                    }
                    // Marks the first record of the whole list and stores its Id. This also
                    // happens after a later page is appended, not only on page 1.
                    DataModel.RecordsList.FirstOrDefault().IsCheck = true;
                    DataModel.SelectListId = DataModel.RecordsList.FirstOrDefault().Id;
                    DataModel.IsShowRecordsListData = true;
                }
                else
                {
                    // An empty response hides the list and clears the detail only when no rows are
                    // loaded at all. An empty later page leaves the existing rows in place.
                    if (DataModel.RecordsList.Any() == false)
                    {
                        DataModel.IsShowRecordsListData = false;
                        DataModel.DetailInfo = new InvCheckDetailModel();  //清空右侧商品详情
                        DataModel.IsShowDetailInfoListData = false;
                    }
                }
            }
            else
            {
                // A null or failed result hides the list and shows the server message, or a fixed
                // fallback text when that message is empty.
                DataModel.IsShowRecordsListData = false;
                Toast.Show(string.IsNullOrEmpty(result?.Message) ? "盘点列表查询超时" : result?.Message, MessageBoxImage.None);
            }
        }
        catch (Exception ex)
        {
            _query = false;
            LoadingWindowHelper.CloseLoading();
            // The loading overlay and busy flag are reset and the exception is logged rather than
            // passed to the async void caller.
            _logger.Error($"查询盘点记录列表异常,{ex}");
        }
    }

    /// <summary>
    /// Ignored while _init is set. Otherwise it moves to the next list page and appends it without
    /// reloading the detail.
    /// </summary>
    public void CheckListNextPage()
    {
        if (!_init)
        {
            _listPageNum++;
            ContionChangeQuery(false);
        }
    }

    /// <summary>
    /// Clears the current mark, marks the record whose Id matches the clicked item and reloads its
    /// detail. A null argument, or an item that is not an InvCheckRecord, changes nothing beyond
    /// the cleared mark.
    /// </summary>
    public void RecordsSelect(object obj)
    {
        if (obj == null)
        {
            return;
        }
        InvCheckRecord InvCheckRecord = obj as InvCheckRecord;
        var isCheckItem = DataModel.RecordsList.Find(f => f.IsCheck); if (isCheckItem != null) isCheckItem.IsCheck = false;
        var item = DataModel.RecordsList.Find(f => f.Id == InvCheckRecord?.Id);
        // Because the previous mark was cleared just before, clicking the record that was the only
        // marked one reloads its detail as well.
        if (item != null && !item.IsCheck)
        {
            item.IsCheck = true;
            DataModel.DetailInfo = new InvCheckDetailModel();  //清空右侧商品详情
            QueryDetailInfo(item.Id);
        }
    }

    private void SetStartDateTime()
    {
        // The start and end commands open the same range dialog.
        SetDateTime();
    }

    private void SetEndDateTime()
    {
        SetDateTime();
    }

    /// <summary>
    /// The dialog receives the current start and end strings; OnCallback applies whatever range it
    /// returns.
    /// </summary>
    private void SetDateTime()
    {
        IDialogParameters parameters = new DialogParameters();
        parameters.Add("start", DataModel.StartTimes);
        parameters.Add("end", DataModel.EndTimes);

        _dialogService.ShowDialog("SelectDateTimeView", parameters, OnCallback);
    }

    private void OnCallback(IDialogResult result)
    {
        // Only an OK result changes the range. The new dates are read from a Tuple under "result",
        // and the list is then reloaded from page 1 together with the detail.
        if (result.Result != ButtonResult.OK)
        {
            return;
        }
        var date = result.Parameters.GetValue<Tuple<string, string>>("result");
        DataModel.StartTimes = date.Item1;
        DataModel.EndTimes = date.Item2;
        _listPageNum = 1;
        ContionChangeQuery();
    }

    /// <summary>
    /// 查询详情
    /// </summary>
    /// <param name="Id"></param>
    private void QueryDetailInfo(long? Id)
    {
        // A null Id gives an empty string here, which makes InitDetail hide the detail panel
        // instead of querying.
        string id = Id.ToString();
        InitDetail(id);
    }

    /// <summary>
    /// Resets the detail paging to page 1 and clears _detailQuery, so the load for a newly selected
    /// record is not dropped because of an earlier request's flag.
    /// </summary>
    private void InitDetail(string id)
    {
        _detailInit = true;
        _pageNum = 1;
        _detailQuery = false;
        if (!string.IsNullOrEmpty(id))
        {
            GetInventoryCheckDetail(id);
        }
        else
        {
            DataModel.IsShowDetailInfoListData = false;
        }
        // GetInventoryCheckDetail is async void and is not awaited, so _detailInit is cleared once
        // that call reaches its first await.
        _detailInit = false;
    }

    /// <summary>
    /// Loads one page of a record's detail. It fills the header fields from the response and
    /// appends the response lines to DetailInfo.CheckList.
    /// </summary>
    public async void GetInventoryCheckDetail(string id)
    {
        if (_detailQuery || string.IsNullOrEmpty(id))
        {
            return;
        }
        try
        {
            _detailQuery = true;
            // The first page clears the detail rows before the request, so a failed load leaves an
            // empty list instead of the previous record's rows; later pages are appended.
            if (_pageNum <= 1)
            {
                DataModel.DetailInfo.CheckList.Clear(); //加载前清空
            }
            LoadingWindowHelper.ShowLoading("数据加载中...");
            InvDetailReq requestModel = new InvDetailReq
            {
                id = id,
                pageSize = _pageSize,
                // Later pages carry on after the last line loaded.
                lastId = _pageNum > 1 ? DataModel.DetailInfo.CheckList.LastOrDefault()?.Id?.ToString() : null
            };
            var result = await _productStockService.GetInventoryCheckDetail(requestModel);
            _detailQuery = false;
            LoadingWindowHelper.CloseLoading();

            if (result != null && result.Success)
            {
                DataModel.SelectListId = result.Id;
                DataModel.DetailInfo.CheckNo = result.CheckNo;
                DataModel.DetailInfo.CheckTypeConvert = result.CheckTypeConvert;
                DataModel.DetailInfo.CreateUser = result.CreateUser;
                DataModel.DetailInfo.OperateTime = result.OperateTime;
                DataModel.DetailInfo.Reason = result.Reason;
                // After ToDecimal, a total of 12.5 shows as "12.5" with format 0.##, and a total
                // price of 12.5 shows as "12.5000" with F4.
                DataModel.DetailInfo.Total = result.Total.ToDecimal().ToString("0.##");
                DataModel.DetailInfo.TotalPrice = result.TotalPrice.ToDecimal().ToString("F4");
                if (result.CheckList != null && result.CheckList.Any())
                {
                    foreach (var item in result.CheckList)
                    {
                        InvCheckProductDetailInfo InvCheckProductDetailInfo = new InvCheckProductDetailInfo();
                        InvCheckProductDetailInfo.Id = item.Id;
                        InvCheckProductDetailInfo.ProductName = item.ProductName;
                        InvCheckProductDetailInfo.ProductBarCode = item.ProductBarCode;
                        InvCheckProductDetailInfo.CoverImageAddress = item.CoverImageAddress;
                        InvCheckProductDetailInfo.UnitName = item.UnitName;
                        // Line prices and quantities use 0.####, which keeps up to four decimals
                        // and drops trailing zeros; 3.1000 shows as "3.1".
                        InvCheckProductDetailInfo.AvgPurchasePrice = item.AvgPurchasePrice.ToDecimal().ToString("0.####");
                        InvCheckProductDetailInfo.AvgPurchasePriceAfter = item.AvgPurchasePriceAfter.ToDecimal().ToString("0.####");
                        InvCheckProductDetailInfo.CheckAfterQuantity = item.CheckAfterQuantity.ToDecimal().ToString("0.####");
                        InvCheckProductDetailInfo.CheckQuantity = item.CheckQuantity.ToDecimal().ToString("0.####");
                        InvCheckProductDetailInfo.CheckUpAmount = item.CheckUpAmount.ToDecimal().ToString("0.####");
                        InvCheckProductDetailInfo.CheckUpNum = item.CheckUpNum.ToDecimal().ToString("0.####");
                        DataModel.DetailInfo.CheckList.Add(InvCheckProductDetailInfo);
                    }
                    // The detail list is made visible only when the response has lines; an empty
                    // page leaves the visibility as it was.
                    DataModel.IsShowDetailInfoListData = true;
                }
            }
            else
            {
                // A null or failed result hides the detail list and shows the server message, or
                // the fallback text when that message is empty.
                DataModel.IsShowDetailInfoListData = false;
                Toast.Show(string.IsNullOrEmpty(result?.Message) ? "盘点列表查询超时" : result?.Message, MessageBoxImage.None);
            }
        }
        catch (Exception ex)
        {
            LoadingWindowHelper.CloseLoading();
            _detailQuery = false;
            _logger.Error($"查询盘点记录详情异常,{ex}");
            // The full exception is logged just before and is not passed on to the async void
            // caller.
        }
    }

    public void InvCheckDetailListNextPage()
    {
        if (!_detailInit)
        {
            // From the second page on the request sends the last loaded line's Id as lastId.
            _pageNum++;
            // Uses the marked record's Id. If no record is marked, the null Id becomes an empty
            // string and GetInventoryCheckDetail returns at once.
            var id = DataModel.RecordsList.Find(f => f.IsCheck)?.Id;
            GetInventoryCheckDetail(id.ToString());
        }
    }

    /// <summary>
    /// Copies the detail header and lines into an InvCheckListResp and publishes it as a
    /// StockCheckPrintEvent. The lines are mapped to InvCheckListVo with Mapster's Adapt.
    /// </summary>
    public void PrintInCheck()
    {
        var item = new InvCheckListResp
        {
            CheckNo = DataModel.DetailInfo.CheckNo,
            CheckTypeConvert = DataModel.DetailInfo.CheckTypeConvert,
            CreateUser = DataModel.DetailInfo.CreateUser,
            OperateTime = DataModel.DetailInfo.OperateTime,
            Reason = DataModel.DetailInfo.Reason,
            Total = DataModel.DetailInfo.Total,
            TotalPrice = DataModel.DetailInfo.TotalPrice,
            CheckList = DataModel.DetailInfo.CheckList.Adapt<System.Collections.Generic.List<InvCheckListVo>>()
        };
        _eventAggregator.GetEvent<StockCheckPrintEvent>().Publish(item);
    }

    public bool IsNavigationTarget(NavigationContext navigationContext)
    {
        // Prism reuses this instance for every navigation to the view.
        return true;
    }

    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
        DataModel.RecordsList.Clear();
        // DetailInfo is replaced by an empty model; PrintInCheck and detail loading need a
        // non-null DetailInfo.
        DataModel.DetailInfo = new InvCheckDetailModel();
    }

    public void OnNavigatedTo(NavigationContext navigationContext)
    {
        // The checkNo navigation parameter becomes the list filter before Init runs the first
        // query.
        string checkNo = navigationContext.Parameters.GetValue<string>("checkNo");
        DataModel.CheckNo = checkNo;
        Init();
    }
}
