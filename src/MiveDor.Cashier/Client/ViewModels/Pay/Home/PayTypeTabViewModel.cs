/*
 * Builds and maintains the row of payment-method buttons on the pay home screen, and binds
 * keyboard shortcuts to them. Whenever the region is navigated to, a reload event arrives or the
 * till goes offline, InitPayTypeButtons rebuilds the buttons on the dispatcher from the configured
 * pay methods, and each button gets a command from the shared PayCommandManager. Other events only
 * refresh shortcut labels, or register and unregister hotkeys. The method-to-hotkey dictionary is
 * created in OnNavigatedTo, so the hotkey handlers depend on navigation having happened first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NLog;
using Prism.Events;
using Prism.Regions;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.Enums;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Interfaces.HotKey;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Client.Business.HotKey;
using MiveDor.Cashier.Client.Views.Pay.Home;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Service.Pay;
using MiveDor.Cashier.Service.Sys;

namespace MiveDor.Cashier.Client.ViewModels.Pay.Home
{
    public class PayTypeTabViewModel : MiveDorViewModelBase,INavigationAware, IHotKey
    {
        #region Properties

        private ObservableCollection<PayTypeModel> _payTypeButtons;

        /// <summary>
        /// 功能按钮
        /// </summary>
        public ObservableCollection<PayTypeModel> PayTypeButtons
        {
            [System.Diagnostics.DebuggerStepThrough]
            get => _payTypeButtons;
            set
            {
                // Skips SetProperty when the same collection instance, or an equal one, is
                // assigned again, so no change notification is raised for it.
                if (Equals(_payTypeButtons, value))
                    return;
                SetProperty(ref _payTypeButtons, value);
            }
        }
        #endregion


        #region Fields

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly PayCommandManager _commandManager;
        private readonly IRegionManager _regionManager;
        private PayTypeTabView _payTypeTabView;
        private IEventAggregator _eventAggregator;
        private readonly IDispatcherService _dispatcherService;
        #endregion


        #region Constructors

        /// <summary>
        /// Each subscription below ties a Prism event to a handler in this class; handlers that
        /// rebuild the collection marshal the work onto the dispatcher.
        /// </summary>
        public PayTypeTabViewModel(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IDispatcherService dispatcherService,
            PayCommandManager commandManager) : base(null)
        {
            _regionManager = regionManager;
            _commandManager = commandManager;
            _dispatcherService = dispatcherService;

            PayTypeButtons = new ObservableCollection<PayTypeModel>();

            _eventAggregator = eventAggregator;
            _eventAggregator.GetEvent<PayTypeReloadEvent>().Subscribe(OnPayTypeReload);
            _eventAggregator.GetEvent<PayTypeN7ReloadEvent>().Subscribe(OnPayN7TypeReload);
            _eventAggregator.GetEvent<ShowCommUseHotKeyEvent>().Subscribe(OnShowHotKey);
            _eventAggregator.GetEvent<HomeHotHeyLoadEvent>().Subscribe(OnHotKeyLoad);
            _eventAggregator.GetEvent<HomeHotHeyUnLoadEvent>().Subscribe(OnHotKeyUnLoad);
            _eventAggregator.GetEvent<ContinueMemberPayEvent>().Subscribe(OnContinueMemberPay);
            
            _eventAggregator.GetEvent<OfflineChangeEvent>().Subscribe(OnOfflineChangeed);
        }
        
        /// <summary>
        /// 离线状态发生更新
        /// </summary>
        private void OnOfflineChangeed(bool isOffline)
        {
            // Only the switch to offline triggers a rebuild, and it goes through the dispatcher
            // like the reload events. Coming back online leaves the current buttons in place until
            // some other reload happens.
            if (isOffline)
            {
                _dispatcherService.BeginInvoke(() => InitPayTypeButtons());
            }
        }
        
        

        private void OnContinueMemberPay()
        {
            // Runs the member-pay command with a null parameter, the same command the Member
            // button is bound to.
            _commandManager.MemberCmd.Execute(null);
        }

        /// <summary>
        /// 加载快捷键显示
        /// </summary>
        private void SetHotKeyStr()
        {
            // When shortcut display is off this returns at once and leaves any existing labels
            // untouched, unlike OnShowHotKey, which blanks them.
            if (!new UserService().IsShowShortcutKey())
                return;

            var list = new EntityBaseDAL<pos_hotkey_new>().GetAll();
            // There is no N7 case and no default here, so the N7 button and unrecognised methods
            // keep whatever label InitPayTypeButtons or OnShowHotKey last gave them.
            foreach (var button in PayTypeButtons)
            {
                // Assumes every button's CommandParameter is a MiveDorPosPayMode, as
                // InitPayTypeButtons sets it; any other value throws here.
                switch ((button.CommandParameter as MiveDorPosPayMode).MiveDorPayType)
                {
                    case MiveDorPaymentMethod.Scan:
                        button.ShortcutKey = HotKeyManager.GetHotKeyStr(list, MivedorHotKeyType.ScanPay);
                        break;
                    case MiveDorPaymentMethod.Cash:
                        button.ShortcutKey = HotKeyManager.GetHotKeyStr(list, MivedorHotKeyType.CashPay);
                        break;
                    case MiveDorPaymentMethod.Member:
                        button.ShortcutKey = HotKeyManager.GetHotKeyStr(list, MivedorHotKeyType.MemberPay);
                        break;
                    case MiveDorPaymentMethod.TwoTree:
                        button.ShortcutKey = HotKeyManager.GetHotKeyStr(list, MivedorHotKeyType.SecondeTreePay);
                        break;
                    case MiveDorPaymentMethod.Combination:
                        button.ShortcutKey = HotKeyManager.GetHotKeyStr(list, MivedorHotKeyType.MixedPay);
                        break;
                    case MiveDorPaymentMethod.School:
                        button.ShortcutKey = HotKeyManager.GetHotKeyStr(list, MivedorHotKeyType.School);
                        break;
                }
            }
        }

        #endregion

        private void OnPayTypeReload()
        {
            _logger.Info("收到初始化支付方式消息，准备更新支付方式");
            // BeginInvoke queues the rebuild on the dispatcher thread, so the bound
            // ObservableCollection is not changed from the publisher's thread.
            _dispatcherService.BeginInvoke(() => InitPayTypeButtons());
        }

        private void OnPayN7TypeReload()
        {
            _logger.Info("收到N7支付方式消息，准备更新支付方式");
            _dispatcherService.BeginInvoke(() => InitPayTypeButtons());
        }

        private void InitPayTypeButtons()
        {
            // Discount data is refreshed before the pay methods are read, so each rebuild also
            // brings pricing up to date.
            OrderViewModel.Instance.ConfigPricerData(); //更新折扣信息

            var payModels = new PayConfigService().GetMiveDorAllPayMethods();

            // An empty configuration returns before Clear, so the previous buttons stay on screen
            // rather than leaving an empty bar.
            if (!payModels.Any())
                return;
            PayTypeButtons.Clear();
            // The shortcut setting and the hotkey table are read once per rebuild and shared by
            // every button in the loop.
            var isShow = new UserService().IsShowShortcutKey();
            var dal = new EntityBaseDAL<pos_hotkey_new>();
            var list = dal.GetAll();
            foreach (var payConfig in payModels)
            {
                var model = new PayTypeModel
                {
                    Text = payConfig.Pmname,
                    CommandParameter = payConfig
                };

                // This switch picks the icon and command for each method and sets IsOnlinePay.
                // Cash, School and the default branch leave IsOnlinePay unset.
                switch (payConfig.MiveDorPayType)
                {
                    case MiveDorPaymentMethod.Scan:
                        model.ImageSource = $"/MiveDor.Cashier.UI;component/Images/Pay/Home/scan.png";
                        model.Command = _commandManager.ScanCmd;
                        model.IsOnlinePay = true;
                        break;
                    case MiveDorPaymentMethod.Cash:
                        model.ImageSource = $"/MiveDor.Cashier.UI;component/Images/Pay/Home/cash.png";
                        model.Command = _commandManager.CashCmd;
                        break;
                    case MiveDorPaymentMethod.Member:
                        model.ImageSource = $"/MiveDor.Cashier.UI;component/Images/Pay/Home/member.png";
                        model.Command = _commandManager.MemberCmd;
                        model.IsOnlinePay = true;
                        break;
                    case MiveDorPaymentMethod.TwoTree:
                        model.ImageSource = $"/MiveDor.Cashier.UI;component/Images/Pay/Home/qrcode.png";
                        model.Command = _commandManager.QRCodeCmd;
                        // For example, offline with an access status other than Client gives true,
                        // while being online gives false whatever the access status.
                        model.IsOnlinePay = !GlobalData.Instance.IsOnline && ShareData.AccessStatus != AccessStatus.Client ;
                        break;
                    case MiveDorPaymentMethod.Combination:
                        model.ImageSource = $"/MiveDor.Cashier.UI;component/Images/Pay/Home/combination.png";
                        model.Command = _commandManager.CombinationCmd;
                        model.IsOnlinePay = true;
                        break;
                    case MiveDorPaymentMethod.School:
                        model.ImageSource = $"/MiveDor.Cashier.UI;component/Images/Pay/Home/school@2x.png";
                        model.Command = _commandManager.SchoolCmd;
                            break;
                    case MiveDorPaymentMethod.N7:
                        model.ImageSource = $"/MiveDor.Cashier.UI;component/Images/Pay/Home/n7.png";
                        model.Command = _commandManager.N7Cmd;
                        model.IsOnlinePay = true;
                        break;
                    // Methods not named above share the generic icon and OtherCmd. GetShortKeyStr
                    // finds no mapping entry for them, so they get no shortcut label.
                    default:
                        model.ImageSource = $"/MiveDor.Cashier.UI;component/Images/Pay/Home/other.png";
                        model.Command = _commandManager.OtherCmd;
                        break;

                }

                // The pay type is copied onto the model so OnShowHotKey can recompute labels
                // without casting CommandParameter.
                model.MiveDorPayType = payConfig.MiveDorPayType;
                model.ShortcutKey = GetShortKeyStr(payConfig.MiveDorPayType, isShow, list);
                
                PayTypeButtons.Add(model);
            }
            
            

        }

        /// <summary>
        /// Maps each payment method to its shortcut type; N7 is included here, so RegisterHotHey
        /// binds KAPay and UnRegisterHotHey's fixed list names it too.
        /// </summary>
        private Dictionary<MiveDorPaymentMethod, MivedorHotKeyType> _hotKeyMapping;

        private string GetShortKeyStr(MiveDorPaymentMethod type, bool isShow, List<pos_hotkey_new> list)
        {
            // When display is off the label becomes an empty string rather than null.
            if (!isShow)
            {
                return string.Empty;
            }

            // _hotKeyMapping is built only in OnNavigatedTo, so a reload or show-hotkey event that
            // arrives before the first navigation finds the field still null and gets no label.
            if (_hotKeyMapping != null && _hotKeyMapping.TryGetValue(type, out var hotKeyType))
            {
                return HotKeyManager.GetHotKeyStr(list, hotKeyType);
            }

            return string.Empty;
        }

        private void OnShowHotKey()
        {
            // Does nothing until the buttons exist. After that it rewrites every label, including
            // clearing them all when shortcut display has been turned off.
            if (!PayTypeButtons.Any())
                return;
            var isShow = new UserService().IsShowShortcutKey();
            var dal = new EntityBaseDAL<pos_hotkey_new>();
            var list = dal.GetAll();
            foreach (var model in PayTypeButtons)
            {
                model.ShortcutKey = GetShortKeyStr(model.MiveDorPayType, isShow, list);
            }
        }

        #region 导航

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The mapping is recreated on every navigation, before the buttons are built, so
            // GetShortKeyStr can fill labels during this first build.
            _hotKeyMapping = new Dictionary<MiveDorPaymentMethod, MivedorHotKeyType>
            {
                { MiveDorPaymentMethod.Scan, MivedorHotKeyType.ScanPay },
                { MiveDorPaymentMethod.Cash, MivedorHotKeyType.CashPay },
                { MiveDorPaymentMethod.Member, MivedorHotKeyType.MemberPay },
                { MiveDorPaymentMethod.TwoTree, MivedorHotKeyType.SecondeTreePay },
                { MiveDorPaymentMethod.Combination, MivedorHotKeyType.MixedPay },
                { MiveDorPaymentMethod.School, MivedorHotKeyType.School },
                { MiveDorPaymentMethod.N7, MivedorHotKeyType.KAPay },
            };
            
            InitPayTypeButtons();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always accepting means Prism reuses this view-model instance for every navigation to
            // the region, and OnNavigatedTo rebuilds its buttons each time.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        #endregion

        #region HotKey

        private void OnHotKeyUnLoad()
        {
            UnRegisterHotHey();
        }

        private void OnHotKeyLoad()
        {
            // Unregistering the fixed set first means repeated load events start from a clean set
            // of bindings for these types before binding again. Labels are refreshed after
            // binding.
            UnRegisterHotHey();
            RegisterHotHey();
            SetHotKeyStr();
        }

        public void UnRegisterHotHey()
        {
            // The list is fixed rather than taken from the current buttons, so it covers every
            // mapped type even if the configuration changed since registration.
            HotKeyManager.UnRegisterMainHotHey(new List<MivedorHotKeyType>
            {
                MivedorHotKeyType.ScanPay,
                MivedorHotKeyType.CashPay,
                MivedorHotKeyType.MemberPay,
                MivedorHotKeyType.SecondeTreePay,
                MivedorHotKeyType.MixedPay,
                MivedorHotKeyType.School,
                MivedorHotKeyType.KAPay
            });
        }

        public void RegisterHotHey()
        {
            // When hotkeys are disabled nothing is bound. This check comes after the unregister in
            // OnHotKeyLoad, so earlier bindings are still removed.
            if (!HotKeyManager.IsEnableHotKey())
                return;
            var dal = new EntityBaseDAL<pos_hotkey_new>();
            var list = dal.GetAll();
            foreach (var payType in PayTypeButtons)
            {
                // The same CommandParameter-as-MiveDorPosPayMode cast as in SetHotKeyStr. This
                // method expects _hotKeyMapping to have been built by OnNavigatedTo.
                var type = (payType.CommandParameter as MiveDorPosPayMode).MiveDorPayType;
                if(_hotKeyMapping.TryGetValue(type, out var hotKeyType))
                {
                    // Each button's own command is bound, so the hotkey runs the same action as
                    // clicking it. Methods without a mapping entry get no hotkey.
                    HotKeyManager.BindMainHotKey(list, hotKeyType, payType.Command);
                }
            }
        }

        #endregion
    }
}
