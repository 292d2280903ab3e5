/*
 * Runs the campus-card payment screen shown in the PayMain region. On arrival it builds a product
 * list and a trace number from the current order, sends a pay request through the HaimaPayManger
 * singleton, and starts a 5-second error-order timer and a 1-minute auto-close timer. Results come
 * back through the OnPayResult callback into PayResult, which either marks the card payment paid
 * and finishes the order, flags a timeout, or closes. Cancel, timeout and the SchoolPayErrorOrder
 * event all end in Close, which deletes the pending order and closes the MaskHost mask. ClosePage
 * undoes the subscription, the callback, the in-progress flag and the timers on leaving, except
 * when leaving for the error-order entry view.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using MiveDor.Cashier.Client.Business.Pay;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views.Pay.School;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model.Content;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Service.Pay;
using MiveDor.Cashier.UI;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace MiveDor.Cashier.Client.ViewModels.Pay.School
{
    /// <summary>
    /// The same instance is reused for every navigation, because IsNavigationTarget returns true.
    /// All per-payment state therefore lives in fields that OnNavigatedTo sets and ClosePage
    /// resets.
    /// </summary>
    public class SchoolMainViewModel : MiveDorViewModelBase, INavigationAware
    {
        #region 成员

        /// <summary>
        /// Pay context received as ScanPayContext. It is stamped with the trace fields and
        /// forwarded unchanged to the error-order view.
        /// </summary>
        private PayContext _paycontext;
        /// <summary>
        /// Result of HaimaPayManger.Pay: Item1 tells whether the request was sent, and Item2 is the
        /// value CancelPay is given to cancel that request.
        /// </summary>
        private (bool, ushort) payRequst;
        private string traceNo;
        private string traceTime;

        private readonly IRegionManager _regionManager;
        private readonly IDispatcherService _dispatcherService;
        private readonly IEventAggregator _eventAggregator;
        private readonly NavManager _navManager;
        private readonly MorePayViewModel _morePayViewModel;
        private readonly PendingOrderService _pendingOrderService;

        #endregion 成员

        #region 对外属性

        public ICommand CancelPayCmd { get; private set; }
        public ICommand CancelCmd { get; private set; }
        public ICommand ConfirmCancelCmd { get; private set; }
        public ICommand TipBtnClickCommand { get; private set; }
        private DispatcherTimer _closeTimer;
        private DispatcherTimer _showErrorOrderTimer;
        /// <summary>
        /// True between OnNavigatedTo and OnNavigatedFrom. It gates OnStartAnimation, whose event
        /// subscription outlives navigation.
        /// </summary>
        private bool isActive;
        /// <summary>
        /// Set just before moving to the error-order entry view. The ClosePage run by
        /// OnNavigatedFrom then keeps the event subscription, the pay callback and the in-progress
        /// flag for that view's flow.
        /// </summary>
        private bool _isNavigatedOffline;
        private bool isErrorOrder;

        public bool IsErrorOrder
        {
            get => isErrorOrder;
            set
            {
                if (isErrorOrder == value)
                {
                    return;
                }

                SetProperty(ref isErrorOrder, value);
            }
        }
        private bool _isCancel;
        /// <summary>
        /// 是否显示取消支付确认
        /// </summary>
        public bool IsCancel
        {
            get => _isCancel;
            set
            {
                if (_isCancel == value) return;
                SetProperty(ref _isCancel, value);
            }
        }

        private bool _isTimeOut;
        /// <summary>
        /// 是否是支付超时
        /// </summary>
        public bool IsTimeOut
        {
            get => _isTimeOut;
            set
            {
                if (_isTimeOut == value) return;
                SetProperty(ref _isTimeOut, value);
            }
        }

        private bool _isPopupOpen;
        /// <summary>
        /// 是否弹出系统支付方式错误提示
        /// </summary>
        public bool IsPopupOpen
        {
            get => _isPopupOpen;
            set
            {
                if (_isPopupOpen == value) return;
                SetProperty(ref _isPopupOpen, value);
            }
        }
        /// <summary>
        /// 将订单添加到异常订单列表中
        /// </summary>
        public ICommand AddToErrorOrderCmd { get; private set; }

        #endregion 对外属性

        #region 构造函数

        /// <summary>
        /// The base is given null. The PayingCloseEvent subscription is made once here and is never
        /// removed in this class.
        /// </summary>
        public SchoolMainViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, NavManager navManager, PendingOrderService pendingOrderService, MorePayViewModel morePayViewModel, IDispatcherService dispatcherService) : base(null)
        {
            _regionManager = regionManager;
            _dispatcherService = dispatcherService;
            _pendingOrderService = pendingOrderService;
            _morePayViewModel = morePayViewModel;
            CancelPayCmd = new DelegateCommand(PerformCancelPayCmd);
            ConfirmCancelCmd = new DelegateCommand(ConfirmCancelMethod);
            CancelCmd = new DelegateCommand(CancelMethod);
            TipBtnClickCommand = new DelegateCommand(TipBtnClickMethod);
            AddToErrorOrderCmd = new DelegateCommand(PerformAddToErrorOrderCmd);
            _eventAggregator = eventAggregator;
            _navManager = navManager;
            _eventAggregator.GetEvent<PayingCloseEvent>().Subscribe(OnStartAnimation);
        }

        private void PerformAddToErrorOrderCmd()
        {
            NavigationParameters parameters = new NavigationParameters();
            // Hands the same context, already carrying its trace number and time, to
            // AddSchoolErrorOrderView.
            parameters.Add("NavPayRequestInfo", _paycontext);
            _isNavigatedOffline = true;
            _navManager.RequestNavigate<AddSchoolErrorOrderView>("PayMain", parameters, false);
        }

        /// <summary>
        /// 用户手动确认取消支付
        /// </summary>
        private void ConfirmCancelMethod()
        {
            _logger.Info($"用户手动确认关闭海马支付窗口,IsTimeOut:{IsTimeOut}");
            // The callback is detached before CancelPay, so any cancel result no longer reaches
            // PayResult and its own Close.
            HaimaPayManger.Instance.OnPayResult = null;
            HaimaPayManger.Instance.CancelPay(payRequst.Item2);
            Close();
        }

        /// <summary>
        /// 点击支付提示系统支付问题弹框
        /// </summary>
        private void TipBtnClickMethod()
        {
            IsPopupOpen = !IsPopupOpen;
        }

        /// <summary>
        /// 关闭取消支付确认
        /// </summary>
        private void CancelMethod()
        {
            IsCancel = false;
        }
        private void PerformCancelPayCmd()
        {
            IsCancel = true;
        }
        #endregion 构造函数

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }


        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            isActive = false;
            ClosePage();
        }

        private void ClosePage()
        {
            // 重置状态备用
            IsPopupOpen = false;
            IsCancel = false;
            IsTimeOut = false;
            // Skipped while leaving for the error-order view. The flag is consumed here, so the
            // next departure cleans up normally.
            if (!_isNavigatedOffline)
            {
                _eventAggregator.GetEvent<SchoolPayErrorOrder>().Unsubscribe(AddErrorOrder);
                HaimaPayManger.Instance.OnPayResult = null;
                PayConfig.IsPayInProgress = false;
            }
            else
            {
                _isNavigatedOffline = false;

            }
            // Timers are unhooked, stopped and dropped so a late tick cannot act on a page that is
            // no longer shown. Both are recreated on the next payment.
            if (_closeTimer != null)
            {
                _closeTimer.Tick -= CloseTimer_Tick;
                _closeTimer.Stop();
                _closeTimer = null;
            }
            if (_showErrorOrderTimer != null)
            {
                _showErrorOrderTimer.Tick -= ShowErrorOrderTimer_Tick;
                _showErrorOrderTimer.Stop();
                _showErrorOrderTimer = null;
            }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            isActive = true;
            _eventAggregator.GetEvent<PayCloseVisChangedEvent>().Publish(false);
            // The in-progress flag is raised even for NotPay navigation, which returns before any
            // event is subscribed or any request is sent.
            PayConfig.IsPayInProgress = true;
            if (navigationContext.Parameters.GetValue<bool>("NotPay"))
            {
                return;
            }

            IsErrorOrder = false;
            _eventAggregator.GetEvent<SchoolPayErrorOrder>().Subscribe(AddErrorOrder);

            _paycontext = navigationContext.Parameters["ScanPayContext"] as PayContext;
            if (_paycontext == null)
            {
                return;
            }

            // The GUID's 32 hex digits with leading zeros removed, so the result can be shorter
            // than 32. It serves as the terminal trace for both the device and the context.
            traceNo = Guid.NewGuid().ToString("N").TrimStart('0');
            traceTime = DateTime.Now.ToString("yyyyMMddHHmmss");
            var productitems = new StringBuilder();
            productitems.Append("[");
            // Each item becomes one quoted string of ID, name, quantity, price in cents
            // (truncated) and discount (truncated to whole units). For example, ID 7, name "Tea,
            // hot", quantity 2, price 3.5 and discount 1.9 give "7,Tea_ hot,2,350,1".
            foreach (PosOrderItem item in OrderViewModel.Instance.CurrentEntireOrder.OrderItems)
            {
                var productName = item.Productname;
                if (!string.IsNullOrEmpty(item.Productname))
                {
                    // Commas, quotes and brackets become underscores so a name cannot break the
                    // field or array delimiters.
                    productName = productName.Replace(",", "_").Replace("\"", "_").Replace("]", "_").Replace("[", "_");
                }
                productitems.Append("\"" + $"{item.ProductID},{productName},{item.Quantity},{(int)(item.Price * 100)},{(int)item.Discountamount}" + "\",");
            }

            _paycontext.TerminalTrace = traceNo;
            _paycontext.TerminalTime = traceTime;
            OrderViewModel.Instance.PreCreatePayInfoSchoolPay(_paycontext);

            // The amount goes in cents, truncated: 12.345 becomes 1234. The trailing comma is
            // trimmed before the array is closed, so an order with no items sends "[]".
            payRequst = HaimaPayManger.Instance.Pay((int)(_paycontext.ReceivableAmount * 100), traceNo, traceTime, productitems.ToString().TrimEnd(',') + "]");
            // No error-order prompt timer is started for 预授权查询 orders.
            if (OrderViewModel.Instance.CurrentEntireOrder.OrderInfo.BusinessType != TradeOrderType.预授权查询)
            {
                _showErrorOrderTimer = new DispatcherTimer();
                _showErrorOrderTimer.Tick += ShowErrorOrderTimer_Tick;
                _showErrorOrderTimer.Interval = new TimeSpan(0, 0, 0, 5);
                _showErrorOrderTimer.Start();
            }

            // The callback is set before the send result is checked, so it stays attached even
            // when sending failed.
            HaimaPayManger.Instance.OnPayResult = PayResult;
            // On send failure only a toast is shown. The window stays open with no auto-close
            // timer, while the error-order timer, if started, still runs.
            if (!payRequst.Item1)
            {
                Toast.Show("向海马设备，发送支付请求失败！");
                return;
            }

            _closeTimer = new DispatcherTimer();
            _closeTimer.Tick += CloseTimer_Tick;
            _closeTimer.Interval = new TimeSpan(0, 0, 1, 0); //1分钟自动关闭
            _closeTimer.Start();
        }

        /// <summary>
        /// 手动添加异常订单
        /// </summary>
        private void AddErrorOrder()
        {
            _logger.Info("海马手动核销，手动核销='是'");
            // Clears the pending order and marks the school payment done offline through
            // MorePayViewModel. It then closes without clearing OrderPays.
            long orderId = OrderViewModel.Instance.CurrentEntireOrder.OrderID;
            _pendingOrderService.DeletePendingOrder(orderId, OrderViewModel.Instance.CurrentEntireOrder.OrderInfo.BusinessType);

            _morePayViewModel.SetSchoolPayOfflineSuccess();
            HaimaPayManger.Instance.OnPayResult = null;
            PayConfig.IsPayInProgress = false;
            Close(false);
            ClosePage();
        }

        /// <summary>
        /// 超过5s没有收到海马支付支付响应自动提示刷卡异常
        /// </summary>
        private void ShowErrorOrderTimer_Tick(object sender, EventArgs e)
        {
            // Only raises the flag. The timer keeps ticking every 5 seconds until ClosePage stops
            // it.
            IsErrorOrder = true;
        }

        /// <summary>
        /// 一分钟自动关闭
        /// </summary>
        private void CloseTimer_Tick(object sender, EventArgs e)
        {
            _logger.Info("海马支付超时关闭");
            HaimaPayManger.Instance.OnPayResult = null;
            // Cancels the device request first, then queues the close and the toast on the
            // dispatcher.
            HaimaPayManger.Instance.CancelPay(payRequst.Item2);
            _dispatcherService.BeginInvoke(() =>
            {
                Close();
                Toast.Show("支付超时");
            });
        }

        /// <summary>
        /// 关闭支付窗口
        /// </summary>
        /// <param name="deletePayType">true:清除已添加的支付信息</param>
        private void Close(bool deletePayType = true)
        {
            if (deletePayType)
            {
                // Clearing removes every pay line, not only the campus-card one.
                OrderViewModel.Instance.CurrentEntireOrder.OrderPays.Clear();
            }
            _pendingOrderService.DeletePendingOrder(OrderViewModel.Instance.CurrentEntireOrder.OrderID, OrderViewModel.Instance.CurrentEntireOrder.OrderInfo.BusinessType);
            // Closing the mask is queued on the dispatcher rather than run inline.
            _dispatcherService.BeginInvoke(() => { _navManager.CloseMask("MaskHost"); });
        }

        /// <summary>
        /// 根据海马返回结果判断
        /// </summary>
        private void PayResult(HaimaPayResult haimaPay)
        {
            // Business types other than these two are ignored.
            switch (haimaPay.BusinessType)
            {
                case EnumHmBusinessType.支付:
                    if (haimaPay.Success)
                    {
                        long orderId = OrderViewModel.Instance.CurrentEntireOrder.OrderID;
                        _pendingOrderService.DeletePendingOrder(orderId, OrderViewModel.Instance.CurrentEntireOrder.OrderInfo.BusinessType);
                        // On success the order is set to 未核销 and its campus-card pay line to Paid
                        // before finishing. Close(false) then keeps OrderPays, so the paid line
                        // remains.
                        OrderViewModel.Instance.CurrentEntireOrder.OrderInfo.VerificationStatus = OrderVerificationStatus.未核销;
                        OrderViewModel.Instance.CurrentEntireOrder.OrderPays.Where(o => o.PaymentMethod == MiveDorPaymentMethod.校园卡支付).FirstOrDefault().Status = (int)PayStatus.Paid;
                        _dispatcherService.BeginInvoke(() => { _morePayViewModel.FinishOrderIfFullyPaid(MiveDorPaymentMethod.校园卡支付, false); });
                        Close(false);
                    }
                    else
                    {
                        // A device timeout leaves the window open with both the timeout and
                        // error-order prompts shown. It halts the one-minute auto-close, so only a
                        // user action ends the screen.
                        if (haimaPay.PayTimeOut)
                        {
                            IsTimeOut = true;
                            IsErrorOrder = true;
                            _closeTimer?.Stop();
                        }
                        else
                        {
                            Toast.Show("支付失败");
                            Close();
                        }
                    }

                    break;

                // A cancel result that reaches here closes the screen and clears the pay lines.
                case EnumHmBusinessType.交易取消:
                    Close();
                    break;
            }
        }

        /// <summary>
        /// 接收到消息，动画开始渐变
        /// </summary>
        private void OnStartAnimation()
        {
            if (isActive == false)
            {
                return;
            }
            // Looks up this screen's view in PayMain. If the view, the border, its resources or
            // the storyboard is missing, the animation is silently skipped.
            var view = _regionManager.Regions["PayMain"].ActiveViews.OfType<SchoolMainView>().FirstOrDefault();
            if (view == null)
            {
                return;
            }
            Border border = view.FindVisualChildItem<Border>("AnimatedBorder");
            if (border == null || border.Resources == null || border.Resources.Count == 0)
            {
                return;
            }

            Storyboard animation = border.Resources["QrCodeAnimation"] as Storyboard;
            if (animation == null)
            {
                return;
            }

            animation.Begin();
        }
    }
}
