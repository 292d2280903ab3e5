/*
 * Drives a tap-to-pay (N7) payment shown in the mask host. On entry it creates a fresh terminal
 * trace and time, records them on the pay context, sends a prepay request and then polls for its
 * result. Polling, the cancel request sent on leaving, and the manual offline path all end in
 * PaySuccess, which either finishes a single payment or hands over to the merge-pay executor. The
 * flags IsOpenView, IsComplate, _paySuccess and _showAddUnline are shared by these asynchronous
 * paths, and OnNavigatedTo resets them, so each visit starts with them cleared.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Common;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using MiveDor.Cashier.Client.Assests;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views.Pay.Scan;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model.Content;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.N7HD;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.Pay.Item;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.Pay;
using MiveDor.Cashier.Service.MiveDorPay;
using MiveDor.Cashier.UI.View.Extensions;
using Config = MiveDor.Cashier.Common.Config;

namespace MiveDor.Cashier.Client.ViewModels.Pay.Scan
{
    public class N7PendingViewModel : MiveDorViewModelBase, INavigationAware
    {
        /// <summary>
        /// Set once the offline prompt is shown or the order is added offline, so CancelN7 asks at
        /// most once per visit.
        /// </summary>
        private bool _showAddUnline = false;
        /// <summary>
        /// Set by PaySuccess; while true, CancelN7 skips the offline-order prompt.
        /// </summary>
        private bool _paySuccess = false;

        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal)) return;
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        private readonly IN7Service _n7Service;
        private string _title = "碰一碰支付";
        private PayContext _payContext;
        private readonly MorePayViewModel _morePayViewModel;
        private readonly NavManager _navManager;
        private readonly PaymentService _paymentService;
        private readonly IPayResult _payResult;
        private readonly IExecuteMergePay _executeMergePay;
        private readonly IContainerProvider _containerProvider;
        private readonly IOfflineOrder _offlineOrder;
        private readonly PendingOrderService _pendingOrderService;
        private readonly IEventAggregator _eventAggregator;
        private string TerminalTrace;
        private string TerminalTime;
        private PayResultObject payResultObject;
        /// <summary>
        /// True only between OnNavigatedTo and OnNavigatedFrom; StartPollingQuery stops at its next
        /// round once it turns false.
        /// </summary>
        private bool IsOpenView = false;
        /// <summary>
        /// Set by PaySuccess on a non-merged payment; PollingQuery then sends no further queries.
        /// </summary>
        private bool IsComplate = false;
        /// <summary>
        /// 合并支付上下文
        /// </summary>
        private MergePayContext _mergePayContext;
        private ResponsePay _responsePay;
        /// <summary>
        /// Number of polling rounds. Each round waits 3000 ms after its query, so 15 rounds keep
        /// polling for at least 45 seconds before the error panel opens.
        /// </summary>
        private static int _executionCount = 15;

        public N7PendingViewModel(IN7Service n7Service, MorePayViewModel morePayViewModel, NavManager navManager
            , IPayResult payResult, IExecuteMergePay executeMergePay, IContainerProvider containerProvider, IEventAggregator eventAggregator
            , PendingOrderService pendingOrderService, PaymentService paymentService, IOfflineOrder offlineOrder)
        {
            _pendingOrderService = pendingOrderService;
            _morePayViewModel = morePayViewModel;
            _executeMergePay = executeMergePay;
            _containerProvider = containerProvider;
            _eventAggregator = eventAggregator;
            _n7Service = n7Service;
            _navManager = navManager;
            _payResult = payResult;
            // The commands are created once here, so the setters' change notifications fire only
            // if a command is replaced later.
            CancelPayCmd = new DelegateCommand(CancelPayMethod);
            AddToErrorOrderCmd = new DelegateCommand(AddToErrorOrderMethod);
            OpenErrorOrderCmd = new DelegateCommand(OpenErrorOrderMethod);
            CancelCmd = new DelegateCommand(CancelMethod);
            _paymentService = paymentService;
            _offlineOrder = offlineOrder;
        }

        /// <summary>
        /// 取消当前支付
        /// </summary>
        public void CancelPayMethod()
        {
            // Only closes the mask; no cancel request is sent from this method.
            _navManager.CloseMask("MaskHost");
        }
        
        public void OpenErrorOrderMethod()
        {
            // Called by StartPollingQuery after all its rounds have run while the view is still
            // open; CancelMethod hides the panel again.
            IsShowError = true;
        }

        public void CancelMethod()
        {
            IsShowError = false;
        }
        
        private bool _isShowError;
        public bool IsShowError
        {
            get { return _isShowError; }
            set {
                if (_isShowError == value)
                {
                    return;
                }

                _isShowError = value;
                OnPropertyChanged(nameof(IsShowError));
            
            }
        }

        
        private bool _isShowUnLineText;
        public bool IsShowUnLineText
        {
            get { return _isShowUnLineText; }
            set
            {
                if (_isShowUnLineText == value)
                {
                    return;
                }

                _isShowUnLineText = value;
                OnPropertyChanged(nameof(IsShowUnLineText));
            
            }
        }
        /// <summary>
        /// Records the current order as an offline order with a locally built response. That
        /// response has no trade number, uses the terminal trace as pay trace, takes total_fee from
        /// ReceivableMoney and sets IsOfflineOrder.
        /// </summary>
        public void AddToErrorOrderMethod()
        {
            // Set first so a later CancelN7 during this visit does not prompt again.
            _showAddUnline = true;
            var order = OrderViewModel.Instance.CurrentEntireOrder.OrderInfo;

            OrderViewModel.Instance.AddErrorOrder(order);
            ResponsePay responsePay = new ResponsePay();
            responsePay.out_trade_no = "";
            responsePay.merchant_no = Config.PosInfo.MerchantNo;
            responsePay.pay_trace = TerminalTrace;
            responsePay.terminal_trace = TerminalTrace;
            responsePay.terminal_time = TerminalTime;
            responsePay.total_fee = ReceivableMoney.YuanToFen().ToString();
            responsePay.IsOfflineOrder = true;
            _logger.Info("离线码手动加入离线订单，trace："+ TerminalTrace+"，time："+ TerminalTime);
            Success(responsePay);
        }
        

        /// <summary>
        /// Removes the pending order under TradeOrderType.实扫, stores the given response, then
        /// completes the payment through PaySuccess.
        /// </summary>
        private void Success(ResponsePay responsePay)
        {
            var orderId = OrderViewModel.Instance.CurrentEntireOrder.OrderID;
            _pendingOrderService.DeletePendingOrder(orderId, TradeOrderType.实扫);
            _responsePay = responsePay;
            // PaySuccess keeps an offline _responsePay, so the response assigned just above is the
            // one that reaches OnPaymentSuccess.
            PaySuccess(null, null);
        }

        /// <summary>
        /// Runs up to _executionCount rounds of query-then-wait. Leaving the view ends the loop
        /// early without showing the error panel, while running out of rounds shows it.
        /// </summary>
        private async Task StartPollingQuery()
        {
            for (int i = 0; i < _executionCount; i++)
            {
                if (!IsOpenView)
                {
                    return;
                }
                await PollingQuery();
                await Task.Delay(3000);
            }
            OpenErrorOrderMethod();
        }

        /// <summary>
        /// 轮询请求交易结果
        /// </summary>
        private async Task PollingQuery()
        {
            // No query is sent after the payment completed or before a pay context exists.
            if (IsComplate || _payContext == null)
            {
                return;
            }
            N7HDSendModel model = new N7HDSendModel
            {
                terminal_trace = TerminalTrace,
                terminal_time = TerminalTime,
                total_fee = _payContext.ReceivableAmount.YuanToFen().ToString()
            };
            var n7 = await _n7Service.QueryPrePay(model);
            // Checked again, as a success or an offline record can end the payment while the
            // query is awaited.
            if (IsComplate)
            {
                return;
            }
            // Both codes "01" mean paid: the payment completes and the pending order is removed.
            // Result "02" removes the pending order and closes the mask without completing. Any
            // other answer is only logged, so the next round queries again.
            if (n7 != null && n7.return_code == "01")
            {
                if (n7.result_code == "01")
                {
                    PaySuccess(n7.out_trade_no, n7.pay_type);
                    var orderId = OrderViewModel.Instance.CurrentEntireOrder.OrderID;
                    _pendingOrderService.DeletePendingOrder(orderId, OrderViewModel.Instance.CurrentEntireOrder.OrderInfo.BusinessType);
                }
                else if (n7.result_code == "02")
                {
                    var orderId = OrderViewModel.Instance.CurrentEntireOrder.OrderID;
                    _pendingOrderService.DeletePendingOrder(orderId, OrderViewModel.Instance.CurrentEntireOrder.OrderInfo.BusinessType);
                    _navManager.CloseMask("MaskHost");
                }
                else
                {
                    _logger.Info("查询N7支付失败返回结果" + n7.ToJson() + "请求" + model.ToJson());
                }
            }
            else
            {
                _logger.Info("查询N7支付失败返回结果" + n7.ToJson() + "请求" + model.ToJson());
            }
        }
        /// <summary>
        /// 取消支付时 取消订单
        /// </summary>
        private async void  CancelN7()
        {
            // Nothing was started without a trace. The trace and time are copied into the model
            // before the first await, because OnNavigatedFrom clears both fields as soon as this
            // async void method yields.
            if (string.IsNullOrEmpty(TerminalTrace))
            {
                return;
            }
            N7HDSendModel model = new N7HDSendModel
            {
                terminal_trace = TerminalTrace,
                terminal_time = TerminalTime
            };
            var n7 = await _n7Service.CancelPrePay(model);
            if (n7 != null && n7.return_code == "01")
            {
                // A confirmed cancel removes the pending order, empties a quick order's items and
                // returns here, so no offline prompt follows.
                if (n7.result_code == "01")
                {
                    var orderId = OrderViewModel.Instance.CurrentEntireOrder.OrderID;
                    _pendingOrderService.DeletePendingOrder(orderId, OrderViewModel.Instance.CurrentEntireOrder.OrderInfo.BusinessType);
                    if (OrderViewModel.Instance.CurrentEntireOrder.OrderInfo.IsQuickOrder)
                    {
                        OrderViewModel.Instance.CurrentEntireOrder.OrderItems.Clear();
                    }

                    return;
                }
                else
                {
                    _logger.Info("取消N7支付返回结果" + n7.ToJson() + "请求" + model.ToJson());
                }
            }
            // Reached when the cancel request got no response, was rejected, or returned a result
            // code other than "01".
            if (!_paySuccess)
            {
                _logger.Info("弹出N7订单准备加入离线订单");
                if (!_showAddUnline)
                {
                    _showAddUnline = true;
                //    弹出添加到离线订单窗口
                    OKCancelDialogResult confirm = new OKCancelDialogResult()
                    {
                        CustomTitle = "操作提示",
                        CustomText = "是否加入离线订单",
                        CloseVisibility = Visibility.Visible,
                        CancelText = "取消",
                        ConfirmText = "确认"
                    };
                    // ShowDialogTopmostMask returns a nullable result; only an explicit true adds
                    // the order, while false or null falls through.
                    var res = confirm.ShowDialogTopmostMask();
                    if (res ?? false)
                    {
                        // OnNavigatedFrom cleared these fields while the cancel request was
                        // awaited, so they are restored from the model before
                        // AddToErrorOrderMethod reads them.
                        TerminalTrace = model.terminal_trace;
                        TerminalTime = model.terminal_time;
                        AddToErrorOrderMethod();
                        _logger.Info("N7加入已经加入离线订单 支付流水", TerminalTrace);
                    }
                }
            }
            // Quick orders lose their items on every path that reaches here, whether or not the
            // order was added offline.
            if (OrderViewModel.Instance.CurrentEntireOrder.OrderInfo.IsQuickOrder)
            {
                OrderViewModel.Instance.CurrentEntireOrder.OrderItems.Clear();
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// CancelN7 is async void and is not awaited, so it keeps running after these fields are
        /// reset; IsOpenView turning false stops the polling loop.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            CancelN7();
            IsOpenView = false;
            TerminalTime = null;
            TerminalTrace = null;
            _responsePay = null;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _paySuccess = false;
            _showAddUnline = false;
            // An offline response left by the last visit's cancel path would otherwise be kept
            // by PaySuccess for this payment.
            _responsePay = null;
            IsShowError = false;
            IsShowUnLineText = false;
            IsOpenView = true;
            IsComplate = false;
            // ScanPayContext must be present, because its ReceivableAmount is read straight away.
            _payContext = navigationContext.Parameters.GetValue<PayContext>("ScanPayContext");
            ReceivableMoney = _payContext.ReceivableAmount;
            // In a merged payment, the amount due is replaced by the MergeReceivableMoney of the
            // N7 mode. For example, a pay context of 100.00 with an N7 merge amount of 60.00
            // leaves ReceivableMoney at 60.00, and the prepay request sends that amount.
            if (navigationContext.Parameters.ContainsKey("MergePayContext"))
            {
                this._mergePayContext = navigationContext.Parameters["MergePayContext"] as MergePayContext;
                ReceivableMoney = this._mergePayContext.MiveDorPosPayModes.FirstOrDefault(b => b.MiveDorPayType == MiveDorPaymentMethod.N7碰一碰支付).MergeReceivableMoney;
            }
            else
            {
                this._mergePayContext = null;
            }

            // A new trace and time per visit identify this prepay; the query and cancel requests
            // reuse them.
            TerminalTrace = OrderNoUtil.GetTerminalTrace(SysOrderType.支付订单, true);
            TerminalTime = DateTime.Now.FormatyyyyMMddHHmmss();
            // The returned Task is not awaited, so navigation completes while the prepay request
            // and polling continue.
            CreatePrePay();
        }

        private decimal receivableMoney;

        public decimal ReceivableMoney
        {
            get { return this.receivableMoney; }
            set
            {
                if (decimal.Equals(this.receivableMoney, value)) return;
                this.SetProperty(ref this.receivableMoney, value);
            }
        }

        private DelegateCommand _cancelPayCmd;
        public DelegateCommand CancelPayCmd
        {
            get { return _cancelPayCmd; }
            set
            {
                if (Equals(_cancelPayCmd, value)) return;
                _cancelPayCmd = value;
                OnPropertyChanged(nameof(CancelPayCmd));
            }
        }

        private ICommand _addToErrorOrderCmd;
        public ICommand AddToErrorOrderCmd
        {
            get { return _addToErrorOrderCmd; }
            set
            {
                if (Equals(_addToErrorOrderCmd, value)) return;
                _addToErrorOrderCmd = value;
                OnPropertyChanged(nameof(AddToErrorOrderCmd));
            }
        }

        private ICommand _openErrorOrderCmd;
        public ICommand OpenErrorOrderCmd
        {
            get { return _openErrorOrderCmd; }
            set
            {
                if (Equals(_openErrorOrderCmd, value)) return;
                _openErrorOrderCmd = value;
                OnPropertyChanged(nameof(OpenErrorOrderCmd));
            }
        }

        private ICommand _cancelCmd;
        public ICommand CancelCmd
        {
            get { return _cancelCmd; }
            set
            {
                if (Equals(_cancelCmd, value)) return;
                _cancelCmd = value;
                OnPropertyChanged(nameof(CancelCmd));
            }
        }

     

        /// <summary>
        /// 创建预支付
        /// </summary>
        /// <returns></returns>
        private async Task CreatePrePay()
        {
            // The amount sent is ReceivableMoney, which in a merged payment is the N7 share set by
            // OnNavigatedTo.
            N7HDSendModel model = new N7HDSendModel
            {
                terminal_trace = TerminalTrace,
                terminal_time = TerminalTime,
                total_fee = ReceivableMoney.YuanToFen().ToString()
            };
            // Pay info is pre-created on the order before the request is sent, so it exists even
            // when the prepay is rejected.
            CreateOrderInfo();
            var n7 = await _n7Service.SendPrePay(model);
            // A missing response leaves the outcome unknown, so polling still runs.
            if (n7 == null)
            {
                await StartPollingQuery();
            }
            else
            {
                if (n7.result_code == "01" && n7.return_code == "01")
                {
                    await StartPollingQuery();
                }
                else
                {
                    _logger.Info("创建支付失败返回结果" + n7.ToJson() + "请求" + model.ToJson());
                    // A rejected prepay shows return_msg and closes the mask without polling.
                    Toast.Show(n7.return_msg);
                    _navManager.CloseMask("MaskHost");
                }
            }
        }

        private void CreateOrderInfo()
        {
            // A fresh result object for each prepay; PaySuccess fills its items for a single
            // payment.
            payResultObject = new PayResultObject();
            var miveDorPosPayMode = new MiveDorPosPayMode()
            {
                Pmsign = "N7"
            };
            // Trace, time and pay type are written onto the shared pay context before
            // PreCreatePayInfo receives it.
            _payContext.TerminalTrace = TerminalTrace;
            _payContext.TerminalTime = TerminalTime;
            _payContext.PayType = PaymentType.碰一碰支付;

            if (this._mergePayContext != null)
            {
                miveDorPosPayMode.MergeReceivableMoney = _mergePayContext.MiveDorPosPayModes.FirstOrDefault(b => b.MiveDorPayType == MiveDorPaymentMethod.N7碰一碰支付).MergeReceivableMoney;
            }

            OrderViewModel.Instance.PreCreatePayInfo(miveDorPosPayMode, _payContext);
        }

        
        /// <summary>
        /// 支付成功
        /// </summary>
        private void PaySuccess(string tradeNo,string paytype)
        {
            // Invoke runs the body on the UI dispatcher and blocks the caller until it finishes.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // A fresh response is built from the trade number and pay type unless an offline
                // one is set. For example, a query returning out_trade_no T1 gives both
                // channel_order_no and out_trade_no the value T1.
                if (_responsePay == null || !_responsePay.IsOfflineOrder)
                {
                    _responsePay = new ResponsePay();
                    _responsePay.channel_order_no = tradeNo;
                    _responsePay.pay_trace = TerminalTrace;
                    _responsePay.pay_time = TerminalTime;
                    _responsePay.out_trade_no = tradeNo;
                    _responsePay.pay_type = paytype;
                    _responsePay.total_fee = ReceivableMoney.YuanToFen().ToString();
                }

                if (_mergePayContext == null)
                {
                    _morePayViewModel.OnPaymentSuccess(_responsePay);
                    IsComplate = true;
                    _navManager.CloseMask("MaskHost");

                    // The result lists one item for the full pay context amount, titled 碰一碰支付.
                    payResultObject.PayResultItems = new System.Collections.ObjectModel.ObservableCollection<PayResultItem>()
                    {
                        new PayResultItem
                        {
                            Amount =  _payContext.ReceivableAmount,
                            Title = "碰一碰支付"
                        }
                    };
                    _payResult.SetPayResult(payResultObject);
                }
                else
                {
                    // In a merged payment, completion moves to OnMergePaySuccessCollBack, which is
                    // handed to the merge-pay executor as its callback.
                    _executeMergePay.ExecuteMergePayAsync(_mergePayContext, MiveDorPaymentMethod.N7碰一碰支付, OnMergePaySuccessCollBack);
                }

                // Set in both branches, so a later CancelN7 on leaving the view does not offer the
                // offline prompt.
                _paySuccess = true;
                return;
            });
        }


        #region 碰一碰下一个支付（汇总）

        /// <summary>
        /// Completes a merged payment. It reports the N7 response, closes the order view through
        /// IOrderCompletionManager, shows every pay item of the merge context as the result,
        /// publishes MemberLogOutEvent and clears the merge context.
        /// </summary>
        private void OnMergePaySuccessCollBack()
        {
            this._morePayViewModel.OnPaymentSuccess(_responsePay);

            var orderCompletionManager = _containerProvider.Resolve<IOrderCompletionManager>();
            orderCompletionManager.CloseView();
            PayResultObject payResultObject = new PayResultObject();

            payResultObject.PayResultItems = new System.Collections.ObjectModel.ObservableCollection<PayResultItem>();
            payResultObject.PayResultItems.AddRange(this._mergePayContext.PayItems);
            _payResult.SetPayResult(payResultObject);

            this._eventAggregator.GetEvent<MemberLogOutEvent>().Publish();
            // Cleared last, because the lines above still read its PayItems.
            this._mergePayContext = null;
        }



        #endregion





    }
}
