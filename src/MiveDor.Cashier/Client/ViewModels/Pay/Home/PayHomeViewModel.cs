/*
 * Drives the payment panel of the checkout screen. It keeps the amount due, the summed discount,
 * the coupon count, the order remark and the shortcut-key labels shown beside each action, and it
 * pushes the amount due to the secondary screen whenever that amount changes. The constructor
 * subscribes to aggregator events, so totals, discounts, remark updates, order completion, member
 * logout and hotkey loading all reach it from other view models rather than through direct calls.
 * Discount items live in OrderPreferentialVM.PreferentialItems. OnUpdateDistiny replaces items of
 * the same kind and recomputes DiscountAmount and ReceivableMoney from the whole list, while Clear
 * empties the list and restores the default rounding choice from
 * GlobalObject.SaleConfig.MaLingType. Keyboard shortcuts are read from the pos_hotkey_new table
 * and are unbound, then bound again, each time HomeHotHeyLoadEvent arrives.
 */
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using MiveDor.Cashier.Client.Business;
using MiveDor.Cashier.Client.Business.HotKey;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.ViewModels.Head;
using MiveDor.Cashier.Client.ViewModels.NavigationBar;
using MiveDor.Cashier.Client.ViewModels.Share;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Client.Views.MemberView.New.RegisterLogin;
using MiveDor.Cashier.Client.Views.Pay.Home;
using MiveDor.Cashier.Client.Views.Remark;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Interfaces.HotKey;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enum;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Home;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Service.Sys.Setting;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Navigation;

namespace MiveDor.Cashier.Client.ViewModels.Pay.Home
{
    /// <summary>
    /// Through INavigationAware, Prism calls OnNavigatedTo each time the view is shown, and that
    /// call sets the default rounding toggle.
    /// </summary>
    public class PayHomeViewModel : MiveDorViewModelBase, INavigationAware, IHotKey
    {
        /// <summary>
        /// Bound to DeleteCoupon(PreferentialItem) in the constructor, which ignores a null
        /// parameter.
        /// </summary>
        public ICommand DeleteCommand { get; }

        private const string KeyBoardTitle = "备注";

        private const string KeyBoardPlaceholder = "请输入备注";

        /// <summary>
        /// Sum of Money over every item in OrderPreferentialVM.PreferentialItems. OnUpdateDistiny
        /// recomputes it and Clear resets it to zero.
        /// </summary>
        private decimal discountAmount;

        public decimal DiscountAmount
        {
            get => discountAmount;
            set
            {
                // The early return skips the extra IsFanYunHongSel notification when the value has
                // not changed.
                if (decimal.Equals(discountAmount, value))
                {
                    return;
                }

                SetProperty(ref discountAmount, value);
                OnPropertyChanged("IsFanYunHongSel");
            }
        }

        private int couponCount;

        public int CouponCount
        {
            get => couponCount;
            set
            {
                if (couponCount == value)
                {
                    return;
                }

                // The field is written directly, and only ShowCouponCount is notified; this setter
                // raises no event for CouponCount itself.
                couponCount = value;
                OnPropertyChanged("ShowCouponCount");
            }
        }


        /// <summary>
        /// Amount the customer still owes after discounts. It is set from UpdatePayAmountEvent and
        /// by OnUpdateDistiny, and it is lowered by DiscountAmount on member exit when a wholesale
        /// item is present.
        /// </summary>
        private decimal receivableMoney;

        /// <summary>
        /// Used for typed region navigation to the member tab, the pay-type tab and the member
        /// detail view.
        /// </summary>
        private readonly NavManager _navManager;
        private readonly MorePayViewModel _morePayViewModel;
        private readonly IEventAggregator _eventAggregator;
        private readonly IContainerExtension _container;
        private readonly IContainerProvider _containerProvider;
        private readonly NavigationService _navigationService;
        public decimal ReceivableMoney
        {
            get => receivableMoney;
            set
            {
                if (decimal.Equals(receivableMoney, value))
                {
                    return;
                }

                // OnReceivableMoneyChanged runs only when SetProperty reports a real change, so
                // the secondary screen is refreshed once for each new amount.
                if (SetProperty(ref receivableMoney, value))
                {
                    OnReceivableMoneyChanged();
                }

                OnPropertyChanged("IsFanYunHongSel");
            }
        }

        /// <summary>
        /// Sends the amount to OrderViewModel.Instance as text. The decimal is turned into a string
        /// by concatenation, so 12.50m goes out as "12.50" under a culture that uses a dot
        /// separator.
        /// </summary>
        private void OnReceivableMoneyChanged()
        {
            OrderViewModel.Instance.RefreshViceScreenInfo(receivableMoney + "");
        }


        private bool _isChangePrice;

        public bool IsChangePrice
        {
            get => _isChangePrice;
            set
            {
                if (_isChangePrice == value)
                {
                    return;
                }

                SetProperty(ref _isChangePrice, value);
            }
        }

        private bool disCountPopIsOpen;

        public bool DisCountPopIsOpen
        {
            get => disCountPopIsOpen;
            set
            {
                if (disCountPopIsOpen == value)
                {
                    return;
                }

                // The field is written directly, and only DisCountPopIsOpenSelVal is notified, not
                // DisCountPopIsOpen.
                disCountPopIsOpen = value;
                OnPropertyChanged("DisCountPopIsOpenSelVal");
            }
        }

        /// <summary>
        /// 会员登录
        /// </summary>
        private string loginShortcutKey;

        /// <summary>
        /// Label text shown next to the member search action. ShowCommUseHotKey fills it from the
        /// hotkey table and blanks it when shortcut display is off, as it does for each shortcut
        /// label below.
        /// </summary>
        public string LoginShortcutKey
        {
            get => loginShortcutKey;
            set
            {
                if (string.Equals(loginShortcutKey, value, StringComparison.Ordinal))
                {
                    return;
                }

                loginShortcutKey = value;
                // Each shortcut setter announces its change under a differently named property,
                // here LoginShortcutKeySelVal, so views must bind to those names.
                OnPropertyChanged("LoginShortcutKeySelVal");
            }
        }

        /// <summary>
        /// 会员注册
        /// </summary>
        private string registerShortcutKey;

        public string RegisterShortcutKey
        {
            get => registerShortcutKey;
            set
            {
                if (string.Equals(registerShortcutKey, value, StringComparison.Ordinal))
                {
                    return;
                }

                registerShortcutKey = value;
                OnPropertyChanged("RegisterShortcutKeyVal");
            }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string remarkShortcutKey;

        public string RemarkShortcutKey
        {
            get => remarkShortcutKey;
            set
            {
                if (string.Equals(remarkShortcutKey, value, StringComparison.Ordinal))
                {
                    return;
                }

                remarkShortcutKey = value;
                OnPropertyChanged("RemarkShortcutKeyValue");
            }
        }

        /// <summary>
        /// Set to 16 when shortcut labels are shown and to 18 when they are hidden; the change is
        /// announced as ShortcutFont.
        /// </summary>
        private double shortcutFontSize;

        public double ShortcutFontSize
        {
            get => shortcutFontSize;
            set
            {
                if (shortcutFontSize == value)
                {
                    return;
                }

                shortcutFontSize = value;
                OnPropertyChanged("ShortcutFont");
            }
        }

        private string changePriceShortcutKey;

        public string ChangePriceShortcutKey
        {
            get => changePriceShortcutKey;
            set
            {
                if (string.Equals(changePriceShortcutKey, value, StringComparison.Ordinal))
                {
                    return;
                }

                changePriceShortcutKey = value;
                OnPropertyChanged("ChangePriceShortcutKeyVal");
            }
        }

        private string moJiaoShortcutKey;

        public string MoJiaoShortcutKey
        {
            get => moJiaoShortcutKey;
            set
            {
                if (string.Equals(moJiaoShortcutKey, value, StringComparison.Ordinal))
                {
                    return;
                }

                moJiaoShortcutKey = value;
                OnPropertyChanged("MoJiaoShortcutValue");
            }
        }

        private string moFenShortcutKey;

        public string MoFenShortcutKey
        {
            get => moFenShortcutKey;
            set
            {
                if (string.Equals(moFenShortcutKey, value, StringComparison.Ordinal))
                {
                    return;
                }

                moFenShortcutKey = value;
                OnPropertyChanged("MoFenShortcutValue");
            }
        }

        private string couponShortcutKey;

        public string CouponShortcutKey
        {
            get => couponShortcutKey;
            set
            {
                if (string.Equals(couponShortcutKey, value, StringComparison.Ordinal))
                {
                    return;
                }

                couponShortcutKey = value;
                OnPropertyChanged("CouponShortcutValue");
            }
        }

        /// <summary>
        /// Remark text of the current order. Setting it also refreshes the remark panel visibility,
        /// the clear button visibility and the edit tooltip, which are all announced from this
        /// setter.
        /// </summary>
        private string _remark;

        public string Remark
        {
            get => _remark;
            set
            {
                if (string.Equals(_remark, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _remark, value);
                OnPropertyChanged("IsRemarkPanelVis");
                OnPropertyChanged("ClearRemarkCmdVis");
                OnPropertyChanged("UpdateRemarkCmdToolTip");
            }
        }

        #region cmd

        private DelegateCommand memberExitCmd;
        private readonly IOperationCheck _operationCheck;

        /// <summary>
        /// Created on first access. The same handler also runs when MemberLogOutEvent arrives,
        /// because the constructor subscribes PerformMemberExitCmd to that event.
        /// </summary>
        public ICommand MemberExitCmd => memberExitCmd ??= new DelegateCommand(PerformMemberExitCmd);

        private DelegateCommand memberLoginCmd;

        public ICommand MemberLoginCmd => memberLoginCmd ??= new DelegateCommand(PerformMemberLoginCmd);

        private DelegateCommand<object> showDetailCmd;

        /// <summary>
        /// Opens the Popup passed as the command parameter; a parameter of any other type is
        /// ignored.
        /// </summary>
        public ICommand ShowDetailCmd => showDetailCmd ??= new DelegateCommand<object>((object o) =>
        {
            if (o is Popup popup)
            {
                popup.IsOpen = true;
            }
        });

        private OrderPreferentialViewModel orderPreferentialVM;

        /// <summary>
        /// Holds the discount list and the rounding and price-change toggles and commands that this
        /// view model reads, resets and binds to hotkeys.
        /// </summary>
        public OrderPreferentialViewModel OrderPreferentialVM
        {
            get => orderPreferentialVM;
            set
            {
                if (Equals(orderPreferentialVM, value))
                {
                    return;
                }

                // Assigned from the constructor. The setter notifies IsFanYunHongSel and
                // IsLoadingSel but not OrderPreferentialVM itself.
                orderPreferentialVM = value;
                OnPropertyChanged("IsFanYunHongSel");
                OnPropertyChanged("IsLoadingSel");
            }
        }

        private readonly PosSettingService _posSettingService = new PosSettingService();

        private int memberScore;

        private string memberMoney;

        private string menberPhoneNumber;

        private DelegateCommand<object> inputRemarkCmd;

        #endregion

        #region 构造函数

        /// <summary>
        /// All dependencies come from the Prism container.
        /// </summary>
        public PayHomeViewModel(IRegionManager regionManager, NavManager navManager, MorePayViewModel morePayViewModel, IEventAggregator eventAggregator, IContainerProvider containerProvider, OrderPreferentialViewModel orderPreferentialViewModel, IContainerExtension container,IOperationCheck operationCheck) : base(regionManager)
        {
            _navManager = navManager;
            _morePayViewModel = morePayViewModel;
            _eventAggregator = eventAggregator;
            _containerProvider = containerProvider;
            // OrderPreferentialVM is assigned before the subscriptions because handlers such as
            // OnUpdatePayAmount and OnSaleConfigChanged dereference it.
            OrderPreferentialVM = orderPreferentialViewModel;

            _eventAggregator.GetEvent<UpdatePayAmountEvent>().Subscribe(OnUpdatePayAmount);
            _eventAggregator.GetEvent<MemberLogOutEvent>().Subscribe(PerformMemberExitCmd);
            _eventAggregator.GetEvent<MemberCouponsCountEvent>().Subscribe(OnGetCouponsCount);
            _eventAggregator.GetEvent<UpdateDistinyEvent>().Subscribe(OnUpdateDistiny);
            _eventAggregator.GetEvent<OrderSuccessEvent>().Subscribe(OnOrderSuccess);
            _eventAggregator.GetEvent<SaleConfigChangedEvent>().Subscribe(OnSaleConfigChanged);
            _eventAggregator.GetEvent<HomeHotHeyLoadEvent>().Subscribe(OnHotKeyLoad);
            _eventAggregator.GetEvent<HomeHotHeyUnLoadEvent>().Subscribe(OnHotKeyUnLoad);
            _eventAggregator.GetEvent<SetCouponQuantityEvent>().Subscribe(OnSetCouponQuantity);
            _eventAggregator.GetEvent<HandOrderRemarkEvent>().Subscribe(OnUpdateOrderRemark);

            _container = container;
           
            // The field already starts at zero, so the setter's equality check returns early and
            // no secondary-screen refresh happens here.
            ReceivableMoney = decimal.Zero;

            DeleteCommand = new DelegateCommand<PreferentialItem>(DeleteCoupon);

            // Fills the shortcut labels once at construction. The ShowCommUseHotKeyEvent
            // subscription below repeats this whenever that event is published.
            ShowCommUseHotKey();

            _eventAggregator.GetEvent<ShowCommUseHotKeyEvent>().Subscribe(ShowCommUseHotKey);
            _operationCheck = operationCheck;
        }

        /// <summary>
        /// Same effect as OnGetCouponsCount, reached through SetCouponQuantityEvent.
        /// </summary>
        private void OnSetCouponQuantity(int obj)
        {
            CouponCount = obj;
        }

        /// <summary>
        /// Remarks published through HandOrderRemarkEvent are applied only under the 新零售 business
        /// version; for other versions this handler does nothing.
        /// </summary>
        private void OnUpdateOrderRemark(string remark)
        {
            if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.新零售)
            {
                UpdateOrderRemark(remark);
            }
        }

        /// <summary>
        /// Reads all pos_hotkey_new rows on every call to resolve the label of each of the seven
        /// shortcut actions. When UserService reports that shortcut keys are hidden, it blanks
        /// every label and uses font size 18 instead of 16.
        /// </summary>
        private void ShowCommUseHotKey()
        {
            if (GlobalContainer.Resolve<UserService>().IsShowShortcutKey())
            {
                ShortcutFontSize = 16;
                EntityBaseDAL<pos_hotkey_new> dal = new EntityBaseDAL<pos_hotkey_new>();
                List<pos_hotkey_new> hotys = dal.GetAll();

                LoginShortcutKey =
                    HotKeyManager.GetHotKeyStr(hotys, MivedorHotKeyType.搜索会员);
                RegisterShortcutKey =
                    HotKeyManager.GetHotKeyStr(hotys, MivedorHotKeyType.注册会员);
                RemarkShortcutKey =
                    HotKeyManager.GetHotKeyStr(hotys, MivedorHotKeyType.备注Bz);
                ChangePriceShortcutKey =
                    HotKeyManager.GetHotKeyStr(hotys, MivedorHotKeyType.改价Gj);
                MoJiaoShortcutKey =
                    HotKeyManager.GetHotKeyStr(hotys, MivedorHotKeyType.抹角Mj);
                MoFenShortcutKey =
                    HotKeyManager.GetHotKeyStr(hotys, MivedorHotKeyType.抹分Mf);
                CouponShortcutKey =
                    HotKeyManager.GetHotKeyStr(hotys, MivedorHotKeyType.查看优惠券Yhq);
            }
            else
            {
                ShortcutFontSize = 18;
                LoginShortcutKey = string.Empty;
                RegisterShortcutKey = string.Empty;
                RemarkShortcutKey = string.Empty;
                ChangePriceShortcutKey = string.Empty;
                MoJiaoShortcutKey = string.Empty;
                MoFenShortcutKey = string.Empty;
                CouponShortcutKey = string.Empty;
            }
        }

        /// <summary>
        /// 监听销售配置被更改事件
        /// </summary>
        /// <param name="config"></param>
        private void OnSaleConfigChanged(SaleConfig config)
        {
            //已经被选中的话 触发 一次 click事件关闭
            if (GlobalObject.SaleConfig.MaLingType == RoundType.抹角优先)
            {
                // This handler reads GlobalObject.SaleConfig rather than its config argument. In
                // 抹角优先 mode, an active 抹分 is first switched off by running its command, the same
                // path as a click, and then UseRoundJiao is set directly.
                if (OrderPreferentialVM.UseRoundFen)
                {
                    OrderPreferentialVM.RoundFenCmd.Execute();
                }

                //关闭抹分 重置默认 选中状态
                OrderPreferentialVM.UseRoundJiao = true;
            }

            // 抹分优先
            if (GlobalObject.SaleConfig.MaLingType == RoundType.抹分优先)
            {
                // Mirror of the branch above: an active 抹角 is toggled off through RoundJiaoCmd,
                // and then 抹分 becomes the selection.
                if (OrderPreferentialVM.UseRoundJiao)
                {
                    OrderPreferentialVM.RoundJiaoCmd.Execute();
                }

                OrderPreferentialVM.UseRoundFen = true;
            }

            //都为true的情况下 如果是   抹分
            if (GlobalObject.SaleConfig.MaLingType == RoundType.都抹除金额)
            {
                // In 都抹除金额 mode, both active toggles are run off first and then only UseRoundJiao
                // is set. This matches the default selection that Clear and OnNavigatedTo use for
                // this mode.
                if (OrderPreferentialVM.UseRoundFen)
                {
                    OrderPreferentialVM.RoundFenCmd.Execute();
                }

                if (OrderPreferentialVM.UseRoundJiao)
                {
                    OrderPreferentialVM.RoundJiaoCmd.Execute();
                }

                OrderPreferentialVM.UseRoundJiao = true;
            }
        }

        private void OnOrderSuccess()
        {
            // Resets the panel for the next sale once an order has completed.
            Clear();
        }

        private void Clear()
        {
            // Clears the remark, the price-change and rounding flags and the discount total. It
            // then passes the discount items to OrderPreferentialVM.DeleteCoupon and finally turns
            // the default rounding flag for the configured MaLingType back on, so the reset does
            // not end with no rounding selected.
            Remark = string.Empty;
            OrderPreferentialVM.UseChangePrice = false;
            OrderPreferentialVM.UseRoundFen = false;
            OrderPreferentialVM.UseRoundJiao = false;
            DiscountAmount = Decimal.Zero;

            // The coupon count survives the reset while OrderViewModel still holds a member; it is
            // zeroed only when no member is attached.
            if (OrderViewModel.Instance.CurMemberInfo == null)
            {
                CouponCount = 0;
            }

            ObservableCollection<PreferentialItem> items = OrderPreferentialVM.PreferentialItems;
            if (items != null && items.Any())
            {
                // Items are handed one at a time, by index, to OrderPreferentialVM.DeleteCoupon.
                for (int i = 0; i < items.Count; i++)
                {
                    OrderPreferentialVM.DeleteCoupon(items[i]);
                }
            }

            // Same default selection as OnNavigatedTo: 抹角 for 抹角优先 and 都抹除金额, 抹分 for 抹分优先.
            if (GlobalObject.SaleConfig.MaLingType == RoundType.抹角优先)
            {
                OrderPreferentialVM.UseRoundJiao = true;
            }

            if (GlobalObject.SaleConfig.MaLingType == RoundType.都抹除金额)
            {
                OrderPreferentialVM.UseRoundJiao = true;
            }

            if (GlobalObject.SaleConfig.MaLingType == RoundType.抹分优先)
            {
                OrderPreferentialVM.UseRoundFen = true;
            }
        }

        /// <summary>
        /// 更新订单备注
        /// </summary>
        /// <param name="obj"></param>
        private void UpdateOrderRemark(string obj)
        {
            // Remark is updated even when there is no order. The order info of
            // MorePayViewModel.GetEntireOrder receives the text only when that order exists.
            Remark = obj;
            if (_morePayViewModel.GetEntireOrder == null)
            {
                return;
            }

            _morePayViewModel.GetEntireOrder.OrderInfo.Remark = Remark;
        }

        /// <summary>
        /// 移除不需要的 优惠
        /// </summary>
        /// <param name="predicate"></param>
        private void RemoveMatchingItems(Func<PreferentialItem, bool> predicate)
        {
            // A null or empty list is left untouched.
            if (OrderPreferentialVM.PreferentialItems == null)
            {
                return;
            }

            if (!OrderPreferentialVM.PreferentialItems.Any())
            {
                return;
            }

            // ToList copies the matches first, so removing them from the ObservableCollection does
            // not disturb the enumeration that found them.
            foreach (var item in OrderPreferentialVM.PreferentialItems.Where(predicate).ToList())
            {
                OrderPreferentialVM.PreferentialItems.Remove(item);
            }
        }


        /// <summary>
        /// 更新优惠
        /// </summary>
        /// <param name="couponSingleItem"></param>
        public void OnUpdateDistiny(PreferentialItem couponSingleItem)
        {
            // 活动
            if (!string.IsNullOrWhiteSpace(couponSingleItem.ActivitieNo))
            {
                // Items are matched on ActivityVis rather than on ActivitieNo, so every current
                // item with the same ActivityVis value is dropped before the new activity is
                // added.
                RemoveMatchingItems(p => p.ActivityVis == couponSingleItem.ActivityVis);
            }

            // 优惠券
            if (!string.IsNullOrWhiteSpace(couponSingleItem.CouponCode))
            {
                // An entry with the same coupon code is removed first, so applying the same coupon
                // again does not count it twice.
                RemoveMatchingItems(p => p.CouponCode == couponSingleItem.CouponCode);
            }

            // 抹角
            if (couponSingleItem.IsRoundJiao)
            {
                // Since IsRoundJiao is true here, every existing 抹角 entry is removed and at most
                // one remains once the new item is added; the 抹分 branch below works the same way.
                RemoveMatchingItems(p => p.IsRoundJiao == couponSingleItem.IsRoundJiao);
            }

            // 抹分
            if (couponSingleItem.IsRoundFen)
            {
                RemoveMatchingItems(p => p.IsRoundFen == couponSingleItem.IsRoundFen);
            }

            // With no list there is nothing to add to, and the totals are left unchanged.
            if (OrderPreferentialVM.PreferentialItems == null)
            {
                return;
            }

            // 获取订单金额信息
            var result = OrderViewModel.Instance.CurrentEntireOrder.OrderInfo;
            // Totals are rebuilt from the whole list rather than adjusted by the new item. With an
            // order Receivableamount of 100 and items of 5 and 0.3, DiscountAmount becomes 5.3 and
            // ReceivableMoney becomes 94.7.
            OrderPreferentialVM.PreferentialItems.Add(couponSingleItem);
            DiscountAmount = OrderPreferentialVM.PreferentialItems.Sum(x => x.Money);
            ReceivableMoney = result.Receivableamount - DiscountAmount;
        }

        /// <summary>
        /// 删除优惠
        /// </summary>
        public void DeleteCoupon()
        {
            // Targets the first item whose HasCoupon flag is set.
            PreferentialItem couponSingleItem =
                OrderPreferentialVM.PreferentialItems?.FirstOrDefault(o => o.HasCoupon);
            OrderPreferentialVM.DeleteCoupon(couponSingleItem);
        }

        /// <summary>
        /// 删除优惠
        /// </summary>
        /// <param name="couponSingleItem"></param>
        public void DeleteCoupon(PreferentialItem couponSingleItem)
        {
            // Null parameters from the DeleteCommand binding are ignored.
            if (couponSingleItem == null)
            {
                return;
            }

            OrderPreferentialVM.DeleteCoupon(couponSingleItem);
        }

        private void OnGetCouponsCount(int obj)
        {
            // Takes the count published by MemberCouponsCountEvent.
            CouponCount = obj;
        }

        private void OnUpdatePayAmount(decimal obj)
        {
            // A zero amount is treated as an emptied order, so Clear runs before the new total is
            // stored.
            if (obj == decimal.Zero)
            {
                Clear();
            }

            ReceivableMoney = obj;
            // AutoRoundMoney receives the new amount only after the setter has already refreshed
            // the secondary screen.
            OrderPreferentialVM.AutoRoundMoney(ReceivableMoney);
        }

        /// <summary>
        /// Detaches the member from the current order. If any discount item is wholesale, it takes
        /// DiscountAmount off ReceivableMoney, so 80 due with a 10 discount leaves 70. It then
        /// publishes 会员登出 on MainMessageEvent.
        /// </summary>
        private void PerformMemberExitCmd()
        {
            OrderViewModel.Instance.CancelOrderMember();
            if (OrderPreferentialVM.PreferentialItems != null)
            {
                if (OrderPreferentialVM.PreferentialItems.Any(o => o.IsWholeSale))
                {
                    ReceivableMoney -= DiscountAmount;
                }
            }

            _eventAggregator.GetEvent<MainMessageEvent>()
                .Publish(new MessageBase(MessageOpType.会员登出));
        }

        private void PerformMemberLoginCmd()
        {
            // Runs the offline check and the operation check before opening MemberTabView in the
            // SuperMarket_Right region with source 收银台登录. Under 新零售, this command is also bound to
            // the 搜索会员 hotkey.
            _operationCheck.OfflineFuncCheck();
            _operationCheck.OperationCheck<PayHomeViewModel>(this);
            var parameters = new NavigationParameters
            {
                { "MemberOriginal", MemberSource.收银台登录 }
            };
            _navManager.RequestNavigate<MemberTabView>("SuperMarket_Right",
                parameters);
        }

        /// <summary>
        /// Same navigation as PerformMemberLoginCmd with a MemberSource chosen by the caller, but
        /// without the offline check.
        /// </summary>
        public void MemberLogin( MemberSource memberSource)
        {
            _operationCheck.OperationCheck<PayHomeViewModel>(this);
            var parameters = new NavigationParameters
            {
                { "MemberOriginal", memberSource }
            };
            _navManager.RequestNavigate<MemberTabView>("SuperMarket_Right",
                parameters);
        }


        /// <summary>
        /// Member display values; these notifying setters have no other side effects in this class.
        /// </summary>
        public int MemberScore
        {
            get => memberScore;
            set
            {
                if (memberScore == value)
                {
                    return;
                }

                SetProperty(ref memberScore, value);
            }
        }

        public string MemberMoney
        {
            get => memberMoney;
            set
            {
                if (string.Equals(memberMoney, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref memberMoney, value);
            }
        }

        public string MenberPhoneNumber
        {
            get => menberPhoneNumber;
            set
            {
                if (string.Equals(menberPhoneNumber, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref menberPhoneNumber, value);
            }
        }

        /// <summary>
        /// Shared by the remark click binding and the 备注Bz hotkey, and both end in
        /// PerformInputRemarkCmd.
        /// </summary>
        public DelegateCommand<object> InputRemarkCmd => inputRemarkCmd ??= new DelegateCommand<object>(obj =>
        {
            PerformInputRemarkCmd(obj);
        });

        private void PerformInputRemarkCmd(object obj)
        {
            // A non-null parameter is treated as the mouse event and marked handled, so the click
            // does not travel further through the element tree.
            if (obj != null)
            {
                (obj as MouseButtonEventArgs).Handled = true;
            }

            // RemarkView receives the current remark and a callback. The text it returns goes
            // through UpdateOrderRemark, which also writes it onto the order.
            NavigationParameters parameters = new NavigationParameters
            {
                {
                    "remark", Remark
                },
                {
                    "callback", new Action<string>(result =>
                    {
                        UpdateOrderRemark(result);
                    })
                }
            };
            // Opens the remark editor in the MaskHost region.
            regionManager.RequestNavigate("MaskHost", nameof(RemarkView), parameters);
        }


        private PosWorker accreditor;

        public PosWorker Accreditor
        {
            get => accreditor;
            set
            {
                if (Equals(accreditor, value))
                {
                    return;
                }

                // Setting the accreditor notifies DiscountText, not Accreditor.
                accreditor = value;
                OnPropertyChanged("DiscountText");
            }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Each time the view is shown, it loads PayTypeTabView into the PayHome region and
            // turns on the default rounding toggle for the configured MaLingType. The opposite
            // toggle is not cleared here.
            _navManager.RequestNavigate<PayTypeTabView>("PayHome");
            if (GlobalObject.SaleConfig.MaLingType == RoundType.抹角优先)
            {
                OrderPreferentialVM.UseRoundJiao = true;
            }

            if (GlobalObject.SaleConfig.MaLingType == RoundType.抹分优先)
            {
                OrderPreferentialVM.UseRoundFen = true;
            }

            if (GlobalObject.SaleConfig.MaLingType == RoundType.都抹除金额)
            {
                OrderPreferentialVM.UseRoundJiao = true;
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this instance for every navigation to the view
            // instead of creating a new one.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        private void OnHotKeyUnLoad()
        {
            // Releases every key this class binds, when HomeHotHeyUnLoadEvent arrives.
            UnRegisterHotHey();
        }

        private void OnHotKeyLoad()
        {
            // Keys are unbound before they are bound again on each load, and the labels are then
            // re-read from the hotkey table.
            UnRegisterHotHey();
            RegisterHotHey();
            ShowCommUseHotKey();
        }

        public void UnRegisterHotHey()
        {
            // This list has to cover every key RegisterHotHey binds. The two member keys are added
            // only under 新零售, which is the same condition under which they are bound.
            List<MivedorHotKeyType> registeredIds = new List<MivedorHotKeyType>
            {
                MivedorHotKeyType.备注Bz,
                MivedorHotKeyType.改价Gj,
                MivedorHotKeyType.抹角Mj,
                MivedorHotKeyType.抹分Mf,
                MivedorHotKeyType.查看优惠券Yhq,
                MivedorHotKeyType.一键锁定,
                MivedorHotKeyType.最小化,
                MivedorHotKeyType.退出,
                MivedorHotKeyType.切换员工,
                MivedorHotKeyType.登出,
                MivedorHotKeyType.OpenDrawer,
                MivedorHotKeyType.SettleAccountsMenu,
                MivedorHotKeyType.Refund
            };
            if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.新零售)
            {
                List<MivedorHotKeyType> memberIds = new List<MivedorHotKeyType>
                {
                    MivedorHotKeyType.注册会员,
                    MivedorHotKeyType.搜索会员
                };
                HotKeyManager.UnRegisterMainHotHey(memberIds);
            }

            HotKeyManager.UnRegisterMainHotHey(registeredIds);
        }

        public void RegisterHotHey()
        {
            // When hotkeys are disabled nothing is bound. Because OnHotKeyLoad unbinds first, the
            // keys end up unbound in that case.
            if (!HotKeyManager.IsEnableHotKey())
            {
                return;
            }

            // These rows are passed to every BindMainHotKey call together with the action type.
            EntityBaseDAL<pos_hotkey_new> dal = new EntityBaseDAL<pos_hotkey_new>();
            List<pos_hotkey_new> rows = dal.GetAll();

            if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.新零售)
            {
                //注册会员
                HotKeyManager.BindMainHotKey(rows, MivedorHotKeyType.注册会员, () =>
                {
                    // Member registration goes through MemberRegisterHotKey, guarded by
                    // CanExecuteCurrentCmd.
                    MemberRegisterHotKey();
                }, CanExecuteCurrentCmd);

                //搜索会员
                HotKeyManager.BindMainHotKey(rows, MivedorHotKeyType.搜索会员, MemberLoginCmd);
            }

            //备注
            HotKeyManager.BindMainHotKey(rows, MivedorHotKeyType.备注Bz, InputRemarkCmd);

            HotKeyManager.BindMainHotKey(rows, MivedorHotKeyType.改价Gj,
                OrderPreferentialVM.ChangePriceCmd);

            HotKeyManager.BindMainHotKey(rows, MivedorHotKeyType.抹角Mj,
                OrderPreferentialVM.RoundJiaoCmd);

            HotKeyManager.BindMainHotKey(rows, MivedorHotKeyType.抹分Mf, OrderPreferentialVM.RoundFenCmd);

            HotKeyManager.BindMainHotKey(rows, MivedorHotKeyType.查看优惠券Yhq,
                OrderPreferentialVM.ShowConponsCmd);

            // 快捷键设置里有的操作面板操作（开钱箱、结算、退货），与操作按钮同一处理
            var operationCommands = _containerProvider.Resolve<PayMentViewModel>().GetOperationCommands();
            // Drawer, settlement and refund reuse the commands of PayMentViewModel's operation
            // panel, so a key press and a button click run the same command.
            HotKeyManager.BindMainHotKey(rows, MivedorHotKeyType.OpenDrawer, operationCommands[OperationMenus.OpenCash]);
            HotKeyManager.BindMainHotKey(rows, MivedorHotKeyType.SettleAccountsMenu, operationCommands[OperationMenus.结算]);
            HotKeyManager.BindMainHotKey(rows, MivedorHotKeyType.Refund, operationCommands[OperationMenus.ReturnGoods]);

            // The lock, minimise and exit keys reuse the commands of MainTopBarViewModel resolved
            // from the container.
            var mainVm = _containerProvider.Resolve<MainTopBarViewModel>();

            //一键锁定
            HotKeyManager.BindMainHotKey(rows, MivedorHotKeyType.一键锁定, mainVm.LockScreenCommand);
            //最小化
            HotKeyManager.BindMainHotKey(rows, MivedorHotKeyType.最小化,
                mainVm.MinCommand);

            HotKeyManager.BindMainHotKey(rows, MivedorHotKeyType.退出, mainVm.ExitCommand);

            // The switch-staff and logout keys reuse the commands of ChangeAccountViewModel.
            var changeAccountVm = _containerProvider.Resolve<ChangeAccountViewModel>();
            //切换员工
            HotKeyManager.BindMainHotKey(rows, MivedorHotKeyType.切换员工, changeAccountVm.AsyncDataCmd);
            HotKeyManager.BindMainHotKey(rows, MivedorHotKeyType.登出, changeAccountVm.ExitCmd);
        }

        private bool CanExecuteCurrentCmd()
        {
            // Returns true unconditionally, so a CanExecute check never blocks the register
            // hotkey.
            return true;
        }

        /// <summary>
        /// Opens MemberTabView like the login command, but with source 注册会员快捷键 and without the
        /// offline or operation checks.
        /// </summary>
        public void MemberRegisterHotKey()
        {
            var parameters = new NavigationParameters
            {
                {"MemberOriginal", MemberSource.注册会员快捷键}
            };
            _navManager.RequestNavigate<MemberTabView>("SuperMarket_Right",
                parameters);
        }

        private DelegateCommand memberDetailCmd;

        public ICommand MemberDetailCmd => memberDetailCmd ??= new DelegateCommand(PerformMemberDetailCmd);

        private void PerformMemberDetailCmd()
        {
            // After the offline check, shows MiveDorMemberInfoView in OverlayRegion with the
            // current member from OrderViewModel and IsMember set to true.
            _operationCheck.OfflineFuncCheck();

            var parameters = new NavigationParameters
            {
                {"MemberInfo",OrderViewModel.Instance.CurMemberInfo},
                {"IsMember",true}
            };
            _navManager.RequestNavigate<MiveDorMemberInfoView>("OverlayRegion", parameters);
        }

        private DelegateCommand clearRemarkCmd;
        public ICommand ClearRemarkCmd => clearRemarkCmd ??= new DelegateCommand(PerformClearRemarkCmd);

        private void PerformClearRemarkCmd()
        {
            // Clears the remark and writes the empty text to the current order of
            // OrderViewModel.Instance, if there is one. UpdateOrderRemark writes to
            // MorePayViewModel's order instead.
            Remark = string.Empty;
            PosOrder order = OrderViewModel.Instance.CurrentEntireOrder?.OrderInfo;
            if (order != null)
            {
                order.Remark = this.Remark;
            }
        }

        private DelegateCommand updateRemarkCmd;
        public ICommand UpdateRemarkCmd => updateRemarkCmd ??= new DelegateCommand(PerformUpdateRemarkCmd);

        private void PerformUpdateRemarkCmd()
        {
            // Same RemarkView round trip as PerformInputRemarkCmd, without a mouse event to mark
            // handled.
            NavigationParameters parameters = new NavigationParameters
            {
                {
                    "remark", Remark
                },
                {
                    "callback", new Action<string>(result =>
                    {
                        UpdateOrderRemark(result);
                    })
                }
            };
            regionManager.RequestNavigate("MaskHost", nameof(RemarkView), parameters);
        }

        /// <summary>
        /// One text shared by the three tip popups; whichever Set...Text call ran last decides what
        /// they show.
        /// </summary>
        private string _tipText;

        public string TipText
        {
            get => _tipText;
            set
            {
                if (string.Equals(_tipText, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _tipText, value);
            }
        }

        public void SetChangeTipText(string text)
        {
            TipText = text;
            // Opens the price-change tip by setting its flag. Nothing in this class sets the flag
            // back to false, and because the setter returns early on an equal value, a second call
            // while it is true raises no notification.
            ChangePriceTipIsOpen = true;
        }

        public void SetRoundJiaoText(string text)
        {
            TipText = text;
            // Same pattern for the 抹角 tip.
            RoundJiaoTipIsOpen = true;
        }

        public void SetRundFenText(string text)
        {
            TipText = text;
            // Same pattern for the 抹分 tip.
            RoundFenTipIsOpen = true;
        }

        private bool changePriceTipIsOpen;

        public bool ChangePriceTipIsOpen
        {
            get => changePriceTipIsOpen;
            set
            {
                if (changePriceTipIsOpen == value)
                {
                    return;
                }

                SetProperty(ref changePriceTipIsOpen, value);
            }
        }

        private bool roundFenTipIsOpen;

        public bool RoundFenTipIsOpen
        {
            get => roundFenTipIsOpen;
            set
            {
                if (roundFenTipIsOpen == value)
                {
                    return;
                }

                SetProperty(ref roundFenTipIsOpen, value);
            }
        }

        private bool roundJiaoTipIsOpen;

        public bool RoundJiaoTipIsOpen
        {
            get => roundJiaoTipIsOpen;
            set
            {
                if (roundJiaoTipIsOpen == value)
                {
                    return;
                }

                SetProperty(ref roundJiaoTipIsOpen, value);
            }
        }

        #endregion
    }
}
