/*
 * Drives the quick-collect payment screen. Each time it is navigated to, it builds the list of
 * payment options from the configured pay methods, labels them with shortcut text, and binds their
 * hotkeys to the view. It also clears the amount box and focuses it. Pressing Enter runs
 * PerformInputEnterCmd, which validates the amount and the checked option and generates a quick
 * order. Cash and Boss are then settled here; other methods are handed to PayHomeViewModel and
 * PayCommandManager. OnNavigatedTo must run before the hotkey methods and UnRegisterHotHey,
 * because it sets _hotKeyMapping, _currentControl and PaymentOptions. The static _receivableMoney
 * carries the amount across a member-login detour.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System.Collections.ObjectModel;
using MiveDor.Cashier.Core;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Client.Business.HotKey;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.ViewModels.Pay.Home;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Client.Views.MemberView.New;
using MiveDor.Cashier.Client.Views.MemberView.New.RegisterLogin;
using MiveDor.Cashier.Client.Views.Pay.Quick;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.Pay.Item;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.SaleOrder;
using MiveDor.Cashier.Service.Pay;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.Common.Toast;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Interfaces.HotKey;
using MiveDor.Cashier.Service.Member;



namespace MiveDor.Cashier.Client.ViewModels.Pay.Quick
{
    /// <summary>
    /// 快速收款主窗口
    /// </summary>
    public class QuickMainViewModel : MiveDorViewModelBase, INavigationAware, IHotKey
    {
        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly NavManager _navManager;
        private PayHomeViewModel _payHomeViewModel;
        private HandyControl.Controls.TextBox _textBox;
        private DelegateCommand inputEnterCmd;

        public ICommand InputEnterCmd
        {
            // Created on first access and reused afterwards, so every binding shares the same
            // command instance.
            get { return inputEnterCmd ?? (inputEnterCmd = new DelegateCommand(PerformInputEnterCmd)); }
        }



        private readonly IMemberPayValidate _memberPayValidate;
        private string giveChange;

        public string GiveChange
        {
            get { return giveChange; }
            set
            {
                // Ordinal comparison returns early, so assigning an identical string raises no
                // change notification.
                if (string.Equals(giveChange, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref giveChange, value);
            }
        }

        private string inputCashMoney;
        private readonly MorePayViewModel _morePayViewModel;

        

        /// <summary>
        /// Only stores dependencies. The view, payment options and hotkeys are set up later, in
        /// OnNavigatedTo.
        /// </summary>
        public QuickMainViewModel(IRegionManager regionManager, IEventAggregator eventAggregator,
            PayHomeViewModel payHomeViewModel, MorePayViewModel morePayViewModel, PayCommandManager payCommandManager,
            PaymentOptionsService paymentOptionsService, IMemberPayValidate memberPayValidate,
            IPayResult payResult, NavManager navManager)
            : base(regionManager)
        {
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _payHomeViewModel = payHomeViewModel;
            _morePayViewModel = morePayViewModel;
            _navManager = navManager;
            _payCommandManager = payCommandManager;
            _paymentOptionsService = paymentOptionsService;
            _memberPayValidate = memberPayValidate;
            _payResult = payResult;
        }

        

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism reuses this existing instance for every navigation to the view
            // instead of creating a new one.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Reverts the title background that OnNavigatedTo set, empties the amount, and removes
            // the key bindings from the view captured in _currentControl.
            _eventAggregator.GetEvent<PayTitleBackgroundChangedEvent>().Publish("#FFFFFF");
            InputCashMoney = string.Empty;
            UnRegisterHotHey();
        }
        #region 绑定支付的热键
        /// <summary>
        /// 显示常用热键
        /// </summary>
        private void ShowCommUseHotKey()
        {
            // When shortcut display is on, every option whose method is in _hotKeyMapping gets its
            // key text from the stored hotkey rows, and unmapped options get an empty label. This
            // needs _hotKeyMapping and PaymentOptions to be set already. It is also the handler
            // for ShowCommUseHotKeyEvent, so it can rerun while the screen is open.
            var GetCommUsedHotkeys = GlobalContainer.Resolve<UserService>().IsShowShortcutKey();
            if (GetCommUsedHotkeys) //是否显示常用热键
            {
                var _hotkeyDal = new EntityBaseDAL<pos_hotkey_new>();
                var hotkeys = _hotkeyDal.GetAll();
                foreach (var option in PaymentOptions)
                {
                    if (_hotKeyMapping.TryGetValue(option.PaymentMethod, out var value))
                    {
                        option.ShortcutKey = HotKeyManager.GetHotKeyStr(hotkeys, value);
                    }
                    else
                    {
                        option.ShortcutKey = "";
                    }
                }
            }
            else
            {
                //设置字符为空值
                foreach (var variable in PaymentOptions)
                {
                    variable.ShortcutKey = "";
                }
            }
        }
        #endregion
        /// <summary>
        /// Null until the first OnNavigatedTo. Only methods listed here get a shortcut label or a
        /// key binding.
        /// </summary>
        Dictionary<MiveDor.Cashier.Model.Enums.MiveDorPaymentMethod, MivedorHotKeyType> _hotKeyMapping = default;
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Five methods are mapped. N1 and Boss have no entry, so they get no label or key
            // binding.
            _hotKeyMapping = new Dictionary<MiveDorPaymentMethod, MivedorHotKeyType>()
            {
                { MiveDorPaymentMethod.CashPay,MivedorHotKeyType.QuickCash},
                    { MiveDorPaymentMethod.ScanCodePay ,MivedorHotKeyType.QuickScan},
                    { MiveDorPaymentMethod.QRCodeShow ,MivedorHotKeyType.QuickQrCode},
                    { MiveDorPaymentMethod.MemberPay ,MivedorHotKeyType.QuickMember},
                    { MiveDorPaymentMethod.schoolPay ,MivedorHotKeyType.QuickSchool}
            };
            // Captured so RegisterHotHey can attach bindings to this control and UnRegisterHotHey
            // can clear them later.
            _currentControl = GetView<QuickMainView>("PayMain");

            _eventAggregator.GetEvent<PayTitleChangedEvent>().Publish("快速收银");
            _eventAggregator.GetEvent<PayTitleBackgroundChangedEvent>().Publish("#E5ECF7");
            // The active QuickMainView in the PayMain region gives access to the amount text box.
            // If no such view is active, the box is neither cleared nor focused, and _textBox
            // keeps its previous value.
            var view = _regionManager.Regions["PayMain"].ActiveViews.OfType<QuickMainView>()
                .FirstOrDefault();
            
            _eventAggregator.GetEvent<ShowCommUseHotKeyEvent>().Subscribe(ShowCommUseHotKey);
            if (view != null)
            {
                view.textbox.Text = string.Empty;
                _textBox = view.textbox;
                SetFocusOnTextBox();
            }

            // With no pay methods the method returns here, leaving PaymentOptions unchanged and
            // skipping shortcut labels, hotkey binding, member-pay resume and offline adjustment.
            var payPropertys = new PayConfigService().GetMiveDorAllPayMethods();
            if (payPropertys.Any() == false) { return; }
            // Combine is filtered out before Select, so the index counts only the remaining
            // methods. For example, [Combine, Cash, Scan] becomes [Cash, Scan], and Cash (index 0)
            // starts checked.
            PaymentOptions =
                new ObservableCollection<PaymentOption>(payPropertys.Where(o => o.MiveDorPayType != MiveDorPaymentMethod.Combine)
                    .Select((payType, i) =>
                        new PaymentOption
                        {
                            IsChecked = i == 0,
                            Content = payType.Pmname,
                            Tag = _paymentOptionsService.GetPayTypeTag(payType),
                            PaymentMethod = payType.MiveDorPayType,
                            CommandParameter = payType
                        }
                    ));
            ShowCommUseHotKey();

            //绑定支付的热键
            RegisterHotHey();
            // Resumes a member payment. The amount saved by PerformInputEnterCmd is restored into
            // the box, the static field is reset, only the MemberPay option is checked, and the
            // Enter logic runs again. If no member is logged in yet, that run prompts again.
            if (navigationContext.Parameters.ContainsKey("IsMemberPay"))
            {
                InputCashMoney = _receivableMoney.ToString();
                _receivableMoney = default;
                foreach (var payment in PaymentOptions)
                {
                    var paypos = payment.CommandParameter as MiveDorPosPayMode;
                    if (paypos != null && paypos.MiveDorPayType == MiveDorPaymentMethod.MemberPay)
                    {
                        payment.IsChecked = true;
                    }
                    else
                    {
                        payment.IsChecked = false;
                    }
                }
                PerformInputEnterCmd();
            }

            // Runs after the member-pay resume and overrides its selection. Offline, only
            // QRCodeShow is checked, and ScanCodePay, MemberPay and N1 are flagged IsOnlinePay. If
            // there is no QRCodeShow option, nothing is checked and Enter shows the choose-payment
            // toast.
            if (GlobalData.Instance.IsOnline == false)
            {
                foreach (var option in PaymentOptions)
                {
                    switch (option.PaymentMethod)
                    {
                        case MiveDorPaymentMethod.CashPay:
                            option.IsChecked = false;
                            break;
                        case MiveDorPaymentMethod.ScanCodePay:
                        case MiveDorPaymentMethod.MemberPay:
                        case MiveDorPaymentMethod.N1:
                            option.IsOnlinePay = true;
                            option.IsChecked = false;
                            break;
                        case MiveDorPaymentMethod.QRCodeShow:
                            option.IsChecked = true;
                            break;
                        default:
                            option.IsChecked = false;
                            break;
                    }
                }
            }
        }

        private void SelectOption(PaymentOption option)
        {
            // Works like a radio group. Picking an already checked option does nothing; otherwise
            // all options are unchecked before this one is checked.
            if (option.IsChecked)
            {
                return;
            }

            foreach (var paymentOption in PaymentOptions)
            {
                paymentOption.IsChecked = false;
            }
            
            option.IsChecked = true;
        }

        private void SetFocusOnTextBox()
        {
            // Deferred to ContextIdle priority so focus and caret placement happen after pending
            // layout work. The caret goes to the end of any existing text.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _textBox.Focus();
                _textBox.CaretIndex = _textBox.Text.Length;
            }), DispatcherPriority.ContextIdle);
        }

        public string InputCashMoney
        {
            get { return inputCashMoney; }
            set
            {
                if (string.Equals(inputCashMoney, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref inputCashMoney, value);
                // Every amount change also raises PaymentOptions, so bindings on the option list
                // refresh whenever the amount changes.
                this.OnPropertyChanged("PaymentOptions");
            }
        }

        ObservableCollection<PaymentOption> paymentOptions;

        public ObservableCollection<PaymentOption> PaymentOptions
        {
            get { return this.paymentOptions; }
            set
            {
                // ObservableCollection uses reference equality here, so only a different
                // collection instance triggers notification.
                if (object.Equals(this.paymentOptions, value))
                    return;
                this.paymentOptions = value;
                this.OnPropertyChanged("PaymentOptions");
                this.OnPropertyChanged("PaymentOptions");
            }
        }

        private readonly PayCommandManager _payCommandManager;
         
        private readonly PaymentOptionsService _paymentOptionsService;
        
         
          

        /// <summary>
        /// Checks run in a fixed order: non-empty text, parsed amount above zero,
        /// PriceHelper.CheckAmount, then a checked option. Only after these pass, and after member
        /// checks for MemberPay, is the quick order generated, so a failed check leaves no order
        /// behind.
        /// </summary>
        private void PerformInputEnterCmd()
        {
            if (string.IsNullOrEmpty(InputCashMoney))
            {
                Toast.Show("请输入收款金额");
                return;
            }
            
                var amount = PriceHelper.EnsureAmount(InputCashMoney);
            if (amount <= 0)
            {
                // Unlike the empty-input case, a zero or negative amount throws a ServiceException
                // instead of showing a toast.
                throw new ServiceException("快速收款金额必须大于0");
            }

            PriceHelper.CheckAmount(amount);

            // The null-conditional covers PaymentOptions never having been loaded; the user then
            // sees the same toast as when nothing is checked.
            var paymentOption = PaymentOptions?.FirstOrDefault(p => p.IsChecked);
            if (paymentOption == null)
            {
                Toast.Show("请选择支付方式");
                return;
            }
            if (paymentOption.PaymentMethod == MiveDorPaymentMethod.MemberPay)
            {
                if (OrderViewModel.Instance.CurMemberInfo == null)
                {
                    // With no member logged in, nothing is ordered. On confirm, the amount is kept
                    // in the static field, the mask is closed, and login opens either in the 3.0
                    // member views or through PayHomeViewModel. Cancelling simply returns.
                    var message = XMessageBox.ShowMiveDorYesCancel("会员未登录，是否登录会员", "操作提示", "确定", "取消");
                    if (message.HasValue && message == true)
                    {
                        _receivableMoney = amount;
                        _navManager.CloseMask("MaskHost");
                        //新旧页面切换
                        if (GlobalObject.SaleConfig.BusinessVersion == MiveDor.Cashier.Infrastructure.Model.BusinessVersion.Version3_0)
                        {
                            // Marks the login as coming from FreshPay. This parameter goes only to
                            // MemberTabView; FreshMemberMainView is navigated with none.
                            var navigationParameters = new Prism.Regions.NavigationParameters()
                            {
                                {"MemberOriginal",Model.Enums.MemberSource.FreshPay }
                            };
                            _navManager.RequestNavigate<FreshMemberMainView>("MaskHost", null);
                            _navManager.RequestNavigate<MemberTabView>("FreshMemberMain", navigationParameters);
                        }
                        else
                            _payHomeViewModel.MemberLogin(MemberSource.FreshPay);
                    }
                    return;
                }

                // A false result aborts before GenerateQuickOrder, so a rejected member payment
                // creates no order.
                if (!_memberPayValidate.Validate(OrderViewModel.Instance.CurMemberInfo, amount))
                {
                    return;
                }
            }

            OrderViewModel.Instance.GenerateQuickOrder(amount);

            // Cash and Boss settle immediately using the method's Pmsign code, and the mask is
            // closed. Only Boss then publishes a one-line pay result with the amount and method
            // name.
            if (paymentOption.PaymentMethod == MiveDorPaymentMethod.CashPay
                || paymentOption.PaymentMethod == MiveDorPaymentMethod.Boss)
            {
                var payCode = (paymentOption.CommandParameter as MiveDorPosPayMode).Pmsign;
                OrderViewModel.Instance.QuickOrderCashPay(amount, payCode);

                _navManager.CloseMask("MaskHost");
                //show pay result
                if (paymentOption.PaymentMethod == MiveDorPaymentMethod.Boss)
                {
                    var paytype = paymentOption.CommandParameter as MiveDorPosPayMode;
                    var payResultObject = new PayResultObject()
                    {
                        PayResultItems = new ObservableCollection<PayResultItem>
                        {
                            new PayResultItem()
                            {
                                Amount = amount,
                                Title = paytype.Pmname
                            }
                        }
                    };
                    _payResult.SetPayResult(payResultObject);
                }
                return;
            }

            // For the remaining methods, the amount is handed to PayHomeViewModel before the
            // matching PayCommandManager command runs, so that command sees the new receivable. N1
            // is routed to N7Cmd.
            _payHomeViewModel.ReceivableMoney = amount;
            switch (paymentOption.PaymentMethod)
            {
                case MiveDorPaymentMethod.ScanCodePay:
                    _payCommandManager.ScanCmd.Execute(null);
                    break;
                case MiveDorPaymentMethod.MemberPay:
                    _payCommandManager.MemberCmd.Execute(null);
                    break;
                case MiveDorPaymentMethod.QRCodeShow:
                    _payCommandManager.QRCodeCmd.Execute(null);
                    break;
                case MiveDorPaymentMethod.N1:
                    _payCommandManager.N7Cmd.Execute(null);
                    break;
                case MiveDorPaymentMethod.schoolPay:
                    _payCommandManager.SchoolCmd.Execute(null);
                    break;
            }
        }
        /// <summary>
        /// 反注册热键
        /// </summary>
        public void UnRegisterHotHey()
        {
            // Clears every input binding on the captured control, not just the ones RegisterHotHey
            // added.
            _currentControl.InputBindings.Clear();
        }
        private UserControl _currentControl;
        private readonly IPayResult _payResult;
        /// <summary>
        /// Static, so the amount survives a new instance of this view model being created during
        /// the member-login detour.
        /// </summary>
        private static decimal _receivableMoney;

        #region 热键注册
        /// <summary>
        /// 热键注册
        /// </summary>
        public void RegisterHotHey()
        {
            // Does nothing when hotkeys are disabled. Otherwise, each option whose method is
            // mapped gets a KeyGesture built from the key and modifier pair returned by
            // HotKeyManager.GetKey.
            if (!HotKeyManager.IsEnableHotKey())
                return;
            var _hotkeyDal = new EntityBaseDAL<pos_hotkey_new>();
            var hotkeys = _hotkeyDal.GetAll();
            foreach (var payment in PaymentOptions)
            {
                if (_hotKeyMapping.TryGetValue(payment.PaymentMethod, out var value))
                {
                    var hotKey = HotKeyManager.GetKey(hotkeys, value);
                    var keyGesture = new KeyGesture(hotKey.Item1, hotKey.Item2);
                    KeyBinding keyBinding = new KeyBinding(new DelegateCommand(() =>
                    {
                        // Each lambda captures its own option from the loop, so pressing a key
                        // selects that option only; it does not submit the payment.
                        SelectOption(payment);
                    }), keyGesture);
                    _currentControl.InputBindings.Add(keyBinding);
                }
            }
        }
        #endregion
    }
}
