/*
 * Drives a sales report screen from pick lists for date range, order status and order source. The
 * constructor fills those lists, sets the time window for the first range option, then runs the
 * summary query and queues the full batch. QueryDailyReport turns the current status and source
 * into an extra SQL condition and hands it to QueryStatics, which runs four queries later on the
 * UI dispatcher. Each query builds SQL text from StartTime, EndTime and the logged-in store id,
 * escaped through SqlText. The caller's condition fragment is appended unchanged. Product and
 * payment percentages divide by SaleStatics.ReceivedAmount, so the summary query must run before
 * them.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Prism.Commands;
using Prism.Events;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service.SaleOrder;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 销售明细统计
    /// </summary>
    public class SaleDailyReportViewModel : MiveDorViewModelBase
    {
        /// <summary>
        /// One instance for the view model's lifetime, used only to load promotion figures.
        /// </summary>
        private readonly SaleOrderReportService _saleOrderReportService = new SaleOrderReportService();

        #region 返回上一页

        /// <summary>
        /// 返回上一页
        /// </summary>
        public DelegateCommand ReturnCommand
        {
            get
            {
                // Each read of this property builds a new command, which publishes
                // UnLoadSubContentEvent with a null payload.
                return new DelegateCommand(
                    () =>
                    {
                        GlobalContainer.Resolve<IEventAggregator>().GetEvent<UnLoadSubContentEvent>().Publish(null);
                    });
            }
        }

        #endregion

        /// <summary>
        /// 初始化命令
        /// </summary>
        public override void InitCommand()
        {
            // The constructor calls this before anything else, so SearchCommand exists before the
            // view binds to it.
            SearchCommand = new DelegateCommand(QueryDailyReport);
        }


        #region Props

        /// <summary>
        /// Holds the totals from QuerySaleStatics; its ReceivedAmount is the denominator for the
        /// product and payment percentages, and it keeps its previous value if that query throws.
        /// </summary>
        private SaleStaticsModel _saleStatics;

        public SaleStaticsModel SaleStatics
        {
            get { return _saleStatics; }
            set
            {
                if (Equals(_saleStatics, value)) return;
                _saleStatics = value;
                OnPropertyChanged("SaleStatics");
            }
        }

        /// <summary>
        /// StartTime and EndTime are placed as text into the SQL as lower and upper bounds on the
        /// order dates; the setters use ordinal comparison, so only an exact string change raises a
        /// notification.
        /// </summary>
        private string _startTime;

        public string StartTime
        {
            get { return _startTime; }
            set
            {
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

        private DelegateCommand _searchCommand;

        public DelegateCommand SearchCommand
        {
            get { return _searchCommand; }
            set
            {
                if (Equals(_searchCommand, value)) return;
                _searchCommand = value;
                OnPropertyChanged("SearchCommand");
            }
        }

        /// <summary>
        /// Range options for the view; UpdateQueryTime picks the window by each option's Name, not
        /// its Index.
        /// </summary>
        private ObservableCollection<QueryReportModel> _days;

        public ObservableCollection<QueryReportModel> Days
        {
            get { return _days; }
            set
            {
                if (Equals(_days, value)) return;
                _days = value;
                OnPropertyChanged("Days");
            }
        }

        /// <summary>
        /// Index -1 means no status filter; any other Index is written into the SQL as the
        /// po.orderType value.
        /// </summary>
        private ObservableCollection<QueryReportModel> _orderStatus;

        public ObservableCollection<QueryReportModel> OrderStatus
        {
            get { return _orderStatus; }
            set
            {
                if (Equals(_orderStatus, value)) return;
                _orderStatus = value;
                OnPropertyChanged("OrderStatus");
            }
        }

        /// <summary>
        /// Index -1 means all sources; 0 and 3 are written as po.orderSource values and also drive
        /// the in-memory filter in QueryProductStatic.
        /// </summary>
        private ObservableCollection<QueryReportModel> _orderSources;

        public ObservableCollection<QueryReportModel> OrderSources
        {
            get { return _orderSources; }
            set
            {
                if (Equals(_orderSources, value)) return;
                _orderSources = value;
                OnPropertyChanged("OrderSources");
            }
        }


        private ObservableCollection<SaleDailyReportModel> _saleDailyReports;

        public ObservableCollection<SaleDailyReportModel> SaleDailyReports
        {
            get { return _saleDailyReports; }
            set
            {
                if (Equals(_saleDailyReports, value)) return;
                _saleDailyReports = value;
                OnPropertyChanged("SaleDailyReports");
            }
        }

        private ObservableCollection<PayModelSaticsModel> _payModelReports;

        public ObservableCollection<PayModelSaticsModel> PayModelReports
        {
            get { return _payModelReports; }
            set
            {
                if (Equals(_payModelReports, value)) return;
                _payModelReports = value;
                OnPropertyChanged("PayModelReports");
            }
        }

        private ObservableCollection<PromotionStaticsModel> _promotionStatics;

        public ObservableCollection<PromotionStaticsModel> PromotionStatics
        {
            get { return _promotionStatics; }
            set
            {
                if (Equals(_promotionStatics, value)) return;
                _promotionStatics = value;
                OnPropertyChanged("PromotionStatics");
            }
        }

        private QueryReportModel _curOrderStatus;

        public QueryReportModel CurOrderStatus
        {
            get { return _curOrderStatus; }
            set
            {
                if (Equals(_curOrderStatus, value)) return;
                _curOrderStatus = value;
                OnPropertyChanged("CurOrderStatus");
            }
        }

        private QueryReportModel _curOrderSource;

        public QueryReportModel CurOrderSource
        {
            get { return _curOrderSource; }
            set
            {
                if (Equals(_curOrderSource, value)) return;
                _curOrderSource = value;
                OnPropertyChanged("CurOrderSource");
            }
        }

        private QueryReportModel _selectedDate;

        public QueryReportModel SelectedDate
        {
            get { return _selectedDate; }
            set
            {
                if (Equals(_selectedDate, value)) return;
                _selectedDate = value;
                OnPropertyChanged("SelectedDate");
            }
        }

        #endregion

        #region 构造

        /// <summary>
        /// Passes null to the base constructor and does all setup here, ending with the first
        /// queries.
        /// </summary>
        public SaleDailyReportViewModel() : base(null)
        {
            InitCommand();

            Days = new ObservableCollection<QueryReportModel>()
            {
                new QueryReportModel(){Index=0,Name="今天"},
                new QueryReportModel(){Index=1,Name="昨天"},
                new QueryReportModel(){Index=2,Name="本周"},
                new QueryReportModel(){Index=3,Name="本月"},
            };
            SelectedDate = Days.FirstOrDefault();

            OrderStatus = new ObservableCollection<QueryReportModel>()
            {
                new QueryReportModel(){Index=-1,Name="全部状态"},
                new QueryReportModel(){Index=0,Name="销售"},
                new QueryReportModel(){Index=1,Name="退货"}
            };
            CurOrderStatus = OrderStatus.FirstOrDefault();

            OrderSources = new ObservableCollection<QueryReportModel>()
            {
                new QueryReportModel(){Index=-1,Name="全部订单来源"},
                new QueryReportModel(){Index=0,Name="收银台"},
                new QueryReportModel(){Index=3,Name="微订单"},
            };
            // Item1 of the tuple becomes the start bound and Item2 the end bound, here for the
            // first range option.
            var timesTuple=CommonMethods.StartToEndTime("今天");
            StartTime = timesTuple.Item1;
            EndTime = timesTuple.Item2;
            // Must be set before the queries below, since QueryProductStatic reads
            // CurOrderSource.Index.
            CurOrderSource = OrderSources.FirstOrDefault();
            // Fills SaleStatics at once; the call below queues the summary again along with the
            // other three lists.
            QuerySaleStatics();
            QueryStatics();
        }
        #endregion


        #region 查询

        /// <summary>
        /// 查询销售统计
        /// </summary>
        /// <param name="subStr">查询条件</param>
        public void QueryStatics(string subStr = "")
        {
            // BeginInvoke returns at once; the batch runs later on the UI thread at
            // ApplicationIdle priority. The summary runs first inside it so the percentages below
            // use fresh totals.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
             {
                 QuerySaleStatics(subStr);
                 QueryProductStatic(subStr);
                 QueryPayModelStatic(subStr);
                 QueryPromotionStatics(subStr);
             }), DispatcherPriority.ApplicationIdle);
        }

        private void QueryPromotionStatics(string subStr = "")
        {
            // Uses the same window and condition fragment as the SQL queries.
            var query = _saleOrderReportService.GetOrderPromotionsWithSummary(StartTime, EndTime, subStr);
            PromotionStatics = new ObservableCollection<PromotionStaticsModel>(query);
        }

        private void QueryProductStatic(string subStr = "")
        {
            // Filters on finishDate rather than saleDate and counts paid orders only. Quantity
            // adds gift quantity, so 3 sold plus 1 gift gives 4. Rows of product type 4 are left
            // out and results are grouped by category number. EndTime fills {0} as the upper bound
            // and StartTime fills {1} as the lower.
            string sql =
                string.Format(@"select pi.productName as ProductName
,pi.specId as SpecId
,sum(pi.quantity+ pi.giftQuantity) as Quantity
,sum(pi.amount *10000)/10000 as ReceivedAmount
,pi.brandName as BrandName
,po.orderSource as OrderSource
,pc.categoryName as CategoryName
from pos_order_item pi
join pos_order po on pi.orderId=po.id
join pos_product_info pc on  pi.specId=pc.id
where po.finishDate<='{0}' and po.finishDate>='{1}' and po.storeId='{2}'{3}
and po.paymentStatus=1
and pi.Producttype<>'4'
group by pc.categoryno", SqlText(EndTime), SqlText(StartTime), SqlText(Pos.Instance.LoginResultInfo.storeId), subStr);
            try
            {
                var query = new EntityBaseDAL<SaleDailyReportModel>().GetList(sql);
                var orderSourceId = CurOrderSource.Index;
                // Source 0 or 3 keeps only matching rows in memory; -1 keeps all. On the
                // constructor path the SQL has no source condition, so this filter applies the
                // current source.
                if (orderSourceId == 0 || orderSourceId == 3)
                {
                    SaleDailyReports = new ObservableCollection<SaleDailyReportModel>(query.Where(o => o.OrderSource == CurOrderSource.Index));
                }
                else
                {
                    SaleDailyReports = new ObservableCollection<SaleDailyReportModel>(query);
                }

                foreach (var item in SaleDailyReports)
                {
                    // Share of the store total rounded to two places: 250 out of 1000 gives 25,
                    // shown as "25%". A zero total gives "0%".
                    var percent = SaleStatics.ReceivedAmount == 0 ? 0 : Math.Round(item.ReceivedAmount / SaleStatics.ReceivedAmount * 100, 2);
                    // Capped so a share above the total shows as "100%".
                    if (percent > 100) percent = 100;
                    item.Percent = string.Format("{0}%", percent);
                }
            }
            catch (Exception ex)
            {
                // On failure the error is logged and SaleDailyReports keeps its previous contents.
                LogManager.WriteLog(string.Format("商品明细统计---{0}", ex));
            }
        }

        private void QueryPayModelStatic(string subStr = "")
        {
            // Groups payment rows by pp.no and filters on saleDate. Amount and PaidAmount are the
            // same sum, and Count is the number of payment rows in each group.
            string sql =
             string.Format(@"select pp.name as PmName
,pp.no as No
,count() as Count
,sum(pp.amount) as Amount
,sum(pp.amount) as PaidAmount
from pos_order_pay pp
join pos_order po on pp.orderId=po.id
where po.saleDate<='{0}' and po.saleDate>='{1}' and po.storeId='{2}'{3}
and po.paymentStatus=1
group by pp.no", SqlText(EndTime), SqlText(StartTime), SqlText(Pos.Instance.LoginResultInfo.storeId), subStr);
            try
            {
                var dal = new EntityBaseDAL<PayModelSaticsModel>();
                PayModelReports = new ObservableCollection<PayModelSaticsModel>(dal.GetList(sql));
                foreach (var item in PayModelReports)
                {
                    // PaidAmount 300 against a total of 1200 gives "25%". A zero total gives "0"
                    // with no percent sign, unlike the product list.
                    item.Percent = SaleStatics.ReceivedAmount == 0 ? "0" : string.Format("{0}%", Math.Round(item.PaidAmount / SaleStatics.ReceivedAmount * 100, 2));
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(string.Format("支付方式统计---{0}", ex));
            }
        }

        public void QuerySaleStatics(string subStr = "")
        {
            try
            {
                // Price is the average per order rounded to two places, so three orders totaling
                // 100 give 33.33.
                string sql =
                    string.Format(
                        @"select 
sum(receivedAmount) as ReceivedAmount
,count(1) as TotalQuantity
,round(sum(receivedAmount)/count(1),2) as Price
from pos_order po
where saleDate<='{0}'
and saleDate>='{1}'
and po.paymentStatus=1
and storeId='{2}'{3}", SqlText(EndTime), SqlText(StartTime), SqlText(Pos.Instance.LoginResultInfo.storeId), subStr);
                var dal = new EntityBaseDAL<SaleStaticsModel>();
                // Passes null as the parameter argument, since all values are already in the SQL
                // text.
                SaleStatics = dal.GetBySql(sql, null);
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(string.Format("商品销售统计---{0}", ex));
            }
        }

        /// <summary>
        /// 转义SQL字符串字面量中的单引号
        /// </summary>
        private static string SqlText(object value)
        {
            // Doubles each single quote so a value such as O'Neil becomes O''Neil inside a quoted
            // literal. A null value becomes an empty string.
            return Convert.ToString(value).Replace("'", "''");
        }

        #endregion


        #region 更新查询日期

        /// <summary>
        /// 更新查询日期
        /// </summary>
        public void UpdateQueryTime(object obj)
        {
            // Expects the picked range option and uses its Name to get the new start and end
            // strings.
            var timesTuple = CommonMethods.StartToEndTime((obj as QueryReportModel).Name);
            StartTime = timesTuple.Item1;
            EndTime = timesTuple.Item2;
            // Resets the source to its first option (all sources) but runs no query; the search
            // command reloads the data.
            CurOrderSource = OrderSources.FirstOrDefault();
        }
        #endregion

        /// <summary>
        /// 查询具体某个类型的统计数据
        /// </summary>
        public void QueryDailyReport()
        {
            // An empty fragment means no status filter. Status 1 gives "and po.orderType=1".
            string tmpStr = "";
            if (CurOrderStatus != null)
            {
                //订单状态
                tmpStr = CurOrderStatus.Index == -1 ? "" : string.Format("and po.orderType={0}", CurOrderStatus.Index);
            }
            string tmpStr1 = "";
            if (CurOrderSource != null)
            {
                var subCondition = string.Format("and po.orderSource={0}", CurOrderSource.Index);
                // Source 0 gets the same condition in parentheses; any other non-negative Index
                // uses the plain form.
                if (CurOrderSource.Index == 0)
                {
                    subCondition = string.Format("and (po.orderSource={0})", CurOrderSource.Index);
                }
                tmpStr1 = CurOrderSource.Index == -1 ? "" : subCondition;
            }

            // Status 0 and source 3 give "and po.orderType=0 and po.orderSource=3 ". With both
            // filters off the fragment is only spaces, so the SQL is unchanged.
            string subCondition1 = tmpStr + " " + tmpStr1 + " ";
            //归类统计查询数量和总价格
            QueryStatics(subCondition1);
        }
    }
}
