/*
 * Routes the cashier's choice of payment method on the pay-selection screen into the matching
 * payment flow. Each command queues its work on the UI thread through
 * InvocationHelper.DispatchInUiThreadAsync and first awaits an activation check for a feature. It
 * then runs the shared PrePayCheck and a guard for that method, in an order that differs between
 * commands. When both pass, OrderCorrect adjusts the current order, and the command either
 * navigates a pay view into the MaskHost/PayMain regions and publishes a title, or books the
 * payment directly. The amount and remark come from the injected PayHomeViewModel, the order comes
 * from the OrderViewModel singleton, and PayConfig.IsPayInProgress stops a second payment while
 * one is running.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using MiveDor.Cashier.Business.Context;
using MiveDor.Cashier.Client.Business.Pay;
using MiveDor.Cashier.Client.Extension;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Client.Views.Offline.Message;
using MiveDor.Cashier.Client.Views.Pay.Cash;
using MiveDor.Cashier.Client.Views.Pay.Member;
using MiveDor.Cashier.Client.Views.Pay.Merge;
using MiveDor.Cashier.Client.Views.Pay.Scan;
using MiveDor.Cashier.Client.Views.Pay.School;
using MiveDor.Cashier.Client.Views.Pay.Wap;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Enums;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Content;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enum;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Member;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.UI;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.Common.Toast;
using System.Windows.Input;
using Prism.Commands;
using System.Diagnostics;

namespace MiveDor.Cashier.Client.ViewModels.Pay.Home
{
    /// <summary>
    /// 支付主页命令管理-前台 支付选择页
    /// </summary>
    public class PayCommandManager
    {
        /// <summary>
        /// Each CanExecute guard logs this at debug level when PayConfig.IsPayInProgress rejects a
        /// command, so a repeated tap is dropped without showing the cashier anything.
        /// </summary>
        public const string IsPayingMessage = "正在支付中，忽略本次命令";
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly NavManager _navManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly PayHomeViewModel _payHomeViewModel;
        private readonly MorePayViewModel _morePayViewModel;
        private readonly IMemberPayValidate _memberPayValidate;
        /// <summary>
        /// Besides the injected fields, the container resolves PayHomeViewModel, MorePayViewModel
        /// and PayMentViewModel at call time in the cash and member paths.
        /// </summary>
        private readonly IContainerProvider _containerProvider;
        private readonly IOperationCheck _operationCheck;
        /// <summary>
        /// 微信支付认证状态
        /// </summary>
        public static MobilePayAuthResult WX_PayInfo { get; set; }
        /// <summary>
        /// 芝付宝支付认证状态
        /// </summary>
        public static MobilePayAuthResult ZFB_PayInfo { get; set; }

        /// <summary>
        /// 是否显示 新大陆支付认证
        /// </summary>
        public bool IsVisCheckAuth { get; set; }

        /// <summary>
        /// Generic over object so a caller can pass a prepared PayContext as the command parameter,
        /// which ExecuteScanCmd then reuses instead of creating a fresh one.
        /// </summary>
        public DelegateCommand<object> ScanCmd { get; }
        public ICommand SchoolCmd { get; }
        public ICommand N7Cmd { get; }
        public ICommand CashCmd { get; }
        public ICommand MemberCmd { get; }
        public ICommand QRCodeCmd { get; }
        public ICommand CombinationCmd { get; }
        public ICommand OtherCmd { get; }

        public PayCommandManager(
            NavManager navManager,
            IContainerProvider containerProvider,
            PayHomeViewModel payHomeViewModel,
            IEventAggregator eventAggregator,
            MorePayViewModel morePayViewModel,
            IMemberPayValidate memberPayValidate,
            IOperationCheck operationCheck)
        {
            _navManager = navManager;
            _eventAggregator = eventAggregator;
            _payHomeViewModel = payHomeViewModel;
            _morePayViewModel = morePayViewModel;
            _containerProvider = containerProvider;
            _memberPayValidate = memberPayValidate;
            _operationCheck = operationCheck;

            // ScanCmd, N7Cmd, OtherCmd and SchoolCmd get no CanExecute delegate, and the others
            // use CanExecuteCurrentCmd. The buttons therefore stay enabled, and the real gating
            // happens inside each Execute method.
            ScanCmd = new DelegateCommand<object>(obj => ExecuteScanCmd(obj));
            N7Cmd = new DelegateCommand(() => ExecuteN7Cmd());
            CashCmd = new DelegateCommand(() => ExecuteCashCmd(), CanExecuteCurrentCmd);
            MemberCmd = new DelegateCommand(() => ExecuteMemberCmd(), CanExecuteCurrentCmd);
            QRCodeCmd = new DelegateCommand(() => ExecuteQRCodeCmd(), CanExecuteCurrentCmd);
            CombinationCmd = new DelegateCommand(() => ExecuteCombinationCmd(), CanExecuteCurrentCmd);
            // The bound command parameter must be a PosPayMode, because CanExecuteOtherCmd reads
            // its Pmreception and Pmname.
            OtherCmd = new DelegateCommand<PosPayMode>(ExecuteOtherCmd);
            SchoolCmd = new DelegateCommand(() => { ExecuteSchoolCmd(); });
        }

        private bool CanExecuteCurrentCmd()
        {
            // Since this returns true, the Cash, Member, QRCode and Combination buttons are never
            // disabled by the command itself. The in-progress check lives in the CanExecuteXxx
            // helpers called inside each Execute method.
            return true;        //hold住时也可以操作
        }

        #region 扫码付SchoolCmd school
        /// <summary>
        /// 校园卡支付执行
        /// </summary>
        private void ExecuteSchoolCmd()
        {
            // The command returns at once and the checks run later on the UI thread. Any failing
            // guard ends the lambda with no navigation and no order change.
            InvocationHelper.DispatchInUiThreadAsync(async () =>
            {
                await _operationCheck.ActivetionCheck(Feature.PaymentWx);
                if (!PrePayCheck())
                {
                    return;
                }
                // The method passed here is not one of the cases in CanExecuteScanCmd's offline
                // switch, so offline mode does not block this path. Only the in-progress and
                // zero-amount checks apply.
                if (!CanExecuteScanCmd(MiveDorPaymentMethod.吉贝尔支付))
                {
                    return;
                }

                // Without terminal parameters the flow stops: the cashier sees a toast, Open is
                // called on the terminal manager singleton, and the button must be pressed again.
                if (ShareData.SchoolTerminalPara == null)
                {
                    Toast.Show("无法连上海马设备", System.Windows.MessageBoxImage.None);
                    HaimaPayManger.Instance.Open();
                    return;
                }

                OrderCorrect();

                // Like most navigating commands, this first places the PayMainView shell in
                // MaskHost and then the method's own view in PayMain.
                _navManager.RequestNavigate<PayMainView>(NavNames.MaskHost, null, false);
                PayContext context = new PayContext();
                NavigationParameters navigationParameters = new NavigationParameters();
                context.ReceivableAmount = _payHomeViewModel.ReceivableMoney;
                context.Remark = _payHomeViewModel.Remark;
                // The context goes under the key ScanPayContext, the same key the scan and N7
                // flows use.
                navigationParameters.Add("ScanPayContext", context);
                _navManager.RequestNavigate<SchoolMainView>(NavNames.PayMain, navigationParameters, false);

                _eventAggregator.GetEvent<PayTitleChangedEvent>().Publish("校园通");
                return;
            });
        }

        #endregion

        #region 扫码付ScanCmd

        private void ExecuteScanCmd(object obj)
        {
            InvocationHelper.DispatchInUiThreadAsync(async () =>
            {
                await _operationCheck.ActivetionCheck(Feature.PaymentAlipayWx);
                if (!PrePayCheck())
                {
                    return;
                }
                if (!CanExecuteScanCmd())
                {
                    return;
                }

                OrderCorrect();

                _navManager.RequestNavigate<PayMainView>(NavNames.MaskHost, null, true);
                PayContext context = new PayContext();
                NavigationParameters navigationParameters = new NavigationParameters();
                // A PayContext passed as the parameter keeps whatever fields the caller set.
                // ReceivableAmount and Remark are overwritten from the home view model in both
                // cases.
                if (obj is PayContext addContext)
                {
                    context = addContext;
                }
                context.ReceivableAmount = _payHomeViewModel.ReceivableMoney;
                context.Remark = _payHomeViewModel.Remark;
                navigationParameters.Add("ScanPayContext", context);
                _navManager.RequestNavigate<ScanMainView>(NavNames.PayMain, navigationParameters, false);

                //执行 副屏显示支付二维码事件
                _eventAggregator.GetEvent<ViceScreenMessageEvent>().Publish(new MessageBase(MessageOpType.CmdShowPayCode, true));

                _eventAggregator.GetEvent<PayTitleChangedEvent>().Publish("扫码支付");
                return;
            });
        }
        #endregion

        #region 云闪付N7cmd
        private void ExecuteN7Cmd()
        {
            InvocationHelper.DispatchInUiThreadAsync(async () =>
            {
                await _operationCheck.ActivetionCheck(Feature.PaymentAlipayWx);
                if (!PrePayCheck())
                {
                    return;
                }
                // Passing this method makes the offline switch in CanExecuteScanCmd show its own
                // message for this flow.
                if (!CanExecuteScanCmd(MiveDorPaymentMethod.花呗分期))
                {
                    return;
                }

                OrderCorrect();

                PayContext context = new PayContext();
                context.ReceivableAmount = _payHomeViewModel.ReceivableMoney;
                context.Remark = _payHomeViewModel.Remark;
                var param = new NavigationParameters() { { "ScanPayContext", context } };

                // Unlike the other flows, the pending view goes straight into MaskHost with the
                // context. There is no PayMainView shell and no title event.
                _navManager.RequestNavigate<N7PendingView>(NavNames.MaskHost, param, false);
                return;
            });
        }
        #endregion

        #region 现金支付CashCmd
        private void ExecuteCashCmd()
        {
            InvocationHelper.DispatchInUiThreadAsync(async () =>
            {
                await _operationCheck.ActivetionCheck(Feature.PaymentWx);
                // Here the method guard runs before PrePayCheck, so a disabled cash mode or a
                // payment in progress is reported before the inventory and coupon checks run.
                if (!CanExecuteCashCmd())
                {
                    return;
                }
                if (!PrePayCheck())
                {
                    return;
                }

                // When the cash-box setting equals this option string, opening the cash box needs
                // the OpenTheCashBox authority. The callback opens it only when authorization
                // yields non-null args, and the steps below do not depend on that result.
                if (GlobalObject.SaleConfig.CashBoxSelected == "点击支付方式弹出")
                {
                    await _operationCheck.ActivetionCheck(Feature.PaymentWx);
                    AuthorityManager.Instance.Authorize(AuthorityKey.OpenTheCashBox, args =>
                    {
                        if (args != null)
                        {
                            SettingViewModel.OpenCashBox(true);
                        }
                    });
                }

                OrderCorrect();
                // Without second confirmation no cash view is shown. One cash PayDetail is built
                // from pay mode "02" and the receivable amount and added to the order.
                // FinishOrderIfFullyPaid then decides whether the order closes.
                if (!GlobalObject.SaleConfig.CashSecondConfirm)
                {
                    var posPayMode = CacheDataProvider.GetPayMode("02", true); //现金
                    var receivable = _containerProvider.Resolve<PayHomeViewModel>().ReceivableMoney;
                    PayDetail payDetail = OrderBuilder.BuildCashPayDetail(posPayMode, receivable);
                    payDetail.IsCashAutoFullyPaid = false;
                    OrderViewModel.Instance.AddPayment(payDetail);
                    _containerProvider.Resolve<MorePayViewModel>().FinishOrderIfFullyPaid(MiveDorPaymentMethod.现金收款, false);
                }
                else
                {
                    // The stopwatch times both navigations together and logs the result at warning
                    // level.
                    Stopwatch stopwatch = Stopwatch.StartNew();
                    _navManager.RequestNavigate<PayMainView>(NavNames.MaskHost, null, true);
                    _navManager.RequestNavigate<CashMainView>(NavNames.PayMain, null, true);
                    _logger.Warn($"现金支付视图初始化耗时: {stopwatch.ElapsedMilliseconds}ms");
                    _eventAggregator.GetEvent<PayTitleChangedEvent>().Publish("现金支付");
                }
                return;
            });
        }
        #endregion

        #region 会员支付MemberCmd
        private void ExecuteMemberCmd()
        {
            InvocationHelper.DispatchInUiThreadAsync(async () =>
            {
                await _operationCheck.ActivetionCheck(Feature.PaymentWx);
                if (!PrePayCheck())
                {
                    return;
                }
                if (!CanExecuteMemberCmd())
                {
                    return;
                }

                OrderCorrect();

                var order = OrderViewModel.Instance.CurrentEntireOrder?.OrderInfo;
                // In the fresh edition, a non-quick order opens the member view in the right pane
                // and publishes no title. A quick order, or a null order, takes the shell path,
                // because null == false is false.
                if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.生鲜版 && order?.IsQuickOrder == false)
                {
                    _navManager.RequestNavigate<MemberMainView>(NavNames.FreshWeight_MorePay_Right, null, false);
                }
                else
                {
                    _navManager.RequestNavigate<PayMainView>(NavNames.MaskHost, null, false);
                    _navManager.RequestNavigate<MemberMainView>(NavNames.PayMain, null, false);
                    _eventAggregator.GetEvent<PayTitleChangedEvent>().Publish("会员余额支付");
                }
                return;
            });
        }
        #endregion

        #region 在线扫码
        /// <summary>
        /// 执行离线码支付命令
        /// </summary>
        private void ExecuteQRCodeCmd()
        {
            InvocationHelper.DispatchInUiThreadAsync(async () =>
            {
                // This runs before the activation check. When offline with an access status other
                // than DisAccess, a tip view replaces the payment flow. When offline with
                // DisAccess the flow continues, because CanExecuteQRCodeCmd has no online check.
                if(!GlobalData.Instance.IsOnline && ShareData.AccessStatus != AccessStatus.DisAccess)
                {
                    _navManager.RequestNavigate<CannotOfflinePayTipView>(NavNames.MaskHost, null, false);
                    return;
                }

                await _operationCheck.ActivetionCheck(Feature.PaymentAlipayWx);
                if (!PrePayCheck())
                {
                    return;
                }
                if (!CanExecuteQRCodeCmd())
                {
                    return;
                }

                OrderCorrect();

                _navManager.RequestNavigate<PayMainView>(NavNames.MaskHost, null, false);
                // The parameter set is empty, so WapPayMainView gets no context from this command.
                NavigationParameters navigationParameters = new NavigationParameters();
                _navManager.RequestNavigate<WapPayMainView>(NavNames.PayMain, navigationParameters, false);

                _eventAggregator.GetEvent<PayTitleChangedEvent>().Publish("离线码支付");
                return;
            });
        }
        #endregion

        #region 组合支付
        /// <summary>
        /// 组合支付执行
        /// </summary>
        private void ExecuteCombinationCmd()
        {
            InvocationHelper.DispatchInUiThreadAsync(async () =>
            {
                await _operationCheck.ActivetionCheck(Feature.PaymentWx);
                if (!CanExecuteCombinationCmd())
                {
                    return;
                }
                if (!PrePayCheck())
                {
                    return;
                }

                OrderCorrect();

                _navManager.RequestNavigate<PayMainView>(NavNames.MaskHost, null, false);
                NavigationParameters navigationParameters = new NavigationParameters();
                // The current member info is handed to the merge view under the key MemberInfo,
                // and it is null when no member is logged in.
                navigationParameters.Add("MemberInfo", OrderViewModel.Instance.CurMemberInfo);
                _navManager.RequestNavigate<MergePayView>(NavNames.PayMain, navigationParameters, false);

                _eventAggregator.GetEvent<PayTitleChangedEvent>().Publish("组合支付");
                return;
            });
        }
        #endregion

        #region 扩展支付命令
        /// <summary>
        /// 使用扩展支付方式支付
        /// </summary>
        private void ExecuteOtherCmd(PosPayMode posPayMode)
        {
            InvocationHelper.DispatchInUiThreadAsync(async () =>
            {
                await _operationCheck.ActivetionCheck(Feature.PaymentWx);
                // When the mode is not enabled at reception, CanExecuteOtherCmd throws
                // ServiceException instead of returning false, and the exception leaves the
                // dispatched lambda.
                if (!CanExecuteOtherCmd(posPayMode))
                {
                    return;
                }
                if (!PrePayCheck())
                {
                    return;
                }

                OrderCorrect();

                var payDetail = OrderBuilder.BuildGeneralPayDetail(posPayMode, _payHomeViewModel.ReceivableMoney);
                // Every extension pay mode is booked with this one fixed PaymentMethod, whatever
                // posPayMode is.
                payDetail.PaymentMethod = MiveDorPaymentMethod.生通快餐支付;
                // No view is navigated. AppendPayAndFinishIfFullyPaid adds the detail and finishes
                // the order once the receivable is covered.
                _morePayViewModel.AppendPayAndFinishIfFullyPaid(payDetail, false);
                return;
            });
        }
        #endregion

        /// <summary>
        /// 各个支付操作前的公共校验和公共动作
        /// </summary>
        public bool PrePayCheck()
        {
            // Shared gate called by every command. It checks inventory, then checks again the
            // coupon tied to a discount of the checked type, then checks that the cart is not
            // empty, and returns false at the first failure.
            var currentOrder = OrderViewModel.Instance.CurrentEntireOrder;
            if (!OrderViewModel.Instance.CheckOrderProductInventory(null))
            {
                return false;
            }


            // The attached coupon is checked again against the current member and order only when
            // a discount of this preferential type is present.
            if (currentOrder.OrderDiscount.FindIndex(o => o.PreferentialType == PreferentialType.抖音核销) != -1)
            {
                var item = currentOrder.CouponItem;
                var member = OrderViewModel.Instance.CurMemberInfo;
                var canuse = CouponApplyHelper.CanCouponUse(item, member, currentOrder, out var revoke);
                if (!canuse.Success)
                {
                    // For a coupon of this channel, revocation is started without awaiting it, and
                    // the cashier is told it was revoked. Other channels only show the error, and
                    // in both cases payment stops.
                    if(item.Channel == CouponChannel.DouYin)
                    {
                        _morePayViewModel.RevokeDouYinCouponAsync(item.couponCode);
                        var msg = "该抖音券无法在本单使用，不可用原因：" + canuse.ErrorMessage+ "！该券已撤销核销。";
                        _logger.Info(msg);
                        Toast.Show(msg, System.Windows.MessageBoxImage.None);
                    }
                    else
                    {
                        Toast.Show(canuse.ErrorMessage, System.Windows.MessageBoxImage.None);
                    }
                    return false;
                }
            }

            // This check comes last, so with an empty cart the inventory and coupon checks still
            // run first.
            if (!OrderViewModel.Instance.CurrentEntireOrder.OrderItems.Any())
            {
                Toast.Show("请选购商品", System.Windows.MessageBoxImage.None);
                return false;
            }
            return true;
        }

        #region 是否能执行xxx支付方式命令

        /// <summary>
        /// 是否能执行扫码支付方式命令
        /// </summary>
        public bool CanExecuteScanCmd(MiveDorPaymentMethod miveDorPayment = MiveDorPaymentMethod.扫码枪支付)
        {
            // Checks run in this order: payment in progress, then offline mode for the two listed
            // methods, then amount. For example, when offline with any other method, the only
            // block is a ReceivableMoney of 0 or less.
            if (PayConfig.IsPayInProgress)
            {
                _logger.Debug(IsPayingMessage);
                return false;
            }
            if(!GlobalData.Instance.IsOnline)
            {
                switch (miveDorPayment)
                {
                    case MiveDorPaymentMethod.扫码枪支付:
                        Toast.Show($"当前处于离线收银模式，无法使用{"扫码支付"}", System.Windows.MessageBoxImage.Warning);
                        return false;
                    case MiveDorPaymentMethod.花呗分期:
                        Toast.Show($"当前处于离线收银模式，无法使用{"碰一碰"}", System.Windows.MessageBoxImage.Warning);
                        return false;
                }
            }

            // A receivable of zero or a negative value cannot be paid by scan, and the same rule
            // applies in the QR and combination guards.
            if (_payHomeViewModel.ReceivableMoney <= 0)
            {
                Toast.Show("应收金额为0无法支付", System.Windows.MessageBoxImage.None);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 检查微信/支付宝认证信息  如果没有认证-返回flse
        /// </summary>
        public async Task<bool> CheckMobilePayAuth()
        {
            //已经认证过
            if (Pos.Instance.WX_PayAuthInfo?.authentication_status == "5")
            {
                // Returns true without querying only when both cached statuses equal "5". If
                // either is missing or different, the code queries both again.
                if (Pos.Instance.ZFB_PayAuthInfo?.authentication_status == "5")
                {
                    return true;
                }
            }
            // Raised before the queries and lowered again only if a query returns null.
            IsVisCheckAuth = true;

            // The queries run one after the other, and the results are stored in static
            // properties, so every instance sees the latest status.
            var wxStatus = await _operationCheck.CheckPayAuth("wx");
            WX_PayInfo = wxStatus;
            var aliStatus = await _operationCheck.CheckPayAuth("ali");//支付宝的状态
            ZFB_PayInfo = aliStatus;
            // If either query returns null, the method returns true, so a failed lookup does not
            // block payment.
            if (wxStatus == null || aliStatus == null)
            {
                IsVisCheckAuth = false;
                return true;
            }

            // For example, wx "0" with ali "5" returns true; only two "0" statuses give false.
            if (wxStatus?.authentication_status == "0" && aliStatus?.authentication_status == "0")//待认证才跳转
                return false;
            return true;
        }

        private bool CanExecuteCashCmd()
        {
            if (PayConfig.IsPayInProgress)
            {
                _logger.Debug(IsPayingMessage);
                return false;
            }

            // A missing cash mode passes. Only a mode that exists but has Pmreception false is
            // rejected.
            var posPayMode = CacheDataProvider.GetPayMode("02", true);
            if (posPayMode != null && !posPayMode.Pmreception)
            {
                Toast.Show("现金支付后台未开启", System.Windows.MessageBoxImage.None);
                return false;
            }

            return true;
        }

        public bool CanExecuteMemberCmd()
        {
            if (PayConfig.IsPayInProgress)
            {
                _logger.Debug(IsPayingMessage);
                return false;
            }
            if (!GlobalData.Instance.IsOnline)
            {
                Toast.Show($"当前处于离线收银模式，无法使用{"会员支付"}", System.Windows.MessageBoxImage.Warning);
                return false;
            }
            // With no member logged in this always returns false. Confirming the dialog only
            // starts the login, and in the fresh edition the pay flow is cancelled first through
            // an event. The cashier must then press member pay again.
            if (OrderViewModel.Instance.CurMemberInfo == null)
            {
                var dialogResult = XMessageBox.ShowMiveDorYesCancel("会员支付需先登录会员", "会员未登录", "登录会员", "取消");
                if (dialogResult == true)
                {
                    if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.生鲜版)
                    {
                        _eventAggregator.GetEvent<FreshCancelPayEvent>().Publish();
                        _containerProvider.Resolve<PayMentViewModel>().LoginMember();
                    }
                    else
                    {
                        _payHomeViewModel.MemberLogin(MemberSource.扫码枪输入);//登录会员
                    }
                }
                return false;
            }
            // With a member logged in, the result comes from PreValidate, which is given the
            // member and the receivable amount.
            return _memberPayValidate.PreValidate(OrderViewModel.Instance.CurMemberInfo, _payHomeViewModel.ReceivableMoney);
        }

        private bool CanExecuteQRCodeCmd()
        {
            if (PayConfig.IsPayInProgress)
            {
                _logger.Debug(IsPayingMessage);
                return false;
            }

            if (_payHomeViewModel.ReceivableMoney <= 0)
            {
                Toast.Show("应收金额为0无法支付", System.Windows.MessageBoxImage.None);
                return false;
            }
            return true;
        }

        private bool CanExecuteCombinationCmd()
        {
            if (PayConfig.IsPayInProgress)
            {
                _logger.Debug(IsPayingMessage);
                return false;
            }

            // Unlike the QR guard, combination payment needs online mode.
            if (!GlobalData.Instance.IsOnline)
            {
                Toast.Show($"当前处于离线收银模式，无法使用{"组合支付"}", System.Windows.MessageBoxImage.Warning);
                return false;
            }

            if (_payHomeViewModel.ReceivableMoney <= 0)
            {
                Toast.Show("应收金额为0无法支付", System.Windows.MessageBoxImage.None);
                return false;
            }
            return true;
        }

        private bool CanExecuteOtherCmd(PosPayMode posPayMode)
        {
            if (PayConfig.IsPayInProgress)
            {
                _logger.Debug(IsPayingMessage);
                return false;
            }

            if (!posPayMode.Pmreception)
            {
                throw new ServiceException($"付款方式[{posPayMode.Pmname}]未在前台启用，请登录商户后台开启再使用");
            }
            return true;
        }

        #endregion

        /// <summary>
        /// 支付前订单修正
        /// </summary>
        private void OrderCorrect()
        {
            // Changes the shared current order in place right before payment. Every command calls
            // it once its guards pass.
            var order = OrderViewModel.Instance.CurrentEntireOrder;
            if (order == null) return; //整单为null 

            //售后版更新备注
            if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.售后版)
            {
                // In this edition the order remark is overwritten with the home view's remark, so
                // it matches the remark carried in the pay contexts.
                order.OrderInfo.Remark = _payHomeViewModel.Remark;
            }

            var discounts = order.OrderDiscount;
            if (discounts == null || !discounts.Any()) return; //优惠信息为null 直接返回
            // Discounts with OrderID 0 are linked to the order, and non-zero IDs are kept. For
            // example, discounts with IDs 0 and 12 on order 57 become 57 and 12.
            discounts.ForEach(discount =>
            {
                if (discount.OrderID == 0)
                {
                    discount.OrderID = order.OrderID;
                }
            });
        }
    }
}
