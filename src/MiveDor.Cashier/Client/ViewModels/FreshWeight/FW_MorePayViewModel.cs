/*
 * Drives the fresh-weight payment-method panel: on navigation it subscribes to pay events, loads
 * the configured pay modes, builds one PaymentOption per mode (except Float), binds each to a
 * command by method, then fills shortcut texts and adds key bindings to the main window. Every
 * Execute*Cmd handler branches on IsMergePayMent: the single path may clear the right-hand region
 * and then runs the matching PayCommandManager command, while the merge path runs conflict checks
 * and UpdateMergePayList, which opens or reveals FW_MergePayView and publishes
 * FWMergePayOperationEvent. The IsChecked flags on PaymentOptions are the shared state that
 * handlers, hot keys and events all read and reset. _hotKeyMapping must be built before
 * InitPayMent, because the shortcut steps at its end read it. OnNavigatedFrom removes the
 * navigation-scoped subscriptions and the mapped hot keys.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors.Core;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using MiveDor.Cashier.Client.Business.HotKey;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.ViewModels.Pay.Home;
using MiveDor.Cashier.Client.ViewModels.Share;
using MiveDor.Cashier.Client.Views.FreshWeight;
using MiveDor.Cashier.Client.Views.FreshWeight.Pay;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Core.Model;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Home;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Service.Pay;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Interfaces;

namespace MiveDor.Cashier.Client.ViewModels.FreshWeight
{
    /// <summary>
    /// Because IsNavigationTarget always returns true, Prism reuses one instance across
    /// navigations, so OnNavigatedTo runs again on each visit and rebuilds options, mapping and
    /// event subscriptions, which OnNavigatedFrom removes again.
    /// </summary>
    public class FW_MorePayViewModel : MiveDorViewModelBase, INavigationAware
    {
        private ObservableCollection<PaymentOption> paymentOptions;
        public ObservableCollection<PaymentOption> PaymentOptions
        {
            get => paymentOptions;
            set
            {
                if (Equals(paymentOptions, value))
                {
                    return;
                }

                paymentOptions = value;
                OnPropertyChanged(nameof(PaymentOptions));
                // A second change notification under the name U_PaymentOptions keeps bindings that
                // use that name in step whenever the whole collection is replaced, which happens
                // on every InitPayMent.
                OnPropertyChanged("U_PaymentOptions");
            }
        }

        /// <summary>
        /// Only Scan, Cash, OnLine, Member and Herany appear here. Options of any other method,
        /// such as UseBluetooth or Unionpay, get neither shortcut text nor a key binding. The field
        /// stays null until OnNavigatedTo assigns it.
        /// </summary>
        private Dictionary<MiveDorPaymentMethod, MivedorHotKeyType> _hotKeyMapping;

        /// <summary>
        /// Exposes the shared order singleton to bindings; UpdateMergePayList reads CurMemberInfo
        /// from the same instance.
        /// </summary>
        public OrderViewModel OrderVM => OrderViewModel.Instance;

        private string _changePriceShortcutKey;
        /// <summary>
        /// Display text for the change-price shortcut. ShowCommUseHotKey sets it to empty when
        /// shortcut display is turned off, and the ordinal comparison skips notifications when the
        /// text is unchanged.
        /// </summary>
        public string ChangePriceShortcutKey
        {
            get => _changePriceShortcutKey;
            set
            {
                if (string.Equals(_changePriceShortcutKey, value, StringComparison.Ordinal))
                {
                    return;
                }

                _changePriceShortcutKey = value;
                OnPropertyChanged(nameof(ChangePriceShortcutKey));
            }
        }

        private string _moJiaoShortcutKey;
        /// <summary>
        /// 抹角快捷键
        /// </summary>
        public string MoJiaoShortcutKey
        {
            get => _moJiaoShortcutKey;
            set
            {
                if (string.Equals(_moJiaoShortcutKey, value, StringComparison.Ordinal))
                {
                    return;
                }

                _moJiaoShortcutKey = value;
                OnPropertyChanged(nameof(MoJiaoShortcutKey));
            }
        }

        private string _moFenShortcutKey;
        /// <summary>
        /// 抹分快捷键
        /// </summary>
        public string MoFenShortcutKey
        {
            get => _moFenShortcutKey;
            set
            {
                if (string.Equals(_moFenShortcutKey, value, StringComparison.Ordinal))
                {
                    return;
                }

                _moFenShortcutKey = value;
                OnPropertyChanged(nameof(MoFenShortcutKey));
            }
        }

        private string _couponShortcutKey;
        /// <summary>
        /// 撤销优惠券
        /// </summary>
        public string CouponShortcutKey
        {
            get => _couponShortcutKey;
            set
            {
                if (string.Equals(_couponShortcutKey, value, StringComparison.Ordinal))
                {
                    return;
                }

                _couponShortcutKey = value;
                OnPropertyChanged(nameof(CouponShortcutKey));
            }
        }

        private bool _useChangePrice = false;
        /// <summary>
        /// 启用改价
        /// </summary>
        public bool UseChangePrice
        {
            get => _useChangePrice;
            set
            {
                if (_useChangePrice == value)
                {
                    return;
                }

                _useChangePrice = value;
                OnPropertyChanged(nameof(UseChangePrice));
            }
        }

        private bool _useRoundJiao;
        /// <summary>
        /// 启用抹角
        /// </summary>
        public bool UseRoundJiao
        {
            get => _useRoundJiao;
            set
            {
                if (_useRoundJiao == value)
                {
                    return;
                }

                _useRoundJiao = value;
                OnPropertyChanged(nameof(UseRoundJiao));
            }
        }

        private bool _useRoundFen;
        /// <summary>
        /// 启用抹分
        /// </summary>
        public bool UseRoundFen
        {
            get => _useRoundFen;
            set
            {
                if (_useRoundFen == value)
                {
                    return;
                }

                _useRoundFen = value;
                OnPropertyChanged(nameof(UseRoundFen));
            }
        }

        private bool _isMergePayMent = false;

        /// <summary>
        /// Switches every Execute*Cmd handler, SinglePrePay and SelectOption between the one-method
        /// path and the combined-payment path. No code in this class assigns it.
        /// </summary>
        public bool IsMergePayMent
        {
            get => _isMergePayMent;
            set
            {
                if (_isMergePayMent == value)
                {
                    return;
                }

                _isMergePayMent = value;
                OnPropertyChanged(nameof(IsMergePayMent));
            }
        }

        /// <summary>
        /// Bound with a PreferentialItem parameter and forwarded unchanged to
        /// PayHomeVM.DeleteCoupon.
        /// </summary>
        public ICommand DeleteCommand { get; }

        private OrderPreferentialViewModel _orderPreferentialVM = default;
        /// <summary>
        /// 收银支付优惠VM
        /// </summary>
        public OrderPreferentialViewModel OrderPreferentialVM
        {
            get => _orderPreferentialVM;
            set
            {
                if (Equals(_orderPreferentialVM, value))
                {
                    return;
                }

                _orderPreferentialVM = value;
                OnPropertyChanged(nameof(OrderPreferentialVM));
            }
        }

        private PayHomeViewModel payHomeVN = default;
        /// <summary>
        /// Supplies ReceivableMoney, which is rounded on each navigation and passed as FWPayAmount
        /// when the merge view opens.
        /// </summary>
        public PayHomeViewModel PayHomeVM
        {
            get => payHomeVN;
            set
            {
                if (Equals(payHomeVN, value))
                {
                    return;
                }

                payHomeVN = value;
                OnPropertyChanged(nameof(PayHomeVM));
            }
        }

        /// <summary>
        /// Each option receives one of these pay commands in InitPayMent according to its
        /// PaymentMethod, with its own MiveDorPosPayMode as the parameter.
        /// </summary>
        public DelegateCommand<MiveDorPosPayMode> ScanCmd { get; }

        public DelegateCommand<MiveDorPosPayMode> CashCmd { get; }

        public DelegateCommand<MiveDorPosPayMode> MemberCmd { get; }

        public DelegateCommand<MiveDorPosPayMode> QRCodeCmd { get; }

        public DelegateCommand<MiveDorPosPayMode> SchoolPayCmd { get; }

        public DelegateCommand<MiveDorPosPayMode> N7Cmd { get; }

        public DelegateCommand<MiveDorPosPayMode> OtherCmd { get; }

        /// <summary>
        /// Shared by every option as CancelCommand; the handler uses the parameter only on the
        /// merge path.
        /// </summary>
        public DelegateCommand<MiveDorPosPayMode> CancelCmd { get; }

        private readonly PaymentOptionsService _paymentOptionsService;
        private readonly IOperationCheck _operationCheck;
        private PaymentOption _qrCodeOption;
        private readonly PayCommandManager _payCommandManager;
        private readonly NavManager _navManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IContainerProvider _containerProvider;
        private readonly IDispatcherService _dispatcherService;

        /// <summary>
        /// All commands are created here, before any navigation, so InitPayMent can hand the same
        /// instances to each freshly built option.
        /// </summary>
        public FW_MorePayViewModel(IRegionManager regionManager,
            IContainerProvider containerProvider,
            OrderPreferentialViewModel orderPreferentialViewModel,
            PayHomeViewModel payHomeViewModel,
            IOperationCheck operationCheck,
            IEventAggregator eventAggregator,
            IDispatcherService dispatcherService,
            PaymentOptionsService paymentOptionsService,
            PayCommandManager payCommandManager,
            NavManager navManager)
            : base(regionManager)
        {
            _operationCheck = operationCheck;
            _eventAggregator = eventAggregator;
            _containerProvider = containerProvider;
            OrderPreferentialVM = orderPreferentialViewModel;
            _dispatcherService = dispatcherService;
            _paymentOptionsService = paymentOptionsService;
            PayHomeVM = payHomeViewModel;
            _navManager = navManager;
            ScanCmd = new DelegateCommand<MiveDorPosPayMode>(ExecuteScanCmd);
            CashCmd = new DelegateCommand<MiveDorPosPayMode>(ExecuteCashCmd);
            MemberCmd = new DelegateCommand<MiveDorPosPayMode>(ExecuteMemberCmd);
            QRCodeCmd = new DelegateCommand<MiveDorPosPayMode>(ExecuteQRCodeCmd);
            OtherCmd = new DelegateCommand<MiveDorPosPayMode>(ExecuteOtherCmd);
            CancelCmd = new DelegateCommand<MiveDorPosPayMode>(ExecuteCancelCmd);
            N7Cmd = new DelegateCommand<MiveDorPosPayMode>(ExecuteN7Cmd);
            DeleteCommand = new DelegateCommand<PreferentialItem>(DeleteCoupon);
            SchoolPayCmd = new DelegateCommand<MiveDorPosPayMode>(ExecuteSchoolPayCmd);
            // Unlike the other events, this subscription is made once per instance and is never
            // removed in OnNavigatedFrom, so a member logout unchecks the Member option even while
            // the panel is navigated away.
            _eventAggregator.GetEvent<FreshMemberLogOutEvent>().Subscribe(OnFreshMemberLogOut);
            _payCommandManager = payCommandManager;
        }

        /// <summary>
        /// Clears only the Member option's check. It does nothing before the first InitPayMent or
        /// when no Member mode is configured.
        /// </summary>
        private void OnFreshMemberLogOut()
        {
            if (PaymentOptions == null)
            {
                return;
            }

            var memberOption = PaymentOptions.FirstOrDefault(o => o.PaymentMethod == MiveDorPaymentMethod.Member);
            if (memberOption == null)
            {
                return;
            }

            memberOption.IsChecked = false;
        }

        public void DeleteCoupon(PreferentialItem couponSingleItem)
        {
            PayHomeVM.DeleteCoupon(couponSingleItem);
        }

        #region INavigationAware

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Teardown mirrors OnNavigatedTo: it unregisters hot keys first, then drops the three
        /// navigation-scoped subscriptions, so callbacks stop reaching this reused instance.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            UnRegisterHotHey();
            _eventAggregator.GetEvent<FreshCancelPayEvent>().Unsubscribe(OnFreshCancelPay);
            _eventAggregator.GetEvent<FreshCloseRightPayViewEvent>().Unsubscribe(OnCloseRightPayView);
            _eventAggregator.GetEvent<OfflineChangeEvent>().Unsubscribe(OnOfflineChangeed);
            // The guard matches ExecuteCancelCmd and SinglePrePay: the right region is closed only
            // when it is registered.
            if (RegionManager.Regions.ContainsRegionWithName(RegionName.FreshWeight_MorePay_Right))
            {
                _navManager.CloseMask(RegionName.FreshWeight_MorePay_Right);                
            }
            // Only in the Support business version is PayMentViewModel resolved from the container
            // and told to RegisterHomePay.
            if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.Support)
            {
                var _payMentViewModel = _containerProvider.Resolve<PayMentViewModel>();
                _payMentViewModel.RegisterHomePay();
            }
        }

        /// <summary>
        /// Acts only when going offline; an online notification leaves every flag as it was. The
        /// change is queued through the dispatcher service rather than applied inline, and only the
        /// first OnLine option is touched.
        /// </summary>
        private void OnOfflineChangeed(bool isOffline)
        {
            if (isOffline)
            {
                _dispatcherService.BeginInvoke(() =>
                {
                    if (PaymentOptions.IsNotNullAndEmpty())
                    {
                        var firstOnLineOption =
                            PaymentOptions.Where(x => x.PaymentMethod == MiveDorPaymentMethod.OnLine).FirstOrDefault();
                        if (firstOnLineOption != null)
                        {
                            firstOnLineOption.IsOnlinePay = true;
                        }
                    }
                });

            }
        }


        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // These handlers are removed again in OnNavigatedFrom, so one subscription exists per
            // visit.
            _eventAggregator.GetEvent<FreshCancelPayEvent>().Subscribe(OnFreshCancelPay);
            _eventAggregator.GetEvent<FreshCloseRightPayViewEvent>().Subscribe(OnCloseRightPayView);
            _eventAggregator.GetEvent<OfflineChangeEvent>().Subscribe(OnOfflineChangeed);
            // The mapping must exist before InitPayMent, because ShowCommUseHotKey, RegisterHotHey
            // and later UnRegisterHotHey all read it.
            _hotKeyMapping = new Dictionary<MiveDorPaymentMethod, MivedorHotKeyType>
            {
                { MiveDorPaymentMethod.Scan, MivedorHotKeyType.Scan },
                { MiveDorPaymentMethod.Cash, MivedorHotKeyType.Cash },
                { MiveDorPaymentMethod.OnLine, MivedorHotKeyType.OnLine },
                { MiveDorPaymentMethod.Member, MivedorHotKeyType.Member },
                { MiveDorPaymentMethod.Herany, MivedorHotKeyType.Herany },
            };
            // Rounding is applied to the receivable amount before the options are built, so any
            // merge view opened later receives the rounded PayHomeVM.ReceivableMoney.
            OrderPreferentialVM.AutoRoundMoney(PayHomeVM.ReceivableMoney);
            InitPayMent();
        }

        /// <summary>
        /// Closing the right-hand view clears the selections only in the Support business version;
        /// otherwise the checks stay as they are.
        /// </summary>
        private void OnCloseRightPayView()
        {
            if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.Support)
            {
                OnFreshCancelPay();
            }
        }

        /// <summary>
        /// Resets the visual selection of every option. No command runs and no event is published
        /// here.
        /// </summary>
        private void OnFreshCancelPay()
        {
            if (PaymentOptions == null)
            {
                return;
            }

            foreach (var paymentInfo in PaymentOptions)
            {
                paymentInfo.IsChecked = false;
            }
        }

        /// <summary>
        /// Rebuilds the option list from the pay configuration on each navigation, so options are
        /// new objects with default flags, and then attaches commands and hot keys.
        /// </summary>
        private void InitPayMent()
        {
            var _payConfigService = new PayConfigService();
            //获取所有的支付方式
            var miveDorPosPayModeList = _payConfigService.GetMiveDorAllPayMethods();
            // With no configured modes, it returns before PaymentOptions is assigned. Any earlier
            // list remains, or null on the first visit, and no shortcut text or key binding is set
            // up.
            if (!miveDorPosPayModeList.Any())
            {
                return;
            }
            // Float modes are never offered on this screen. Every option shares CancelCmd and
            // carries its own pay mode as the command parameter, which later handlers cast back to
            // MiveDorPosPayMode.
            PaymentOptions = new ObservableCollection<PaymentOption>(miveDorPosPayModeList
                .Where(o => o.MiveDorPayType != MiveDorPaymentMethod.Float)
                .Select((payType, i) => new PaymentOption()
                {
                    Content = payType.Pmname,
                    Tag = _paymentOptionsService.GetPayTypeTag(payType),
                    PaymentMethod = payType.MiveDorPayType,
                    CommandParameter = payType,
                    CancelCommand = CancelCmd
                }));
            // The switch binds each option to a handler; any method not listed, such as Unionpay,
            // falls to OtherCmd. IsOnlinePay is set to true for Scan, Member and UseBluetooth, and
            // for OnLine it is derived from connectivity.
            foreach (var option in PaymentOptions)
            {
                switch (option.PaymentMethod)
                {
                    case MiveDorPaymentMethod.Scan:
                        {
                            option.Command = ScanCmd;
                            option.IsOnlinePay = true;
                            break;
                        }
                    case MiveDorPaymentMethod.Cash:
                        {
                            option.Command = CashCmd;
                            break;
                        }
                    case MiveDorPaymentMethod.Member:
                        {
                            option.Command = MemberCmd;
                            option.IsOnlinePay = true;
                            break;
                        }
                    case MiveDorPaymentMethod.OnLine:
                        {
                            option.Command = QRCodeCmd;
                            // Worked cases: when online, the flag is false. When offline with
                            // AccessStatus PaymentAppNotConnect, it is false. When offline with
                            // any other status, it is true.
                            option.IsOnlinePay = !(GlobalData.Instance.IsOnline || ShareData.AccessStatus == Infrastructure.Enums.AccessStatus.PaymentAppNotConnect);
                            break;
                        }
                    case MiveDorPaymentMethod.Herany:
                        {
                            option.Command = SchoolPayCmd;
                            break;
                        }
                    case MiveDorPaymentMethod.UseBluetooth:
                        {
                            option.Command = N7Cmd;
                            option.IsOnlinePay = true;
                            break;
                        }
                    default:
                        {
                            option.Command = OtherCmd;
                            break;
                        }
                }
            }
            // Holds the first OnLine option, or null when none is configured.
            _qrCodeOption = PaymentOptions.FirstOrDefault(o => o.PaymentMethod == MiveDorPaymentMethod.OnLine);
            // Shortcut text is filled before key bindings are added; both loops walk the list just
            // built.
            ShowCommUseHotKey();
            RegisterHotHey();
        }

        /// <summary>
        /// Does nothing when the right region is not registered. In single mode it only closes that
        /// region; in merge mode UpdateMergePayList decides from the option's current IsChecked
        /// whether to report Invalid or Checked.
        /// </summary>
        private void ExecuteCancelCmd(MiveDorPosPayMode posPayMode)
        {
            if (!RegionManager.Regions.ContainsRegionWithName(RegionName.FreshWeight_MorePay_Right))
                return;
            if (!IsMergePayMent)
            {
                // 单种支付方式撤销
                _navManager.CloseMask(RegionName.FreshWeight_MorePay_Right);
                return;
            }

            //组合支付撤销
            UpdateMergePayList(posPayMode);
        }

        /// <summary>
        /// Used as the AccessCheck callback. For a MiveDorPosPayMode argument it unchecks the
        /// option of the same pay type; other arguments and an empty list are ignored.
        /// </summary>
        private void CanNotPay(object obj)
        {
            if (obj is MiveDorPosPayMode posPayMode)
            {
                if (PaymentOptions.IsNullOrEmpty())
                {
                    return;
                }
                var option = PaymentOptions.Where(x => x.PaymentMethod == posPayMode.MiveDorPayType).FirstOrDefault();
                if (option != null)
                {
                    option.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// When offline, scan payment is refused for both modes: a warning toast is shown and the
        /// Scan option is unchecked, so the selection matches what actually runs.
        /// </summary>
        private void ExecuteScanCmd(MiveDorPosPayMode posPayMode)
        {
            //离线状态，扫码提示不能使用
            if (!GlobalData.Instance.IsOnline)
            {
                Toast.Show("当前处于离线收银模式，无法使用扫码支付", MessageBoxImage.Warning);
                var option = PaymentOptions.FirstOrDefault(o => o.PaymentMethod == MiveDorPaymentMethod.Scan);
                if (option != null)
                {
                    option.IsChecked = false;
                }
                return;
            }
            // 单种支付方式，执行相关命令
            if (!IsMergePayMent)
            {
                // SinglePrePay closes the right region for Scan before the manager's scan command
                // runs with no parameter.
                SinglePrePay(MiveDorPaymentMethod.Scan);
                _payCommandManager.ScanCmd.Execute(null);
                return;
            }


            //权限校验
            _operationCheck.AccessCheck(1, CanNotPay, posPayMode);

            // 组合支付方式判断
            if (!MergePayCheck(posPayMode))
            {
                return;
            }

            UpdateMergePayList(posPayMode);
        }

        /// <summary>
        /// The offline refusal unchecks the Scan option, not a UseBluetooth one. On the single
        /// path, SinglePrePay is given Scan, so the right region is closed the same way as for scan
        /// payment.
        /// </summary>
        private void ExecuteN7Cmd(MiveDorPosPayMode posPayMode)
        {
            if (!GlobalData.Instance.IsOnline)
            {
                Toast.Show("当前处于离线收银模式，无法使用碰一碰", MessageBoxImage.Warning);
                var option = PaymentOptions.FirstOrDefault(o => o.PaymentMethod == MiveDorPaymentMethod.Scan);
                if (option != null)
                {
                    option.IsChecked = false;
                }
                return;
            }
            // 单种支付方式，执行相关命令
            if (!IsMergePayMent)
            {
                SinglePrePay(MiveDorPaymentMethod.Scan);
                _payCommandManager.N7Cmd.Execute(null);
                return;
            }

            // 组合支付方式判断
            if (!MergePayCheck(posPayMode))
            {
                return;
            }

            //权限校验
            _operationCheck.AccessCheck(1, CanNotPay, posPayMode);

            UpdateMergePayList(posPayMode);
        }

        /// <summary>
        /// Cash has no SinglePrePay step. After PrePayCheck passes, FW_CashView is requested into
        /// the right region; if the check fails, nothing is shown.
        /// </summary>
        private void ExecuteCashCmd(MiveDorPosPayMode posPayMode)
        {
            // 单种支付方式，执行相关命令
            if (!IsMergePayMent)
            {
                if (!_payCommandManager.PrePayCheck())
                {
                    return;
                }

                _navManager.RequestNavigate<FW_CashView>(RegionName.FreshWeight_MorePay_Right, null, false);
                return;
            }

            // 刷新组合支付金额
            UpdateMergePayList(posPayMode);
        }

        /// <summary>
        /// CanExecuteMemberCmd gates both modes. On refusal the Member option is unchecked so the
        /// tile does not stay selected.
        /// </summary>
        private void ExecuteMemberCmd(MiveDorPosPayMode posPayMode)
        {
            // 检查业务是否可以执行
            if (!_payCommandManager.CanExecuteMemberCmd())
            {
                var option = PaymentOptions.FirstOrDefault(o => o.PaymentMethod == MiveDorPaymentMethod.Member);
                if (option != null)
                {
                    option.IsChecked = false;
                }
                return;
            }
            // 单种支付方式，执行相关命令
            if (!IsMergePayMent)
            {
                _payCommandManager.MemberCmd.Execute(null);
                return;
            }

            // 刷新组合支付金额
            UpdateMergePayList(posPayMode);
        }

        /// <summary>
        /// Herany is single-mode only. SinglePrePay has no Herany case, so the right region is left
        /// as it is before SchoolCmd runs.
        /// </summary>
        private void ExecuteSchoolPayCmd(MiveDorPosPayMode posPayMode)
        {
            // 组合支付模式不支持扫呗校园通
            if (IsMergePayMent)
            {
                var option = PaymentOptions.FirstOrDefault(o => o.PaymentMethod == MiveDorPaymentMethod.Herany);
                if (option != null)
                {
                    option.IsChecked = false;
                }
                Toast.Show("组合支付不支持扫呗校园通支付方式");
                return;
            }
            SinglePrePay(MiveDorPaymentMethod.Herany);
            _payCommandManager.SchoolCmd.Execute(null);
        }

        private void ExecuteQRCodeCmd(MiveDorPosPayMode posPayMode)
        {
            // In merge mode an OnLine mode is rejected, its option is unchecked and a toast is
            // shown. Only parameters of another type reach the merge code below.
            if (IsMergePayMent && posPayMode.MiveDorPayType == MiveDorPaymentMethod.OnLine)
            {
                var option = PaymentOptions.FirstOrDefault(o => o.PaymentMethod == MiveDorPaymentMethod.OnLine);
                if (option != null)
                {
                    option.IsChecked = false;
                }
                Toast.Show("组合支付不支持离线码支付方式");
                return;
            }

            // 单种支付方式，执行相关命令
            if (!IsMergePayMent)
            {
                SinglePrePay(MiveDorPaymentMethod.OnLine);
                _payCommandManager.QRCodeCmd.Execute(null);
                return;
            }

            // 组合支付方式判断
            if (!MergePayCheck(posPayMode))
            {
                return;
            }

            UpdateMergePayList(posPayMode);
        }

        /// <summary>
        /// Other methods run through OtherCmd with the pay mode as the parameter, unlike the other
        /// handlers, which pass null.
        /// </summary>
        private void ExecuteOtherCmd(MiveDorPosPayMode posPayMode)
        {
            // 单种支付方式，执行相关命令
            if (!IsMergePayMent)
            {
                // Unionpay is passed only so that SinglePrePay closes the right region; the
                // option's real method may be any unlisted one.
                SinglePrePay(MiveDorPaymentMethod.Unionpay);
                _payCommandManager.OtherCmd.Execute(posPayMode);
                return;
            }

            // 组合支付方式判断
            if (!MergePayCheck(posPayMode))
            {
                return;
            }

            UpdateMergePayList(posPayMode);
        }

        /// <summary>
        /// Returns at once in merge mode. In single mode it closes the right region only for Scan,
        /// OnLine and Unionpay, and only when that region is registered; every other method leaves
        /// it open.
        /// </summary>
        private void SinglePrePay(MiveDorPaymentMethod type)
        {
            if (IsMergePayMent)
            {
                return;
            }
            switch (type)
            {
                case MiveDorPaymentMethod.Scan:
                case MiveDorPaymentMethod.OnLine:
                case MiveDorPaymentMethod.Unionpay:
                    if (!RegionManager.Regions.ContainsRegionWithName(RegionName.FreshWeight_MorePay_Right))
                        return;
                    _navManager.CloseMask(RegionName.FreshWeight_MorePay_Right);
                    break;
            }
        }

        /// <summary>
        /// When shortcut display is off, every shortcut text, including each option's, is emptied.
        /// Otherwise all pos_hotkey_new rows are loaded once and formatted through HotKeyManager,
        /// and only options found in _hotKeyMapping get text.
        /// </summary>
        private void ShowCommUseHotKey()
        {
            if (!GlobalContainer.Resolve<UserService>().IsShowShortcutKey())
            {
                ChangePriceShortcutKey = string.Empty;
                MoJiaoShortcutKey = string.Empty;
                MoFenShortcutKey = string.Empty;
                CouponShortcutKey = string.Empty;
                foreach (var fwPaymentOption in this.PaymentOptions)
                {
                    fwPaymentOption.ShortcutKey = "";
                }
                return;
            }
            EntityBaseDAL<pos_hotkey_new> posHotKeyDao = new EntityBaseDAL<pos_hotkey_new>();
            var posHotKeyList = posHotKeyDao.GetAll();
            foreach (var optionInfo in PaymentOptions)
            {
                if (_hotKeyMapping.TryGetValue(optionInfo.PaymentMethod, out var hotKeyType))
                {
                    optionInfo.ShortcutKey = HotKeyManager.GetHotKeyStr(posHotKeyList, hotKeyType);
                }
            }
            ChangePriceShortcutKey = HotKeyManager.GetHotKeyStr(posHotKeyList, MivedorHotKeyType.ChangePrice);
            MoJiaoShortcutKey = HotKeyManager.GetHotKeyStr(posHotKeyList, MivedorHotKeyType.MoJiao);
            MoFenShortcutKey = HotKeyManager.GetHotKeyStr(posHotKeyList, MivedorHotKeyType.MoFen);
            CouponShortcutKey = HotKeyManager.GetHotKeyStr(posHotKeyList, MivedorHotKeyType.DeleteCoupon);
        }

        /// <summary>
        /// Each call adds one KeyBinding per mapped option to the main window, each capturing its
        /// option. WPF's KeyGesture constructor throws NotSupportedException for some key and
        /// modifier combinations, such as a letter key with no modifier.
        /// </summary>
        public void RegisterHotHey()
        {
            if (!HotKeyManager.IsEnableHotKey())
            {
                return;
            }

            EntityBaseDAL<pos_hotkey_new> posHotKeyDao = new EntityBaseDAL<pos_hotkey_new>();
            var posHotKeyList = posHotKeyDao.GetAll();

            foreach (var payment in PaymentOptions)
            {
                if (_hotKeyMapping.TryGetValue(payment.PaymentMethod, out var hotKeyType))
                {
                    var key = HotKeyManager.GetKey(posHotKeyList, hotKeyType);
                    var keyGesture = new KeyGesture(key.Item1, key.Item2);
                    var keyBinding = new KeyBinding(new DelegateCommand(() =>
                    {
                        SelectOption(payment);
                    }), keyGesture);
                    Application.Current.MainWindow.InputBindings.Add(keyBinding);
                }
            }
        }

        /// <summary>
        /// In single mode, an option that is already checked is left alone. Otherwise a checked
        /// Scan option first causes MaskHost to close, then all options are unchecked and only the
        /// chosen one is checked. In merge mode other checks remain, and the option is added only
        /// if MergePayCheck allows it.
        /// </summary>
        private void SelectOption(PaymentOption option)
        {
            if (!IsMergePayMent)
            {
                if (option.IsChecked)
                {
                    return;
                }

                if (PaymentOptions.Any(o => o.IsChecked && o.PaymentMethod == MiveDorPaymentMethod.Scan))
                {
                    _navManager.CloseMask(RegionName.MaskHost);
                }
                foreach (var paymentOption in PaymentOptions)
                {
                    paymentOption.IsChecked = false;
                }
                option.IsChecked = true;
                return;
            }
            // The cast relies on InitPayMent storing the MiveDorPosPayMode as CommandParameter.
            var posPayMode = option.CommandParameter as MiveDorPosPayMode;

            if (!MergePayCheck(posPayMode))
                return;

            var currentOption = PaymentOptions.FirstOrDefault(o => o.PaymentMethod == posPayMode.MiveDorPayType);
            currentOption.IsChecked = true;
        }

        /// <summary>
        /// Scan and OnLine exclude each other. Example: Scan is checked and OnLine is requested, so
        /// conflictingMethod is Scan, a match is found, the OnLine option is unchecked, a toast is
        /// shown and false is returned. A Unionpay mode with Pmreception false throws instead of
        /// returning.
        /// </summary>
        private bool MergePayCheck(MiveDorPosPayMode type)
        {
            if (type.MiveDorPayType == MiveDorPaymentMethod.Scan || type.MiveDorPayType == MiveDorPaymentMethod.OnLine)
            {
                var conflictingMethod = type.MiveDorPayType == MiveDorPaymentMethod.Scan
                    ? MiveDorPaymentMethod.OnLine
                    : MiveDorPaymentMethod.Scan;
                if (PaymentOptions.Any(o => o.IsChecked && o.PaymentMethod == conflictingMethod))
                {
                    PaymentOptions.First(o => o.PaymentMethod == type.MiveDorPayType).IsChecked = false;
                    Toast.Show("扫码支付和离线码支付不可同时使用");
                    return false;
                }
            }

            //其他付款方式并且未启用
            if (!type.Pmreception && type.MiveDorPayType == MiveDorPaymentMethod.Unionpay)
            {
                throw new ServiceException($"付款方式[{type.Pmname}]未在前台启用，请登录商户后台开启再使用");
            }
            return true;
        }

        /// <summary>
        /// A Scan plus UseBluetooth combination is refused: the option carrying this pay mode is
        /// unchecked and nothing is published. Otherwise the merge view is ensured in the right
        /// region and the selection change is published.
        /// </summary>
        private void UpdateMergePayList(MiveDorPosPayMode posPayMode)
        {
            if (PaymentOptions.FirstOrDefault(t => t.IsChecked && ((MiveDorPosPayMode)t.CommandParameter).MiveDorPayType == MiveDorPaymentMethod.Scan) != null)
            {
                if (PaymentOptions.FirstOrDefault(t => t.IsChecked && ((MiveDorPosPayMode)t.CommandParameter).MiveDorPayType == MiveDorPaymentMethod.UseBluetooth) != null)
                {
                    PaymentOptions.FirstOrDefault(t => (MiveDorPosPayMode)t.CommandParameter == posPayMode).IsChecked = false;
                    Toast.Show("碰一碰跟扫码支付不能同时使用");
                    return;
                }
            }

            var region = RegionManager.Regions[RegionName.FreshWeight_MorePay_Right];
            // When no view is active or the first one is not FW_MergePayView, PrePayCheck must
            // pass before the merge view is navigated in with FWPayAmount set to the receivable
            // amount.
            if (region.ActiveViews.Count() <= 0 || region.ActiveViews.FirstOrDefault().GetType() != typeof(FW_MergePayView))
            {
                if (!_payCommandManager.PrePayCheck())
                {
                    return;
                }
                var para = new NavigationParameters();
                para.Add("FWPayAmount", PayHomeVM.ReceivableMoney);
                _navManager.RequestNavigate<FW_MergePayView>(RegionName.FreshWeight_MorePay_Right, para, false);
            }
            else
            {
                var localContent = _navManager.GetContentByName(RegionName.FreshWeight_MorePay_Right);
                // When the merge view is already active but its content is missing or not Visible,
                // PrePayCheck must pass again before the view is shown.
                if (localContent == null || localContent.Visibility != Visibility.Visible)
                {
                    if (!_payCommandManager.PrePayCheck())
                    {
                        return;
                    }
                    if (localContent != null)
                    {
                        localContent.Visibility = Visibility.Visible;
                    }
                }
            }

            // The option is matched by Pmsign rather than by reference. An option still checked is
            // reported as Invalid; an unchecked one as Checked, after CheckCount closes the right
            // region if no option is checked at all.
            var isCheckedOption = PaymentOptions.FirstOrDefault(o => (o.CommandParameter as MiveDorPosPayMode).Pmsign == posPayMode.Pmsign);
            var operationType = OperationType.Invalid;
            if (isCheckedOption.IsChecked)
            {
                operationType = OperationType.Invalid;
            }
            else
            {
                operationType = OperationType.Checked;
                CheckCount();
            }
            // The current member info is attached to the pay mode before publishing, so
            // subscribers read it from the option's CommandParameter.
            posPayMode.MemberInfo = OrderViewModel.Instance.CurMemberInfo;
            _eventAggregator.GetEvent<FWMergePayOperationEvent>().Publish(
                new ValueTuple<OperationType, PaymentOption>(operationType, isCheckedOption));
        }

        /// <summary>
        /// Closes the right-hand region once the last checked option is cleared.
        /// </summary>
        private void CheckCount()
        {
            if (!PaymentOptions.Any(o => o.IsChecked))
            {
                _navManager.CloseMask(RegionName.FreshWeight_MorePay_Right);
            }           
        }

        /// <summary>
        /// Passes the mapped hot key types to HotKeyManager.UnRegisterMainHotHey. It reads
        /// _hotKeyMapping, so it depends on OnNavigatedTo having run.
        /// </summary>
        public void UnRegisterHotHey()
        {
            var hotkeyList = new List<MivedorHotKeyType>();
            foreach (var hotKeyItem in _hotKeyMapping)
            {
                hotkeyList.Add(hotKeyItem.Value);
            }
            HotKeyManager.UnRegisterMainHotHey(hotkeyList);
        }
        #endregion

        #region 按钮命令
        private DelegateCommand<object> checkedCmd;
        /// <summary>
        /// Created on first access and cached for the lifetime of the instance.
        /// </summary>
        public DelegateCommand<object> CheckedCmd =>
            checkedCmd ?? (checkedCmd = new DelegateCommand<object>(PerformCheckedCmd));

        /// <summary>
        /// The parameter is cast to bool, so any other type throws. On true, the first checked
        /// option is toggled off and on again, which re-raises its change with the same final
        /// state. On false, every option is cleared and FWMergePayClearEvent is published.
        /// </summary>
        void PerformCheckedCmd(object result)
        {
            if ((bool)result)
            {
                var checkedOption = PaymentOptions.FirstOrDefault(o => o.IsChecked);
                if (checkedOption != null)
                {
                    checkedOption.IsChecked = false;
                    checkedOption.IsChecked = true;
                }
            }
            else
            {
                foreach (var option in PaymentOptions)
                {
                    option.IsChecked = false;
                }

                _eventAggregator.GetEvent<FWMergePayClearEvent>().Publish();
            }
        }

        DelegateCommand<object> previewMouseLeftButtonDownCmd;
        /// <summary>
        /// Created on first access and cached, in the same way as CheckedCmd.
        /// </summary>
        public DelegateCommand<object> PreviewMouseLeftButtonDownCmd =>
            previewMouseLeftButtonDownCmd ?? (previewMouseLeftButtonDownCmd = new DelegateCommand<object>(PerformPreviewMouseLeftButtonDownCmd));

        /// <summary>
        /// Publishes FreshWeightPayCloseEvent only when the clicked element's Background is the
        /// same brush instance as the view's TransMaskColor resource; the comparison is by
        /// reference, not by colour. Other arguments, a missing view or a non-FrameworkElement
        /// source return at once.
        /// </summary>
        void PerformPreviewMouseLeftButtonDownCmd(object obj)
        {
            if (!(obj is MouseButtonEventArgs mouseArg))
            {
                return;
            }
            var view = this.GetView<FW_MorePayView>("FreshWeight_MorePay");
            if (view == null)
            {
                return;
            }
            if (!(mouseArg.OriginalSource is FrameworkElement mousePanel))
            {
                return;
            }
            if (mousePanel.GetValue(System.Windows.Controls.Control.BackgroundProperty) != view.FindResource("TransMaskColor") as System.Windows.Media.SolidColorBrush)
            {
                return;
            }
            _eventAggregator.GetEvent<FreshWeightPayCloseEvent>().Publish();
        }
        #endregion
    }
}
