/*
 * Drives the "more payment" checkout screen: it copies the shared current order into bindable
 * amounts, shows the order member's points, balance and coupons, and books member-card and point
 * payments onto that order. RefreshOrderData is the central sync step. It runs on navigation and
 * whenever OrderViewModel reports an order-data change, and it sets _entireOrder and
 * UnreceivedAmount, which the payment checks read later. Each payment path builds a PayDetail,
 * adds it through AppendPayAndFinishIfFullyPaid, and once the order is fully paid,
 * FinishOrderIfFullyPaid and OnOrderFinished pass the result to IPayResult. Mobile-pay callbacks
 * from PaymentService are attached in OnNavigatedTo and removed in OnNavigatedFrom. Sub-dialogs
 * live in MoreSubPopView, and setting it to null closes them.
 */
using NLog;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;
using MiveDor.Cashier.Assests;
using MiveDor.Cashier.Business.Context;
using MiveDor.Cashier.Business.Model.Enums;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Member;
using MiveDor.Cashier.Model.Member.Pay;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.Pay.Item;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Model.SaleOrder;
using MiveDor.Cashier.Service.Common.Context;
using MiveDor.Cashier.Service.Common.Exceptions;
using MiveDor.Cashier.Service.Hub.Douyin;
using MiveDor.Cashier.Service.Hub.PayProvider;
using MiveDor.Cashier.Service.Hub.PayProvider.Model;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Service.PayService;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.MiveDorPay;
using MiveDor.Cashier.Service.ServerApi.Member;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.UI.Manage;
using MiveDor.Cashier.UI.Manage.Processing;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// Prism region view model; INavigationAware lets the region call OnNavigatedTo and
    /// OnNavigatedFrom as the screen is shown and left.
    /// </summary>
    public class MorePayViewModel : MiveDorViewModelBase , INavigationAware
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public DelegateCommand SubTitleBarCloseCommand
        {
            get => _subTitleBarCloseCommand;
            set
            {
                if (Equals( _subTitleBarCloseCommand, value )) return;
                _subTitleBarCloseCommand = value;
                OnPropertyChanged( nameof( SubTitleBarCloseCommand ) );
            }
        }

        DelegateCommand _subTitleBarCloseCommand;

        /// <summary>
        /// Keeps the injected services. The stopwatch is created once here and reused by every
        /// SetMorePayOrderInfo call, which resets it after each measurement.
        /// </summary>
        public MorePayViewModel( PaymentService paymentService , NavManager navManager , IPayResult payResult , IDialogService dialogService , IEventAggregator eventAggregator ,
                                 IContainerProvider containerProvider ) : base( null )
        {
            _paymentService = paymentService;
            _navManager     = navManager;
            _dialogService  = dialogService;
            _eventAggregator = eventAggregator;
            _containerProvider = containerProvider;
            _payResult = payResult;
            // These subscriptions are added once per instance; the order-data handler is also
            // re-attached in OnNavigatedTo. OnNavigatedFrom removes the order handler but not these events.
            eventAggregator.GetEvent<ExitMorepayMemberRechageEvent>().Subscribe( ExitMorepayMemberRechage );
            eventAggregator.GetEvent<PayRegisterSuccessEvent>().Subscribe( PayRegisterSuccess );
            eventAggregator.GetEvent<UpdateMemberCoupon>().Subscribe( OnUpdateCoupon );
            _stopwatch = new Stopwatch();
            // OnNavigatedTo removes this handler before adding it again, so this constructor
            // subscription is not doubled on the first navigation.
            OrderVM.OnOrderDataChanged += OrderVM_OnOrderDataChanged;
        }

        /// <summary>
        /// Reloads the coupon list whenever an UpdateMemberCoupon event is published.
        /// </summary>
        private void OnUpdateCoupon() => ShowCurrentMemberCoupons();

        /// <summary>
        /// The order snapshot last copied by RefreshOrderData. It stays null until the first
        /// refresh, and coupon availability checks in FilterCoupons read it.
        /// </summary>
        public EntireOrder GetEntireOrder => _entireOrder;

        /// <summary>
        /// Every order read and write goes through this shared singleton, so other screens see the
        /// same order and payments.
        /// </summary>
        public OrderViewModel OrderVM => OrderViewModel.Instance;

        /// <summary>
        /// This getter has a side effect: each read resets UpFreeAmount to 0 and reloads it from
        /// system settings. Only the switch value "1" enables password-free pay. If the switch
        /// setting is null, the result is false and UpFreeAmount stays 0.
        /// </summary>
        public bool AllowNoPasswordPay
        {
            get
            {
                var isNoPasswordPay = false;
                UpFreeAmount = 0.00M;
                var result = Pos.Instance.GetSystemSetting( "enable_card_free_of_secrecy_switch" );
                if (result != null )
                {
                    isNoPasswordPay = result == "1";
                    UpFreeAmount = Pos.Instance.GetSystemSetting( "enable_card_free_of_secrecy_value" ).ToDecimal();
                }

                return isNoPasswordPay;
            }
        }

        /// <summary>
        /// Rebuilt by RefreshOrderData with one entry per member-card payment on the order.
        /// </summary>
        public ObservableCollection<PayDisplayItem> PayDisplayItems
        {
            get => _payDisplayItems;
            set
            {
                if (Equals( _payDisplayItems, value )) return;
                _payDisplayItems = value;
                OnPropertyChanged( nameof( PayDisplayItems ) );
            }
        }

        private          EntireOrder              _entireOrder;
        private readonly CouponApi _couponApi = new CouponApi();
        private readonly DouyinCouponApi    _douyinCouponApi          = new DouyinCouponApi();
        private readonly LoadingShowExecutor _loadingShowExecutor      = new LoadingShowExecutor();
        /// <summary>
        /// Coupons loaded for the current member after removal of NoUse coupons and coupons for
        /// other stores. RefreshCouponList filters a clone of it, so the cached list keeps every
        /// loaded item across refreshes.
        /// </summary>
        private          List<MemberCouponItem>    _memberCoupons;
        /// <summary>
        /// Count of coupons as returned by the server, taken before status and store filtering.
        /// </summary>
        public           int              MemberCouponsSum;
        private          List<MemberCouponItem>    _memberCouponsFiltered;
        /// <summary>
        /// Supplies TryPay, which decides whether a member-card amount can be deducted and, if not,
        /// why.
        /// </summary>
        private          MemberPayViewModel       _memberPayViewModel = new MemberPayViewModel();
        private          PaymentService           _paymentService;
        ObservableCollection<PayDisplayItem> _payDisplayItems = new ObservableCollection<PayDisplayItem>();
        // 取消已响应的任务
        private CancellationTokenSource cancellationTokenSource;
        private readonly IEventAggregator      _eventAggregator;
        private readonly IContainerProvider    _containerProvider;
        private readonly NavManager            _navManager;
        private readonly IPayResult            _payResult;
        private readonly IDialogService        _dialogService;
        private readonly IMiveDorPayService _miveDorPayService;
        public Visibility storeCardPayVisibility = Visibility.Collapsed;

        public List<MemberCouponItem> MemberCouponsFilter
        {
            get => _memberCouponsFiltered;
            set
            {
                if (Equals( _memberCouponsFiltered, value )) return;
                _memberCouponsFiltered = value;
                OnPropertyChanged( nameof( MemberCouponsFilter ) );
            }
        }

        /// <summary>
        /// Host for the current sub-dialog. Assigning an element shows it, and assigning null
        /// closes it, which is how every close or cancel method here works.
        /// </summary>
        public FrameworkElement MoreSubPopView
        {
            get => _moreSubPopView;
            set
            {
                if (Equals( _moreSubPopView, value )) return;
                _moreSubPopView = value;
                OnPropertyChanged( nameof( MoreSubPopView ) );
            }
        }

        /// <summary>
        /// Set from the order in RefreshOrderData and again in ExecuteCardPayCore.
        /// CheckMemberAmountForPayCurrent and ConfirmPointPay use it as the cap for one payment.
        /// </summary>
        public decimal UnreceivedAmount
        {
            get => _unreceivedAmount;
            set
            {
                if (_unreceivedAmount == value) return;
                _unreceivedAmount = value;
                OnPropertyChanged( nameof( UnreceivedAmount ) );
            }
        }

        public bool IsNormalPriceAmountEnabled
        {
            get => _isNormalPriceAmountEnabled;
            set
            {
                if (_isNormalPriceAmountEnabled == value) return;
                _isNormalPriceAmountEnabled = value;
                OnPropertyChanged( nameof( IsNormalPriceAmountEnabled ) );
            }
        }

        public decimal NormalPriceAmount
        {
            get => _normalPriceAmount;
            set
            {
                if (_normalPriceAmount == value) return;
                _normalPriceAmount = value;
                OnPropertyChanged( nameof( NormalPriceAmount ) );
            }
        }

        public decimal ChangeAmount
        {
            get => _changeAmount;
            set
            {
                if (_changeAmount == value) return;
                _changeAmount = value;
                OnPropertyChanged( nameof( ChangeAmount ) );
            }
        }

        public decimal CashAmount
        {
            get => _cashAmount;
            set
            {
                if (_cashAmount == value) return;
                _cashAmount = value;
                OnPropertyChanged( nameof( CashAmount ) );
            }
        }

        public decimal MobilePay
        {
            get => _mobilePay;
            set
            {
                if (_mobilePay == value) return;
                _mobilePay = value;
                OnPropertyChanged( nameof( MobilePay ) );
            }
        }

        public decimal CouponPayAmount
        {
            get => _couponPayAmount;
            set
            {
                if (_couponPayAmount == value) return;
                _couponPayAmount = value;
                OnPropertyChanged( nameof( CouponPayAmount ) );
            }
        }

        public decimal StoreCardPay
        {
            get => _storeCardPay;
            set
            {
                if (_storeCardPay == value) return;
                _storeCardPay = value;
                OnPropertyChanged( nameof( StoreCardPay ) );
            }
        }

        /// <summary>
        /// When true, LoginMemberAndTryPay refuses any member that was not identified with
        /// isFromMedia set.
        /// </summary>
        public bool ForceCardIdentifiedByMedia
        {
            get => _forceCardIdentifiedByMedia;
            set
            {
                if (_forceCardIdentifiedByMedia == value) return;
                _forceCardIdentifiedByMedia = value;
                OnPropertyChanged( nameof( ForceCardIdentifiedByMedia ) );
            }
        }

        private FrameworkElement _moreSubPopView;
        private decimal          _unreceivedAmount;
        private bool             _isNormalPriceAmountEnabled;
        private decimal          _normalPriceAmount;
        private decimal          _changeAmount;
        private decimal          _cashAmount;
        private decimal          _mobilePay;
        private decimal          _couponPayAmount;
        private decimal          _storeCardPay;
        private bool             _forceCardIdentifiedByMedia;

        /// <summary>
        /// 当前订单的会员信息
        /// </summary>
        public QueryMemberModel CurOrderMemberInfo => OrderVM.CurMemberInfo;

        /// <summary>
        /// Checks run in a fixed order: lookup, disabled or lost card, balance already used on this
        /// order, member attach, pay-mode switch, media rule, zero balance, then the amount popup.
        /// A failed check shows a toast and stops.
        /// </summary>
        public void LoginMemberAndTryPay( string memberNo , bool isFromMedia = false , Action onMemberApplied = null )
        {
            QueryMemberModel member = MemberViewModel.QueryMemberByUniqueCode( memberNo );

            // A member code that matches no member stops the flow here with the given message.
            Assert.NotNull( member , "会员不存在" );

            if( member.mstatus == "0" ) 
            {
                Toast.Show( "会员卡已禁用，不可支付" , MessageBoxImage.None );
                return;
            }

            if( member.mstatus == "2" )
            {
                Toast.Show( "会员卡已挂失，不可支付" , MessageBoxImage.None );
                return;
            }
            
            // Balance already spent by this member on the current order is subtracted from the
            // looked-up balance. Example: balanceAmount 100 with an existing 30 card payment on
            // the order leaves 70.
            var memberBalanceHasBeenUsed = 0.00M;
            if( _entireOrder != null && _entireOrder.OrderPays.IsNotNullAndEmpty())
            {
                var memberCardPayment = _entireOrder.OrderPays.Find( o => o.PaymentMethod == MiveDorPaymentMethod.MemberCard && o.MemberId == member.id );
                memberBalanceHasBeenUsed = memberCardPayment?.Amount ?? 0.00M;
                if( memberBalanceHasBeenUsed > 0 )
                {
                    member.balanceAmount -= memberBalanceHasBeenUsed;
                }
            }

            member.HasIdentifiedByMedia = isFromMedia;
            
            // The member is attached, the callback run and coupons reloaded only when the order
            // has no member yet. If the order already has a member, payment still proceeds with
            // the member looked up here.
            if( CurOrderMemberInfo == null)
            {
                OrderVM.ApplyOrderMember(member);
                onMemberApplied?.Invoke();
                ShowCurrentMemberCoupons();
            }

            // Sign "03" is the pay mode used by every member-card path in this class.
            var payMode = EnsurePayMode("03");
            if( !payMode.Pmreception )
            {
                Toast.Show( "储值卡支付后台未开启" , MessageBoxImage.None );
                return;
            }

            if( ForceCardIdentifiedByMedia && !member.HasIdentifiedByMedia)
            {
                Toast.Show( "请刷会员实体储值卡" , MessageBoxImage.None );
                return;
            }

            // A zero total balance also closes any open sub-dialog, so the cashier can swipe
            // another card.
            if( member.totalBalanceAmount == 0.00M )
            {
                Toast.Show( "该会员卡余额为0，请换张卡支付" , MessageBoxImage.None );
                CloseMoreSubPopView();
                return;
            }

            ExecuteCardPayCore(member);
        }


        /// <summary>
        /// Picks the amount to offer in the card pay view. Example: unreceived 80 and balance 50
        /// give 50. Unreceived 30 and balance 50 give 30. A positive money argument, such as 20,
        /// replaces either result.
        /// </summary>
        private void ExecuteCardPayCore(QueryMemberModel member, decimal money = 0.00M)
        {
            decimal amountCandidateToPay = 0.00M;
            // Re-read from the order instead of trusting the bound value, so the offered amount
            // matches the latest order state.
            UnreceivedAmount = OrderViewModel.Instance.CurrentEntireOrder.UnreceivedAmount;
            // A negative unreceived amount fails the NotNegative assertion, so no card view is
            // opened for an inconsistent order.
            if( UnreceivedAmount < 0 )
            {
                Assert.NotNegative(UnreceivedAmount, "待收金额错误:请核实程序逻辑");
            }
            if(UnreceivedAmount > 0)
            {
                amountCandidateToPay = Math.Min(member.totalBalanceAmount, UnreceivedAmount);
            }

            if( money > 0)
            {
                amountCandidateToPay = money;
            }

            // The view gets this view model as its DataContext, so its bindings and any calls it
            // makes back resolve against this instance.
            new MemberCardPayView( MemberCardIdentifyType.Pay, amountCandidateToPay, member ) { DataContext = this }.PayDirect();
        }

        /// <summary>
        /// Validates the amount, asks TryPay for the deduction rules, then builds the card
        /// PayDetail with pay mode "03" and the optional password and appends it. An insufficient
        /// balance opens the recharge guide. Any other refusal shows TryPay's message.
        /// </summary>
        public void MemberCardPayDirect( QueryMemberModel member , decimal amountToPay , string password = "" )
        {
            Assert.NotNull( member , "会员卡参数为空，可能发生了数据错误" );
            decimal usescore = OrderViewModel.Instance.CurrentEntireOrder.OrderInfo.UsePoint;
            var ckamount = CheckMemberAmountForPayCurrent( member , amountToPay , usescore );
            if (!ckamount.Item1)
            {
                CloseMoreSubPopView();
                Toast.Show( ckamount.Item2 , MessageBoxImage.None );
                return;
            }

            // The deduction result is stored on the PayDetail, so the order keeps the rules that
            // were applied.
            BalanceDeductResult balanceDeductRules = _memberPayViewModel.TryPay( amountToPay , member );

            if( !balanceDeductRules.CanPay )
            {
                if( balanceDeductRules.IsBalanceInsufficient)
                {
                    ShowRechargeGuideWindow( balanceDeductRules.InsufficientDescription );
                    return;
                }
                Toast.Show( balanceDeductRules.ErrorMessage , MessageBoxImage.None );
                return;
            }
            var payMode = EnsurePayMode("03");
            PayDetail payDetail = OrderBuilder.BuildMemberCardPay( member , payMode , amountToPay , password );
            payDetail.CardDeductResult = balanceDeductRules;
            AppendPayAndFinishIfFullyPaid( payDetail, false );
        }

        /// <summary>
        /// Only the first failing rule is reported, and the unreceived cap is checked before the
        /// balance. Example: unreceived 40, balance 30. Amount 50 fails the cap, amount 35 fails
        /// the balance, and amount 25 passes with an empty message. A refusal is logged at Info
        /// level.
        /// </summary>
        public Tuple<bool, string> CheckMemberAmountForPayCurrent( QueryMemberModel member , decimal amountToPay , decimal usescore )
        {
            bool canPay = true;
            string message = "";
            if( amountToPay > UnreceivedAmount )
            {
                message = "本次付款金额不能超过待收金额";
                canPay = false;
            }
            else if( amountToPay > member.totalBalanceAmount )
            {
                message = $"余额不足，当前余额为：{member.totalBalanceAmount}，本次付款金额：{amountToPay}";
                canPay = false;
            }

            if( !canPay )
            {
                _logger.Info( message );
            }
            return Tuple.Create( canPay , message );
        }

        /// <summary>
        /// Adds the payment to the shared order, closes the sub-dialog, and then checks whether the
        /// order can be completed. Closing first keeps the popup from staying over the result
        /// screen.
        /// </summary>
        public void AppendPayAndFinishIfFullyPaid( PayDetail payDetail , bool isComposePay = false )
        {
            OrderVM.AddPayment( payDetail );
            CloseMoreSubPopView();
            FinishOrderIfFullyPaid( payDetail.PaymentMethod , isComposePay );
        }

        public void CloseMoreSubPopView()
        {
            MoreSubPopView = null;
        }

        /// <summary>
        /// Example with the free switch on, a limit of 50 and earlier card payments of 30 by this
        /// member: a current amount of 25 makes 55 and needs a password, while 20 makes 50, which
        /// is not above the limit, so it is password-free. A member with no password never needs
        /// one. AllowNoPasswordPay is read first, so UpFreeAmount is refreshed before the
        /// comparison.
        /// </summary>
        public bool IsCardPasswordRequired( QueryMemberModel member, decimal currentAmout )
        {
            if ( AllowNoPasswordPay && member.HasPassword )
            {
                // Relies on _entireOrder having been set by RefreshOrderData.
                var orderPays = _entireOrder.OrderPays.ToList().Where(o => o.MemberId == member.id).ToList();
                decimal curAmount = orderPays.IsNotNullAndEmpty() ? orderPays.Sum(o => o.Amount) + currentAmout  : currentAmout;

                //已支付金额比限制小，则免密，否则需要密码
                if( curAmount > UpFreeAmount)
                {
                    return true;
                }

                return false;
                
            }

            //会员卡未设置密码，不需要密码支付
            if( !member.HasPassword)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks up the pay mode in the cache. With validate set, a missing mode fails the
        /// assertion with the error-code description, and a mode not enabled for front-desk use
        /// throws ServiceException. Without validate, the cached value is returned as is, which may
        /// be null.
        /// </summary>
        private PosPayMode EnsurePayMode(string paymentSign, bool validate = true)
        {
            PosPayMode payMode = CacheDataProvider.GetPayMode( paymentSign , validate );
            if( validate )
            {
                Assert.NotNull( payMode , ErrorCode.PayMode_PaymentMethodNprint.GetDescription() );
                if( !payMode.Pmreception )
                {
                    throw new ServiceException($"付款方式[{payMode.Pmname}]未在前台启用，请登录商户后台开启再使用" );
                }
            }
            return payMode;
        }

        /// <summary>
        /// 直接创建支付方式
        /// </summary>
        /// <param name="miveDorPaymentMethod"></param>
        /// <returns></returns>
        public PosPayMode CreatePayMode(MiveDorPaymentMethod miveDorPaymentMethod)
        {
            // Builds the mode from the payment method's metadata instead of the cache.
            // Int64.TryParse leaves the ID at 0 when the code is not numeric, and the mode is
            // always marked enabled.
            Int64.TryParse(miveDorPaymentMethod.GetMeta().Code, out var payModeId);
            return new PosPayMode { ID = payModeId,Pmname = miveDorPaymentMethod.GetMeta().Name, Pmsign = miveDorPaymentMethod.GetMeta().Code, Pmreception = true };
        }

        /// <summary>
        /// Books a member-card payment without the unreceived and balance checks, without a
        /// password and without the recharge guide. A refusal from TryPay only shows its message.
        /// </summary>
        public void MiveDorMemberPay( QueryMemberModel member, decimal amountToPay )
        {
            BalanceDeductResult balanceDeductRules = _memberPayViewModel.TryPay( amountToPay, member );

            if( !balanceDeductRules.CanPay )
            {
                Toast.Show( balanceDeductRules.ErrorMessage , MessageBoxImage.None );
                return;
            }

            var payMode = EnsurePayMode( "03" );
            PayDetail payDetail = OrderBuilder.BuildMemberCardPay( member , payMode , amountToPay );
            payDetail.CardDeductResult = balanceDeductRules;
            AppendPayAndFinishIfFullyPaid( payDetail );                                 // 储值卡支付完成
        }

        public void CancleMemberCardPay()
        {
            MoreSubPopView = null;
        }

        public bool IsShowExchangedAmount
        {
            get => _isShowExchangedAmount;
            set
            {
                if (_isShowExchangedAmount == value) return;
                _isShowExchangedAmount = value;
                OnPropertyChanged( nameof( IsShowExchangedAmount ) );
            }
        }

        public int BeforePointValue
        {
            get => _beforePointValue;
            set
            {
                if (_beforePointValue == value) return;
                _beforePointValue = value;
                OnPropertyChanged( nameof( BeforePointValue ) );
            }
        }

        public decimal BeforePointAmount
        {
            get => _beforePointAmount;
            set
            {
                if (_beforePointAmount == value) return;
                _beforePointAmount = value;
                OnPropertyChanged( nameof( BeforePointAmount ) );
            }
        }

        public int AfterPointValue
        {
            get => _afterPointValue;
            set
            {
                if (_afterPointValue == value) return;
                _afterPointValue = value;
                OnPropertyChanged( nameof( AfterPointValue ) );
            }
        }

        public bool IsShowStoreCardPay
        {
            get => _isShowStoreCardPay;
            set
            {
                if (_isShowStoreCardPay == value) return;
                _isShowStoreCardPay = value;
                OnPropertyChanged( nameof( IsShowStoreCardPay ) );
            }
        }

        public decimal TotalBalanceAmount
        {
            get => _totalBalanceAmount;
            set
            {
                if (_totalBalanceAmount == value) return;
                _totalBalanceAmount = value;
                OnPropertyChanged( nameof( TotalBalanceAmount ) );
            }
        }

        /// <summary>
        /// Any non-negative value turns IsShowExchangedAmount on. This setter never turns it off.
        /// </summary>
        public decimal AfterPointAmount
        {
            get => _afterPointAmount;
            set
            {
                if (_afterPointAmount == value) return;
                _afterPointAmount = value;
                OnPropertyChanged( nameof( AfterPointAmount ) );
                if( value >= 0 )
                    IsShowExchangedAmount = true;
            }
        }

        /// <summary>
        /// 错误验证
        /// </summary>
        public bool ErrorValidation
        {
            get => _errorValidation;
            set
            {
                if (_errorValidation == value) return;
                _errorValidation = value;
                OnPropertyChanged( nameof( ErrorValidation ) );
            }
        }

        /// <summary>
        /// 积分支付金额
        /// </summary>
        public decimal PointPaidAmount
        {
            get => _pointPaidAmount;
            set
            {
                if (_pointPaidAmount == value) return;
                _pointPaidAmount = value;
                OnPropertyChanged( nameof( PointPaidAmount ) );
            }
        }

        /// <summary>
        /// Flags ErrorValidation when the amount exceeds what all points can buy. Example:
        /// BeforePointAmount 10 with value 12 sets it, and 8 clears it. For non-negative values it
        /// then computes the points needed and refreshes the asset preview.
        /// </summary>
        public decimal ExchangedAmount
        {
            get => _exchangedAmount;
            set
            {
                if (_exchangedAmount == value) return;
                _exchangedAmount = value;
                OnPropertyChanged( nameof( ExchangedAmount ) );
                if( value > BeforePointAmount )
                {
                    ErrorValidation = true;
                }
                else
                {
                    ErrorValidation = false;
                }
                if( _exchangedAmount >= 0 )
                {
                    int point = PointManager.Instance.ComputeNeededPointsForAmount( CurOrderMemberInfo , _exchangedAmount );
                    ShowMemberAssetsBalance( _exchangedAmount , point );
                }
            }
        }

        /// <summary>
        /// Bound text input. Text that does not parse leaves ExchangedAmount unchanged, and parsed
        /// text is rounded with RoundAmount before it is stored.
        /// </summary>
        public string ExchangedAmountStr
        {
            get => _exchangedAmountStr;
            set
            {
                if (string.Equals(_exchangedAmountStr, value)) return;
                _exchangedAmountStr = value;
                OnPropertyChanged( nameof( ExchangedAmountStr ) );
                if (decimal.TryParse( value, out var exchangedAmount ))
                {
                    ExchangedAmount = exchangedAmount.RoundAmount();
                }
            }
        }

        /// <summary>
        /// Resetting to zero runs the ExchangedAmount setter, which restores the asset preview to
        /// the unspent state before the dialog closes.
        /// </summary>
        public void CanclePointPay( object obj )
        {
            ExchangedAmount = 0.00M;
            Close();
        }


        /// <summary>
        /// Exceptions raised while clearing the popup, such as from property-change handlers, are
        /// logged and not rethrown.
        /// </summary>
        private void Close()
        {
            try
            {
                MoreSubPopView = null;
            }
            catch( Exception ex )
            {
                _logger.Error( ex , "关闭窗口失败" );
            }
        }
        /// <summary>
        /// 积分确认支付
        /// </summary>
        public void ConfirmPointPay()
        {
            // Resolved first, so a missing or disabled point pay mode ("08") throws before any
            // amount check.
            PosPayMode payMode = EnsurePayMode( "08" );
            if( ExchangedAmount > BeforePointAmount )
            {
                Toast.Show( "积分兑换储值不能大于最大可兑金额!" , MessageBoxImage.None );
                return;
            }
            if( ExchangedAmount > _maxPointAmount )
            {
                Toast.Show( $"剩余可用积分付款的最大金额为{_maxPointAmount}" , MessageBoxImage.None );
                return;
            }

            // A zero amount returns silently, with no toast and no payment.
            if( ExchangedAmount == 0.00M)
                return;

            if(UnreceivedAmount < _exchangedAmount)
            {
                Toast.Show("不能大于可抵扣的最大金额", MessageBoxImage.None);
                return;
            }
            //处理积分前端支付
            PointExChangedModel pointExChangedModel = PointManager.Instance.GetPointMoneyExchangeRule( CurOrderMemberInfo );

            // The point cost is computed for the exact amount, and the readable rule is stored on
            // the PayDetail with it.
            decimal pointNeedToExhaust = PointManager.Instance.ComputeNeededPointsForAmountViolently( CurOrderMemberInfo , ExchangedAmount );
            string readableRule = PointManager.Instance.GetReadableExchangeRule( pointExChangedModel );
            PayDetail payDetail = OrderBuilder.BuildPointPayDetail( payMode , ExchangedAmount , pointNeedToExhaust , readableRule ,CurOrderMemberInfo);
            AppendPayAndFinishIfFullyPaid( payDetail , false );
            Close();
        }

        /// <summary>
        /// Refreshes the before and after preview of points and point value. It returns early when
        /// the order has no member.
        /// </summary>
        private void ShowMemberAssetsBalance( decimal exchangingAmount = 0.00M , decimal exchangingPoint = 0.00M )
        {
            if( CurOrderMemberInfo == null ) return;
            BeforePointValue  = CurOrderMemberInfo.totalPoint.ToIntEx();
            BeforePointAmount = PointManager.Instance.ComputeExchangeableAmount( CurOrderMemberInfo , CurOrderMemberInfo.totalPoint );

            // 抵扣积分后,剩余的积分值计算
            var    isPointEmpty            = BeforePointValue - exchangingPoint.ToIntEx() < 0 ? BeforePointValue : 0;
            AfterPointValue = Math.Max(BeforePointValue - exchangingPoint.ToIntEx(), isPointEmpty);

            // 抵扣积分后,剩余的积分金额计算
            var isPointAmountEmpty = (BeforePointAmount - exchangingAmount) < 0 ? BeforePointAmount : 0.00M;
            AfterPointAmount = Math.Max( BeforePointAmount - exchangingAmount, isPointAmountEmpty );

            IsShowStoreCardPay     = true;
            IsShowCouponCount      = true;
            IsShowExchangedAmount  = true;
            TotalBalanceAmount     = CurOrderMemberInfo.totalBalanceAmount;
        }

        public DelegateCommand CouponPayCommand => new DelegateCommand( () =>
        {

            CouponPay();
        } );

        public void CouponPay()
        {

        }


        public void CancleCoponsPayPay( object obj )
        {
            MoreSubPopView = null;
        }


        /// <summary>
        /// RefreshOrderData must run first because it sets _entireOrder and UnreceivedAmount, which
        /// the asset and coupon steps read. The elapsed milliseconds are logged, then the stopwatch
        /// is reset for the next navigation.
        /// </summary>
        private void SetMorePayOrderInfo()
        {
            _stopwatch.Start();
            RefreshOrderData();
            ShowMemberAssetsBalance();
            ShowCurrentMemberCoupons();
            _logger.Info($"初始化更多结账界面（包括会员资产接口调用）耗时：{_stopwatch.ElapsedMilliseconds}");
            _stopwatch.Stop();
            _stopwatch.Reset();
        }

        /// <summary>
        /// Both events hand in a ready-made element that becomes the current sub-dialog.
        /// </summary>
        private void PayRegisterSuccess( FrameworkElement obj ) => MoreSubPopView = obj;

        private void ExitMorepayMemberRechage( FrameworkElement obj ) => MoreSubPopView = obj;

        private void OnInPayment() { }

        /// <summary>
        /// The trade number is saved before anything else, so it is recorded even when later steps
        /// return early or fail. The paid amount comes from total_fee, converted with ToInt(0) and
        /// then FenToYuan.
        /// </summary>
        public void OnPaymentSuccess( ResponsePay responsePay )
        {
            OrderVM.SaveOutTradeNo( responsePay );
            var payQueryResult = new PayQueryResult
            {
                ChannelTradeNo = responsePay.channel_trade_no ,
                ChannelOrderNo = responsePay.channel_order_no ,
                MerchantTradeNo = responsePay.pay_trace ,
                TradeStatus = ChannelTradeStatus.Success ,
                Amount = responsePay.total_fee.ToInt( 0 ).FenToYuan()
            };
            try
            {
                _logger.Info($"检测到订单移动支付成功，交易号：{payQueryResult.MerchantTradeNo}，开始执行支付成功处理");
                // An empty order means the order was already finished elsewhere, so the callback
                // is only logged.
                if( OrderVM.IsEmptyOrder )
                {
                    _logger.Info( $"检测到订单移动支付成功，交易号：{payQueryResult.MerchantTradeNo}，但当前订单为空，可能已手动核销了该订单，此处不需再处理" );
                    return;
                }

                PosOrder posOrder = OrderVM.CurrentEntireOrder.OrderInfo;
                if( posOrder == null )
                {
                    ExceptionHandler.ErrorAndNotify( $"订单支付成功，但数据库找不到该订单，当前交易号：{payQueryResult.MerchantTradeNo}，完整订单信息：{OrderVM.CurrentEntireOrder.ToJson()}" );
                    return;
                }
                // Offline orders are marked as verified and other orders as unverified.
                posOrder.VerificationStatus = responsePay.IsOfflineOrder ? OrderVerificationStatus.Verificationed : OrderVerificationStatus.Unverified;
                // endCurrentProcess is false here. If this call throws, the error is reported and
                // the completion hook is not signalled.
                FinishOrderSuccessOnMobilePay( posOrder , payQueryResult , false, out var finishedOrder );
            }
            catch( Exception ex )
            {
                // On failure the error is logged with the full order JSON, the cashier is notified
                // and the mask is closed, and the completion hook is skipped.
                _logger.Error( ex , $"支付成功处理异常：{ex.Message}，完整订单信息：{OrderVM.CurrentEntireOrder.ToJson()}" );
                ExceptionHandler.ErrorAndNotify( $"支付成功处理异常：{ex.Message}，交易号：{payQueryResult.MerchantTradeNo}" );
                _navManager.CloseMask("MaskHost");
                return;
            }
            OrderVM.OnOrderSuccessComplete();
            _navManager.CloseMask("MaskHost");
        }

        /// <summary>
        /// 设置学校缺省支付为成功，并完成订单
        /// </summary>
        public void SetSchoolPayOfflineSuccess()
        {
            var currentEntireOrder = OrderVM.CurrentEntireOrder;
            var schoolPay = currentEntireOrder.OrderPays.Where(o => o.PaymentMethod == MiveDorPaymentMethod.SchoolPay).FirstOrDefault();
            schoolPay.Status = (int)PayStatus.Paid;
            currentEntireOrder.OrderInfo.VerificationStatus = OrderVerificationStatus.Verificationed;
            OrderVM.FinishOrderSuccess( true );
            OrderVM.OnOrderSuccessComplete();
        }

        /// <summary>
        /// Returns false, with finishedOrder null, when the order is already PaySucceed, so a
        /// repeated success callback does not finish the order twice. Otherwise it marks the first
        /// mobile payment on the order as successful and finishes the order.
        /// </summary>
        private bool FinishOrderSuccessOnMobilePay( PosOrder posOrder , PayQueryResult payQueryResult , bool endCurrentProcess , out EntireOrder finishedOrder )
        {
            finishedOrder = null;
            if( posOrder == null )
            {
                ExceptionHandler.ErrorAndNotify( $"检查到订单[{posOrder.Orderno}]支付成功，但找不到该订单，完整订单信息：{OrderVM.CurrentEntireOrder.ToJson()}" );
                return false;
            }

            if( posOrder.Paymentstatus == TradeStatus.PaySucceed )
            {
                _logger.Info( $"检测到订单[{posOrder.Orderno}]移动支付成功，但当前订单状态为已支付，此处不需再处理" );
                return false;
            }
            PosOrderPay orderPay = OrderVM.CurrentEntireOrder.OrderPays.Find( o => PayHelper.IsMobilePay( o.PaymentMethod ) );
            OrderVM.SetMobilePaySuccess( OrderVM.CurrentEntireOrder.OrderInfo,orderPay,  payQueryResult );

            finishedOrder = OrderVM.FinishOrderSuccess( endCurrentProcess );
            return true;
        }


        /// <summary>
        /// Records the trade number, then removes the failed mobile payment matched by pay_trace.
        /// The false argument is passed through as is.
        /// </summary>
        public void OnPaymentFail( ResponsePay response )
        {
            OrderVM.SaveOutTradeNo( response );
            OrderVM.DeleteFailedMobilePay( response.pay_trace, false );
        }
        private void OnPaymentTimeout() { }
        private void OnUnAnswer() { }

        /// <summary>
        /// 检查订单是否已完全支付，如果是则完成订单，否则什么也不做
        /// </summary>
        public void FinishOrderIfFullyPaid( MiveDorPaymentMethod paymentMethod, bool isComposePay = false)
        {
            // FinishOrderSuccess(true) runs first, then MemberLogOutEvent clears the member
            // session, then the result screen is prepared.
            if( OrderVM.IsFullyPaid )
            {
                try 
                {
                    EntireOrder _finishedOrder = OrderVM.FinishOrderSuccess( true );
                  
                    _eventAggregator.GetEvent<MemberLogOutEvent>().Publish();

                    OnOrderFinished( _finishedOrder, paymentMethod);
                }
                catch( PaymentException ex )
                {
                    //储值余额不足特殊处理
                    var orderPayId = ex.OrderPayId.ToLong();
                    OrderVM.DeletePaymentById( orderPayId );                         
                    
                    _logger.Info( $"由于[{ex.PaymentMethod.GetDescription()}]支付方式在过程中出错，已回滚该支付，该流水ID：{orderPayId}" );
                    if( ex.PaymentMethod == MiveDorPaymentMethod.MemberCard)
                    {
                        ShowRechargeGuideWindow(ex.Message);
                    }
                    else
                    {
                        Toast.Show( ex.GetFriendlyMessage(), MessageBoxImage.None );
                    }
                }
            }
        }


        /// <summary>
        /// The prompt view model receives this instance, and the dialog opens as a topmost masked
        /// dialog.
        /// </summary>
        private void ShowRechargeGuideWindow(string message)
        {
            MemberBalanceInsufficientPromptViewModel memberBalanceInsufficientPromptViewModel = new MemberBalanceInsufficientPromptViewModel(this);
            memberBalanceInsufficientPromptViewModel.Message = message;
            WindowManager.ShowDialogTopmostMask<MemberBalanceInsufficientPromptView>( memberBalanceInsufficientPromptViewModel);
        }

        /// <summary>
        /// 订单完成（完全支付）之后的动作
        /// </summary>
        /// <param name="finishedOrder"></param>
        private void OnOrderFinished( EntireOrder finishedOrder, MiveDorPaymentMethod paymentMethod)
        {
            // The completion view is closed before the result is published, whichever branch runs.
            _containerProvider.Resolve<IOrderCompletionManager>().CloseView();
            // A count other than one, including zero, takes the multi-pay branch, which lists each
            // successful payment with its PaidAmount.
            if( finishedOrder.SuccessfulOrderPays.Count == 1 )
            {
                //非支票直接跳转到成功界面
                bool isCheck = finishedOrder.SuccessfulOrderPays.Exists( o => o.No == "02" );
                // When the single payment has No "02", no result object is set.
                if(!isCheck)
                {
                    string title = finishedOrder.SuccessfulOrderPays[0].Name;
                    PayResultObject resultObject = new PayResultObject()
                    {
                        PayResultItems = new ObservableCollection<PayResultItem>()
                        {
                            new PayResultItem()
                            {
                                // For member orders the shown amount adds back the first card-pay
                                // discount. Example: receivable 90 with a 10 card discount shows
                                // 100. When there is no such discount, 0 is added.
                                Amount = finishedOrder.OrderInfo.Ismember > 0 ? finishedOrder.OrderInfo.ActualReceivable + (finishedOrder.OrderDiscount.FirstOrDefault(o => o.PreferentialType == PreferentialType.CardPayDiscount)?.DiscountAmount ?? 0.00M) : finishedOrder.OrderInfo.ActualReceivable,
                                Title = title,
                            }
                        }
                    };
                    _payResult.SetPayResult( resultObject );
                    return;
                }              
            }
            else
            {
                // 如果是多种支付方式
                PayResultObject obj = new PayResultObject();

                obj.PayResultItems = new ObservableCollection<PayResultItem>();

                foreach( PosOrderPay it in finishedOrder.SuccessfulOrderPays )
                {
                    obj.PayResultItems.Add( new PayResultItem { Title = it.Name, Amount = it.PaidAmount } );
                }

                _payResult.SetPayResult( obj );
            }
        }




        /// <summary>
        /// 刷新界面上的更多支付列表
        /// </summary>
        /// <param name="orderPays"></param>
        private void RefreshOtherPayUI( List<PosOrderPay> orderPays )
        {
            var payExisted = orderPays.FindAll(o => o.PaymentMethod == MiveDorPaymentMethod.OtherPay);
            var uiDeleted = _otherPayItems.FindAll(o => !orderPays.Exists(pay => pay.PayNo == o.PayNo));

            if( uiDeleted.Any())
            {
                uiDeleted.ForEach( toDelete => DeleteOnOtherPayUI( toDelete ) );
            }
        }

        #region 其他支付
        public decimal OtherPayAmount
        {
            get => _otherPayAmount;
            set
            {
                if( _otherPayAmount == value )
                    return;
                _otherPayAmount = value;
                OnPropertyChanged( nameof( OtherPayAmount ) );
            }
        }

        /// <summary>
        /// 在界面移除
        /// </summary>
        /// <param name="otherPayMethod"></param>
        private void DeleteOnOtherPayUI( OtherPayMethod otherPayMethod )
        {
            InvocationHelper.DispatchInUiThread( () =>
            {
                otherPayPanel.Children.Remove( otherPayMethod );
                _otherPayItems.Remove( otherPayMethod );
            } );
        }
        #endregion

        #region 优惠券
        public UniformGrid MemberCouponPanel
        {
            get => _memberCouponPanel;
            set
            {
                if (Equals( _memberCouponPanel, value )) return;
                _memberCouponPanel = value;
                OnPropertyChanged( nameof( MemberCouponPanel ) );
            }
        }

        public bool IsShowCouponCount
        {
            get => _isShowCouponCount;
            set
            {
                if (_isShowCouponCount == value) return;
                _isShowCouponCount = value;
                OnPropertyChanged( nameof( IsShowCouponCount ) );
            }
        }

        public List<CustomToggleButton> couponElements = new List<CustomToggleButton>();

        public MemberCouponItem CurMemberCouponItem
        {
            get => _curMemberCouponItem;
            set
            {
                if (Equals( _curMemberCouponItem, value )) return;
                _curMemberCouponItem = value;
                OnPropertyChanged( nameof( CurMemberCouponItem ) );
            }
        }


        /// <summary>
        /// 显示会员优惠券
        /// </summary>
        public void ShowCurrentMemberCoupons()
        {
            _memberCoupons = null;
            MemberCouponsSum = 0;
            if (CurOrderMemberInfo != null && CurOrderMemberInfo.id>0 )
            {
                // The query runs through the loading executor with a callback, which filters the
                // loaded list again. The filtering below uses the list as it stands when this
                // method continues.
                _loadingShowExecutor.ExecuteFuncAsync( () => this._couponApi.GetMemberNotUsedCoupons( CurOrderMemberInfo.id,-1 ), result =>
                {
                    if( !result.Success )
                    {
                        ShowToast(result.ErrorMessage);
                        return;
                    }
                    // A null payload becomes an empty list. The sum is taken before status and
                    // store filtering.
                    _memberCoupons = result.Data ?? new List<MemberCouponItem>();
                    MemberCouponsSum = _memberCoupons.Count;

                    _memberCoupons.RemoveAll(o => o.mcStatus == AvailabilityStatus.NoUse);
                    // A coupon with a store list is kept only when that list contains the current
                    // store. Example: stores A and B with current store C removes it. A null store
                    // list keeps the coupon.
                    _memberCoupons.RemoveAll( o => o.couponStoreList != null && !o.couponStoreList.Any( a => a.storeId == ShareData.StoreId.ToString() ) );
                    FilterCoupons( _memberCoupons.AdaptClone(), true );
                } , -1 );
            }
            _logger.Info($"获取会员券数量：{_memberCoupons?.Count}");
            _memberCoupons = _memberCoupons ?? new List<MemberCouponItem>(); //初始化空值
            FilterCoupons( _memberCoupons.AdaptClone(), true );
        }

        /// <summary>
        /// 刷新优惠券列表和过滤条件
        /// </summary>
        public void RefreshCouponList()
        {
            if( CurOrderMemberInfo == null || _memberCoupons == null )
            {
                _memberCoupons         = null;
                MemberCouponsFilter     = null;
                _eventAggregator.GetEvent<SetCouponQuantityEvent>().Publish( 0 );
                return;
            }

            var copy = _memberCoupons.AdaptClone();
            FilterCoupons( copy, true );
        }

        /// <summary>
        /// Items the user has already checked keep their IsEnabled state. The others are
        /// re-evaluated against the member and the current order, and their reason text is stored.
        /// With checkAvailable false, no item is re-evaluated and only items already disabled are
        /// removed. The published count equals the items left.
        /// </summary>
        private void FilterCoupons( List<MemberCouponItem> couponItems, bool checkAvailable = true )
        {
            if( couponItems == null )
            {
                _eventAggregator.GetEvent<SetCouponQuantityEvent>().Publish( 0 );
                return;
            }

            couponItems.ForEach( item => { if( checkAvailable && !item.IsChecked ) { BoolResult result = CouponApplyHelper.CanCouponUse( item, CurOrderMemberInfo, GetEntireOrder ); item.IsEnabled = result.Success; item.DisplayReason = result.ErrorMessage; } } );
            couponItems.RemoveAll( o => !o.IsEnabled );

            MemberCouponsFilter = couponItems;
            _eventAggregator.GetEvent<SetCouponQuantityEvent>().Publish( couponItems.Count );
        }

        /// <summary>
        /// 抖音券专用 撤销抖音券核销
        /// </summary>
        public void RevokeDouYinCouponAsync(string couponNo)
        {
           _logger.Info( $"准备撤销抖音券，相应的普通优惠券号：{couponNo}" );
           _loadingShowExecutor.ExecuteActionResultAsync( () =>
           {
               _douyinCouponApi.Revoke( couponNo );
           } , result => {
               if( !result.Success )
               {
                   _logger.Info( $"抖音券[普通优惠券号={couponNo}]撤销核销失败" );
                   ShowToast( result.ErrorMessage );
                   return;
               }
               _logger.Info($"抖音券[普通优惠券号={couponNo}]撤销核销成功");
            } , -1 );
        }

        /// <summary>
        /// The new member argument is not read; the preview is rebuilt from the order's current
        /// member.
        /// </summary>
        public void OnMemberAssetsChanged( QueryMemberModel newMemberInfo )
        {
            ShowMemberAssetsBalance();
        }

        /// <summary>
        /// Applies deltas to the cached member only when the id matches the order member and is
        /// positive. Example: balance 100 with changeAmount 50 becomes 150. Changes for other
        /// members are ignored.
        /// </summary>
        public void OnMemberAssetsChanged( long memberId , decimal changeAmount , decimal changePoint )
        {
            if( CurOrderMemberInfo != null && memberId > 0 && memberId == CurOrderMemberInfo.id )
            {
                CurOrderMemberInfo.balanceAmount += changeAmount;
                CurOrderMemberInfo.point         += changePoint;

                ShowMemberAssetsBalance();
            }
        }

        /// <summary>
        /// The member-info view model is bound to the order member and wired to
        /// OnMemberAssetsChanged, so recharges update this screen's preview. The recharge popup is
        /// then shown in MoreSubPopView, and its exit action closes it.
        /// </summary>
        public void MemberRecharge()
        {
            var viewModel = GlobalContainer.Resolve<MemberInfoViewModel>();
            viewModel.MemberInfo = OrderViewModel.Instance.CurMemberInfo;
            viewModel.OnMemberAssetsChanged += OnMemberAssetsChanged;

            var memberVm = GlobalContainer.Resolve<MemberRechargeViewModel>();
            memberVm.OnInitialized( viewModel );

            var view = new MemberRechargePopupView();
            view.DataContext = memberVm;
            view.ExitRechargeAction = () =>
            {
                ExitRecharge();
            };
            MoreSubPopView = view;
        }

        public void ExitRecharge()
        {
            MoreSubPopView = null;

        }


        private bool _isShowStoreCardPay;
        private bool _isShowExchangedAmount = true;
        private int                     _beforePointValue;
        private decimal                 _beforePointAmount;
        private int                     _afterPointValue;
        private decimal                 _totalBalanceAmount;
        private bool                    _errorValidation;
        private decimal                 _pointPaidAmount;
        private decimal                 _exchangedAmount;
        private decimal _afterPointAmount;

        /// <summary>
        /// 支付金额填的是字符串
        /// </summary>
        private string _exchangedAmountStr;

        private decimal _maxPointAmount;


        #endregion


        private decimal _otherPayAmount;

        #region 订单支付完成
        private Stopwatch           _stopwatch;
        /// <summary>
        /// Password-free limit. It is rewritten on every read of AllowNoPasswordPay, so it is only
        /// current right after that property is read.
        /// </summary>
        private decimal             UpFreeAmount;              // 小于设置的免密支付金额，则免密

        #endregion

        #region 页面切换事件

        /// <summary>
        /// 页面跳转
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedTo( NavigationContext navigationContext )
        {
            // The order data is refreshed before handlers are attached, so the screen shows
            // current values on arrival. The order handler is removed before it is added, which
            // keeps a single subscription across repeated visits.
            SetMorePayOrderInfo();
            OrderVM.OnOrderDataChanged -= OrderVM_OnOrderDataChanged;
            OrderVM.OnOrderDataChanged += OrderVM_OnOrderDataChanged;
            // Payment service handlers are added on each visit and removed in OnNavigatedFrom; the
            // two must stay paired.
            _paymentService.InPaymentEvent +=  OnInPayment ;
            _paymentService.SuccessEvent +=  OnPaymentSuccess ;
            _paymentService.PayFailEvent +=  OnPaymentFail ;
            _paymentService.TimeOutEvent +=  OnPaymentTimeout ;
            _paymentService.UnAnswerEvent +=    OnUnAnswer;
        }
        /// <summary>
        /// 是否可以再次进入当前页面
        /// </summary>
        /// <param name="navigationContext"></param>
        /// <returns></returns>
        public bool IsNavigationTarget( NavigationContext navigationContext ) { return true; }
        /// <summary>
        /// 离开页面
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedFrom( NavigationContext navigationContext )
        {
            // The order-data handler is re-attached in OnNavigatedTo, so this view follows order
            // changes again when it comes back.
            OrderVM.OnOrderDataChanged -= OrderVM_OnOrderDataChanged;
            _paymentService.InPaymentEvent -= OnInPayment;
            _paymentService.SuccessEvent -= OnPaymentSuccess;
            _paymentService.PayFailEvent -= OnPaymentFail;
            _paymentService.TimeOutEvent -= OnPaymentTimeout;
            _paymentService.UnAnswerEvent -= OnUnAnswer;
        }

        #endregion


        private void OrderVM_OnOrderDataChanged( EntireOrder newEntireOrder ) => RefreshOrderData();
        /// <summary>
        /// Requires OrderVM.CurrentEntireOrder to be non-null. Amounts are copied first, then
        /// member-card display entries are built with masked member identity, and finally assets
        /// and coupons are re-evaluated because coupon availability depends on the updated order.
        /// </summary>
        private void RefreshOrderData()
        {
            _entireOrder       = OrderVM.CurrentEntireOrder;
            UnreceivedAmount   = _entireOrder.UnreceivedAmount;
            ChangeAmount       = _entireOrder.ChangeAmount;
            IsNormalPriceAmountEnabled = Pos.Instance.Data.IsNormalPriceAmountEnabled;
            NormalPriceAmount = SaleOrderHelper.ComputeNormalPriceAmount(_entireOrder.OrderItems);

            CashAmount         = _entireOrder.CashPaidAmount;
            MobilePay          = _entireOrder.MobilePaidAmount;
            CouponPayAmount    = _entireOrder.CouponPaidAmount;
            StoreCardPay       = _entireOrder.MemberCardPaidAmount;

            PointPaidAmount    = _entireOrder.PointPaidAmount;
            OtherPayAmount     = _entireOrder.OtherPayAmount;

            RefreshOtherPayUI( _entireOrder.OrderPays );
            var mcParams = _entireOrder.OrderPays.FindAll(o => o.PaymentMethod == MiveDorPaymentMethod.MemberCard);

            var payDisplayItems = mcParams.Select(o =>
            {
                string maskMemberMobileNo = MemberDataHelper.MaskMemberIdentityAuto(o.MemberMobileNo , o.MemberNo, o.MemberName);

                return new PayDisplayItem
                {
                    Id = o.Id,
                    DisplayName = MiveDorPaymentMethod.MemberCard.GetDescription() +" "+ maskMemberMobileNo,
                    Amount = o.Amount.RoundAmount()
                };
            } );

            this.PayDisplayItems = new ObservableCollection<PayDisplayItem>( payDisplayItems );

            ShowMemberAssetsBalance();
            RefreshCouponList();
        }

        /// <summary>
        /// Leaving the screen is blocked once any amount has been received. A tip explains why, and
        /// false tells the caller not to navigate back.
        /// </summary>
        public override bool ReturnValidation()
        {
            if (this._entireOrder.ReceivedAmount > 0)
            {
                var tipView = new TipView("已存在支付信息，不允许退出", 400);
                Pos.Instance.LoadSubTipContent(tipView);
                return false;

            }
            return true;
        }

        #region 其他支付和会员信息订单

        /// <summary>
        /// 显示在其他支付界面的支付方式
        /// </summary>
        private List<PosPayMode> otherPayModes;
        private List<Tuple<string, string>> _payMethodSignNames;

        /// <summary>
        /// Panel holding the other-pay controls. The view must set it before any removal runs.
        /// </summary>
        public UniformGrid otherPayPanel;
        /// <summary>
        /// Other-pay controls currently shown, matched against order payments by PayNo.
        /// </summary>
        List<OtherPayMethod> _otherPayItems = new List<OtherPayMethod>();

        #endregion


        #region 会员优惠券和抹零

        Action<bool, string, decimal> otherPayModeCallBack;

        private UniformGrid _memberCouponPanel;
        private bool _isShowCouponCount = true;

        private MemberCouponItem _curMemberCouponItem;

        readonly decimal                couponListCount;


        #endregion
    }
}
