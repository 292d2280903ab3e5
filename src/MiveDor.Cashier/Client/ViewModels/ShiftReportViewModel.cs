/*
 * Drives the shift report page. The constructor sets the default filters to today and all
 * statuses. QueryShiftInfo restarts at page one, and PageChangedCommand clamps the requested page;
 * both then call LoadPage. LoadPage builds a parameterised query from the filters, reads every
 * matching pos_shift_log row for the logged-in store, newest first, sets the total from the row
 * count and slices out the current page. It then selects that page's first row, and the
 * CurrentShiftModel setter loads the selected shift's payment and product summaries from
 * ShiftService.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Dapper;
using Prism.Commands;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Service.Shift;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 交班报表：按日期、交班状态、班次号查询本门店的交班记录，选中一条时列出其收款汇总与商品汇总
    /// </summary>
    public class ShiftReportViewModel : MiveDorViewModelBase
    {
        private readonly ShiftService _shiftService = new ShiftService();
        private readonly EntityBaseDAL<PosShiftLog> _shiftLogDal = new EntityBaseDAL<PosShiftLog>();

        public ShiftReportViewModel() : base(null)
        {
            // Changing SelectedDay only raises a notification; StartTime and EndTime are not
            // recomputed by this view model when it changes.
            Days = new ObservableCollection<QueryReportModel>
            {
                new QueryReportModel { Index = 0, Name = "今天" },
                new QueryReportModel { Index = 1, Name = "昨天" },
                new QueryReportModel { Index = 2, Name = "本周" },
                new QueryReportModel { Index = 3, Name = "本月" }
            };
            SelectedDay = Days.FirstOrDefault();

            // Index -1 adds no condition; 0 is a shift still open, 1 a shift handed over.
            ShiftStatus = new ObservableCollection<QueryReportModel>
            {
                new QueryReportModel { Index = -1, Name = "全部状态" },
                new QueryReportModel { Index = 0, Name = "未交班" },
                new QueryReportModel { Index = 1, Name = "已交班" }
            };
            CurShiftStatus = ShiftStatus.FirstOrDefault();

            // Item1 and Item2 are the start and end strings of today's range, matching the
            // initially selected "今天" entry.
            var times = CommonMethods.StartToEndTime("今天");
            StartTime = times.Item1;
            EndTime = times.Item2;
        }

        #region Props

        private ObservableCollection<QueryReportModel> _days;

        public ObservableCollection<QueryReportModel> Days
        {
            get { return _days; }
            set
            {
                // The equality guard skips the notification when the same collection is assigned
                // again.
                if (Equals(_days, value)) return;
                _days = value;
                OnPropertyChanged("Days");
            }
        }

        private QueryReportModel _selectedDay;

        public QueryReportModel SelectedDay
        {
            get { return _selectedDay; }
            set
            {
                if (Equals(_selectedDay, value)) return;
                _selectedDay = value;
                OnPropertyChanged("SelectedDay");
            }
        }

        private ObservableCollection<QueryReportModel> _shiftStatus;

        public ObservableCollection<QueryReportModel> ShiftStatus
        {
            get { return _shiftStatus; }
            set
            {
                if (Equals(_shiftStatus, value)) return;
                _shiftStatus = value;
                OnPropertyChanged("ShiftStatus");
            }
        }

        private QueryReportModel _curShiftStatus;

        public QueryReportModel CurShiftStatus
        {
            get { return _curShiftStatus; }
            set
            {
                if (Equals(_curShiftStatus, value)) return;
                _curShiftStatus = value;
                OnPropertyChanged("CurShiftStatus");
            }
        }

        private string _startTime;

        public string StartTime
        {
            get { return _startTime; }
            set
            {
                // Ordinal comparison: any difference in character, including case, counts as a
                // change.
                if (string.Equals(_startTime, value, StringComparison.Ordinal)) return;
                _startTime = value;
                OnPropertyChanged("StartTime");
            }
        }

        private string _endTime;

        public string EndTime
        {
            get { return _endTime; }
            set
            {
                if (string.Equals(_endTime, value, StringComparison.Ordinal)) return;
                _endTime = value;
                OnPropertyChanged("EndTime");
            }
        }

        private string _shiftNo;

        /// <summary>
        /// 班次号（包含匹配）
        /// </summary>
        public string ShiftNo
        {
            get { return _shiftNo; }
            set
            {
                if (string.Equals(_shiftNo, value, StringComparison.Ordinal)) return;
                _shiftNo = value;
                OnPropertyChanged("ShiftNo");
            }
        }

        private int _pageCount = 10;

        /// <summary>
        /// 每页行数，由界面按表格高度算出
        /// </summary>
        public int PageCount
        {
            get { return _pageCount; }
            set
            {
                // At least one row per page, so a grid not yet laid out still pages.
                value = Math.Max(1, value);
                if (_pageCount == value) return;
                _pageCount = value;
                OnPropertyChanged("PageCount");
            }
        }

        private int _pageIndex = 1;

        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                if (_pageIndex == value) return;
                _pageIndex = value;
                OnPropertyChanged("PageIndex");
            }
        }

        private int _totalCount;

        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                if (_totalCount == value) return;
                _totalCount = value;
                OnPropertyChanged("TotalCount");
                // TotalPage is derived from TotalCount, so its change is raised here too.
                OnPropertyChanged("TotalPage");
            }
        }

        /// <summary>
        /// This is ceiling division with a floor of one page. For example, 25 rows at 10 per page
        /// gives (25 + 9) / 10 = 3, and 0 rows gives 1.
        /// </summary>
        public int TotalPage => TotalCount == 0 ? 1 : (TotalCount + PageCount - 1) / PageCount;

        private ObservableCollection<ShiftReportModel> _shiftReports = new ObservableCollection<ShiftReportModel>();

        /// <summary>
        /// 当前页的交班记录
        /// </summary>
        public ObservableCollection<ShiftReportModel> ShiftReports
        {
            get { return _shiftReports; }
            set
            {
                if (Equals(_shiftReports, value)) return;
                _shiftReports = value;
                OnPropertyChanged("ShiftReports");
            }
        }

        private ShiftReportModel _currentShiftModel;

        /// <summary>
        /// 选中的交班记录；选中时加载其收款与商品汇总
        /// </summary>
        public ShiftReportModel CurrentShiftModel
        {
            get { return _currentShiftModel; }
            set
            {
                if (Equals(_currentShiftModel, value)) return;
                _currentShiftModel = value;
                OnPropertyChanged("CurrentShiftModel");
                // The detail load runs synchronously inside the setter, and only when the
                // selection actually changes.
                LoadShiftDetail();
            }
        }

        private ObservableCollection<ShiftItem> _shiftItems = new ObservableCollection<ShiftItem>();

        /// <summary>
        /// 选中班次的收款汇总
        /// </summary>
        public ObservableCollection<ShiftItem> ShiftItems
        {
            get { return _shiftItems; }
            set
            {
                if (Equals(_shiftItems, value)) return;
                _shiftItems = value;
                OnPropertyChanged("ShiftItems");
            }
        }

        private ObservableCollection<ShiftProductItem> _shiftProductItems = new ObservableCollection<ShiftProductItem>();

        /// <summary>
        /// 选中班次的商品汇总
        /// </summary>
        public ObservableCollection<ShiftProductItem> ShiftProductItems
        {
            get { return _shiftProductItems; }
            set
            {
                if (Equals(_shiftProductItems, value)) return;
                _shiftProductItems = value;
                OnPropertyChanged("ShiftProductItems");
            }
        }

        /// <summary>
        /// 翻页：参数为页码文字
        /// </summary>
        public ICommand PageChangedCommand => new DelegateCommand<string>(PageChanged);

        #endregion

        #region 查询

        private void PageChanged(string page)
        {
            // Out-of-range requests are clamped: "0" becomes 1, and "5" with three pages becomes
            // 3. Because TotalPage is at least 1, the index always ends up between 1 and
            // TotalPage.
            var index = page.ToInt();
            if (index < 1)
            {
                index = 1;
            }
            if (index > TotalPage)
            {
                index = TotalPage;
            }
            PageIndex = index;
            LoadPage();
        }

        /// <summary>
        /// 按当前条件从第一页重新查询
        /// </summary>
        public void QueryShiftInfo()
        {
            // Resetting to page one keeps a new filter from leaving the view on a page past the
            // end of the new results.
            PageIndex = 1;
            LoadPage();
        }

        private void LoadPage()
        {
            try
            {
                // A store has few shifts in a period, so the matching rows are read once and paged
                // here.
                var where = BuildWhere(out var param);
                // The SQL text is built only from fixed fragments; every user-supplied value
                // reaches the query through Dapper parameters.
                var logs = _shiftLogDal.GetListBySql("select * from pos_shift_log where " + where + " order by Starttime desc", param);
                TotalCount = logs.Count;
                // Page slicing: PageIndex 2 with PageCount 10 skips 10 rows and takes rows 11 to
                // 20.
                ShiftReports = new ObservableCollection<ShiftReportModel>(logs.Skip((PageIndex - 1) * PageCount).Take(PageCount).Select(ToReportModel));
                // An empty page sets the selection to null, which clears both summary lists.
                CurrentShiftModel = ShiftReports.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // The error is only logged; any property not yet assigned before the failure keeps
                // its previous value.
                LogManager.WriteLog(string.Format("交班报表查询---{0}", ex));
            }
        }

        private string BuildWhere(out DynamicParameters param)
        {
            param = new DynamicParameters();
            // Results are always limited to the store of the current login.
            param.Add("storeId", Pos.Instance.LoginResultInfo.storeId);
            // Null times are sent as empty strings rather than as null parameters.
            param.Add("startTime", StartTime ?? "");
            param.Add("endTime", EndTime ?? "");
            var where = "StoreID=@storeId and Starttime>=@startTime and Starttime<=@endTime";
            // A null status selection adds no condition, just like the Index -1 entry.
            if (CurShiftStatus != null && CurShiftStatus.Index != -1)
            {
                where += " and Status=@status";
                param.Add("status", CurShiftStatus.Index);
            }
            if (!string.IsNullOrWhiteSpace(ShiftNo))
            {
                where += " and \"No\" like @shiftNo";
                param.Add("shiftNo", "%" + ShiftNo.Trim() + "%");
            }
            return where;
        }

        private static ShiftReportModel ToReportModel(PosShiftLog log)
        {
            // StoreName comes from the current login, not from the log row. An empty actual amount
            // is shown as "-", and the imprest is formatted to two decimals.
            return new ShiftReportModel
            {
                ShiftID = log.ID.ToString(),
                OrderId = log.No,
                LoginTime = log.Starttime,
                FirstSaleTime = log.Firstdealtime,
                LastSaleTime = log.Enddealtime,
                ShiftTime = log.Shifttime,
                WorkerNo = log.Workerno,
                WorkerName = log.Workername,
                PosNo = log.Posno,
                StoreNo = log.Storeno,
                StoreName = Pos.Instance.LoginResultInfo.storeName,
                Mark = log.Memo,
                SaleTotalAmount = log.ShiftAmount,
                ActualAmount = string.IsNullOrEmpty(log.ActualAmount) ? "-" : log.ActualAmount,
                ImprestAmount = log.Imprest.ToString("0.00"),
                MallIncluded = log.MallIncluded,
                ProductIncluded = log.ProductIncluded
            };
        }

        private void LoadShiftDetail()
        {
            // With no selection, both summary lists are replaced with empty ones.
            if (CurrentShiftModel == null)
            {
                ShiftItems = new ObservableCollection<ShiftItem>();
                ShiftProductItems = new ObservableCollection<ShiftProductItem>();
                return;
            }
            // The id was stored as text by ToReportModel and is converted back to a long for the
            // service calls.
            var shiftId = CurrentShiftModel.ShiftID.ToLong();
            ShiftItems = new ObservableCollection<ShiftItem>(_shiftService.GetShiftItemsByShiftId(shiftId));
            ShiftProductItems = new ObservableCollection<ShiftProductItem>(_shiftService.GetShiftProductItems(shiftId));
        }

        #endregion
    }
}
