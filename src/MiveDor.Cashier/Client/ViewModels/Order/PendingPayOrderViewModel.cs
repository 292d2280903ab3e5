/*
 * Lists the orders still awaiting payment, split into today, yesterday and all earlier days, and
 * lets the cashier re-query each order's payment state. Init reads every pending order from
 * PendingOrderService, fills the three bucket lists and their counts, and then loads today's
 * bucket. Each tab command cancels any running load and feeds one bucket into PendingOrderInfoList
 * one item at a time through the dispatcher. A single-entry semaphore keeps those loads from
 * interleaving. A refresh picks one of three query paths by the order's payment lines, writes a
 * confirmed payment back to pos_order_pay and PostPayManager, then deletes the pending order and
 * runs Init again.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Common.CommandBase;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Model.N7HD;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Service.Hub.PayProvider.Model;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Business.Pay.BusinessHandlers;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Service.Pay;

namespace MiveDor.Cashier.Client.ViewModels.Order
{
    /// <summary>
    /// Prism reuses one instance across navigations because IsNavigationTarget returns true, so the
    /// per-visit state is rebuilt in Init on every arrival.
    /// </summary>
    public class PendingPayOrderViewModel : MiveDorViewModelBase, INavigationAware
    {
        /// <summary>
        /// Set to true when the service returns no pending orders at all, either in Init or after a
        /// refresh empties the list.
        /// </summary>
        public bool ShowAllDefaultImage
        {
            get => _showAllDefaultImage;
            set
            {
                if (_showAllDefaultImage == value)
                {
                    return;
                }

                SetProperty(ref _showAllDefaultImage, value);
            }
        }
        /// <summary>
        /// Number of orders currently shown, not the bucket size; SignTotalAmount sets it after a
        /// load finishes or is cancelled, so a cancelled load leaves a partial count.
        /// </summary>
        public int PendingOrderCount
        {
            get => _pendingOrderCount;
            set
            {
                if (_pendingOrderCount == value)
                {
                    return;
                }

                SetProperty(ref _pendingOrderCount, value);
            }
        }

        public decimal TotalPendingAmount
        {
            get => _totalPendingAmount;
            set
            {
                if (_totalPendingAmount == value)
                {
                    return;
                }

                SetProperty(ref _totalPendingAmount, value);
            }
        }

        /// <summary>
        /// The three tab flags are nullable bools; Init selects today by setting it true and the
        /// other two false.
        /// </summary>
        public bool? ToDayIsCheck
        {
            get => _toDayIsCheck;
            set
            {
                if (_toDayIsCheck == value)
                {
                    return;
                }

                SetProperty(ref _toDayIsCheck, value);
            }
        }

        public bool? YesterDayIsCheck
        {
            get => _yesterDayIsCheck;

            set
            {
                if (_yesterDayIsCheck == value)
                {
                    return;
                }

                SetProperty(ref _yesterDayIsCheck, value);
            }
        }

        public bool? LastSevenDayIsCheck
        {
            get => _lastSevenDayIsCheck;
            set
            {
                if (_lastSevenDayIsCheck == value)
                {
                    return;
                }

                SetProperty(ref _lastSevenDayIsCheck, value);
            }
        }

        /// <summary>
        /// Bucket sizes computed once in Init from the full pending list, independent of how many
        /// items have been loaded into the view.
        /// </summary>
        public int ToDayCount
        {
            get => _toDayCount;
            set
            {
                if (_toDayCount == value)
                {
                    return;
                }


                SetProperty(ref _toDayCount, value);
            }
        }

        public int YesterDayCount
        {
            get => _yesterDayCount;
            set
            {
                if (_yesterDayCount == value)
                {
                    return;
                }

                SetProperty(ref _yesterDayCount, value);
            }
        }

        public int LastSevenDayCount
        {
            get => _lastSevenDayCount;
            set
            {
                if (_lastSevenDayCount == value)
                {
                    return;
                }

                SetProperty(ref _lastSevenDayCount, value);
            }
        }
        /// <summary>
        /// Text shown in the loading window while a refresh query runs, followed by the success
        /// toast text.
        /// </summary>
        private const string RefreshString = "正在刷新订单";
        private const string RefreshSuccess = "订单刷新成功";
        public ICommand CloseCmd
        {
            get => _closeCmd ?? (_closeCmd = new DelegateCommand(PerformCloseCmd));
        }

        public ObservableCollection<PendingOrder> PendingOrderInfoList
        {
            get => _pendingOrderInfoList;
            set
            {
                if (Equals(_pendingOrderInfoList, value))
                {
                    return;
                }
                SetProperty(ref _pendingOrderInfoList, value);
            }
        }

        /// <summary>
        /// Bound per row; the command parameter is the PendingOrder to re-query.
        /// </summary>
        public DelegateCommand<PendingOrder> RefreshCmd
        {
            get => _refreshCmd ?? (_refreshCmd = new DelegateCommand<PendingOrder>(PerformRefreshCmd));
        }
        /// <summary>
        /// 取消数据加载
        /// </summary>
        private CancellationTokenSource _loadingCts;
        /// <summary>
        /// Bucket lists built by Init; the tab commands only read them, so they stay unchanged
        /// until the next Init.
        /// </summary>
        private List<PendingOrder> _todayData;
        private List<PendingOrder> _yesterDayData;
        private List<PendingOrder> _lastSevenDayData;
        /// <summary>
        /// Pause after each item is added, so loading 100 orders takes at least 3 seconds and stays
        /// cancellable between items.
        /// </summary>
        private const int LoadDataDelayMilliseconds = 30;
        private bool _showAllDefaultImage;

        private readonly IN7Service _n7Service;
        private int _pendingOrderCount;
        private decimal _totalPendingAmount;
        private readonly PendingOrderService _pendingOrderService;
        private List<PendingOrder> _allPendingOrders;
        private readonly IMiveDorPayService _miveDorPayService;
        private readonly IContainerProvider _containerProvider;
        private readonly NavManager _navManager;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Used only to run the raw update statements that record a confirmed payment on
        /// pos_order_pay.
        /// </summary>
        private readonly EntityBaseDAL<PosOrderPay> _orderPayDal = new EntityBaseDAL<PosOrderPay>();
        // 线程同步锁
        private readonly SemaphoreSlim _loadLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Dependencies are kept for the refresh paths; the pending-order service is the source of
        /// the list and the place where refreshed orders are deleted.
        /// </summary>
        public PendingPayOrderViewModel(NavManager navManager, IEventAggregator eventAggregator,
            PendingOrderService pendingOrderService, IMiveDorPayService miveDorPayService,
            IContainerProvider containerProvider, IN7Service n7Service) : base(null)
        {
            _n7Service = n7Service;
            _navManager = navManager;
            _eventAggregator = eventAggregator;
            _pendingOrderService = pendingOrderService;
            _miveDorPayService = miveDorPayService;
            _containerProvider = containerProvider;
        }
        private bool? _toDayIsCheck;
        private bool? _yesterDayIsCheck;
        private bool? _lastSevenDayIsCheck;
        private int _toDayCount;
        private int _yesterDayCount;
        private int _lastSevenDayCount;
        private DelegateCommand _closeCmd;
        private ObservableCollection<PendingOrder> _pendingOrderInfoList;
        private ICommand _toDayCmd;
        private ICommand _yesterDayCmd;
        private ICommand _lastSevenDayCmd;
        private DelegateCommand<PendingOrder> _refreshCmd;
        /// <summary>  
        /// 查询今日数据
        /// </summary>  
        /// <returns></returns>  
        private async Task PerformToDayCmd()
        {
            // Clears the visible list before cancelling, so items from an earlier load that were
            // already added do not mix with today's bucket.
            PendingOrderInfoList.Clear();
            GC.Collect();
            CancelCurrent();
            await LoadData(_todayData);
            SignTotalAmount();
        }
        /// <summary>  
        /// 查询昨日数据
        /// </summary>  
        /// <returns></returns>  
        private async Task PerformYesterDayCmd()
        {
            // Same sequence as the today command: clear, cancel the running load, load the
            // yesterday bucket, then total what was loaded.
            PendingOrderInfoList.Clear();
            CancelCurrent();
            await LoadData(_yesterDayData);
            SignTotalAmount();
        }
        /// <summary>  
        /// 查询近七日数据
        /// </summary>  
        /// <returns></returns>  
        private async Task PerformLastSevenDayCmd()
        {
            // The bucket loaded here is every order created before yesterday, as built in Init,
            // with no lower date bound.
            PendingOrderInfoList.Clear();
            CancelCurrent();
            await LoadData(_lastSevenDayData);
            SignTotalAmount();
        }
        public ICommand ToDayCmd
        {
            get { return _toDayCmd ?? (_toDayCmd = new DelegateCommandAsync(PerformToDayCmd)); }
        }

        public ICommand YesterDayCmd
        {
            get { return _yesterDayCmd ?? (_yesterDayCmd = new DelegateCommandAsync(PerformYesterDayCmd)); }
        }

        public ICommand LastSevenDayCmd
        {
            get { return _lastSevenDayCmd ?? (_lastSevenDayCmd = new DelegateCommandAsync(PerformLastSevenDayCmd)); }
        }
        /// <summary>
        /// 停止之前指令执行
        /// </summary>
        public void CancelCurrent()
        {
            //取消之前的数据加载
            _loadingCts?.Cancel();
            // Disposing and nulling lets the next LoadData create a fresh source; when no load is
            // pending both calls are skipped by the null checks.
            _loadingCts?.Dispose();
            _loadingCts = null;
        }

        /// <summary>
        /// Adds the given bucket's items to PendingOrderInfoList one at a time, holding _loadLock
        /// for the whole run; a later command cancels it through the token taken below.
        /// </summary>
        private async Task LoadData(List<PendingOrder> data)
        {
            // The token source is created before the lock is taken, so CancelCurrent in a later
            // command also cancels a load that is still waiting for the lock.
            _loadingCts = new CancellationTokenSource();
            var token = _loadingCts.Token;
            // 获取线程锁
            await _loadLock.WaitAsync();
            try
            {
                // A load cancelled while it was still waiting for the lock stops here without
                // adding anything.
                token.ThrowIfCancellationRequested();
                // 提前退出条件检查
                if (!data.Any())
                {
                    PendingOrderInfoList.Clear();
                    return;
                }

                // Each item is awaited on the UI dispatcher at ContextIdle priority, so adds yield
                // to input and rendering and the collection is only changed on the UI thread.
                foreach (var item in data)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        PendingOrderInfoList.Add(item);

                    }), DispatcherPriority.ContextIdle);
                    // Cancellation surfaces here as OperationCanceledException, leaving the items
                    // added so far in the list.
                    await Task.Delay(LoadDataDelayMilliseconds, token);
                }
            }
            catch (OperationCanceledException cancel)
            {
                // Cancellation is expected whenever the user switches tabs mid-load, so it is only
                // logged as a warning and the caller goes on to SignTotalAmount.
                _logger.Warn(cancel, "待收订单加载数据操作被取消");
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "加载待收款订单数据失败");
            }
            finally
            {
                // Released on every exit, including the empty-bucket return and cancellation, so
                // the next waiting load can proceed.
                _loadLock.Release();
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Empties the view on leaving; the bucket lists are rebuilt by Init on the next arrival.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            PendingOrderInfoList.Clear();
            GC.Collect();
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            Init();
        }

        /// <summary>
        /// Rebuilds everything from the pending-order service; it is also called after each
        /// completed refresh so the buckets and counts reflect the deletion.
        /// </summary>
        private async void Init()
        {
            PendingOrderInfoList = new ObservableCollection<PendingOrder>();
            // The refresh path removes from and relies on this list, so it is reassigned here on
            // every Init.
            _allPendingOrders = _pendingOrderService.GetAllPendingOrders();
            // With no pending orders, the bucket lists are emptied and no load runs.
            // The counts are reset.
            if (_allPendingOrders.Count == 0)
            {
                _todayData = new List<PendingOrder>();
                _yesterDayData = new List<PendingOrder>();
                _lastSevenDayData = new List<PendingOrder>();
                ShowAllDefaultImage = true;
                ToDayCount = 0;
                YesterDayCount = 0;
                LastSevenDayCount = 0;
                return;
            }

            ShowAllDefaultImage = false;
            // Buckets compare calendar dates only: if today is the 10th, an order from the 10th
            // goes to today, one from the 9th to yesterday, and one from the 8th or earlier to the
            // third bucket; an order dated after today lands in none.
            _todayData = _allPendingOrders.Where(x => x.OrderCreateTime.ToDateTime().Date == DateTime.Now.Date)
                .ToList();
            _yesterDayData = _allPendingOrders.Where(x => x.OrderCreateTime.ToDateTime().Date == DateTime.Now.Date.AddDays(-1))
                .ToList();
            _lastSevenDayData = _allPendingOrders.Where(
                x => x.OrderCreateTime.ToDateTime().Date < DateTime.Now.Date.AddDays(-1))
                .ToList();
            ToDayCount = _todayData.Count();
            YesterDayCount = _yesterDayData.Count();
            LastSevenDayCount = _lastSevenDayData.Count();
            ToDayIsCheck = true;
            YesterDayIsCheck = false;
            LastSevenDayIsCheck = false;
            // Loads the today bucket to match the tab flags just set, then sets the shown count
            // and total.
            await PerformToDayCmd();
        }

        /// <summary>
        /// Sums ReceivableAmount over what is actually in the list, e.g. two loaded orders of 12.50
        /// and 7.50 give a count of 2 and a total of 20.00.
        /// </summary>
        private void SignTotalAmount()
        {
            PendingOrderCount = PendingOrderInfoList.Count;
            TotalPendingAmount = PendingOrderInfoList.Sum(x => x.ReceivableAmount.ToDecimal());
        }

        /// <summary>
        /// Only turns the empty-state image on; it never turns it off, which Init does when orders
        /// exist.
        /// </summary>
        private void ShowDefaultImage()
        {
            if (_allPendingOrders.Count == 0)
            {
                ShowAllDefaultImage = true;
            }
        }

        /// <summary>
        /// Doubles single quotes for the string literals in the update statements, e.g. ab'c
        /// becomes ab''c; a null value yields null, which string.Format writes as empty.
        /// </summary>
        private static string SqlText(object value)
        {
            return value?.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Re-queries one order's payment state and, when the answer ends the order, removes it
        /// from the pending store and rebuilds the view; every early return leaves the order
        /// pending.
        /// </summary>
        private async void PerformRefreshCmd(PendingOrder order)
        {

            // Looked up first because the second branch is chosen by the presence of any N7_HBFQ
            // line, after the single-line 校易通 case has been ruled out.
            var payTypeInfo = order.PayTypeInfoList?.FirstOrDefault(t => t.PaymentType == MiveDorPaymentMethod.N7_HBFQ);
            // Only an order with exactly one payment line of type 校易通 takes this branch; a 校易通
            // line mixed with others falls through to the other checks.
            if (order.PayTypeInfoList != null && order.PayTypeInfoList.Count() == 1 && (order.PayTypeInfoList[0].PaymentType == MiveDorPaymentMethod.校易通))
            {
                try
                {
                    LoadingWindowHelper.ShowLoading(RefreshString);
                    // True means the order leaves the pending list; that includes the cases where
                    // no pay record or terminal parameters are found, not only a paid answer.
                    var flag = await GetSchoolOrderAsync(order);
                    if (!flag) return;
                    Toast.Success(RefreshSuccess);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "刷新待收订单失败");
                    return;
                }
                finally
                {
                    LoadingWindowHelper.CloseLoading();
                }
            }
            else if (payTypeInfo != null)
            {
                try
                {
                    LoadingWindowHelper.ShowLoading(RefreshString);
                    // total_fee is the YuanToFen conversion of the N7_HBFQ line's amount, sent as
                    // a string together with the order's terminal trace and time.
                    var request = new N7HDSendModel
                    {
                        terminal_trace = order.TerminalTrace,
                        terminal_time = order.TerminalTime,
                        total_fee = payTypeInfo.Amount.YuanToFen().ToString()
                    };
                    N7Query queryPrePay = await _n7Service.QueryPrePay(request);
                    // A null answer is treated as no result, so the order stays pending and the
                    // finally block still closes the loading window.
                    if (queryPrePay == null)
                        return;
                    // Only return_code "01" together with result_code "01" records the order as
                    // paid. result_code "02" (closed) ends the order without marking it paid. Any
                    // other code returns and keeps the order pending.
                    if (queryPrePay.return_code == "01")
                    {
                        if (queryPrePay.result_code == "01")
                        {
                            // Records the paid state with paymentTypeCode fixed to N7 and the
                            // order's terminal trace used for both channelPayNo and
                            // channelOrderNo.
                            var sql = string.Format(@"update pos_order_pay set outTradeNo ='{0}', 
            channelPayNo='{1}',paymentTypeCode='N7',paymentType='{2}',
            channelOrderNo='{3}' where orderId={4} ", SqlText(queryPrePay.out_trade_no), SqlText(order.TerminalTrace), SqlText(queryPrePay.pay_type.GetOnlinePaymentTypeDesc()), SqlText(order.TerminalTrace), order.OrderId);
                            // A failed update is only logged; the payment is still handed to
                            // SetPendingOrderSuccess below.
                            if (_orderPayDal.ExecuteNonQuery(sql) <= 0)
                            {
                                _logger.Info(string.Format("pos_order_pay支付表更新失败,channelPayNo={0},orderId={1}", order.TerminalTrace,
                                    order.OrderId));
                            }
                            // The amount comes from the query answer, converted from fen back to
                            // yuan, not from the order's own amount.
                            var payQueryResult = new PayQueryResult
                            {
                                MerchantTradeNo = order.TerminalTrace,
                                TradeStatus = ChannelTradeStatus.Success,
                                Amount = queryPrePay.total_fee.ToInt().FenToYuan(),
                            };
                            SetPendingOrderSuccess(order.CurrentEntireOrder, payQueryResult);
                        }
                        else if (queryPrePay.result_code != "02")
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                    // Reached only for a paid or closed answer; both go on to remove the order
                    // after the loading window closes.
                    Toast.Success(RefreshSuccess);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "刷新待收订单失败");
                    return;
                }
                finally
                {
                    LoadingWindowHelper.CloseLoading();
                }
            }
            else
            {
                try
                {
                    LoadingWindowHelper.ShowLoading(RefreshString);
                    // Generic query for all other payment types, sent to the configured pay
                    // endpoint with the order's own trace, time and out_trade_no.
                    var requestQueryPay = new RequestQueryPay
                    {
                        terminal_trace = order.TerminalTrace,
                        terminal_time = order.TerminalTime,
                        out_trade_no = order.OutTradeNo,
                        Url = ApplicationConfig.Pay
                    };
                    // Null covers both an empty answer and one that failed to deserialize in
                    // GetOrderAsync.
                    var response = await GetOrderAsync(requestQueryPay);
                    if (response == null) return;
                    // ResultCode "02" (closed) ends the order without marking it paid. Any code
                    // other than "01"/"01" or "01"/"02" keeps the order pending.
                    if (!("01".Equals(response.ReturnCode) && ("01".Equals(response.ResultCode) || "02".Equals(response.ResultCode))))
                        return;
                    // Only a paid answer writes the pay record; a closed answer skips straight to
                    // the toast and removal.
                    if ("01".Equals(response.ReturnCode) && "01".Equals(response.ResultCode))
                    {
                        // Unlike the N7 path, the channel trade number, channel order number and
                        // payment type code all come from the query answer.
                        var sql = string.Format(@"update pos_order_pay set outTradeNo ='{0}', 
            channelPayNo='{1}',paymentTypeCode='{2}',paymentType='{3}',
            channelOrderNo='{4}' where orderId={5} ", SqlText(response.out_trade_no), SqlText(response.channel_trade_no), SqlText(response.pay_type), SqlText(response.pay_type.GetOnlinePaymentTypeDesc()), SqlText(response.channel_order_no), order.OrderId);
                        if (_orderPayDal.ExecuteNonQuery(sql) <= 0)
                        {
                            _logger.Info(string.Format("pos_order_pay支付表更新失败,channelPayNo={0},orderId={1}", response.channel_trade_no,
                                order.OrderId));
                        }
                        // MerchantTradeNo is taken from the answer's pay_trace here, while the N7
                        // path uses the order's terminal trace.
                        var payQueryResult = new PayQueryResult
                        {
                            ChannelTradeNo = response.channel_trade_no,
                            ChannelOrderNo = response.channel_order_no,
                            MerchantTradeNo = response.pay_trace,
                            TradeStatus = ChannelTradeStatus.Success,
                            Amount = response.total_fee.ToInt().FenToYuan(),
                        };
                        SetPendingOrderSuccess(order.CurrentEntireOrder, payQueryResult);
                    }
                    // Shown for both the paid and the closed answer, since both end the order.
                    Toast.Success(RefreshSuccess);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "刷新待收订单失败");
                    return;
                }
                finally
                {
                    LoadingWindowHelper.CloseLoading();
                }
            }

            // This runs for every path that reached here, including closed trades and school-card
            // answers that end the order without marking it paid.
            PendingOrderInfoList.Remove(order);
            // Removed from the local list before Init reloads it from the service, which also
            // reflects the deletion made next.
            _allPendingOrders.Remove(order);
            // The business type passed is that of OrderViewModel.Instance's current order, not one
            // read from the refreshed order.
            _pendingOrderService.DeletePendingOrder(order.OrderId, OrderViewModel.Instance.CurrentEntireOrder.OrderInfo.BusinessType);
            // Rebuilds the buckets and reloads the today tab whatever tab was selected before the
            // refresh.
            Init();
            ShowDefaultImage();
            // Tells other subscribers that the order set changed so they can reload their own
            // views.
            _eventAggregator.GetEvent<RefreshOrderEvent>().Publish();
        }
        
        /// <summary>
        /// Queries the 校易通 channel for the order's original payment; true lets the caller drop the
        /// order from the pending list and false keeps it.
        /// </summary>
        private async Task<bool> GetSchoolOrderAsync(PendingOrder order)
        {
            // Each query gets a new 32-character trace from a GUID and the current time as
            // yyyyMMddHHmmss; the original payment is identified by payTrace and payTime set
            // below.
            var param = new SchoolPayQueryParam
            {
                payVer = "300",
                payType = "000",
                terminalTrace = Guid.NewGuid().ToString("N"),
                terminalTime = DateTime.Now.ToString("yyyyMMddHHmmss")
            };

            // Without a stored pay record there is nothing to query, and the order is let go as
            // ended.
            var pay = _pendingOrderService.GetPay(order.OrderId);
            if(pay == null)
                return true;
            param.payTrace = pay.TerminalTrace;
            param.payTime = pay.TerminalTime;
            // The merchant, terminal and group identifiers come from the stored third-party
            // content; if it does not parse, the order is likewise let go.
            var terModel = pay.ThridPayContent.ToObject<HaimaTerminalParaResult>();

            if (terModel == null)
                return true;
            if (terModel != null)
            {
                param.groupId = terModel.SchoolCode;
                param.merchantNo = terModel.MerchantNo;
                param.terminalNo = terModel.TerminalNo;
            }
            // A failed call or an empty payload falls to the final false, keeping the order
            // pending.
            var responseBase = await _miveDorPayService.SchoolQueryAsync(param);
            if (responseBase.Success && responseBase.ReturnData != null)
            {
                if (responseBase.ReturnData.respCode == "10000" && responseBase.ReturnData.success)
                {
                    // A successful answer with no trades keeps the order pending.
                    if (responseBase.ReturnData.data == null || responseBase.ReturnData.data.trade_list.IsNullOrEmpty())
                        return false;
                    // Only the first trade in the list decides the outcome.
                    var orderInfo = responseBase.ReturnData.data.trade_list[0];
                    if (orderInfo.orderState == "SUCCESS")
                    {
                        var payQueryResult = new PayQueryResult
                        {
                            ChannelTradeNo = orderInfo.channelTradeNo,
                            ChannelOrderNo = "",
                            MerchantTradeNo = pay.TerminalTrace,
                            TradeStatus = ChannelTradeStatus.Success,
                            Amount = orderInfo.totalFee.ToInt().FenToYuan(),
                        };
                        SetPendingOrderSuccess(order.CurrentEntireOrder, payQueryResult);
                        return true;
                    }
                    else if (orderInfo.orderState == "REFUND" || orderInfo.orderState == "CLOSED" || orderInfo.orderState == "REVOKED" || orderInfo.orderState == "PAYERROR")
                    {
                        // Refunded, closed, revoked and payment-error states end the order without
                        // recording a payment.
                        return true;
                    }
                    return false;
                }
                else if (responseBase.ReturnData.respCode == "20000")
                {
                    return true;
                }
                // Any other respCode keeps the order pending.
                return false;
            }
            return false;
        }

        /// <summary>
        /// Builds the payment-state model from the stored entire order and hands it, with the
        /// channel query result, to PostPayManager for the post-payment handling.
        /// </summary>
        public void SetPendingOrderSuccess(EntireOrder entireOrder, PayQueryResult payQueryResult)
        {
            // Both Id and OrderId use OrderInfo.Id; the payment method is read from the first pay
            // line, so the order must have at least one.
            var model = new PayMentStateModel()
            {
                Id = entireOrder.OrderInfo.Id,
                OrderId = entireOrder.OrderInfo.Id,
                BusinessType = TradeOrderType.Order,
                PaymentMethod = entireOrder.OrderPays[0].PaymentMethod,
                Paymentstatus = TradeStatus.Success,
                VerificationStatus = OrderVerificationStatus.Validated,
                terminal_trace = entireOrder.OrderInfo.TerminalTrace,
                terminal_time = entireOrder.OrderInfo.TerminalTime,
                out_trade_no = entireOrder.OrderInfo.OutTradeNo,
                Amount = payQueryResult.Amount,
                OrderCreateTime = entireOrder.OrderInfo.Createdate
            };
            // The amount passed in the model comes from the query result, so the recorded total is
            // what the channel reports.
            PostPayManager.Handle(model, payQueryResult);
        }
        /// <summary>
        /// 待收查询
        /// </summary>
        /// <param name="requestQueryPay"></param>
        /// <returns></returns>
        private async Task<ResponsePay> GetOrderAsync(RequestQueryPay requestQueryPay)
        {
            // The service returns the raw answer text, which is parsed here rather than in the
            // service.
            var result = await _miveDorPayService.QueryAsync(requestQueryPay);
            ResponsePay response = null;
            try
            {
                // Any deserialization exception is caught and logged, and null is returned so the
                // caller treats it as no answer.
                response = JsonConvert.DeserializeObject<ResponsePay>(result);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "查询订单响应数据反序列化ResponsePay失败");
            }

            return response;
        }

        /// <summary>
        /// Closes the host named MaskHost, the host this view is shown in.
        /// </summary>
        private void PerformCloseCmd()
        {
            _navManager.CloseMask("MaskHost");
        }
    }
}
