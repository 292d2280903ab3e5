/*
 * Runs a scan payment while it is in progress. On a visit with IsPay, OnNavigatedTo subscribes to
 * PaymentService's events, starts PayAsync, and listens for CancelPayEvent. PayAsync builds the
 * SancPay request and awaits ProcessPaymentAsync with a cancellable token. Success records the
 * result, either directly or through the merge-payment executor. Failure navigates to PayFailView
 * with the message and result code, and a timeout navigates to PayUnanswerView. Each of these
 * handlers unregisters the service events. A once-only flag guards the success path because both
 * the service and a manual verification on cancel can reach it.
 */
using Mapster;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using MiveDor.Cashier.Business.Context;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views.Pay.Scan;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model.Content;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.Pay.Item;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Service.Pay;
using MiveDor.Cashier.Service.MiveDorPay;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using PrismMvvm = Prism.Mvvm;

namespace MiveDor.Cashier.Client.ViewModels.Pay.Scan;

/// <summary>
/// 支付中viewmodel
/// </summary>
public class PayPendingViewModel : MiveDorViewModelBase, INavigationAware
{
    /// <summary>
    /// Static, so every instance shares it; it only guards the check-and-set of
    /// _isPaymentSuccessHandled.
    /// </summary>
    private static readonly object _lock = new();
    /// <summary>
    /// Reset on each payment visit; once set, later success calls from the service or a manual
    /// verification are ignored.
    /// </summary>
    private bool _isPaymentSuccessHandled;

    private readonly NavManager _navManager;
    private readonly PaymentService _paymentService;
    private CancellationTokenSource cancellationTokenSource;
    private readonly IContainerProvider _containerProvider;
    /// <summary>
    /// Set when this scan is part of a merged payment; success then goes through IExecuteMergePay
    /// instead of PaymentSuccess.
    /// </summary>
    private MergePayContext _mergePayContext;
    /// <summary>
    /// Becomes true five seconds after a standalone, non-installment payment starts, so the view
    /// can show the slow-collection hint.
    /// </summary>
    private bool isErrorOrder;
    private DelegateCommand cancelPayCmd;
    private DelegateCommand addToErrorOrderCmd;
    /// <summary>
    /// 消息订阅
    /// </summary>
    private readonly IEventAggregator _eventAggregator;
    private readonly MorePayViewModel _morePayViewModel;
    private readonly IExecuteMergePay _executeMergePay;
    private readonly IPayResult _payResult;
    private readonly PendingOrderService _pendingOrderService;

    public bool IsErrorOrder
    {
        get { return isErrorOrder; }
        set
        {
            if (isErrorOrder == value)
                return;
            SetProperty(ref isErrorOrder, value);
        }
    }

    public ICommand CancelPayCmd => cancelPayCmd ?? (cancelPayCmd = new DelegateCommand(PerformCancelPayCmd));

    public ICommand AddToErrorOrderCmd => addToErrorOrderCmd ?? (addToErrorOrderCmd = new DelegateCommand(PerformAddToErrorOrderCmd));

    public PayPendingViewModel(IContainerProvider containerProvider,
        IEventAggregator eventAggregator,
        PaymentService paymentService,
        NavManager navManager,
        MorePayViewModel morePayViewModel,
        PendingOrderService pendingOrderService,
        IExecuteMergePay executeMergePay,
         IPayResult payResult) : base()
    {
        _eventAggregator = eventAggregator;

        _containerProvider = containerProvider;
        _paymentService = paymentService;
        _navManager = navManager;
        _morePayViewModel = morePayViewModel;
        _executeMergePay = executeMergePay;
        _pendingOrderService = pendingOrderService;
        _payResult = payResult;
    }

    public bool IsNavigationTarget(NavigationContext navigationContext) => true;

    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
        // No event is published when moving to the cancel or error-order views, because the
        // payment is still pending while they are shown. Any other target publishes
        // PayCloseVisChangedEvent with true.
        if (navigationContext.Uri == null) return;

        string TargetName = navigationContext.Uri.ToString();
        if (TargetName.Contains("PayIsCancelView") || TargetName.Contains("AddErrorOrderView"))
        {
            return;
        }
        _eventAggregator.GetEvent<PayCloseVisChangedEvent>().Publish(true);
    }

    public void OnNavigatedTo(NavigationContext navigationContext)
    {
        var isPay = navigationContext.Parameters.GetValue<bool>("IsPay");
        // A passed merge context is kept. A fresh payment without one clears the old context,
        // while a return visit without IsPay leaves it as it was.
        if (navigationContext.Parameters.ContainsKey("MergePayContext"))
        {
            _mergePayContext = navigationContext.Parameters["MergePayContext"] as MergePayContext;
        }
        else if (isPay)
        {
            _mergePayContext = null;
        }


        if (isPay)
        {
            IsErrorOrder = false;

            // Handlers are added here and removed by UnRegisterEvent in each final outcome; they
            // are also removed first here, so a visit that never reaches one does not leave them
            // added twice.
            UnRegisterEvent();
            _paymentService.InPaymentEvent += OnInPayment;
            _paymentService.SuccessEvent += OnPaymentSuccess;
            _paymentService.PayFailEvent += OnPaymentFail;
            _paymentService.TimeOutEvent += OnPaymentTimeout;
            _paymentService.UnAnswerEvent += OnUnAnswer;
            _isPaymentSuccessHandled = false;

            // Stored so PaymentSuccess and OnPaymentFail can call its OnSuccess and OnFail
            // callbacks.
            _paycontext = navigationContext.Parameters["ScanPayContext"] as PayContext;

            // Not awaited, because PayAsync is async void, so the CancelPay subscription below is
            // made while the request runs.
            PayAsync(_paycontext);

            // Unsubscribing first keeps a single CancelPay subscription across repeated visits.
            _eventAggregator.GetEvent<CancelPayEvent>().Unsubscribe(CancelPay);
            _eventAggregator.GetEvent<CancelPayEvent>().Subscribe(CancelPay);

            if (_mergePayContext == null && OrderViewModel.Instance.CurrentEntireOrder.OrderInfo.BusinessType != TradeOrderType.installments)
            {
                Task.Run(async () =>
                {
                    // 显示“收款较慢”提示
                    await Task.Delay(5000);
                    IsErrorOrder = true;
                });
            }
        }
        else
        {
            // A return visit, such as coming back from the cancel view, starts nothing and only
            // releases the global lock.
            Global.Unlock();
        }
        _eventAggregator.GetEvent<PayCloseVisChangedEvent>().Publish(false);
    }

    private void UnRegisterEvent()
    {
        _paymentService.InPaymentEvent -= OnInPayment;
        _paymentService.SuccessEvent -= OnPaymentSuccess;
        _paymentService.PayFailEvent -= OnPaymentFail;
        _paymentService.TimeOutEvent -= OnPaymentTimeout;
        _paymentService.UnAnswerEvent -= OnUnAnswer;
    }

    private async void PayAsync(PayContext payContext)
    {
        // Stamped on the context first, because the request below copies these values and prePay
        // passes the same context to PreCreatePayInfo.
        payContext.TerminalTrace = OrderNoUtil.GetTerminalTrace(SysOrderType.CashierPayNo);
        payContext.TerminalTime = DateTime.Now.FormatyyyyMMddHHmmss();


        // Handed to ProcessPaymentAsync rather than run here. It builds the pay-mode record for
        // the scan's payment type, uses the SancPay entry's share when the payment is merged,
        // pre-creates the pay info on the order, then calls the context's own PrePay hook.
        Action prePay = () =>
        {
            var miveDorPosPayModes = CacheDataProvider.GetMobilePayMode(EnumUtil.GetOnlinePaymentType(payContext.PayType), true).Adapt<MiveDorPosPayMode>();
            if (_mergePayContext != null)
            {
                miveDorPosPayModes.MergeReceivableMoney = _mergePayContext.MiveDorPosPayModes.FirstOrDefault(b => b.MiveDorPayType == MiveDorPaymentMethod.SancPay).MergeReceivableMoney;
            }
            OrderViewModel.Instance.PreCreatePayInfo(miveDorPosPayModes, payContext);

            payContext.PrePay?.Invoke(payContext);
        };

        SancPayParameters sancPayParameters = new()
        {
            total_fee = MoneyHelper.YuanToFen(payContext.ReceivableAmount).ToString(),
            auth_no = payContext.PayCode,
            url = ApplicationConfig.Pay,
            attach = payContext.Remark,

        };


        sancPayParameters.terminal_trace = payContext.TerminalTrace;
        sancPayParameters.terminal_time = payContext.TerminalTime;
        sancPayParameters.operator_id = Global.UserInfo.userId;

        // A new token source for each payment; CancelPay cancels it to stop the in-flight request.
        cancellationTokenSource = new CancellationTokenSource();
        await _paymentService.ProcessPaymentAsync(sancPayParameters, cancellationTokenSource.Token, prePay);
        // Runs once the payment call returns, whichever event it raised.
        Global.Unlock();
    }

    private void CancelPay(bool manualVerification)
    {
        _logger.Info($"收到取消支付事件，手动核销={(manualVerification ? "是" : "否")}");

        cancellationTokenSource.Cancel();
        // Manual verification treats the payment as paid. It deletes the pending order and
        // unregisters the service events so a later service result is not handled. It then builds
        // a ResponsePay from the current request's trade number, trace and fee and takes the
        // normal success path. Without it, only the token is cancelled.
        if (manualVerification)
        {
            long id = OrderViewModel.Instance.CurrentEntireOrder.OrderID;
            _pendingOrderService.DeletePendingOrder(id, OrderViewModel.Instance.CurrentEntireOrder.OrderInfo.BusinessType);
            UnRegisterEvent();
            ResponsePay responsePay = new ResponsePay();
            responsePay.out_trade_no = _paymentService.CurrentRequestObj.out_trade_no;
            responsePay.merchant_no = PosInfo.MerchantNo;
            responsePay.pay_trace = _paymentService.CurrentRequestObj.terminal_trace;
            responsePay.total_fee = _paymentService.CurrentRequestObj.total_fee;
            _logger.Info($"手动核销成功");
            OnPaymentSuccess(responsePay);
        }
    }

    private void PerformAddToErrorOrderCmd()
    {
        NavigationParameters paras = new NavigationParameters
        {
            { "NavPayRequestInfo", _paymentService.CurrentRequestObj }
        };
        _navManager.RequestNavigate<AddErrorOrderView>("PayMain", paras);
    }

    private void PerformCancelPayCmd()
    {
        NavigationParameters paras = new NavigationParameters
        {
            { "NavPayRequestInfo", _paymentService.CurrentRequestObj }
        };
        _navManager.RequestNavigate<PayIsCancelView>("PayMain", paras);
    }

    #region 支付事件

    private void OnInPayment()
    {
    }

    private ResponsePay _responsePay;

    private PayContext _paycontext;

    private void OnPaymentSuccess(ResponsePay responsePay)
    {
        // Double-checked: the unlocked read skips the lock in the common case, and the locked
        // check-and-set lets only one caller through if two arrive together.
        if (_isPaymentSuccessHandled)
            return;

        lock (_lock)
        {
            if (_isPaymentSuccessHandled)
                return;
            _isPaymentSuccessHandled = true;
        }

        long id = OrderViewModel.Instance.CurrentEntireOrder.OrderID;
        _pendingOrderService.DeletePendingOrder(id, OrderViewModel.Instance.CurrentEntireOrder.OrderInfo.BusinessType);

        _responsePay = responsePay;
        UnRegisterEvent();
        // A standalone payment finishes here; a merged one hands off to ExecuteMergePayAsync and
        // finishes in OnMergePaySuccessCollBack.
        if (_mergePayContext == null)
        {
            PaymentSuccess(responsePay);
        }
        else
        {
            _executeMergePay.ExecuteMergePayAsync(_mergePayContext, MiveDorPaymentMethod.SancPay, OnMergePaySuccessCollBack);
        }
    }

    private void OnMergePaySuccessCollBack()
    {
        // Uses the response saved in OnPaymentSuccess. It ends by publishing MemberLogOutEvent and
        // clearing the merge context, so the next payment starts standalone.
        _morePayViewModel.OnPaymentSuccess(_responsePay);
        var completionManager = _containerProvider.Resolve<IOrderCompletionManager>();
        completionManager.CloseView();
        PayResultObject payresult = new() { PayResultItems = new ObservableCollection<PayResultItem>() };
        payresult.PayResultItems.AddRange(_mergePayContext.PayItems);
        //支付记录更新到UI
        _payResult.SetPayResult(payresult);

        _eventAggregator.GetEvent<MemberLogOutEvent>().Publish();
        _mergePayContext = null;
    }

    private void PaymentSuccess(ResponsePay responsePay)
    {
        _morePayViewModel.OnPaymentSuccess(responsePay);
        // A caller-supplied OnSuccess replaces the default handling. Otherwise the mask closes and
        // one scan-payment item is published, with the fen fee converted back to yuan.
        if (_paycontext.OnSuccess != null)
        {
            _paycontext.OnSuccess(responsePay);
        }
        else
        {
            _navManager.CloseMask("MaskHost");
            PayResultObject payresult = new()
            {
                PayResultItems = new ObservableCollection<PayResultItem>() {
                  new PayResultItem() { Amount=MoneyHelper.FenToYuan(responsePay.total_fee.ToInt()),Title="扫码支付"}
                }
            };
            //支付记录更新到UI
            _payResult.SetPayResult(payresult);
        }
    }

    private void OnPaymentFail(ResponsePay response)
    {
        long id = OrderViewModel.Instance.CurrentEntireOrder.OrderID;
        _pendingOrderService.DeletePendingOrder(id, OrderViewModel.Instance.CurrentEntireOrder.OrderInfo.BusinessType);

        UnRegisterEvent();
        _morePayViewModel.OnPaymentFail(response);
        // PayFailViewModel reads these keys; there, result code "02" with a matching message
        // becomes an authorization prompt.
        NavigationParameters param = new NavigationParameters
        {
            { "PayFailMsg", response.ReturnMsg },
            { "ResultCode", response.ResultCode }
        };
        _navManager.RequestNavigate<PayFailView>("PayMain", param);
        _paycontext.OnFail?.Invoke(response);
    }

    private void OnPaymentTimeout()
    {
        // Unlike success and failure, the pending order is kept here; PayUnanswerView receives the
        // current request.
        UnRegisterEvent();
        NavigationParameters paras = new NavigationParameters
        {
            { "NavPayRequestInfo", _paymentService.CurrentRequestObj }
        };
        _navManager.RequestNavigate<PayUnanswerView>("PayMain", paras);
    }

    private void OnUnAnswer()
    {
    }

    #endregion 支付事件
}
