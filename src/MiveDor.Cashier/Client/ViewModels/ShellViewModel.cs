/*
 * View model of the main window, which sets up the shell's regions once the window has loaded and
 * then serves as the place where sub-pages are opened and closed. The constructor subscribes to
 * event-aggregator events: requests to unload sub-content, label-print product changes and, after
 * loading, messages that hide or show the left navigation bar. OnLoaded registers the window
 * globally, fills the left, top and optional keyboard regions, picks the workspace for the
 * configured business version, starts AI recognition and NFC when enabled, and publishes the
 * window's real size. The other public methods clear named regions or navigate into them by view
 * type name, and the scan command republishes scanned barcodes as an event.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Regions;
using MiveDor.Cashier.Modules.ViewModels;
using MiveDor.Cashier.UI.Manage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using MiveDor.Cashier.Core;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Dtos;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Enum;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.Client.Views.Cashier;
using MiveDor.Cashier.Client.Views.Pay.Home;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.UI;
using Product.Core.Events;
using MiveDor.Cashier.Client.Views.NavigationBar;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Client.ViewModels.NFC;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Client.Views.AIHelper;
using TKeyboard.Main.Views;
using MiveDor.Cashier.Interfaces.AIR;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Client.Mask;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class ShellViewModel : MiveDorViewModelBase
    {
        private readonly IAIRecognitionService _aiRecogn;
        private readonly Service.Sys.LabelPrinteService _labelPrinteService;
        /// <summary>
        /// Built here rather than injected; it is read only in OnLoaded, to check whether AI
        /// recognition should be started.
        /// </summary>
        private readonly Service.Sys.Setting.PosSettingService _posSettingService = new Service.Sys.Setting.PosSettingService();
        private Visibility _leftNavVisibility;
        /// <summary>
        /// Created in the constructor in 留白 mode; its ParentViewModel is set to the
        /// PayMentViewModel only at the end of OnLoaded.
        /// </summary>
        private MiveDor.Cashier.Modules.ViewModels.ProductShowViewModel productShowViewModel;
        private System.Windows.Window mMainWindow;
        private readonly IContainerProvider _provider;
        private IEventAggregator _eventAggregator;
        private Thickness leftMargin;
        private DelegateCommand subTitleBarCloseCommand;
        private readonly IDispatcherService _dispatcherService;
        private readonly IVersionCheckService _versionCheckService;
        private ShellViewModel _shellViewModel;
        private readonly NavManager _navManager;
        public ProductShowViewModel ProductShowViewModel
        {
            get
            {
                return productShowViewModel;
            }
            set
            {
                if (Equals(productShowViewModel, value)) return;
                productShowViewModel = value;
                OnPropertyChanged("ProductShowViewModel");
            }
        }

        /// <summary>
        /// 更多支付：其弹出内容（会员充值等）显示在主窗体最上层
        /// </summary>
        public MorePayViewModel MorePayVM => _provider.Resolve<MorePayViewModel>();

        /// <summary>
        /// Set from the window passed to LoadedCmd; before OnLoaded runs it is null.
        /// </summary>
        public Window mainWindow
        {
            get
            {
                return mMainWindow;
            }
            set
            {
                if (Equals(mMainWindow, value)) return;
                mMainWindow = value;
                OnPropertyChanged("mainWindow");
            }
        }

        public Visibility LeftNavVisibility
        {
            get => _leftNavVisibility;
            set
            {
                if (_leftNavVisibility == value)
                    return;
                SetProperty(ref _leftNavVisibility, value);
            }
        }

        /// <summary>
        /// Moves with LeftNavVisibility: 88 on the left while the navigation bar is shown, 8 while
        /// it is collapsed.
        /// </summary>
        public Thickness LeftMargin
        {
            get => leftMargin;
            set
            {
                if (leftMargin == value)
                    return;
                leftMargin = value;
                OnPropertyChanged("LeftMargin");
            }
        }

        private string _secondDateTimeTxt;

        /// <summary>
        /// 顶部二级菜单时间
        /// </summary>
        public string SecondDateTimeTxt
        {
            get{ return _secondDateTimeTxt; }
            set
            {
                if (string.Equals(_secondDateTimeTxt, value, StringComparison.Ordinal)) return;
                SetProperty(ref _secondDateTimeTxt, value);
            }
        }

        /// <summary>
        /// 关闭子窗口命令
        /// </summary>
        public DelegateCommand SubTitleBarCloseCommand
        {
            get => subTitleBarCloseCommand;
            set
            {
                if (Equals(subTitleBarCloseCommand, value)) return;
                subTitleBarCloseCommand = value;
                OnPropertyChanged("SubTitleBarCloseCommand");
            }
        }

        /// <summary>
        /// Bound to the window's Loaded event with the window itself as the parameter, which
        /// OnLoaded needs before it can set up any region.
        /// </summary>
        public DelegateCommand<Window> LoadedCmd { get; }

        /// <summary>
        /// The event subscriptions are made here, before the window loads; the left-navigation
        /// subscription is added only later, in OnLoaded.
        /// </summary>
        public ShellViewModel(IContainerProvider provider, IRegionManager regionManager, IEventAggregator eaAggregator, IDispatcherService dispatcherService,
            IVersionCheckService versionCheckService, LabelPrinteService labelPrinteService, NavManager navManager, IAIRecognitionService aiRecogn) : base(regionManager)
        {
            this._provider = provider;
            _eventAggregator = eaAggregator;
            _dispatcherService = dispatcherService;
            _versionCheckService = versionCheckService;
            _navManager = navManager;
            _labelPrinteService = labelPrinteService;
            LoadedCmd = new DelegateCommand<Window>(OnLoaded);
            _aiRecogn = aiRecogn;

            // The payload is ignored; every publish runs the parameterless CloseSubContent.
            eaAggregator.GetEvent<UnLoadSubContentEvent>().Subscribe(element =>
             {
                 CloseSubContent();
             });
            eaAggregator.GetEvent<PritingProductsEvent>().Subscribe(OnProductInfoChanged);
            // Provider is passed in so the product view model can resolve its own services from
            // the same container.
            ProductShowViewModel = new ProductShowViewModel() { EnumShowMode = EnumShowMode.留白, Provider = _provider };
        }

        /// <summary>
        /// Hands the label DTO list (Item1) and the int (Item2) to the label print service
        /// unchanged.
        /// </summary>
        private void OnProductInfoChanged(Tuple<List<Dtos.LabelPrint.LabelPrintDto>, int> tuple)
        {
            _labelPrinteService.OnProductInfoChanged(tuple.Item1, tuple.Item2);
        }

        /// <summary>
        /// Order matters: the window is registered first, so WindowManager, App.Current.MainWindow
        /// and ShareData hold it before any view is navigated into a region.
        /// </summary>
        private async void OnLoaded(Window win)
        {
            mainWindow = win;
            WindowManager.SetMainWindow(mainWindow);
            App.Current.MainWindow = mainWindow;

            // Uses the Height and Width set on the window, while the size event published at the
            // end uses ActualWidth and ActualHeight, which can differ.
            ShareData.ScreenHeight = mainWindow.Height;
            ShareData.ScreenWidth = mainWindow.Width;

            // Navigation is by the view's class name, so MainLeftBar and MainTopBar must be
            // registered for navigation under those names.
            this.RegionManager.RequestNavigate("MainLeftRegion", typeof(MainLeftBar).Name);
            this.RegionManager.RequestNavigate("MianTopRegion", typeof(MainTopBar).Name);
            // In keyboard mode the on-screen keyboard is shown at the bottom of the main window.
            if (GlobalObject.SaleConfig.KeyboardMode == "1")
            {
                this._navManager.RequestNavigate<KeyboardView>(RegionNames.MivedorKeyBoardRegion);
            }

            // Subscribed through the globally resolved aggregator rather than the injected one.
            GlobalContainer.Resolve<IEventAggregator>().GetEvent<HideLeftNavMessageEvent>().Subscribe(OnHideMenu);
            // Starts with the bar shown and the 88 margin, the same values OnHideMenu restores
            // when it is told to show the bar.
            LeftNavVisibility = Visibility.Visible;
            LeftMargin = new Thickness(88, 0, 0, 0);
            #region 业务模式选择
            // 鲜生版 fills the work region with the fresh weighing view; any other version gets the
            // supermarket view plus the pay home view in its right-hand region.
            if (GlobalObject.SaleConfig.BusinessVersion == Infrastructure.Model.BusinessVersion.鲜生版)
            {
                this._navManager.RequestNavigate<FreshWeightView>("MainWorkRegion");
                if (_posSettingService.GetSaleConfig().ShowAiSetting)
                {
                    // The rest of OnLoaded waits for this initialisation; success and failure are
                    // both only logged, and a failure does not stop loading.
                    if (await _aiRecogn.InitializeAsync(Pos.Instance.Data.AiRecognizeSetting.Vendor.ToString()))
                        _logger.Warn("AI初始化成功");
                    else
                        _logger.Warn("AI初始化失败");
                }
            }
            else
            {
                this._navManager.RequestNavigate<SupermarketView>("MainWorkRegion");
                this._navManager.RequestNavigate<PayHomeView>("SuperMarket_Right");
                // Published after the pay home view has been requested, so that its content can
                // load.
                _eventAggregator.GetEvent<HomeHotHeyLoadEvent>().Publish();
            }
            #endregion

            #region 初始化nfc

            // NFC is started only when the sale config enables it and the global NFC status is not
            // already Success.
            if (GlobalObject.SaleConfig.IsNFC && GlobalNfc.NfcStatus != NfcStatus.Success)
            {
                NFCHandle nFCHandle = new NFCHandle(_provider);
                nFCHandle.LoginLoadNFC();
            }

            #endregion

            ProductShowViewModel.ParentViewModel = _provider.Resolve<PayMentViewModel>();
            // Sends the rendered size of the main window to subscribers once loading is done.
            _eventAggregator
                .GetEvent<ReceiveScreenSizeEvent>()
                .Publish(new ScreenSizeModel(mainWindow.ActualWidth, mainWindow.ActualHeight));
        }

        /// <summary>
        /// Acts only on 隐藏左侧导航栏 messages with exactly one parameter, which is cast to bool: true
        /// collapses the bar and sets the margin to 8, false shows it again with the margin at 88.
        /// Other messages are ignored.
        /// </summary>
        private void OnHideMenu(MessageBase message)
        {
            if (message.OpType == MessageOpType.隐藏左侧导航栏
                && message.Params.Length == 1)
            {
                if ((bool)message.Params[0])
                {
                    LeftNavVisibility = Visibility.Collapsed;
                    LeftMargin = new Thickness(8, 0, 0, 0);
                }
                else
                {
                    LeftNavVisibility = Visibility.Visible;
                    LeftMargin = new Thickness(88, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// Static NLog logger used by the close methods; trace messages are written only when trace
        /// level is enabled.
        /// </summary>
        private static readonly NLog.Logger s_logger = NLog.LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// 关闭子业务页
        /// </summary>
        public void CloseSubContent()
        {
            if (s_logger.IsTraceEnabled)
            {
                s_logger.Trace("关闭SubContent");
            }

            this.RegionManager.Regions["MaskHost"].RemoveAll();
            this.RegionManager.Regions["OverlayRegion"].RemoveAll();
            this.RegionManager.Regions["OverlayWithTitleRegion"].RemoveAll();
            this._provider.Resolve<PayMentViewModel>().ExitKeyBoardEvent = false;
            GlobalContainer.Resolve<IEventAggregator>()
                   .GetEvent<MainMessageEvent>()
                   .Publish(new MiveDor.Cashier.Core.Event.MessageBase(MessageOpType.刷新会员OnAuthorize));
            this._provider.Resolve<MemberViewModel>().FocusOnInput();
        }

        /// <summary>
        /// Clears only ThirdRegion, where LoadThirdPage places the ThirdPageView; ThirdWorkRegion
        /// is not touched here.
        /// </summary>
        public void CloseThridPage()
        {
            if (s_logger.IsTraceEnabled)
            {
                s_logger.Trace("CloseThridPage");
            }
            this.RegionManager.Regions["ThirdRegion"].RemoveAll();
        }

        /// <summary>
        /// Before all views are removed, the first active view's DataContext gets OnNavigatedFrom
        /// if it implements INavigationAware, so its view model can react to being left. The
        /// context has no URI, and a view that is not a FrameworkElement is only logged; removal
        /// still goes ahead.
        /// </summary>
        public void CloseSubContent(string regionName)
        {
            if (s_logger.IsTraceEnabled)
            {
                s_logger.Trace("关闭SubContent");
            }

            var region = this.RegionManager.Regions[regionName];
            var view = region.ActiveViews.FirstOrDefault();
            if (view != null)
            {
                var context = new NavigationContext(region.NavigationService, null);
                if (view is FrameworkElement element)
                {
                    (element.DataContext as INavigationAware)?.OnNavigatedFrom(context);
                }
                else
                {
                    s_logger.Warn("activeView类型错误：" + $"Type: {view.GetType().Name}");
                }
            }
            this.RegionManager.Regions[regionName].RemoveAll();
        }
        /// <summary>
        /// 该方法已过时，改为NavManager
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="regionName"></param>
        [Obsolete("LoadSubContent已过时，改为NavManager管理器")]
        public void LoadSubContent(FrameworkElement obj, string regionName)
        {
            if (obj == null) { return; }
            string name = obj.GetType().Name;
            if (!GlobalContainer.ContainerRegistry.IsRegistered(obj.GetType(), name))
            {
                GlobalContainer.ContainerRegistry.Register(obj.GetType(), name);
            }

            GlobalContainer.RegisterInstance(obj);
            this.RegionManager.RequestNavigate(regionName, name);
        }

        /// <summary>
        /// The titled frame goes into OverlayRegion first, then the given element into
        /// SecondWorkRegion.
        /// </summary>
        public void LoadSecondPage(FrameworkElement obj, string title)
        {
            var page = _provider.Resolve<SecondPageView>();
            page.SecondTitle = title;
            LoadSubContent(page, "OverlayRegion");
            LoadSubContent(obj, "SecondWorkRegion");
        }

        /// <summary>
        /// Same frame as the non-generic overload, but the content is navigated by typeof(T).Name
        /// with the parameters, so T must be registered for navigation under its class name.
        /// </summary>
        public void LoadSecondPage<T>(string title, NavigationParameters parameters) where T : class
        {
            var page = _provider.Resolve<SecondPageView>();
            page.SecondTitle = title;
            LoadSubContent(page, "OverlayRegion");
            this.RegionManager.RequestNavigate("SecondWorkRegion", typeof(T).Name, parameters);
        }

        /// <summary>
        /// Third-level pages use ThirdPageView in ThirdRegion and their content in ThirdWorkRegion;
        /// the title is set through the frame's SecondTitle property.
        /// </summary>
        public void LoadThirdPage<T>(string title, NavigationParameters parameters) where T : class
        {
            var page = _provider.Resolve<ThirdPageView>();
            page.SecondTitle = title;
            LoadSubContent(page, "ThirdRegion");
            this.RegionManager.RequestNavigate("ThirdWorkRegion", typeof(T).Name, parameters);
        }

        /// <summary>
        /// 二级页面返回键
        /// </summary>
        /// <param name="regionName"></param>
        public void NavigateGoBack(string regionName)
        {
            var navigationJournal = RegionManager.Regions[regionName].NavigationService.Journal;
            if (navigationJournal.CanGoBack)
            {
                navigationJournal.GoBack();
            }
        }

        /// <summary>
        /// 保存登陆的收银机信息以及店铺信息
        /// </summary>
        /// <param name="result"></param>
        /// <param name="storeInfo"></param>
        public void LoadLoginStoreInfo(Infrastructure.Model.LoginResultModel result, Infrastructure.Model.PosStoreInfo storeInfo)
        {
            Pos.Instance.LoginResultInfo.storeName = storeInfo.Sname;
        }

        /// <summary>
        /// 呼出AI
        /// </summary>
        /// <param name="closeAI"></param>
        /// <param name="margin"></param>
        public void OpenAI(Action closeAI, Thickness margin)
        {

            var navParam = new NavigationParameters();
            navParam.Add("CloseAI", closeAI);
            navParam.Add("Margin", margin);
            this._navManager.RequestNavigate<AIVIew>("AiRegion", navParam);
        }

        private DelegateCommand<string> scanCommand;

        /// <summary>
        /// The command is created on first read and then reused.
        /// </summary>
        public ICommand ScanCommand => scanCommand ?? (scanCommand = new DelegateCommand<string>(Scan));

        /// <summary>
        /// Logs the barcode and republishes it on ScanBarCodeEvent, so whichever views subscribe to
        /// that event handle the scan.
        /// </summary>
        private void Scan(string str)
        {
            _logger.Info($"主窗体收到条码:{str}");
            _eventAggregator.GetEvent<ScanBarCodeEvent>().Publish(str);
        }

    }
}
