/*
 * Owns the cashier's side menu: a fixed catalogue of entries, one Prism command per section, and
 * the currently selected entry. A click runs a command handler that first checks whether leaving
 * the 收银 screen is allowed. It then queues the real region navigation on the dispatcher at
 * ContextIdle priority, records the entry in _currentMenu and publishes a LeftMenuEvent carrying
 * the entry's type. GetDefaultMenus must run before any handler, because the handlers read
 * _currentMenu.Type and the leave check writes to _defaultMenus[0]. SetCurrentMenu lets other
 * screens record a selection without navigating, and SaveCommonMenus stores a key list through
 * DictionaryService.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Modularity;
using Prism.Regions;
using MiveDor.Cashier.Client.Business.Model;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Client.Views.Cashier;
using MiveDor.Cashier.Client.Views.Goods;
using MiveDor.Cashier.Client.Views.Member;
using MiveDor.Cashier.Client.Views.MemberView.New.RegisterLogin;
using MiveDor.Cashier.Client.Views.Order;
using MiveDor.Cashier.Client.Views.Pay;
using MiveDor.Cashier.Client.Views.Pay.Home;
using MiveDor.Cashier.Client.Views.Report;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.Enum;
using MiveDor.Cashier.Service.Sys;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace MiveDor.Cashier.Client.Business.Menu
{
    /// <summary>
    /// 主菜单管理
    /// </summary>
    public class MenuManager
    {
        /// <summary>
        /// 当前选中的菜单
        /// </summary>
        public MenuModel CurrentMenu
        {
            get
            {
                return _currentMenu;
            }
        }

        /// <summary>
        /// Created directly rather than injected; only SaveCommonMenus uses it.
        /// </summary>
        private readonly DictionaryService _dictionaryService = new DictionaryService();
        private readonly NavManager _navManager;
        /// <summary>
        /// Full catalogue built once by InitData; GetAll hands out this same list instance, so
        /// changes made by callers show up here too.
        /// </summary>
        private List<MenuModel> _allMenu;
        private readonly PayMentViewModel _payMentViewModel;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Null until GetDefaultMenus or SetCurrentMenu assigns it; every command handler
        /// dereferences it.
        /// </summary>
        private MenuModel _currentMenu;
        private readonly IModuleManager _moduleManager;
        private readonly IRegionManager _regionManager;
        /// <summary>
        /// 收银
        /// </summary>
        private readonly DelegateCommand<MenuModel> _cashierCmd;
        /// <summary>
        /// 订单
        /// </summary>
        private readonly DelegateCommand<MenuModel> _orderCmd;

        /// <summary>
        /// 报表
        /// </summary>
        private readonly DelegateCommand<MenuModel> _statisticsCmd;

        /// <summary>
        /// 会员
        /// </summary>
        private readonly DelegateCommand<MenuModel> _memberCmd;

        /// <summary>
        /// 交班
        /// </summary>
        private readonly DelegateCommand<MenuModel> _changeShiftCmd;

        /// <summary>
        /// 设置
        /// </summary>
        private readonly DelegateCommand<MenuModel> _settingCmd;
        /// <summary>
        /// 商品
        /// </summary>
        private readonly DelegateCommand<MenuModel> _goodsCmd;
        /// <summary>
        /// 小键盘
        /// </summary>
        private readonly DelegateCommand<MenuModel> _meanCmd;
        /// <summary>
        /// Replaced on each GetDefaultMenus call; CheckInputOfProduct re-checks its first element
        /// when a leave from 收银 is refused.
        /// </summary>
        private ObservableCollection<MenuModel> _defaultMenus;

        public MenuManager(NavManager navManager, PayMentViewModel payMentViewModel, IEventAggregator eventAggregator, IModuleManager moduleManager, IRegionManager regionManager)
        {
            _navManager = navManager;
            _cashierCmd = new DelegateCommand<MenuModel>(CashierCmdExecute);
            _orderCmd = new DelegateCommand<MenuModel>(OrderCmdExecute);
            _statisticsCmd = new DelegateCommand<MenuModel>(StatisticsCmdExecute);
            _memberCmd = new DelegateCommand<MenuModel>(MemberCmdExecute);
            _changeShiftCmd = new DelegateCommand<MenuModel>(ChangeShiftCmdExecute);
            _settingCmd = new DelegateCommand<MenuModel>(SettingCmdExecute);
            _goodsCmd = new DelegateCommand<MenuModel>(GoodsCmdExecute);
            _meanCmd = new DelegateCommand<MenuModel>(MeanCmdExecute);
            // Must follow the command assignments above, because each catalogue entry captures the
            // command property's current value; calling it earlier would leave the entries with
            // null commands.
            InitData();
            _payMentViewModel = payMentViewModel;
            _eventAggregator = eventAggregator;
            _moduleManager = moduleManager;
            _regionManager = regionManager;
        }

        /// <summary>
        /// 收银
        /// </summary>
        public DelegateCommand<MenuModel> CashierCmd
        {
            get
            {
                return _cashierCmd;
            }
        }
        /// <summary>
        /// 订单
        /// </summary>
        public DelegateCommand<MenuModel> OrderCmd
        {
            get
            {
                return _orderCmd;
            }
        }

        /// <summary>
        /// 报表
        /// </summary>
        public DelegateCommand<MenuModel> StatisticsCmd
        {
            get
            {
                return _statisticsCmd;
            }
        }

        /// <summary>
        /// 会员
        /// </summary>
        public DelegateCommand<MenuModel> MemberCmd
        {
            get
            {
                return _memberCmd;
            }
        }

        /// <summary>
        /// 交班
        /// </summary>
        public DelegateCommand<MenuModel> ChangeShiftCmd
        {
            get
            {
                return _changeShiftCmd;
            }
        }

        /// <summary>
        /// 设置
        /// </summary>
        public DelegateCommand<MenuModel> SettingCmd
        {
            get
            {
                return _settingCmd;
            }
        }

        /// <summary>
        /// 商品
        /// </summary>
        public DelegateCommand<MenuModel> GoodsCmd
        {
            get
            {
                return _goodsCmd;
            }
        }
        /// <summary>
        /// 小键盘
        /// </summary>
        public DelegateCommand<MenuModel> MeanCmd
        {
            get
            {
                return _meanCmd;
            }
        }

        /// <summary>
        /// Builds the full catalogue of side menu entries. Each entry holds a grey, white and green
        /// icon path. The select-goods entry uses the keypad command, so both entries run
        /// MeanCmdExecute and navigate by their own ViewName; so do the cash and card pay entries
        /// (CashPaymentView). The history entry carries no command and is marked CanNotSelected.
        /// </summary>
        private void InitData()
        {
            // Order matters: GetDefaultMenus filters this list without reordering, so the 收银 entry
            // placed first becomes _defaultMenus[0] and the initial current menu.
            _allMenu = new List<MenuModel>
            {
                new MenuModel{Type = MenuType.收银, ViewName = typeof(SupermarketView).Name, Source_W = "Assets/Images/Icon/弹框_收银页面_灰.png", Source_B = "Assets/Images/Icon/弹框_收银页面_白.png", Source_S = "Assets/Images/Icon/弹框_收银页面_绿.png", AllwaysExist=true, Command = CashierCmd },
                new MenuModel{Type = MenuType.订单, ViewName = typeof(OrderFlowView).Name, Source_W = "Assets/Images/Icon/弹框_订单列表_灰.png", Source_B = "Assets/Images/Icon/弹框_订单列表_白.png", Source_S = "Assets/Images/Icon/弹框_订单列表_绿.png", Command = OrderCmd },
                new MenuModel{Type = MenuType.小键盘, ViewName = typeof(MeanView).Name, Source_W = "Assets/Images/Icon/弹框_小键盘_灰.png", Source_B = "Assets/Images/Icon/弹框_小键盘_白.png", Source_S = "Assets/Images/Icon/弹框_小键盘_绿.png", Command = MeanCmd },
                new MenuModel{Type = MenuType.选择商品, ViewName = typeof(SelectGoodsView).Name, Source_W = "Assets/Images/Icon/弹框_选择商品_灰.png", Source_B = "Assets/Images/Icon/弹框_选择商品_白.png", Source_S = "Assets/Images/Icon/弹框_选择商品_白.png", Command = MeanCmd },
                new MenuModel{Type = MenuType.报表, ViewName = typeof(StatisticalDataView).Name, Source_W = "Assets/Images/Icon/弹框_报表页面_灰.png", Source_B = "Assets/Images/Icon/弹框_报表页面_白.png", Source_S = "Assets/Images/Icon/弹框_报表页面_绿.png", Command = StatisticsCmd },
                new MenuModel{Type = MenuType.会员, ViewName = typeof(MiveDorMemberView).Name, Source_W = "Assets/Images/Icon/弹框_会员页面_灰.png", Source_B = "Assets/Images/Icon/弹框_会员页面_白.png", Source_S = "Assets/Images/Icon/弹框_会员页面_绿.png", Command = MemberCmd },
                new MenuModel{Type = MenuType.交班, ViewName = typeof(ChangeShiftView).Name, Source_W = "Assets/Images/Icon/弹框_交班管理_灰.png", Source_B = "Assets/Images/Icon/弹框_交班管理_白.png", Source_S = "Assets/Images/Icon/弹框_交班管理_绿.png", Command = ChangeShiftCmd },
                new MenuModel{Type = MenuType.历史, ViewName = typeof(OrderListView).Name, Source_W = "Assets/Images/Icon/弹框_历史订单_灰.png", Source_B = "Assets/Images/Icon/弹框_历史订单_白.png", Source_S = "Assets/Images/Icon/弹框_历史订单_绿.png",CanNotSelected=true },
                new MenuModel{Type = MenuType.现金, ViewName = typeof(CashPaymentView).Name, Source_W = "Assets/Images/Icon/弹框_现金_灰.png", Source_B = "Assets/Images/Icon/弹框_现金_白.png", Source_S = "Assets/Images/Icon/弹框_现金_绿.png", Command = MeanCmd },
                new MenuModel{Type = MenuType.刷卡支付, ViewName = typeof(CashPaymentView).Name, Source_W = "Assets/Images/Icon/弹框_刷卡支付_灰.png", Source_B = "Assets/Images/Icon/弹框_刷卡支付_白.png", Source_S = "Assets/Images/Icon/弹框_刷卡支付_绿.png", Command = MeanCmd },
                new MenuModel{Type = MenuType.扫码支付, ViewName = typeof(OrderListView).Name, Source_W = "Assets/Images/Icon/弹框_扫码支付_灰.png", Source_B = "Assets/Images/Icon/弹框_扫码支付_白.png", Source_S = "Assets/Images/Icon/弹框_扫码支付_绿.png" },
                new MenuModel{Type = MenuType.移动端支付, ViewName = typeof(OrderListView).Name, Source_W = "Assets/Images/Icon/弹框_APP支付_灰.png", Source_B = "Assets/Images/Icon/弹框_APP支付_白.png", Source_S = "Assets/Images/Icon/弹框_扫码支付_绿.png" },
                new MenuModel{Type = MenuType.微信支付, ViewName = typeof(OrderListView).Name, Source_W = "Assets/Images/Icon/弹框_微信扫码支付_灰.png", Source_B = "Assets/Images/Icon/弹框_微信扫码支付_白.png", Source_S = "Assets/Images/Icon/弹框_扫码支付_绿.png" },
                new MenuModel{Type = MenuType.设置, ViewName = typeof(SettingView).Name, Source_W = "Assets/Images/Icon/弹框_设置页面_灰.png", Source_B = "Assets/Images/Icon/弹框_设置页面_白.png", Source_S = "Assets/Images/Icon/弹框_设置页面_绿.png", Command = SettingCmd }
            };
        }

        private void CashierCmdExecute(MenuModel model)
        {
            // Re-clicking the active 收银 entry does nothing: no navigation is queued and no event
            // is published. This handler skips CheckInputOfProduct, since entering 收银 is always
            // allowed there anyway.
            if (_currentMenu.Type == model.Type)
            {
                return;
            }
            //下面一行代码是为了切换的时候把当前view里面的资源给释放掉，不加这句代码的话，view根本不会被释放掉
            Application.Current.Dispatcher.BeginInvoke(new Action(NavigateAfter), DispatcherPriority.ContextIdle);
            // Set right away, before the deferred navigation runs, so the published event already
            // names the new menu while the old view is still on screen.
            _currentMenu = model;
            SendMenuMessage();
        }

        private void OrderCmdExecute(MenuModel model)
        {
            // Unlike the cashier handler there is no same-menu check, so clicking the current
            // entry again re-queues navigation and republishes the event.
            if (!CheckInputOfProduct(model))
            {
                return;
            }
            //下面一行代码是为了切换的时候把当前view里面的资源给释放掉，不加这句代码的话，view根本不会被释放掉
            Application.Current.Dispatcher.BeginInvoke(new Action(NavigateAfter1), DispatcherPriority.ContextIdle);
            _currentMenu = model;
            SendMenuMessage();
        }

        private void StatisticsCmdExecute(MenuModel model)
        {
            if (!CheckInputOfProduct(model))
            {
                return;
            }
            //下面一行代码是为了切换的时候把当前view里面的资源给释放掉，不加这句代码的话，view根本不会被释放掉
            Application.Current.Dispatcher.BeginInvoke(new Action(NavigateAfter3), DispatcherPriority.ContextIdle);
            _currentMenu = model;
            SendMenuMessage();
        }

        private void MemberCmdExecute(MenuModel model)
        {
            if (!CheckInputOfProduct(model))
            {
                return;
            }
            //下面一行代码是为了切换的时候把当前view里面的资源给释放掉，不加这句代码的话，view根本不会被释放掉
            Application.Current.Dispatcher.BeginInvoke(new Action(NavigateAfter4), DispatcherPriority.ContextIdle);
            _currentMenu = model;
            SendMenuMessage();
        }

        private void ChangeShiftCmdExecute(MenuModel model)
        {
            if (!CheckInputOfProduct(model))
            {
                return;
            }
            //下面一行代码是为了切换的时候把当前view里面的资源给释放掉，不加这句代码的话，view根本不会被释放掉
            Application.Current.Dispatcher.BeginInvoke(new Action(NavigateAfter5), DispatcherPriority.ContextIdle);
            _currentMenu = model;
            SendMenuMessage();
        }
        private void SettingCmdExecute(MenuModel model)
        {
            if (!CheckInputOfProduct(model))
            {
                return;
            }
            //下面一行代码是为了切换的时候把当前view里面的资源给释放掉，不加这句代码的话，view根本不会被释放掉
            Application.Current.Dispatcher.BeginInvoke(new Action(NavigateAfter6), DispatcherPriority.ContextIdle);
            _currentMenu = model;
            SendMenuMessage();
        }
        private void GoodsCmdExecute(MenuModel model)
        {
            if (!CheckInputOfProduct(model))
            {
                return;
            }
            //下面一行代码是为了切换的时候把当前view里面的资源给释放掉，不加这句代码的话，view根本不会被释放掉
            Application.Current.Dispatcher.BeginInvoke(new Action(NavigateAfter7), DispatcherPriority.ContextIdle);
            _currentMenu = model;
            SendMenuMessage();
        }
        private void MeanCmdExecute(MenuModel model)
        {
            if (!CheckInputOfProduct(model))
            {
                return;
            }
            //下面一行代码是为了切换的时候把当前view里面的资源给释放掉，不加这句代码的话，view根本不会被释放掉
            Application.Current.Dispatcher.BeginInvoke(new Action(() => _navManager.IRegionManager.Regions[NavRegion.MainViewRegion].RequestNavigate(model.ViewName)), DispatcherPriority.ContextIdle);
            _currentMenu = model;
            SendMenuMessage();
        }

        /// <summary>
        /// 切换到侧边栏以外的页面（商品、库存模块）后记下当前菜单，侧边栏菜单随后可再次进入
        /// </summary>
        public void SetCurrentMenu(MenuModel menu)
        {
            // No leave check and no navigation happen here; the caller is expected to have shown
            // its own view. The catalogue and sidebar only learn the selection through the
            // published event.
            _currentMenu = menu;
            SendMenuMessage();
        }

        /// <summary>
        /// 发送菜单消息
        /// </summary>
        private void SendMenuMessage()
        {
            // Subscribers receive the menu type as the single element of the object array, tagged
            // with the 菜单切换 operation.
            _eventAggregator.GetEvent<LeftMenuEvent>().Publish(new MessageBase(MessageOpType.菜单切换, new object[] { _currentMenu.Type }));
        }

        /// <summary>
        /// 在一级菜单点击的时候（由于一级菜单之间的体验是一样的，所以封装）
        /// </summary>
        /// <param name="menu"></param>
        private bool CheckInputOfProduct(MenuModel menu)
        {
            // The check applies only when leaving 收银 for another menu. For example, current 订单 to
            // target 报表 passes at once, and current 收银 to target 收银 passes too. Current 收银 to
            // target 订单 asks the payment view model.
            if (_currentMenu.Type != MenuType.收银 || menu.Type == MenuType.收银)
                return true;

            // When this returns false, the calling handler returns without navigating, changing
            // _currentMenu or publishing.
            var isCan = _payMentViewModel.CheckProductInput(null);
            if (!isCan)
            {
                // Undoes the click's visual selection and re-selects the first default entry, so
                // the sidebar again shows the menu that is still active.
                menu.IsChecked = false;//有可能重复选择，所以要改变
                _defaultMenus[0].IsChecked = true;//在一些极端条件下，会出现小键盘没有关闭，然后订单而menu还是收银（因为如果又可能往订单里面加）的情况，这儿是兼容这个bug
            }
            return isCan;
        }

        /// <summary>
        /// 获取全部左侧菜单
        /// </summary>
        public List<MenuModel> GetAll()
        {
            return _allMenu;
        }

        /// <summary>
        /// 保存常用菜单
        /// </summary>
        /// <param name="keys"></param>
        public void SaveCommonMenus(List<string> keys)
        {
            // The keys are serialised to JSON and stored under the common-menu config key.
            const string appKey = BusConstant.AppConfig_CommonMenu;
            var value = keys.ToJson();
            _dictionaryService.SaveConfig(appKey, value);
        }

        /// <summary>
        /// 获取常用菜单
        /// </summary>
        /// <returns></returns>
        public List<string> GetCommonMenus()
        {
            // A fixed list of eight type names; GetDefaultMenus matches them against each entry's
            // Type.ToString(), so the strings must equal the enum member names exactly.
            return new List<string>
            {
                MenuType.收银.ToString(),
                MenuType.订单.ToString(),
                MenuType.小键盘.ToString(),
                MenuType.选择商品.ToString(),
                MenuType.报表.ToString(),
                MenuType.会员.ToString(),
                MenuType.交班.ToString(),
                MenuType.设置.ToString(),
            };
        }

        /// <summary>
        /// 获取侧边栏的默认菜单
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<MenuModel> GetDefaultMenus()
        {
            var list = GetCommonMenus();
            _defaultMenus = new ObservableCollection<MenuModel>();
            if (_allMenu != null && list != null)
            {
                // Result follows catalogue order: 收银, 订单, 小键盘, 选择商品, 报表, 会员, 交班, 设置. Entries whose
                // type is not in the list, such as 历史 or the payment entries, are left out.
                _defaultMenus.AddRange(_allMenu.Where(a => list.Contains(a.Type.ToString())).ToList());
            }
            // Needs at least one match; an empty filter result would make this index throw.
            _defaultMenus[0].IsChecked = true;
            // Every call resets the selection to the first default entry, whatever menu was active
            // before.
            _currentMenu = _defaultMenus[0];
            return _defaultMenus;
        }

        private void NavigateAfter() {
            // The business version picks the cashier screen. Supermarket mode fills the main
            // region and also places PayHomeView in the "SuperMarket_Right" region; any other
            // version shows FreshWeightView alone.
            if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.Supermarket)
            {
                _navManager.RequestNavigate<SupermarketView>(NavRegion.MainViewRegion);
                _navManager.RequestNavigate<PayHomeView>("SuperMarket_Right");
            }
            else
            {
                _navManager.RequestNavigate<FreshWeightView>(NavRegion.MainViewRegion);
            }
        }

        private void NavigateAfter1()
        {
                _navManager.RequestNavigate<OrderFlowView>(NavRegion.MainViewRegion);
        }


        private void NavigateAfter3()
        {
                _navManager.RequestNavigate<StatisticalDataView>(NavRegion.MainViewRegion);
        }

        private void NavigateAfter4()
        {
                _navManager.RequestNavigate<MiveDorMemberView>(NavRegion.MainViewRegion);
                // Requested after the member view so the member home region is filled once its
                // host view has been asked for.
                _navManager.RequestNavigate<MemberTabView>(RegionNames.MemberHomeRegion);
        }

        private void NavigateAfter5()
        {
                _navManager.RequestNavigate<ChangeShiftView>(NavRegion.MainViewRegion);
        }

        private void NavigateAfter6()
        {
               _navManager.RequestNavigate<SettingView>(NavRegion.MainViewRegion);
        }

        private void NavigateAfter7()
        {
                // The goods command ends on the same MeanView target as the 小键盘 entry, using the
                // region's string-based navigation instead of the typed NavManager call.
                _navManager.IRegionManager.Regions[NavRegion.MainViewRegion].RequestNavigate(typeof(MeanView).Name);
        }
    }
}
