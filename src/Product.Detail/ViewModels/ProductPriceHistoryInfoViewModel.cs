/*
 * Loads and filters the price-change history of one product inside an overlay opened by
 * navigation. OnNavigatedTo marks the model as initialising, stores the product id and starts
 * Init. Init fills the type, operator and time-range filter lists, picks their preset defaults,
 * runs one Query and then clears the flag. After that, each filter change goes through
 * ComboxSelectionChanged, which restarts from page 1, and QueryNextPage appends further pages. A
 * busy flag lets only one Query run at a time. Custom dates are edited through the view's dsPicker
 * control, which LoadedCommand hands over when the view loads.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Product.Controls.Helper;
using Product.Core.Interfaces;
using Product.Detail.Model;
using Product.Detail.Views;
using Product.Infrastructure.Common;
using Product.Infrastructure.Enums;
using Product.Model;
using Product.Model.Request;
using Product.Model.Response;

namespace Product.Detail.ViewModels
{
    /// <summary>
    /// IsNavigationTarget always answers true, so the region reuses this instance and every visit
    /// runs OnNavigatedTo again against the same DataModel.
    /// </summary>
    public class ProductPriceHistoryInfoViewModel : ProductBaseViewModel,INavigationAware
    {

        //改价历史记录

        #region 构造函数

        /// <summary> 构造函数 </summary>
        /// <param name="containerProvider"></param>
        /// <param name="regionManager"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="navRegionManager"></param>
        /// <param name="productDetailInfoService"></param>
        public ProductPriceHistoryInfoViewModel(IContainerProvider containerProvider, IRegionManager regionManager,
            IEventAggregator eventAggregator,
            INavRegionManager navRegionManager, IProductDetailInfoService productDetailInfoService)
        {
            _containerProvider = containerProvider;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _navRegionManager = navRegionManager;
            _productDetailInfoService = productDetailInfoService;

            // The date commands and Confirm dereference _currentView, so LoadedCommand must have
            // run with the view before any of them is used.
            LoadedCommand = new DelegateCommand<ProductPriceHistoryInfoView>(LoadData);
            CloseCommand = new DelegateCommand(Close);
            ResetCommand = new DelegateCommand(Reset);
            StartDateTimeCommand = new DelegateCommand(SetStartDateTime);
            EndDateTimeCommand = new DelegateCommand(SetEndDateTime);
            CancelCommand = new DelegateCommand(Cancel);
            ConfirmCommand = new DelegateCommand(Confirm);
            // Init and Query work directly on DataModel's lists, so DataModel has to exist before
            // the first navigation calls Init.
            DataModel = new ProductPriceHistModel();
        }

        #endregion

        #region 属性

        public ProductPriceHistModel DataModel
        {
            get => _dataModel;
            set
            {
                if (Equals(_dataModel, value)) return;
                _dataModel = value;
                OnPropertyChanged();
            }
        }

        /// <summary> </summary>
        public PriceChangeType SelectedPriceChangeType
        {
            get { return selectedPriceChangeType; }
            set
            {
                // Selecting the same item again does nothing; a different item is stored and then
                // ComboxSelectionChanged re-queries from page 1, unless _isInit is set.
                if (Equals(selectedPriceChangeType, value))
                {
                    return;
                }
                SetProperty(ref selectedPriceChangeType, value);
                ComboxSelectionChanged();
            }
        }

        /// <summary> </summary>
        public ComboBoxInfo SelectedOperator
        {
            get { return selectedOperator; }
            set
            {
                if (Equals(selectedOperator, value))
                {
                    return;
                }
                SetProperty(ref selectedOperator, value);
                ComboxSelectionChanged();
            }
        }

        /// <summary> </summary>
        public ComboBoxInfo SelectedOperatorTime
        {
            get { return selectedOperatorTime; }
            set
            {
                if (Equals(selectedOperatorTime, value))
                {
                    return;
                }
                SetProperty(ref selectedOperatorTime, value);
                // Unlike the other two filters, a time choice first recomputes the date range in
                // SetQueryDateTime, which itself triggers the re-query.
                SetQueryDateTime(selectedOperatorTime);
            }
        }

        #region 一级菜单声明

        /// <summary>
        /// 视图加载完成命令
        /// </summary>
        public DelegateCommand<ProductPriceHistoryInfoView> LoadedCommand
        {
            get => _loadedCommand;
            set
            {
                if (Equals(_loadedCommand, value)) return;
                _loadedCommand = value;
                OnPropertyChanged();
            }
        }
        #endregion
        #region 二级菜单声明
        /// <summary>
        ///关闭
        ///</summary>
        public DelegateCommand CloseCommand
        {
            get => _closeCommand;
            set
            {
                if (Equals(_closeCommand, value)) return;
                _closeCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///重置
        ///</summary>
        public DelegateCommand ResetCommand
        {
            get => _resetCommand;
            set
            {
                if (Equals(_resetCommand, value)) return;
                _resetCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///设置开始时间
        ///</summary>
        public DelegateCommand StartDateTimeCommand
        {
            get => _startDateTimeCommand;
            set
            {
                if (Equals(_startDateTimeCommand, value)) return;
                _startDateTimeCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///设置结束时间
        ///</summary>
        public DelegateCommand EndDateTimeCommand
        {
            get => _endDateTimeCommand;
            set
            {
                if (Equals(_endDateTimeCommand, value)) return;
                _endDateTimeCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///取消
        ///</summary>
        public DelegateCommand CancelCommand
        {
            get => _cancelCommand;
            set
            {
                if (Equals(_cancelCommand, value)) return;
                _cancelCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///确定
        ///</summary>
        public DelegateCommand ConfirmCommand
        {
            get => _confirmCommand;
            set
            {
                if (Equals(_confirmCommand, value)) return;
                _confirmCommand = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #endregion

        #region 字段

        #region 成员变量

        private readonly IContainerProvider _containerProvider;
        private IEventAggregator _eventAggregator;
        private IRegionManager _regionManager;
        private readonly INavRegionManager _navRegionManager;
        private readonly IProductDetailInfoService _productDetailInfoService;

        private ProductPriceHistModel _dataModel;

        private ProductPriceHistoryInfoView _currentView;

        /// <summary>
        /// Each request asks for 60 rows; _pageNum is 1-based and goes back to 1 on every new
        /// search.
        /// </summary>
        private int _pageSize = 60;
        private int _pageNum = 1;

        /// <summary> 是否允许初始化 </summary>
        private bool _isInit;

        /// <summary> 是否正在查询 </summary>
        private bool _isQuary;

        /// <summary>
        /// Starts as an empty instance so Query can read .Id before Init has chosen a real
        /// selection.
        /// </summary>
        public PriceChangeType selectedPriceChangeType = new PriceChangeType();
        public ComboBoxInfo selectedOperator = new ComboBoxInfo();
        private ComboBoxInfo selectedOperatorTime = new ComboBoxInfo();
        #endregion

        #region 成员方法

        #region 一级菜单声明

        private DelegateCommand<ProductPriceHistoryInfoView> _loadedCommand;
        #endregion

        #region 二级菜单声明

        private DelegateCommand _closeCommand;
        private DelegateCommand _resetCommand;
        private DelegateCommand _startDateTimeCommand;
        private DelegateCommand _endDateTimeCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _confirmCommand;
        #endregion
        /// <summary>视图加载</summary>
        /// <param name="view"></param>
        public void LoadData(ProductPriceHistoryInfoView view)
        {
            // Kept for the date-picker methods, which reach the view's dsPicker through this
            // field.
            _currentView = view;
        }


        /// <summary> 初始化 </summary>
        public async void Init()
        {
            // Because OnNavigatedTo sets _isInit before calling here, each default selection below
            // changes its property without querying, and only the explicit Query near the end
            // loads data.
            _pageNum = 1;
            this.DataModel.ProductPriceHistoryList?.Clear();
            #region 调价类型
            DataModel.PriceChangeTypeList.Clear();
            // Ids "0" to "3" are matched by Query's switch; "0" marks the entry that applies no
            // type filter.
            DataModel.PriceChangeTypeList.Add(new PriceChangeType() { Id = "0", Name = "全部类型", IsCheck = true });
            DataModel.PriceChangeTypeList.Add(new PriceChangeType() { Id = "1", Name = "零售价", IsCheck = false }); ;
            DataModel.PriceChangeTypeList.Add(new PriceChangeType() { Id = "2", Name = "平均进货价", IsCheck = false }); ;
            DataModel.PriceChangeTypeList.Add(new PriceChangeType() { Id = "3", Name = "会员价", IsCheck = false }); ;
            SelectedPriceChangeType = DataModel.PriceChangeTypeList.FirstOrDefault(f => f.IsCheck);
            #endregion

            #region 操作人

            DataModel.OperatorList.Clear();
            DataModel.OperatorList.Add(new ComboBoxInfo() { Id = "0", Name = "全部操作人", IsCheck = true });
            // Awaited so the operator list is complete before a selection is made. The preset "0"
            // item stays first and is the one selected.
            await QueryOperator();
            SelectedOperator = DataModel.OperatorList.FirstOrDefault(f => f.IsCheck);

            #endregion
            #region 时间分类

            DataModel.OperatorTimeList.Clear();
            DataModel.OperatorTimeList.Add(new ComboBoxInfo() { Id = "0", Name = "近7天", IsCheck = false });
            // Only this entry is preset, so the default range is the last 30 days.
            DataModel.OperatorTimeList.Add(new ComboBoxInfo() { Id = "1", Name = "近30天", IsCheck = true });
            DataModel.OperatorTimeList.Add(new ComboBoxInfo() { Id = "2", Name = "近90天", IsCheck = false });
            DataModel.OperatorTimeList.Add(new ComboBoxInfo() { Id = "3", Name = "自定义", IsCheck = false });
            // Goes through SetQueryDateTime, so StartDateTime and EndDateTime are filled before
            // the Query that follows.
            SelectedOperatorTime = DataModel.OperatorTimeList.FirstOrDefault(f => f.IsCheck);

            #endregion

            await Query();

            // Cleared only after the first Query has finished. Until then QueryNextPage and
            // ComboxSelectionChanged return early.
            _isInit = false;

        }


        private async Task QueryOperator()
        {
            var operatorNameReal = await _productDetailInfoService.UserListAsync();
            if (operatorNameReal != null)
            {
                for (int index = 0; index < operatorNameReal.Count; index++)
                {
                    // Ids are numbered from 1 in the order the service returns names: two names
                    // give "1" and "2". Query sends only the Name, so the Id just tells "all"
                    // ("0") apart from a real operator.
                    DataModel.OperatorList.Add(new ComboBoxInfo() { Id = $"{index + 1}", Name = operatorNameReal[index], IsCheck = false });
                }
            }
        }

        /// <summary> 设置查询时间 </summary>
        /// <param name="comboBoxInfo"></param>
        private void SetQueryDateTime(ComboBoxInfo comboBoxInfo)
        {
            if (comboBoxInfo == null) return;
            // The argument-less range is the result kept when the Id matches none of the cases
            // below.
            var queryTime = CommonMethods.StartToEndTime();
            switch (comboBoxInfo.Id)
            {
                case "0": //7天
                    queryTime = CommonMethods.StartToEndTime(DateTypeEnum.ChartSeven);
                    break;
                case "1": //30
                    queryTime = CommonMethods.StartToEndTime(DateTypeEnum.ChartThirty);
                    break;
                case "2": //90
                    queryTime = CommonMethods.StartToEndTime(DateTypeEnum.ChartNinety);
                    break;
                // Custom range: only opens the start-date picker and leaves without changing dates
                // or querying; the query happens later in Confirm.
                case "3": //自定义
                    SetStartDateTime();
                    return;

            }
            // If the helper returned null, both dates become null instead of throwing.
            DataModel.StartDateTime = queryTime?.Item1;
            DataModel.EndDateTime = queryTime?.Item2;
            ComboxSelectionChanged();
        }


        /// <summary>  查询 </summary>
        private async Task Query()
        {
            // A call made while another request is in flight returns at once and is not queued, so
            // a filter change during a load is not re-run on its own.
            if (_isQuary) return;
            _isQuary = true;
            var queryModel = new OpenPriceChangeReq();
            queryModel.ProductId = DataModel.ProductId;
            queryModel.StartTime = DataModel.StartDateTime;
            queryModel.EndTime = DataModel.EndDateTime;
            // "0" is the "all operators" entry; any other selection filters by the operator's
            // display name.
            if (SelectedOperator.Id != "0")
            {
                queryModel.CreateUser = SelectedOperator.Name;
            }

            if (SelectedPriceChangeType.Id != "0")
            {
                switch (SelectedPriceChangeType.Id)
                {
                    case "1":
                        queryModel.PriceHistoryTypeEnum = PriceHistoryType.RetailPrice.ToString();
                        break;
                    case "2":
                        queryModel.PriceHistoryTypeEnum = PriceHistoryType.AverageImportPrice.ToString();
                        break;
                    case "3":
                        queryModel.PriceHistoryTypeEnum = PriceHistoryType.MemberPrice.ToString();
                        break;
                    case "4":
                        queryModel.PriceHistoryTypeEnum = PriceHistoryType.AverageImportPrice.ToString();
                        break;
                }
            }

            queryModel.PageNum = _pageNum;
            queryModel.PageSize = _pageSize;

            // When the service returns null, the current rows stay in place, even on page 1.
            var priceChangeList = await _productDetailInfoService.PriceChangeListAsync(queryModel);
            if (priceChangeList != null)
            {
                // Page 1 replaces the list; later pages append to what is already shown.
                if (_pageNum == 1)
                {
                    DataModel.ProductPriceHistoryList?.Clear();
                }
                foreach (var productPriceHistory in priceChangeList.Records)
                {
                    var priceHisData = new PriceHisData();
                    priceHisData.PriceChangeType = productPriceHistory.priceHistoryType.ToString();
                    priceHisData.AfterChange = productPriceHistory.afterPrice;
                    priceHisData.BeforeChange = productPriceHistory.beforePrice;
                    priceHisData.ChangeDifference = productPriceHistory.diffPrice;
                    priceHisData.ChangeReason = productPriceHistory.priceHistoryReason;
                    priceHisData.Operator = productPriceHistory.createUser;
                    priceHisData.OperatorTime = productPriceHistory.createDate;
                    DataModel.ProductPriceHistoryList.Add(priceHisData);
                }

            }

            // The empty-state message shows whenever no rows remain after the request, including
            // when it returned null and nothing had been loaded before.
            DataModel.IsShowMessage = !DataModel.ProductPriceHistoryList.Any() ? true : false;
            _isQuary = false;
        }


        /// <summary>
        ///查询下一页
        /// </summary>
        public async void QueryNextPage()
        {
            // Paging is suppressed while Init or Reset is running, or while a query is in flight.
            if (_isInit || _isQuary) return;
            // The page number moves forward before the request. After a first load of 60 rows, the
            // next call asks for page 2.
            _pageNum++;
            _pageSize = 60;
            await Query();
        }


        /// <summary>
        ///关闭
        ///</summary>
        private void Close()
        {
            // Closes this view by name inside the "MaskHost" overlay region.
            _navRegionManager.CloseNavMaskHostRegion("MaskHost", "ProductPriceHistoryInfoView", false);
        }

        /// <summary>
        /// 重置
        /// </summary>
        private async void Reset()
        {
            // Setting _isInit makes the three setters below skip their own queries, so the reset
            // ends with a single Query from page 1.
            _isInit = true;

            _pageNum = 1;
            SelectedPriceChangeType = DataModel.PriceChangeTypeList.FirstOrDefault(f => f.IsCheck);
            SelectedOperator = DataModel.OperatorList.FirstOrDefault(f => f.IsCheck);
            // Restores the preset 30-day entry, which recomputes the dates. If that entry is
            // already selected, the setter returns early and the current dates, including ones
            // chosen in the picker, are kept.
            SelectedOperatorTime = DataModel.OperatorTimeList.FirstOrDefault(f => f.IsCheck);
            await Query();
            this._isInit = false;

        }


        /// <summary>设置查询开始日期</summary>
        private void SetStartDateTime()
        {
            // Marks the picker as editing the start date; Confirm reads this flag to decide
            // whether to apply the range or let the picker continue.
            _currentView.dsPicker.IsFristTextBlock = true;
            // Convert.ToDateTime turns a null value into DateTime.MinValue, so with no start date
            // the picker opens at that minimum date rather than failing.
            var dateTime = Convert.ToDateTime(DataModel.StartDateTime);
            _currentView.dsPicker.SetDateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute);
            DataModel.IsShowDateTime = true;
        }


        /// <summary>设置查询结束日期</summary>
        private void SetEndDateTime()
        {
            _currentView.dsPicker.IsFristTextBlock = false;
            var dateTime = Convert.ToDateTime(DataModel.EndDateTime);
            _currentView.dsPicker.SetDateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute);
            DataModel.IsShowDateTime = true;
        }

        /// <summary>取消日期选择</summary>
        public void Cancel()
        {
            // Only hides the picker overlay; the dates and the loaded rows are left unchanged.
            DataModel.IsShowDateTime = false;
        }
        /// <summary>确定日期选择</summary>
        public void Confirm()
        {

            // Not the start step: the picker's start and end dates are copied into the model as
            // text in "yyyy-MM-dd HH:mm:ss" form, the overlay is closed, and the list is
            // re-queried from page 1 with the new dates.
            if (!_currentView.dsPicker.IsFristTextBlock)
            {
                DataModel.StartDateTime = _currentView.dsPicker.StartDate.ToString("yyyy-MM-dd HH:mm:ss");
                DataModel.EndDateTime = _currentView.dsPicker.EndDate.ToString("yyyy-MM-dd HH:mm:ss");
                this.DataModel.IsShowDateTime = false;
                ComboxSelectionChanged();
            }
            else
            {
                // Start step: the picker does its own confirmation.
                _currentView.dsPicker.ConfirmCheck();
            }
        }

        /// <summary> 下拉框选择改变 </summary>
        public async void ComboxSelectionChanged()
        {
            // While Init or Reset is running, selection changes are absorbed here; those methods
            // issue their own query.
            if (_isInit) return;
            _pageNum = 1;
            await Query();
        }

        #endregion
        #endregion

        #region 方法

        /// <summary>布置无视图激活事件 【确定View是否允许重用（再次使用时只触发OnNavigatedTo）】</summary>
        /// <param name="navigationContext"></param>
        /// <returns></returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true keeps one reusable instance for every navigation to this view.
            return true;
        }
        /// <summary>导航之前绑定数据处理</summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        /// <summary>导航之后绑定数据处理</summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Must be set before Init so the default selections made there do not each start a
            // query.
            _isInit = true;
            this.DataModel.ProductId = navigationContext.Parameters.GetValue<long>("productId");
            // Init is async void and not awaited, so navigation completes before the filter lists
            // and first page have loaded.
            Init();
        }
        #endregion

    }
}
