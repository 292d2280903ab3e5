/*
 * A process-wide singleton, built on first use of Instance, holding the main window, long-lived
 * view models, login and device info, and the cached selling data in Data. Start runs at launch:
 * it reads device info, hands Data to the service layer through loader delegates and reads the
 * sale config. LoadData runs after login under a lock, reloading store, workers, server data and
 * device settings in a fixed order, then refreshes the main view model on the UI thread.
 * UnauthorizedHandle shuts the program down, at most once per run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Prism.Regions;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Interop.SysHosting;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.Barcode;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Print;
using MiveDor.Cashier.Service.Common.Context;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.Promotion;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.Store;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.Service.Sys.Setting;
using MiveDor.Cashier.ViewModel;
using MiveDor.Cashier.BusinessProcess.MqttEvent;
using MiveDor.Cashier.UI.Controls;

namespace MiveDor.Cashier.Client
{
    /// <summary>
    /// 收银机运行时的全局对象：主窗体与常驻视图模型、登录信息、本机信息和收银用的缓存数据
    /// </summary>
    public class Pos
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 收银小提示所在的区域
        /// </summary>
        private const string SubTipRegion = "SubTipRegion";

        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the instance only once, even when several
        /// threads ask at the same time.
        /// </summary>
        private static readonly Lazy<Pos> _instance = new Lazy<Pos>(() => new Pos());

        public static Pos Instance => _instance.Value;

        /// <summary>
        /// MQTT消息管理
        /// </summary>
        public static MqttEventManager MqttEventManager { get; set; }

        private readonly object _loadLock = new object();

        /// <summary>
        /// Replaced as a whole by LoadPosWork; GetWorkers hands out copies.
        /// </summary>
        private List<PosWorker> _workers = new List<PosWorker>();

        /// <summary>
        /// Replaced as a whole by LoadCloudSystemSettings and never edited in place.
        /// </summary>
        private Dictionary<string, string> _systemSettings = new Dictionary<string, string>();

        /// <summary>
        /// 未授权只处理一次，避免多个请求同时失败时重复提示
        /// </summary>
        private bool _unauthorizedHandled;

        private Pos()
        {
        }

        #region 窗体与常驻视图模型

        public Window MainWindow { get; set; }

        public MainView MainView { get; set; }

        public MainWindowViewModel MainViewModel { get; set; }

        public NewLoginViewModel NewLoginViewModel { get; set; }

        public PayMentViewModel PayMentViewModel { get; set; }

        public SettingViewModel SettingViewModel { get; set; }

        public ShellViewModel ShellViewModel { get; set; }

        public BarCodeBalanceViewModel BarCodeBalanceViewModel { get; set; }

        #endregion

        #region 数据

        /// <summary>
        /// 收银用的缓存数据
        /// </summary>
        public DataBag Data { get; } = new DataBag();

        /// <summary>
        /// 当前登录信息
        /// </summary>
        public LoginResultModel LoginResultInfo { get; set; }

        /// <summary>
        /// 本机设备信息
        /// </summary>
        public LocalInfo LocalInfo { get; private set; }

        /// <summary>
        /// 当前门店信息
        /// </summary>
        public PosStoreInfo PosStoreInfo { get; private set; }

        /// <summary>
        /// 商品设置
        /// </summary>
        public ProductConfig ProductConfig => Data.ProductConfig;

        /// <summary>
        /// 微信支付的认证信息
        /// </summary>
        public MobilePayAuthResult WX_PayAuthInfo { get; set; }

        /// <summary>
        /// 支付宝支付的认证信息
        /// </summary>
        public MobilePayAuthResult ZFB_PayAuthInfo { get; set; }

        /// <summary>
        /// 是否允许查询支付认证状态
        /// </summary>
        public bool canQuerStatus { get; set; } = true;

        #endregion

        /// <summary>
        /// 程序启动：读取本机信息和保存的销售配置，把缓存数据交给服务层
        /// </summary>
        public void Start()
        {
            LocalInfo = new LocalInfo();
            // Init runs before the object is published to ShareData.DeviceInfo.
            LocalInfo.Init();
            ShareData.DeviceInfo = LocalInfo;

            // The loaders are delegates, so services read Data and its current promotion list at
            // call time. Reloading promotions later needs no new hand-over.
            ServiceConfig.DataLoader = () => Data;
            ServiceConfig.PromotionLoader = () => Data.AllPromotionSchemes;
            LoadSaleConfig();
        }

        /// <summary>
        /// 加载保存的销售配置（登录界面按它的键盘模式显示键盘）
        /// </summary>
        public void LoadSaleConfig()
        {
            GlobalObject.SaleConfig = new PosSettingService().GetSaleConfig();
        }

        /// <summary>
        /// 登录成功后加载收银数据
        /// </summary>
        public void LoadData(UserInfo loginResult)
        {
            // The lock keeps two loads from overlapping. The whole sequence runs on the calling
            // thread.
            lock (_loadLock)
            {
                // Set first, because LoadStoreInfo below reads LoginResultInfo for the store id
                // and the store display.
                LoginResultInfo = NewLoginViewModel.Trans2OldData(loginResult);
                MqttClientManager.Instance.Start(loginResult);
                SaleOrderUploader.Instance.Start();
                ShiftViewModel.EnsureShift(LoginResultInfo);

                LoadStoreInfo();
                LoadPosWork();
                LoadServerSideData();
                Data.AllCategorys = new ProductCategoryDtoService().GetAllSortedCategoryItems();
                Data.ProductShowInfo = new ProductSettingService().GetProductShowInfo();
                ShareData.ProductShowInfo = Data.ProductShowInfo;
                PointManager.Instance.LoadPointRelus();
                PrinterSetViewModel.ApplySavedPrinter();
                PrintManager.Instance.TicketTemplate = new ReceiptSettingService().GetReceiptSettingForUse();
                TicketTypeViewModel.LoadTicketsSettingWithCompensation();
                SettingViewModel.ApplySavedCustomerShow();
                ElectronicBalanceViewModel.ApplySavedScale();
                LoadBarCodeConfig();
                OrderViewModel.Instance.ConfigPricerData();
            }

            // Runs after the lock is released. Invoke blocks until the refresh has run on the UI
            // thread, and nothing happens while MainViewModel is null.
            Application.Current.Dispatcher.Invoke(() => MainViewModel?.RefreshLoginInfo());
        }

        /// <summary>
        /// 加载从后台下载到本地的数据：收款方式、系统设置、会员等级、促销与活动
        /// </summary>
        public void LoadServerSideData()
        {
            // The promotion list replaced here is what ServiceConfig.PromotionLoader returns from
            // then on.
            LoadPaymentMethods();
            LoadCloudSystemSettings();
            Data.AllMemberLevels = new MemberService().GetAllMemberLevels();
            LoadAllPromotions();
            Data.AllActivies = new ActivityService().GetAllEffectiveActivities();
        }

        /// <summary>
        /// 加载当前门店信息
        /// </summary>
        public void LoadStoreInfo()
        {
            // Falls back to ShareData.StoreId when there is no login info yet.
            var storeId = LoginResultInfo?.storeId ?? ShareData.StoreId;
            PosStoreInfo = new StoreService().GetStoreById(storeId);
            ShareData.PosStoreInfo = PosStoreInfo;
            // ShareData is updated even with a null store, but the shell shows store info only
            // when both the store and the login are present.
            if (PosStoreInfo != null && LoginResultInfo != null)
            {
                ShellViewModel?.LoadLoginStoreInfo(LoginResultInfo, PosStoreInfo);
            }
        }

        /// <summary>
        /// 加载条码秤的条码配置（扫码时按它识别秤码，传秤时按它设置秤），未保存时用默认配置
        /// </summary>
        public void LoadBarCodeConfig()
        {
            // With no saved config, a default BarCodeConfig is used, so Data.BarCodeConfig is
            // never null after this call.
            Data.BarCodeConfig = new DictionaryService().GetConfigModel<BarCodeConfig>(nameof(BarCodeConfig)) ?? new BarCodeConfig();
        }

        /// <summary>
        /// 加载所有有效的促销方案
        /// </summary>
        public void LoadAllPromotions()
        {
            Data.AllPromotionSchemes = new PromotionService().GetAllValidPromotionSchemes();
        }

        /// <summary>
        /// 加载门店收银员
        /// </summary>
        public void LoadPosWork()
        {
            // Rows with DeleteFlag set are left out.
            _workers = new EntityBaseDAL<PosWorker>().GetAll().Where(o => !o.DeleteFlag).ToList();
        }

        /// <summary>
        /// 加载后台系统设置
        /// </summary>
        public void LoadCloudSystemSettings()
        {
            var settings = new SystemSettingService().GetAllSystemSettings();
            var dictionary = new Dictionary<string, string>();
            // Settings with a null or empty baseKey are skipped. For a duplicate key, the later
            // row wins.
            foreach (var setting in settings.Where(o => !string.IsNullOrEmpty(o.baseKey)))
            {
                dictionary[setting.baseKey] = setting.baseValue;
            }

            // The finished dictionary is swapped in with one assignment, so GetSystemSetting never
            // sees a half-built one.
            _systemSettings = dictionary;
        }

        /// <summary>
        /// 加载收款方式与线上支付配置
        /// </summary>
        public void LoadPaymentMethods()
        {
            var payConfigService = new PayConfigService();
            Data.AllPaymentMethods = payConfigService.GetAllPayMethods();
            Data.MobilePayConfig = payConfigService.GetOnlinePayConfig();
        }

        /// <summary>
        /// 门店收银员
        /// </summary>
        public List<PosWorker> GetWorkers()
        {
            // Returns a copy, so callers cannot change the cached list.
            return _workers.ToList();
        }

        /// <summary>
        /// 收款方式
        /// </summary>
        public List<PosPayMode> GetPayMethods()
        {
            // Returns an empty list until payment methods are loaded.
            return (Data.AllPaymentMethods ?? new List<PosPayMode>()).ToList();
        }

        /// <summary>
        /// 后台系统设置值，没有该设置时为null
        /// </summary>
        public string GetSystemSetting(string key)
        {
            // A null key throws ArgumentNullException from the dictionary.
            return _systemSettings.TryGetValue(key, out var value) ? value : null;
        }

        /// <summary>
        /// 当前登录的收银员，不存在时抛出异常
        /// </summary>
        public PosWorker EnsureCurrentWorker()
        {
            // Read from UserService on each call, not from LoginResultInfo.
            var worker = new UserService().GetLoginedWorker();
            if (worker == null)
            {
                throw new ServiceException("当前收银员信息不存在，请重新登录");
            }

            return worker;
        }

        /// <summary>
        /// 显示收银小提示，传入null时关闭
        /// </summary>
        public void LoadSubTipContent(FrameworkElement view)
        {
            // Invoke blocks until the region change has run on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (view == null)
                {
                    ShellViewModel?.CloseSubContent(SubTipRegion);
                }
                else
                {
                    ShellViewModel?.LoadSubContent(view, SubTipRegion);
                }
            });
        }

        /// <summary>
        /// 把收银主窗体调到最前面
        /// </summary>
        public void BringMainWindowToForeground(string reason)
        {
            _logger.Info($"主窗体调到最前面：{reason}");
            Application.Current.Dispatcher.Invoke(() =>
            {
                // A hidden or not yet assigned main view is left alone.
                if (MainView == null || !MainView.IsVisible)
                    return;

                if (MainView.WindowState == WindowState.Minimized)
                {
                    // A minimized window comes back maximized, whatever its size was before.
                    MainView.WindowState = WindowState.Maximized;
                }

                MainView.Activate();
                // Toggling Topmost raises the window above others without keeping it on top.
                MainView.Topmost = true;
                MainView.Topmost = false;
                MainView.Focus();
            });
        }

        /// <summary>
        /// 退出登录并关闭程序
        /// </summary>
        public void Exit()
        {
            _logger.Info("退出收银程序");
            // Logs out before shutdown; the logout is skipped when NewLoginViewModel is null.
            NewLoginViewModel?.PosLoginOut();
            // Invoke lets Exit be called from any thread while Shutdown itself runs on the UI
            // thread.
            Application.Current.Dispatcher.Invoke(() => Application.Current.Shutdown());
        }

        /// <summary>
        /// 登录失效：提示后退出程序，重新打开后需重新登录
        /// </summary>
        public void UnauthorizedHandle(string message)
        {
            // The flag is never reset, so only the first call in a run shows the prompt and exits;
            // later calls return at once.
            if (_unauthorizedHandled)
                return;
            _unauthorizedHandled = true;

            _logger.Warn($"登录失效：{message}");
            // Invoke blocks the caller until the message box is closed and Exit has asked the
            // application to shut down.
            Application.Current.Dispatcher.Invoke(() =>
            {
                XMessageBox.ShowOK($"登录已失效，请重新登录。{message}", "登录失效");
                Exit();
            });
        }
    }
}
