/*
 * Handles the outcome of mobile payments and their manual verification for the cashier. An
 * OrderPayProcess reports three things through the private handlers wired in the constructor: a
 * payment's final status, its success, and a request to switch to manual verification. Each
 * outcome is applied to the current order in OrderViewModel.Instance before OnMobilePayComplete or
 * OnMobilePaySuccess is raised. TryVerifyOrder asks the configured online pay channel about the
 * selected pending order and, on success, shows a confirmation view in SubContent whose answer
 * comes back through SelectedResult. OnVerifiedPaySuccess loads an order by id, restores its saved
 * discounts, makes it current and completes it. Success handling and confirmation share one static
 * lock across all instances.
 */
using HandyControl.Tools.Extension;
using Newtonsoft.Json;
using Prism.Commands;
using MiveDor.Cashier.BusinessProcess.Pay;
using MiveDor.Cashier.Client.Business.Order;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.BusinessOrder;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.SaleOrder;
using MiveDor.Cashier.Service.Hub.PayProvider.Model;
using MiveDor.Cashier.Service.Pay;
using MiveDor.Cashier.Service.PayService;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.Common.Toast;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class ManualVeritifacteViewModel : MiveDorViewModelBase
    {
        readonly DictionaryService _dictionaryService = new DictionaryService();
        readonly SaleOrderService _saleOrderService = new SaleOrderService();
        readonly ErrorOrderService _payVerificationService = new ErrorOrderService();
        /// <summary>
        /// Built once in the constructor; PayProcessPayload reads its Payload, so it must exist
        /// before that property is used.
        /// </summary>
        readonly OrderPayProcess _orderPayProcess;

        public Tuple<bool, string, OnlinePaymentMethodType> analyzePayCodeResult;
        /// <summary>
        /// Raised from a finally block, so subscribers hear about every final status even when
        /// handling returns early or throws.
        /// </summary>
        public Action<PayCompleteEventArgs> OnMobilePayComplete;
        /// <summary>
        /// Raised from a finally block after success handling, including the early returns for an
        /// empty or mismatched order.
        /// </summary>
        public Action OnMobilePaySuccess;
        public DelegateCommand CloseSubContentCommand
        {
            get
            {
                // A new command object is made on every read; it publishes UnLoadSubContentEvent
                // with a null payload through the event aggregator resolved from the container.
                return new DelegateCommand(() =>
                {
                    GlobalContainer.Resolve<Prism.Events.IEventAggregator>().GetEvent<UnLoadSubContentEvent>().Publish(null);
                });
            }
        }
        public DelegateCommand<object> QueryCommand
        {
            get
            {
                // Also a new command per read; the command parameter is passed straight to
                // QueryVeritifyOrder.
                return new DelegateCommand<object>(QueryVeritifyOrder);
            }
        }

        //存储待核销订单
        private ObservableCollection<PayMentStateModel> _veritifacations;
        /// <summary>
        /// 存储待核销订单
        /// </summary>
        public ObservableCollection<PayMentStateModel> Veritifacations
        {
            get { return this._veritifacations; }
            set
            {
                // Assigning an equal value, including null when the field is already null, raises
                // no change notification.
                if (object.Equals(this._veritifacations, value))
                    return;
                this._veritifacations = value;
                this.OnPropertyChanged(nameof(Veritifacations));
            }
        }

        //选择待核销的订单
        private PayMentStateModel _selectedVeritifction;
        /// <summary>
        /// 选择待核销的订单
        /// </summary>
        public PayMentStateModel SelectedVeritifction
        {
            get { return this._selectedVeritifction; }
            set
            {
                if (object.Equals(this._selectedVeritifction, value))
                    return;
                this._selectedVeritifction = value;
                this.OnPropertyChanged(nameof(SelectedVeritifction));
            }
        }

        public PayDetail PayDetail;
        static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        //核销弹窗使用
        private FrameworkElement _subContent;
        /// <summary>
        /// 核销弹窗使用
        /// </summary>
        public FrameworkElement SubContent
        {
            get { return this._subContent; }
            set
            {
                if (object.Equals(this._subContent, value))
                    return;
                this._subContent = value;
                this.OnPropertyChanged(nameof(SubContent));
            }
        }

        /// <summary>
        /// Read from the singleton on every access, so each handler acts on whichever order is
        /// current at the time of the call.
        /// </summary>
        private OrderViewModel OrderVM
        {
            get { return OrderViewModel.Instance; }
        }

        public PayProcessPayload PayProcessPayload
        {
            get { return _orderPayProcess.Payload; }
        }

        public ManualVeritifacteViewModel() : base(null)
        {

            // Hands the pay process the completed, manual-verify and success handlers, so every
            // payment outcome returns through this class.
            _orderPayProcess = new OrderPayProcess(null, OnMobilePayCompletedInternal, ShowManulVerifyPage, OnMobilePaySuccessInternal, false);
        }

        private void OnMobilePaySuccessInternal(PayCompleteEventArgs args)
        {
            // The lock is static, so success handling from any instance cannot interleave with
            // another instance's handling or with SelectedResult.
            lock (_paySuccessLocker)
            {
                try
                {
                    var payQueryResult = args.PayQueryResult;
                    _logger.Info("【PayProcessPayload】检测到订单移动支付成功，交易号：" + payQueryResult.MerchantTradeNo + "，开始执行支付成功处理");
                    // No current order means nothing is finished here, but OnMobilePaySuccess
                    // still fires from the finally block.
                    if (OrderVM.IsEmptyOrder)
                    {
                        _logger.Info("检测到订单移动支付成功，交易号：" + payQueryResult.MerchantTradeNo + "，但当前订单为空，可能已手动核销了该订单，此处不需再处理");
                        return;
                    }
                    var posOrder = OrderVM.CurrentEntireOrder.OrderInfo;
                    if (posOrder == null)
                    {
                        ExceptionHandler.ErrorAndNotify("订单支付成功，但数据库找不到该订单，当前交易号：" + payQueryResult.MerchantTradeNo + "，完整订单信息：" + OrderVM.CurrentEntireOrder.ToJson());
                        return;
                    }
                    // A result for another trade number is reported and leaves the current order
                    // as it is.
                    if (posOrder.OrderPayNo != payQueryResult.MerchantTradeNo)
                    {
                        ExceptionHandler.ErrorAndNotify(
                            "订单支付成功，但当前订单与付款结果订单不一致，当前订单交易号："
                            + posOrder.OrderPayNo + "，付款结果交易号：" + payQueryResult.MerchantTradeNo + "，完整订单信息：" + OrderVM.CurrentEntireOrder.ToJson());
                        return;
                    }
                    EntireOrder finishedOrder;
                    // Passing false only updates the order's status; the bool result and
                    // finishedOrder are not used here.
                    FinishOrderSuccessOnMobilePay(posOrder, payQueryResult, false, out finishedOrder);
                    // Runs even when FinishOrderSuccessOnMobilePay returned false, for example
                    // because the order was already Paid, so the error record is removed in that
                    // case as well.
                    _payVerificationService.DeleteErrorOrderById(posOrder.Id);
                }
                finally
                {
                    OnMobilePaySuccess?.Invoke();
                }
            }
        }

        /// <summary>
        /// 移动支付最终支付状态使用本方法返回，需要处理银行出错
        /// </summary>
        /// <param name="completeArgs"></param>
        private void OnMobilePayCompletedInternal(PayCompleteEventArgs completeArgs)
        {
            var entireOrder = OrderVM.CurrentEntireOrder;
            try
            {
                var queryResult = completeArgs.PayQueryResult;
                // Success completes the order and Failed deletes the failed mobile payment by its
                // merchant trade number; both return, and the finally block still runs.
                switch (queryResult.TradeStatus)
                {
                    case ChannelTradeStatus.Success:
                        OrderVM.OnOrderSuccessComplete();
                        return;
                    case ChannelTradeStatus.Failed:
                        OrderVM.DeleteFailedMobilePay(completeArgs.PayParam.MerchantTradeNo, false);
                        return;
                }
                // Reached only for statuses other than Success and Failed, and the order is saved
                // only when the result is flagged uncertain.
                if (completeArgs.IsPayStatusUncertain)
                {
                    OrderVM.SaveOnMobilePayStatusUncertain(completeArgs.HasPaidOrally);
                }
            }
            finally
            {
                OnMobilePayComplete?.Invoke(completeArgs);
            }
        }

        /// <summary>
        /// 订单支付成功的情况，对于移动支付则订单数据已改变，需要重新读取完整订单
        /// </summary>
        /// <param name="posOrder"></param>
        /// <param name="payQueryResult"></param>
        /// <param name="endCurrentProcess">
        /// 为true时结束当前流程，否则只修改订单状态
        /// </param>
        private bool FinishOrderSuccessOnMobilePay(PosOrder posOrder, PayQueryResult payQueryResult, bool endCurrentProcess, out EntireOrder finishedOrder)
        {
            // Assigned first so the out parameter has a value on every early return.
            finishedOrder = null;
            var payTime = payQueryResult.PayTime;
            if (posOrder == null)
            {
                // Because posOrder is null here, the null-conditional Orderno gives nothing, and
                // only the order JSON identifies the order.
                ExceptionHandler.ErrorAndNotify("检查到订单[" + posOrder?.Orderno + "]支付成功，但找不到该订单，完整订单信息：" + OrderVM.CurrentEntireOrder.ToJson());
                return false;
            }
            // A second success report for an order that is already Paid changes nothing and
            // returns false.
            if (posOrder.Paymentstatus == TradeStatus.Paid)
            {
                _logger.Info("检测到订单[" + posOrder.Orderno + "]移动支付成功，但当前订单状态为已支付，此处不需再处理");
                return false;
            }
            // A mobile pay record is preferred; if there is none, the first PayOnline record not
            // yet marked Paid is used. The value can still be null and is passed on as it is.
            var posOrderPay = OrderVM.CurrentEntireOrder.OrderPays.Find(o => PayHelper.IsMobilePay(o.PaymentMethod));
            if (posOrderPay == null)
            {
                //找到聚合统一支付订单
                posOrderPay = OrderVM.CurrentEntireOrder.OrderPays.Find(o => o.PaymentMethod == MiveDorPaymentMethod.PayOnline && o.Status != (int)PayStatus.Paid);
            }
            // Reads OrderVM.CurrentEntireOrder rather than the posOrder argument, so callers must
            // make that order current first. OnMobilePaySuccessInternal takes posOrder from it,
            // and OnVerifiedPaySuccess calls StartWith before this point.
            OrderVM.SetMobilePaySuccess(OrderVM.CurrentEntireOrder.OrderInfo, posOrderPay, payQueryResult);
            finishedOrder = OrderVM.FinishOrderSuccess(endCurrentProcess);
            return true;
        }

        /// <summary>
        /// 启用人工核销
        /// </summary>
        private void ShowManulVerifyPage()
        {
            // The callback the pay process uses to switch to manual payment, done through the
            // PayMentViewModel resolved from the container.
            var vm = GlobalContainer.Resolve<PayMentViewModel>();
            vm.ManualPay();
        }

        /// <summary>
        /// 查询待核销订单和已核销订单数据
        /// </summary>
        public void QueryVeritifactionDatas()
        {
        }

        /// <summary>
        /// Requires SelectedVeritifction to be set, because the query is built from its trade
        /// number, channel trade number and creation time.
        /// </summary>
        public void TryVerifyOrder()
        {
            var onlinePayConfig = Singleton<PayConfigService>.Instance.GetOnlinePayConfig(true);
            var payApi = PayApiFactory.Instance.GetPayApi(onlinePayConfig);
            var queryableParam = new PayQueryParam
            {
                MerchantTradeNo = SelectedVeritifction.OrderPayNo,
                ChannelTradeNo = SelectedVeritifction.ChannelPayNo,
                OrderTime = Convert.ToDateTime(SelectedVeritifction.OrderCreateTime)
            };
            var queryResult = payApi.PayQuery(queryableParam);
            // Only Success marks the row CheckPassed; Closed or Failed gets one toast, and every
            // other status is reported as unpaid.
            if (queryResult.TradeStatus == ChannelTradeStatus.Success)
            {
                SelectedVeritifction.VerificationStatus = OrderVerificationStatus.CheckPassed;
                // The query result is stored as the view's content so that SelectedResult receives
                // it back as its third argument.
                var successTipView = new OkCancleTipView
                {
                    TipContent = "           核销成功\n确定后本单完成结算",
                    content = queryResult
                };
                successTipView.SelectedResultAction = SelectedResult;
                SubContent = successTipView;
            }
            else if (queryResult.TradeStatus == ChannelTradeStatus.Closed | queryResult.TradeStatus == ChannelTradeStatus.Failed)
            {
                ShowToast("订单已关闭或支付失败，无法核销");
            }
            else
            {
                ShowToast("订单未支付，无法核销");
            }
        }
        /// <summary>
        /// 弹窗对应的委托区分支付方式
        /// </summary>
        /// <param name="sure"></param>
        /// <param name="arg2"></param>
        /// <param name="arg3"></param>
        private void SelectedResult(bool sure, FrameworkElement arg2, object arg3)
        {
            // On confirmation the lock is taken and the third argument is cast back to the
            // PayQueryResult placed in the tip view. In every case SubContent is then cleared,
            // which removes the tip view.
            if (sure)
            {
                lock (_paySuccessLocker)
                {
                    var payQueryResult = (PayQueryResult)arg3;
                }
            }
            SubContent = null;
        }

        /// <summary>
        /// Static, so one lock serialises success handling for all instances of this view model.
        /// </summary>
        static readonly object _paySuccessLocker = new object();

        /// <summary>
        /// Makes the order with this id current and completes it as paid, ending the current
        /// process.
        /// </summary>
        public void OnVerifiedPaySuccess(long orderId, PayQueryResult payQueryResult)
        {
            _logger.Info("检测到订单移动支付成功，交易号：" + payQueryResult.MerchantTradeNo + "，开始执行核销");
            // The result is dereferenced without a check, so an order with this id must exist.
            var entireOrder = _saleOrderService.GetSharedEntireOrderByOrderId(orderId);
            var posOrder = entireOrder.OrderInfo;
            // Discounts are restored only when the order has some. For an order number 1001 the
            // key is "discount_1001"; the stored JSON list is handed to DiscountSharing and the
            // key is then deleted, so it is restored only once.
            if (entireOrder.OrderDiscount.Any())
            {
                //订单有优惠则继续查询订单优惠信息
                var key = "discount_" + posOrder.Orderno;
                var discountInfo = _dictionaryService.GetConfigValue(key);
                if (!string.IsNullOrEmpty(discountInfo))
                {
                    _logger.Info("订单的优惠对象读取成功:" + discountInfo);
                    var discountObjects = JsonConvert.DeserializeObject<List<DiscountObject>>(discountInfo);
                    DiscountSharing.Instance.SetDiscountList(discountObjects);
                    _dictionaryService.DeleteByKey(key);
                }
            }
            // This check comes after the discount restore, so a Paid order still sets the discount
            // list. It returns before StartWith, leaving the current order unchanged.
            if (posOrder.Paymentstatus == TradeStatus.Paid)
            {
                _logger.Info("检测到订单[" + posOrder.Orderno + "]移动支付成功，但当前订单状态为已支付，此处不需再处理");
                Toast.Show("该订单已付款成功，不用核销了", MessageBoxImage.None);
                return;
            }
            // Must come before the next call, which reads the order from
            // OrderVM.CurrentEntireOrder.
            OrderVM.StartWith(entireOrder);
            EntireOrder finishedOrder;
            FinishOrderSuccessOnMobilePay(posOrder, payQueryResult, true, out finishedOrder);
        }

        /// <summary>
        /// Target of QueryCommand; it receives the command parameter.
        /// </summary>
        private void QueryVeritifyOrder(object obj)
        {
        }
    }
}
