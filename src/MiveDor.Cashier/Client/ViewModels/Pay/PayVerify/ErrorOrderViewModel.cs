/*
 * Drives a WPF screen that lists error orders from ErrorOrderService, filtered by order number,
 * creation time range, verification status and pay status, and loads further pages by appending
 * them. A DispatcherTimer fires every 5 seconds and re-queries the payment status of listed orders
 * that are not Success or Deferred. Depending on the payment method it uses the general pay query,
 * the N7 prepay query or the school query. It writes the verdict through the service and swaps the
 * refreshed row into Orders on the UI thread. A shared CancellationTokenSource lets refresh and
 * close stop a pass, and _isTaskRunning keeps ticks from overlapping.
 */
using Newtonsoft.Json;
using NLog;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.N7HD;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.Pay.Verifition;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.Pay;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.UI.Manage.Processing;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.UI.View.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace MiveDor.Cashier.Client.ViewModels.Pay.PayVerify
{
    public class ErrorOrderViewModel : MiveDorViewModelBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly NavManager _navManager;
        private string orderInfo;

        #region 属性       

        /// <summary>
        /// Free-text order number filter; when it is non-blank, SearchOrders skips the start/end
        /// time order check.
        /// </summary>
        public string OrderInfo
        {
            get => orderInfo;
            set
            {
                if (string.Equals(orderInfo, value))
                {
                    return;
                }

                this.SetProperty(ref orderInfo, value);

                this.OnPropertyChanged("CanSearch");
                this.OnPropertyChanged("CanReset");
            }
        }

        #endregion
        public ICommand SearchCommand => searchCommand ?? (searchCommand = new DelegateCommand(Search));
        private IContainerProvider _containerProvider;
        private readonly IN7Service _n7Service;
        #region 方法

        /// <summary>
        /// Runs a search with whatever currentPage holds, without resetting it to 1 and without a
        /// loading window, unlike PerformQueryCmd.
        /// </summary>
        private void Search()
        {
            SearchOrders();
        }

        #endregion

        private DelegateCommand searchCommand;
        /// <summary>
        /// Owned instance used for every read and every status write in this view model: listing,
        /// pending lists, pay lookup, success/failure marking and delete.
        /// </summary>
        private readonly ErrorOrderService _verificationService = new ErrorOrderService();
        private readonly LoadingShowExecutor _loadingShowExecutor = new LoadingShowExecutor();
        /// <summary>
        /// Backing field for the start of the creation time filter; null means no lower bound is
        /// sent, because a null DateTime? formats as an empty string in SearchOrders.
        /// </summary>
        private DateTime? startTime;

        public DateTime? StartTime
        {
            get => startTime;
            set
            {
                if (Nullable.Equals(startTime, value))
                {
                    return;
                }

                this.SetProperty(ref startTime, value);

                this.OnPropertyChanged("CanSearch");
                this.OnPropertyChanged("CanReset");
            }
        }

        private DateTime? endTime;

        public DateTime? EndTime
        {
            get => endTime;
            set
            {
                if (Nullable.Equals(endTime, value))
                {
                    return;
                }

                this.SetProperty(ref endTime, value);

                this.OnPropertyChanged("CanSearch");
                this.OnPropertyChanged("CanReset");
            }
        }

        /// <summary>
        /// Starts as false; the setter only reacts to real changes, so the first check of the box
        /// triggers UpdateDataOnCheckBox(true).
        /// </summary>
        private bool? isShowingPendingResults = false;
        public bool? IsShowingPendingResults
        {
            get => isShowingPendingResults;
            set
            {
                if (Nullable.Equals(isShowingPendingResults, value))
                {
                    return;
                }
                this.SetProperty(ref isShowingPendingResults, value);
                // Switching the checkbox changes the verification status filter and reloads from
                // page 1, replacing the list.
                UpdateDataOnCheckBox(value.Value);
            }
        }
        public ICommand ToDayCmd => toDayCmd ?? (toDayCmd = new DelegateCommand(PerformToDayCmd));
        public ICommand YesterDayCmd => yesterDayCmd ?? (yesterDayCmd = new DelegateCommand(PerformYesterDayCmd));
        public ICommand LastWeekCmd => lastWeekCmd ?? (lastWeekCmd = new DelegateCommand(PerformLastWeekCmd));
        public ICommand LastMonthCmd => lastMonthCmd ?? (lastMonthCmd = new DelegateCommand(PerformLastMonthCmd));

        private DelegateCommand toDayCmd;
        private DelegateCommand yesterDayCmd;
        private DelegateCommand lastWeekCmd;
        private DelegateCommand lastMonthCmd;
        private ObservableCollection<KeyValueItem> _verificationStatus;

        /// <summary>
        /// Choices for the verification status filter, filled once by Init with
        /// OrderVerificationStatus.不需要 removed.
        /// </summary>
        public ObservableCollection<KeyValueItem> VerificationStatuses
        {
            get => _verificationStatus;
            set
            {
                if (Equals(_verificationStatus, value))
                {
                    return;
                }

                _verificationStatus = value;

                this.OnPropertyChanged();
            }
        }

        private KeyValueItem _selectedPayStatus;

        /// <summary>
        /// Pay status filter; SearchOrders applies it only when its Key parses as a TradeStatus
        /// other than TradeStatus.None, so a null selection means no pay status filter.
        /// </summary>
        public KeyValueItem SelectedPayStatus
        {
            get => _selectedPayStatus;
            set
            {
                if (Equals(_selectedPayStatus, value))
                {
                    return;
                }

                _selectedPayStatus = value;

                this.OnPropertyChanged("CanSearch");
                this.OnPropertyChanged("CanReset");
                this.OnPropertyChanged("IsExistPayStatus");
            }
        }

        /// <summary>
        /// Last total reported by GetErrorOrders; LoadMoreData stops fetching once Orders holds at
        /// least this many rows. A count of -1 leaves the previous total in place.
        /// </summary>
        private int _totalCount;

        /// <summary>
        /// Page size shared by list searches and by QueryByOrderId's single-row lookup; defaults to
        /// 10 through _pageSize.
        /// </summary>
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

                this.OnPropertyChanged("CanSearch");
                this.OnPropertyChanged("CanReset");
                this.OnPropertyChanged("IsIndex");
            }
        }

        private ErrorOrderModel _selectedOrder;

        public ErrorOrderModel SelectedOrder
        {
            get => _selectedOrder;
            set
            {
                if (Equals(_selectedOrder, value))
                {
                    return;
                }

                _selectedOrder = value;

                this.OnPropertyChanged("IsVisibleOrBtn");
            }
        }

        private KeyValueItem _selectedVerificationStatus;

        /// <summary>
        /// Verification status filter; selecting OrderVerificationStatus.未核实 sends no verification
        /// filter at all, because SearchOrders drops that value.
        /// </summary>
        public KeyValueItem SelectedVerificationStatus
        {
            get => _selectedVerificationStatus;
            set
            {
                if (Equals(_selectedVerificationStatus, value))
                {
                    return;
                }

                _selectedVerificationStatus = value;

                this.OnPropertyChanged("CanSearch");
                this.OnPropertyChanged("CanReset");
                this.OnPropertyChanged("IsExistVerificationStatus");
            }
        }

        private string inputCashMoney;
        private readonly MorePayViewModel _morePayViewModel;

        private ObservableCollection<ErrorOrderModel> _orders;

        /// <summary>
        /// Assigning a new collection raises the change notifications for list-dependent bindings;
        /// adding to or removing from the existing collection does not raise these named
        /// properties.
        /// </summary>
        public ObservableCollection<ErrorOrderModel> Orders
        {
            get => _orders;
            set
            {
                if (Equals(_orders, value))
                {
                    return;
                }

                _orders = value;
                this.OnPropertyChanged("CanSearch");
                this.OnPropertyChanged("CanPrint");
                this.OnPropertyChanged("CanReset");
                this.OnPropertyChanged("IsExistOrders");
            }
        }
        private readonly IMiveDorPayService _miveDorPayService;
        /// <summary>
        /// Poll timer on the UI dispatcher; each tick calls GetOrdersAsync unless a previous pass
        /// is still running.
        /// </summary>
        private DispatcherTimer _dispatcherTimer;
        /// <summary>
        /// Shared by the initial pass and all timer passes; PerformRefreshCmd cancels it and
        /// replaces it, and PerformCloseCmd cancels it. Passes check it only between orders.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Set and cleared only inside dispatcherTimer_Tick, which runs on the UI thread, so the
        /// check-and-set there needs no lock.
        /// </summary>
        private bool _isTaskRunning;
        public IRegionManager TRegionManager => _navManager.IRegionManager;
        public ErrorOrderViewModel(IEventAggregator eventAggregator, MorePayViewModel morePayViewModel, IMiveDorPayService miveDorPayService, IContainerProvider container, NavManager navManager, IN7Service n7Service) : base(null)
        {
            _eventAggregator = eventAggregator;
            _morePayViewModel = morePayViewModel;
            _miveDorPayService = miveDorPayService;
            _navManager = navManager;
            _containerProvider = container;
            Orders = new ObservableCollection<ErrorOrderModel>();
            // Init fills VerificationStatuses and selects the first entry; the queued work below
            // then replaces that selection with OrderVerificationStatus.未核实 before the first
            // search.
            Init();
            currentPage = 1;
            _dispatcherTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(5)
            };
            _cancellationTokenSource = new CancellationTokenSource();
            _dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            // Queued on the dispatcher so the first search and the poll start run after
            // construction completes, rather than inside the constructor.
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                SelectedVerificationStatus = VerificationStatuses.FirstOrDefault(o => o.Key == ((int)OrderVerificationStatus.未核实).ToString());

                // The first search must fill Orders before the pass below, because GetOrdersAsync
                // returns immediately on an empty list.
                SearchOrders();
                Task.Run(async () =>
                {
                    // 加载订单后再启动定时器
                    await GetOrdersAsync(_cancellationTokenSource.Token);
                    // DispatcherTimer belongs to the UI dispatcher, so it is started there;
                    // starting it only here means no tick can overlap the initial pass.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        _dispatcherTimer.Start();
                    });
                });

            });
            _n7Service = n7Service;
        }
        /// <summary>
        /// async void event handler: the timer does not wait for it, so ticks keep arriving every 5
        /// seconds while a pass awaits. With 2-second gaps per order, for example, four pending
        /// orders take at least 8 seconds, and the flag drops the ticks in between.
        /// </summary>
        private async void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // 如果任务正在运行，则直接返回
            if (_isTaskRunning) return;

            _isTaskRunning = true;
            await GetOrdersAsync(_cancellationTokenSource.Token);
            // GetOrdersAsync catches errors per order, so control returns here and the flag is
            // cleared even when individual queries fail.
            _isTaskRunning = false;
        }

        /// <summary>
        /// Polls each listed order once, in list order, pausing 2 seconds after each checked order,
        /// including failed ones. It runs on a pool thread for the initial pass and on the UI
        /// thread from the timer. That is why every Orders mutation inside goes through
        /// Dispatcher.Invoke.
        /// </summary>
        public async Task GetOrdersAsync(CancellationToken cancellationToken)
        {
            if (Orders == null || Orders.Count == 0)
            {
                return;
            }
            // The loop walks the AdaptClone result instead of Orders, because the body removes and
            // re-adds rows in Orders while iterating.
            var orders = Orders.AdaptClone();
            // 遍历副本
            foreach (var order in orders)
            {
                // Cancellation is only seen here, between orders, so a cancelled pass still
                // finishes the order it is on, including its status write.
                if (cancellationToken.IsCancellationRequested)
                    return;
                try
                {
                    // Orders already settled as Success or Deferred are skipped without the
                    // 2-second pause.
                    if (order.PaymentStatus == TradeStatus.Success || order.PaymentStatus == TradeStatus.Deferred)
                    {
                        continue;
                    }
                    if (order.PaymentMethod == MiveDorPaymentMethod.ErpSchool)
                    {
                        // Not awaited: the school query runs as async void and updates its own row
                        // later, so this loop moves on without the 2-second pause.
                        GetSchoolOrderAsync(order);
                        continue;
                    }
                    // The pay query identifies the payment by terminal trace, terminal time and
                    // out_trade_no as recorded on the order.
                    var queryPay = new RequestQueryPay { terminal_trace = order.TerminalTrace, terminal_time = order.TerminalTime, out_trade_no = order.OutTradeNo };
                    queryPay.Url = ApplicationConfig.Pay;
                    ResponsePay responsePay;
                    if (order.PaymentMethod == MiveDorPaymentMethod.N7HD)
                    {
                        // The N7 query also needs the amount; Amount is converted with YuanToFen
                        // and sent as a string.
                        queryPay.total_fee = order.Amount.YuanToFen().ToString();
                        responsePay = await GetOrderAsycByN7(queryPay);
                    }
                    else
                    {
                        responsePay = await GetOrderAsync(queryPay);
                    }
                    if (responsePay != null)
                    {

                        // ReturnCode "01" with ResultCode "03" leaves the order untouched. There
                        // is no status write and no row refresh, and the 2-second pause is
                        // skipped.
                        if ("01".Equals(responsePay.ReturnCode) && "03".Equals(responsePay.ResultCode))
                        {
                            continue;
                        }
                        // Only ReturnCode "01" with ResultCode "01" counts as paid; any other
                        // non-null response marks the order failed. The success write also passes
                        // the full response.
                        if ("01".Equals(responsePay.ReturnCode) && "01".Equals(responsePay.ResultCode))
                        {
                            _verificationService.SetVerifiedPaySuccess(order.Id, order.OrderId, Pos.Instance.EnsureCurrentWorker(), ShiftViewModel.PosShiftLog.ID, responsePay);
                        }
                        else
                        {
                            _verificationService.SetErrorOrderFailed(order.Id, Pos.Instance.EnsureCurrentWorker(), ShiftViewModel.PosShiftLog.ID);
                        }
                    }
                    // Runs even when responsePay is null, so the row is re-read without a status
                    // change. The refreshed row is added at the end, so checked orders move to the
                    // bottom of the list. If the re-read finds nothing, the row stays removed.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var tag = Orders.FirstOrDefault(o => o.OrderId == order.OrderId);
                        if (tag != null)
                        {
                            Orders.Remove(tag);
                            var newOrder = QueryByOrderId(order.OrderNo);
                            if (newOrder != null)
                            {
                                Orders.Add(newOrder);
                            }
                        }

                    });
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "查询订单失败");
                }
                await Task.Delay(2000);
            }
        }

        /// <summary>
        /// Same decision rules as GetOrdersAsync, applied to the service's pending error orders
        /// instead of the visible list. It writes statuses only, never touches Orders, and pauses
        /// just 10 ms between orders.
        /// </summary>
        public async Task HandlePendingOrderOnce(CancellationToken cancellationToken)
        {
            // 遍历订单
            foreach (var order in _verificationService.GetPendingErrorOrders())
            {
                try
                {
                    // Checked inside the try at the start of each order, so cancellation returns
                    // after the current order's work, before the next query starts.
                    if (cancellationToken.IsCancellationRequested) return;

                    if (order.PaymentStatus == TradeStatus.Success || order.PaymentStatus == TradeStatus.Deferred)
                    {
                        continue;
                    }
                    if (order.PaymentMethod == MiveDorPaymentMethod.ErpSchool)
                    {
                        // Fired without awaiting, as in GetOrdersAsync; that method itself
                        // refreshes Orders if the order is listed.
                        GetSchoolOrderAsync(order);
                        continue;
                    }
                    var queryPay = new RequestQueryPay { terminal_trace = order.TerminalTrace, terminal_time = order.TerminalTime, out_trade_no = order.OutTradeNo };
                    queryPay.Url = ApplicationConfig.Pay;
                    ResponsePay responsePay;
                    if (order.PaymentMethod == MiveDorPaymentMethod.N7HD)
                    {
                        queryPay.total_fee = order.Amount.YuanToFen().ToString();
                        responsePay = await GetOrderAsycByN7(queryPay);
                    }
                    else
                    {
                        responsePay = await GetOrderAsync(queryPay);
                    }
                    if (responsePay != null)
                    {

                        if ("01".Equals(responsePay.ReturnCode) && "03".Equals(responsePay.ResultCode))
                        {
                            continue;
                        }
                        if ("01".Equals(responsePay.ReturnCode) && "01".Equals(responsePay.ResultCode))
                        {
                            _verificationService.SetVerifiedPaySuccess(order.Id, order.OrderId, Pos.Instance.EnsureCurrentWorker(), ShiftViewModel.PosShiftLog.ID, responsePay);
                        }
                        else
                        {
                            _verificationService.SetErrorOrderFailed(order.Id, Pos.Instance.EnsureCurrentWorker(), ShiftViewModel.PosShiftLog.ID);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "查询订单失败");
                }

                await Task.Delay(10); // 短暂延迟，防止 UI 卡顿
            }
        }





        /// <summary>
        /// Checks a school payment through SchoolQueryAsync and writes success or failure. It only
        /// refreshes the row in Orders when it wrote a status. Unknown trade states, unknown
        /// response codes and unsuccessful calls leave the order unchanged.
        /// </summary>
        private async void GetSchoolOrderAsync(ErrorOrderModel order)
        {
            // Each query gets a fresh 32-character hex trace from Guid "N" format and today's date
            // as an eight-digit yyyyMMdd string. The original payment is identified separately by
            // payTrace and payTime.
            var queryParam = new SchoolPayQueryParam
            {
                payVer = "300",
                payType = "000",
                terminalTrace = Guid.NewGuid().ToString("N"),
                terminalTime = DateTime.Now.ToString("yyyyMMdd"),
            };
            // Without a stored payment record for the order, or without parsable third-party pay
            // content, there is nothing to query, so the method returns with no change.
            var tag = _verificationService.GetPay(order.OrderId);
            if (tag == null)
            {
                return;
            }
            queryParam.payTrace = tag.TerminalTrace;
            queryParam.payTime = tag.TerminalTime;
            // ThridPayContent holds the school, merchant and terminal identifiers the school query
            // needs; they are copied into groupId, merchantNo and terminalNo.
            var para = tag.ThridPayContent.ToObject<HaimaTerminalParaResult>();
            if (para == null)
            {
                return;
            }
            if (para != null)
            {
                queryParam.groupId = para.SchoolCode;
                queryParam.merchantNo = para.MerchantNo;
                queryParam.terminalNo = para.TerminalNo;
            }
            var res = await _miveDorPayService.SchoolQueryAsync(queryParam);
            if (res.Success && res.ReturnData != null)
            {
                // respCode "10000" with success set means the query worked; only then is the first
                // entry of trade_list inspected, and an empty or missing list means no decision.
                if (res.ReturnData.respCode == "10000" && res.ReturnData.success)
                {
                    if (res.ReturnData.data == null || res.ReturnData.data.trade_list.IsNullOrEmpty())
                    {
                        return;
                    }
                    // Only the first trade in the list is used; any later entries are ignored.
                    var tradeInfo = res.ReturnData.data.trade_list[0];
                    if (tradeInfo.orderState == "SUCCESS")
                    {
                        // Unlike the pay query path, no response object is passed to the success
                        // write here.
                        _verificationService.SetVerifiedPaySuccess(order.Id, order.OrderId, Pos.Instance.EnsureCurrentWorker(), ShiftViewModel.PosShiftLog.ID);
                    }
                    else if (tradeInfo.orderState == "REFUND" ||
                        tradeInfo.orderState == "CLOSED" ||
                        tradeInfo.orderState == "REVOKED" ||
                        tradeInfo.orderState == "PAYERROR"
                        )
                    {
                        _verificationService.SetErrorOrderFailed(order.Id, Pos.Instance.EnsureCurrentWorker(), ShiftViewModel.PosShiftLog.ID);
                    }
                    else
                    {
                        return;
                    }
                }
                else if (res.ReturnData.respCode == "20000")
                {
                    _verificationService.SetErrorOrderFailed(order.Id, Pos.Instance.EnsureCurrentWorker(), ShiftViewModel.PosShiftLog.ID);
                }
                else
                {
                    return;
                }
                // Reached only after a status write; the refreshed row is re-read by order number
                // and appended at the end of Orders.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var target = Orders.FirstOrDefault(o => o.OrderId == order.OrderId);
                    if (target != null)
                    {
                        Orders.Remove(target);
                        var newOrder = QueryByOrderId(order.OrderNo);
                        if (newOrder != null)
                        {
                            Orders.Add(newOrder);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Sends the general pay query and parses the JSON reply; a reply that fails to parse is
        /// logged and yields null, which callers treat as no decision. Errors from QueryAsync
        /// itself propagate to the caller's catch.
        /// </summary>
        private async Task<ResponsePay> GetOrderAsync(RequestQueryPay requestQueryPay)
        {
            var queryPayStr = await _miveDorPayService.QueryAsync(requestQueryPay);
            ResponsePay responsePay = null;
            try
            {
                responsePay = JsonConvert.DeserializeObject<ResponsePay>(queryPayStr);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "查询订单响应数据反序列化ResponsePay失败");
            }
            return responsePay;
        }
        /// <summary>
        /// Adapts the N7 prepay query result to ResponsePay, so callers can apply the same
        /// ReturnCode/ResultCode rules as the general pay query. It returns null when the N7
        /// service returns null.
        /// </summary>
        private async Task<ResponsePay> GetOrderAsycByN7(RequestQueryPay queryPay)
        {
            N7HDSendModel queryN7 = new N7HDSendModel()
            {
                terminal_trace = queryPay.terminal_trace,
                terminal_time = queryPay.terminal_time,
                total_fee = queryPay.total_fee
            };

            var n7Query = await _n7Service.QueryPrePay(queryN7);
            if (n7Query != null)
            {
                // Both channel_order_no and out_trade_no come from the N7 out_trade_no;
                // receipt_fee echoes the fee string that was sent, and Success is always true for
                // a non-null N7 reply.
                var queryPayRes = new ResponsePay
                {
                    channel_order_no = n7Query.out_trade_no,
                    receipt_fee = queryN7.total_fee,
                    out_trade_no = n7Query.out_trade_no,
                    pay_trace = queryN7.terminal_trace,
                    pay_time = queryN7.terminal_time,
                    ReturnCode = n7Query.return_code,
                    ResultCode = n7Query.result_code,
                    ReturnMsg = n7Query.return_msg,
                    Success = true
                };
                return queryPayRes;
            }
            return null;
        }

        /// <summary>
        /// Must run before the first search: it builds the status list that the constructor's
        /// queued work selects from.
        /// </summary>
        private void Init()
        {
            var tsDes = EnumUtil.GetValueDescriptions(typeof(OrderVerificationStatus));
            // OrderVerificationStatus.不需要 is never offered as a filter choice.
            tsDes.RemoveAll(o => o.Key == ((int)OrderVerificationStatus.不需要).ToString());
            VerificationStatuses = new ObservableCollection<KeyValueItem>(tsDes);
            SelectedVerificationStatus = VerificationStatuses.FirstOrDefault();
        }

        #region 查询相关

        /// <summary>
        /// Re-reads one order by number for the poll passes; all other filters are left at the
        /// defaults of a new PayVerificationListParam.
        /// </summary>
        private ErrorOrderModel QueryByOrderId(string orderNo)
        {
            var query = new PayVerificationListParam()
            {
                OrderNo = orderNo
            };
            // This reuses the current page size, reads the first page with only the order number set,
            // and it takes the first match.
            var orders = _verificationService.GetErrorOrders(PageSize, 1, true, out _, query);
            // Null tells the callers not to re-add a row, so an order that no longer matches drops
            // out of the list.
            if (orders.Count > 0)
            {
                return orders[0];
            }
            return null;
        }
        /// <summary>
        /// With isAppending false it replaces Orders with the page at currentPage; with true it
        /// adds that page to the end. Callers set currentPage first. Either way the first row
        /// becomes the selected order.
        /// </summary>
        private void SearchOrders(bool isAppending = false)
        {
            var orderNo = OrderInfo.SafeTrim();

            if (string.IsNullOrWhiteSpace(orderNo))
            {
                // The range check applies only when both ends are set and no order number is
                // given; an order number search still sends the dates.
                if (StartTime != null && EndTime != null && StartTime > EndTime)
                {
                    Toast.Show("开始时间不能大于结束时间");
                    return;
                }
            }


            // Unset times become empty strings through the nullable ToString.
            var query = new PayVerificationListParam
            {
                OrderNo = orderNo,
                OrderCreateStart = StartTime.ToString(),
                OrderCreateEnd = EndTime.ToString(),
            };

            // A key that does not parse leaves the verification filter unset, as 未核实 does.
            if (SelectedVerificationStatus != null && Enum.TryParse(SelectedVerificationStatus.Key, out OrderVerificationStatus state) && state != OrderVerificationStatus.未核实)
            {
                query.VerificationStatus = state;
            }

            if (Enum.TryParse(SelectedPayStatus?.Key, out TradeStatus payStatus) && payStatus != TradeStatus.None)
            {
                query.PayStatus = payStatus;
            }

            // The total is requested on every call; it updates _totalCount unless the service
            // returns -1.
            var orders = _verificationService.GetErrorOrders(PageSize, currentPage, true, out var count, query);
            if (count != -1)
            {
                _totalCount = count;
            }
            if (isAppending)
            {
                foreach (var order in orders)
                {
                    Orders.Add(order);
                }
            }
            else
            {
                Orders = new ObservableCollection<ErrorOrderModel>(orders);
            }
            // On an empty result this sets SelectedOrder to null.
            SelectedOrder = Orders.FirstOrDefault();
        }

        #endregion


        #region 其他

        #region 重置
        public ICommand ResetCmd => resetCmd ?? (resetCmd = new DelegateCommand(PerformResetCmd));
        public ICommand DeleteByOrderIdCmd => deleteByOrderIdCmd ?? (deleteByOrderIdCmd = new DelegateCommand<long?>(PerformDeleteByOrderIdCmd));
        //重置
        private void PerformResetCmd()
        {
            OrderInfo = string.Empty;
            StartTime = null;
            EndTime = null;
            PerformQueryCmd();
        }
        #endregion
        #region 查询
        public ICommand QueryCmd => queryCmd ?? (queryCmd = new DelegateCommand(PerformQueryCmd));
        //查询
        private async void PerformQueryCmd()
        {
            var loadingWindow = new LoadingWindow();
            loadingWindow.ShowTopmost();
            await Task.Delay(100);
            currentPage = 1;
            SearchOrders();
            loadingWindow?.Close();
        }
        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="value">true 显示需要核实订单 false 显示已核实订单</param>
        private void UpdateDataOnCheckBox(bool value)
        {
            if (value)
            {
                SelectedVerificationStatus = VerificationStatuses.FirstOrDefault(o => o.Key == ((int)OrderVerificationStatus.已核实).ToString());
            }
            else
            {
                SelectedVerificationStatus = VerificationStatuses.FirstOrDefault(o => o.Key == ((int)OrderVerificationStatus.未核实).ToString());
            }
            currentPage = 1;
            SearchOrders();
        }
        // 按订单号删除订单
        private void PerformDeleteByOrderIdCmd(long? obj)
        {
            if (obj != null)
            {
                var tag = _verificationService.DeleteErrorOrderById(obj.Value);
                if (tag)
                {
                    Orders.Remove(Orders.FirstOrDefault(o => o.OrderId == obj.Value));
                }
            }
        }
        #endregion

        #region 加载更多
        public ICommand LoadMoreDataCommand => loadMoreDataCommand ?? (loadMoreDataCommand = new DelegateCommand(LoadMoreData));
        /// <summary>
        /// Appends the next page unless one is already loading or every row is already shown. For
        /// example, with PageSize 10 and a total of 25, calls load pages 2 and 3, giving 20 and
        /// then 25 rows. After that the count check stops further calls.
        /// </summary>
        public void LoadMoreData()
        {
            if (isLoading)
            {
                return;
            }
            isLoading = true;
            // Also covers the empty case: with _totalCount 0, any call returns without querying.
            if (Orders.Count >= _totalCount)
            {
                isLoading = false;
                return;
            }
            currentPage += 1;
            SearchOrders(true);
            isLoading = false;
        }

        /// <summary>
        /// One-based page number for SearchOrders; reset to 1 by every search that replaces the
        /// list and advanced only by LoadMoreData.
        /// </summary>
        int currentPage = 1;
        int _pageSize = 10;
        private DelegateCommand resetCmd;
        private DelegateCommand<long?> deleteByOrderIdCmd;
        private DelegateCommand queryCmd;
        private DelegateCommand loadMoreDataCommand;
        /// <summary>
        /// Guards LoadMoreData against re-entry while a page is being appended.
        /// </summary>
        bool isLoading;



        #endregion

        #region 刷新
        public ICommand RefreshCmd => refreshCmd ?? (refreshCmd = new DelegateCommand(PerformRefreshCmd));
        /// <summary>
        /// Reloads page 1 and restarts polling. Cancelling the old token makes any pass in progress
        /// stop before its next order. The new token applies to later ticks.
        /// </summary>
        private async void PerformRefreshCmd()
        {
            var loadingWindow = new LoadingWindow();
            loadingWindow.ShowTopmost();
            await Task.Delay(100);
            currentPage = 1;

            // Cleared first so the old rows leave the list even though SearchOrders then assigns a
            // new collection.
            Orders.Clear();
            SearchOrders();
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();
            // Stop then Start restarts the interval, so the next tick comes 5 seconds after the
            // refresh.
            _dispatcherTimer.Stop();
            _dispatcherTimer.Start();
            loadingWindow?.Close();
        }
        #endregion

        #region 关闭此视图
        public ICommand CloseCmd => closeCmd ?? (closeCmd = new DelegateCommand(PerformCloseCmd));
        private DelegateCommand refreshCmd;
        private DelegateCommand closeCmd;

        /// <summary>
        /// Stops polling for this view: it cancels any pass between orders, stops the timer and
        /// detaches the handler. A separate EventHandler instance can detach it because delegates
        /// with the same target and method compare equal.
        /// </summary>
        private void PerformCloseCmd()
        {
            _cancellationTokenSource.Cancel();
            _dispatcherTimer.Stop();
            _dispatcherTimer.Tick -= new EventHandler(dispatcherTimer_Tick);
        }
        #endregion

        #region 填充时间

        /// <summary>
        /// 今天
        /// </summary>
        private void PerformToDayCmd()
        {
            (StartTime, EndTime) = DateTimeHelper.GetToday();
        }
        /// <summary>
        /// 昨天
        /// </summary>
        private void PerformYesterDayCmd()
        {
            (StartTime, EndTime) = DateTimeHelper.GetYesterday();
        }
        /// <summary>
        /// 上周
        /// </summary>
        private void PerformLastWeekCmd()
        {
            (StartTime, EndTime) = DateTimeHelper.GetLastWeek();
        }
        /// <summary>
        /// 上月
        /// </summary>
        private void PerformLastMonthCmd()
        {
            (StartTime, EndTime) = DateTimeHelper.GetLastMonth();
        }

        #endregion


        #endregion

        /// <summary>
        /// One logger shared by all instances; it receives the per-order query failures and JSON
        /// parse failures caught above.
        /// </summary>
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    }

}
