/*
 * Backs a cashier screen that lists point-exchange orders, lets the user filter them and reprints
 * the gift ticket for a chosen order. The constructor fills the filter lists and sets the time
 * range to the whole current day. Each bound property raises change notifications only when its
 * value actually differs. SearchCommand resets to page 1 and PageChangedCommand loads a given
 * page; both go through SearchOrdersByPage, which builds one query from the current filters, calls
 * the member point service and replaces the list, selection, total and summary. ReprintCommand
 * loads the selected row's full order and sends it to the ticket printer.
 */
using Prism.Commands;
using MiveDor.Cashier.Business.GenericOrdering.TicketPrinting;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Member.Point;
using MiveDor.Cashier.Model.Member.Point.Exchange;
using MiveDor.Cashier.Print;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Common.Toast;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class PointExchangeOrderListViewModel : MiveDorViewModelBase
    {
        /// <summary>
        /// One service instance per view model, used both for paged searches and for loading a full
        /// order before reprinting.
        /// </summary>
        private readonly MemberPointService _memberPointService = new MemberPointService();

        /// <summary>
        /// Builds every lookup list once, at construction; nothing in this class reloads them
        /// afterwards.
        /// </summary>
        public PointExchangeOrderListViewModel() : base(null)
        {
            Days = new ObservableCollection<QueryReportModel>
            {
                new QueryReportModel() { Index = 0, Name = "今天" },
                new QueryReportModel() { Index = 1, Name = "昨天" },
                new QueryReportModel() { Index = 2, Name = "本周" },
                new QueryReportModel() { Index = 3, Name = "本月" }
            };

            // Times are kept as text in the form yyyy-MM-dd HH:mm:ss and passed to the query
            // unchanged; the default covers the local day from 00:00:00 to 23:59:59.
            var todayText = DateTime.Now.ToString("yyyy-MM-dd");
            StartTime = todayText + " 00:00:00";
            EndTime = todayText + " 23:59:59";
            // A placeholder row with Uno "-1" is inserted at index 0 so the list offers an
            // all-cashiers choice ahead of the real workers; PayModels below gets the same
            // treatment with Pmsign "-1".
            Workers = new ObservableCollection<PosWorker>(Pos.Instance.GetWorkers());
            Workers.Insert(0, new PosWorker
            {
                Uname = "全部收银员",
                Uno = "-1"
            });
            PayModels = new ObservableCollection<PosPayMode>(Pos.Instance.GetPayMethods());
            PayModels.Insert(0, new PosPayMode
            {
                Pmname = "全部付款方式",
                Pmsign = "-1"
            });
        }

        public ObservableCollection<QueryReportModel> Days
        {
            get => _days;
            set
            {
                if (Equals(_days, value))
                {
                    return;
                }

                _days = value;
                OnPropertyChanged("Days");
            }
        }

        public QueryReportModel SelectedDay
        {
            get => _selectedDay;
            set
            {
                if (Equals(_selectedDay, value))
                {
                    return;
                }

                _selectedDay = value;
                OnPropertyChanged("SelectedDay");
            }
        }

        public string StartTime
        {
            get => _startTime;
            set
            {
                if (string.Equals(_startTime, value, StringComparison.Ordinal))
                {
                    return;
                }

                _startTime = value;
                OnPropertyChanged("StartDate");
                OnPropertyChanged("CanSearch");
                OnPropertyChanged("StartDateText");
            }
        }

        public string EndTime
        {
            get => _endTime;
            set
            {
                if (string.Equals(_endTime, value, StringComparison.Ordinal))
                {
                    return;
                }

                _endTime = value;
                OnPropertyChanged("StartDate");
                OnPropertyChanged("CanSearch");
                OnPropertyChanged("EndDateText");
            }
        }

        public ObservableCollection<PosWorker> Workers
        {
            get => _workers;
            set
            {
                if (Equals(_workers, value))
                {
                    return;
                }

                _workers = value;
                OnPropertyChanged("Workers");
            }
        }

        public PosWorker SelectedWorker
        {
            get => _selectedWorker;
            set
            {
                if (Equals(_selectedWorker, value))
                {
                    return;
                }

                _selectedWorker = value;
                OnPropertyChanged("StartDate");
                OnPropertyChanged("CanSearch");
                OnPropertyChanged("SelectedWorkerNumber");
            }
        }

        public ObservableCollection<PosPayMode> PayModels
        {
            get => _payModels;
            set
            {
                if (Equals(_payModels, value))
                {
                    return;
                }

                _payModels = value;
                OnPropertyChanged("PayModels");
            }
        }

        public PosPayMode SelectedPayMode
        {
            get => _selectedPayMode;
            set
            {
                if (Equals(_selectedPayMode, value))
                {
                    return;
                }

                _selectedPayMode = value;
                OnPropertyChanged("StartDate");
                OnPropertyChanged("CanSearch");
                OnPropertyChanged("SelectedPayModeSign");
            }
        }

        /// <summary>
        /// Reads and writes the _memberName field; the value is trimmed only when the query is
        /// built, so the bound text keeps what the user typed.
        /// </summary>
        public string MemberKeyword
        {
            get => _memberName;
            set
            {
                if (string.Equals(_memberName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _memberName = value;
                OnPropertyChanged("StartDate");
                OnPropertyChanged("CanSearch");
                OnPropertyChanged("MemberKeyword2");
            }
        }
        public string ProductKeyword
        {
            get => _productKeyword;
            set
            {
                if (string.Equals(_productKeyword, value, StringComparison.Ordinal))
                {
                    return;
                }

                _productKeyword = value;
                OnPropertyChanged("StartDate");
                OnPropertyChanged("CanSearch");
                OnPropertyChanged("ProductKeyword2");
            }
        }

        /// <summary>
        /// Starts at 1 (see _pageIndex), and SearchOrders sets it back to 1 before each new search,
        /// so page numbers here are 1-based.
        /// </summary>
        public int PageIndex
        {
            get => _pageIndex;
            set
            {
                if (_pageIndex == value)
                {
                    return;
                }

                _pageIndex = value;
                OnPropertyChanged("PageIndex");
                OnPropertyChanged("StartDate");
                OnPropertyChanged("IndexCurrentChanged");
            }
        }

        public int PageSize
        {
            get => _pageSize;
            set
            {
                if (_pageSize == value)
                {
                    return;
                }

                _pageSize = value;
                OnPropertyChanged("StartDate");
                OnPropertyChanged("CanSearch");
                OnPropertyChanged("PageSize2");
            }
        }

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
                OnPropertyChanged("TotalCount");
            }
        }

        /// <summary>
        /// Replaced as a whole after every search rather than edited in place, so bindings receive
        /// a new collection each time.
        /// </summary>
        public ObservableCollection<PointExchangeListItemVo> OrderItems
        {
            get => _orderItems;
            set
            {
                if (Equals(_orderItems, value))
                {
                    return;
                }

                _orderItems = value;
                OnPropertyChanged("OrderItems");
                OnPropertyChanged("StartDate");
                OnPropertyChanged("CanSearch");
                OnPropertyChanged("OrderItems2");
            }
        }

        /// <summary>
        /// Reprint acts on this row; a search selects the first row of the new page, or null when
        /// the page is empty.
        /// </summary>
        public PointExchangeListItemVo SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (Equals(_selectedItem, value))
                {
                    return;
                }

                _selectedItem = value;
                OnPropertyChanged("OrdersListVisible");
                OnPropertyChanged("OrderSelected");
            }
        }

        /// <summary>
        /// Holds the summary object returned with the page data; it is taken from the service
        /// result, not computed here.
        /// </summary>
        public PointExchangeListItemVo SummaryItem
        {
            get => _summaryItem;
            set
            {
                if (Equals(_summaryItem, value))
                {
                    return;
                }

                _summaryItem = value;
                OnPropertyChanged("SummaryItem");
            }
        }


        private ObservableCollection<QueryReportModel> _days;
        private QueryReportModel _selectedDay;

        private string _startTime;
        private string _endTime;

        private ObservableCollection<PosWorker> _workers;
        private PosWorker _selectedWorker;

        private ObservableCollection<PosPayMode> _payModels;
        private PosPayMode _selectedPayMode;

        private string _memberName;
        private string _productKeyword;

        /// <summary>
        /// Page defaults: first page, ten rows per page.
        /// </summary>
        private int _pageIndex = 1;
        private int _pageSize = 10;
        private int _totalCount;

        private ObservableCollection<PointExchangeListItemVo> _orderItems;
        private PointExchangeListItemVo _selectedItem;

        private PointExchangeListItemVo _summaryItem;

        /// <summary>
        /// Each read of these expression-bodied properties builds a new DelegateCommand around the
        /// same method.
        /// </summary>
        public ICommand ReprintCommand => new DelegateCommand(Reprint);

        public ICommand SearchCommand => new DelegateCommand(SearchOrders);

        /// <summary>
        /// The command parameter is the page number to load; it goes straight to SearchOrdersByPage
        /// and does not update PageIndex.
        /// </summary>
        public ICommand PageChangedCommand => new DelegateCommand<int?>(SearchOrdersByPage);

        /// <summary>
        /// Builds the query from the current filters: store id from ShareData, the time strings as
        /// they are, trimmed keywords, and 0 for cashier or pay method when nothing is selected.
        /// </summary>
        private void SearchOrdersByPage(int? pageIndex)
        {
            var param = new PointExchangeListParam()
            {
                storeId = ShareData.StoreId,
                StartTime = StartTime,
                EndTime = EndTime,
                CreateUserId = SelectedWorker?.ID ?? 0L,
                PayMethodId = SelectedPayMode?.ID ?? 0L, // 订单支付方式
                MemberKeyword = MemberKeyword?.Trim(),
                ProductKeyword = ProductKeyword?.Trim()
            };

            // The service returns one page of rows and reports the overall match count through the
            // out parameter, which becomes TotalCount for paging.
            var pageData = _memberPointService.SearchPointExchangeListItemsPage(PageSize, pageIndex.Value, param, out var totalCount);
            // A null DataList becomes an empty list, so OrderItems is always a new non-null
            // collection and FirstOrDefault below yields null instead of throwing.
            var items = pageData.DataList ?? new List<PointExchangeListItemVo>();
            TotalCount = totalCount;
            OrderItems = new ObservableCollection<PointExchangeListItemVo>(items);
            SelectedItem = OrderItems.FirstOrDefault();
            SummaryItem = pageData.Summary;
        }

        /// <summary>
        /// A new search always starts at page 1; PageIndex is set first and its value is then
        /// passed on.
        /// </summary>
        private void SearchOrders()
        {
            PageIndex = 1;
            SearchOrdersByPage(PageIndex);
        }

        /// <summary>
        /// Reprints the ticket for the selected row: with no selection it shows a toast and stops,
        /// otherwise it loads the full order by ExchangeOrderId.
        /// </summary>
        private void Reprint()
        {
            var summarized = SelectedItem;
            if (summarized == null)
            {
                Toast.Show("请先从列表中选择一项", MessageBoxImage.None);
                return;
            }

            // The list row holds only summary fields, so the order and its line items are fetched
            // again; a null result ends the method with no print and no message.
            var bundle = _memberPointService.GetPointExchangeOrderBundle(summarized.ExchangeOrderId);
            if (bundle != null)
            {
                // IsReprinting is set before InitData is called, and InitData receives the order
                // header and its items from the bundle.
                var menuData = new PointExchangeGiftTicket();
                menuData.IsReprinting = true;
                menuData.InitData(bundle.Order, bundle.OrderItems);
                // The pay method sign comes from the list row, not from the bundle, and is passed
                // with the ticket to the helper that prints it and opens the cash box.
                TicketPrintHelper.PrintTicketAndOpenCashBox(menuData, summarized.PayMethodSign);
            }
        }

    }
}
