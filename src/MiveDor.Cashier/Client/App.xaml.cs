/*
 * Starts the cashier client on Prism with Unity. OnStartup allows only one running copy through a
 * named mutex, installs JSON, network, exception and unauthorized-response hooks, and moves
 * leftover files before handing control to Prism. Prism then builds the container, calls
 * RegisterTypes, creates the shell through CreateShell and calls InitializeShell. CreateShell
 * configures Dapper for SQLite, prepares the local database and returns the login view, while
 * InitializeShell edits registry settings, tunes the garbage collector and fills the static Pos
 * and Global holders with single-instance objects. After Prism finishes, OnStartup creates timers
 * from the local ini file and starts a memory dump monitor.
 */
using DapperExtensions;
using DapperExtensions.Mapper;
using DapperExtensions.Sql;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Unity;
using Product.Core.DapperMapper;
using MiveDor.Cashier.Assests;
using MiveDor.Cashier.BusinessProcess.MqttEvent;
using MiveDor.Cashier.Client.Business.Check;
using MiveDor.Cashier.Client.Business.LoadData;
using MiveDor.Cashier.Client.Business.Menu;
using MiveDor.Cashier.Client.Business.Order;
using MiveDor.Cashier.Client.Business.Pay;
using MiveDor.Cashier.Client.Business.PayResult;
using MiveDor.Cashier.Client.Business.Print;
using MiveDor.Cashier.Client.Business.Product;
using MiveDor.Cashier.Client.Business.ProgramUpdate;
using MiveDor.Cashier.Client.Business.Validate;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Business.Offline;
using MiveDor.Cashier.Client.Monitor;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Client.ViewModels.Activation;
using MiveDor.Cashier.Client.ViewModels.AIHelper;
using MiveDor.Cashier.Client.ViewModels.Member.New;
using MiveDor.Cashier.Client.ViewModels.NavigationBar;
using MiveDor.Cashier.Client.ViewModels.Order;
using MiveDor.Cashier.Client.ViewModels.Pay;
using MiveDor.Cashier.Client.ViewModels.Pay.Cash;
using MiveDor.Cashier.Client.ViewModels.Pay.Home;
using MiveDor.Cashier.Client.ViewModels.Pay.Merge;
using MiveDor.Cashier.Client.ViewModels.Pay.Operate;
using MiveDor.Cashier.Client.ViewModels.Pay.PayVerify;
using MiveDor.Cashier.Client.ViewModels.Share;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Client.Views.AIHelper;
using MiveDor.Cashier.Client.Views.Cashier;
using MiveDor.Cashier.Client.Views.Goods;
using MiveDor.Cashier.Client.Views.MemberView.New;
using MiveDor.Cashier.Client.Views.MemberView.New.RegisterLogin;
using MiveDor.Cashier.Client.Views.NavigationBar;
using MiveDor.Cashier.Client.Views.Order;
using MiveDor.Cashier.Client.Views.FreshWeight.Pay;
using MiveDor.Cashier.Client.Views.Pay;
using MiveDor.Cashier.Client.Views.Pay.Merge;
using MiveDor.Cashier.Client.Views.Pay.Operate;
using MiveDor.Cashier.Client.Views.OperationArea;
using MiveDor.Cashier.Client.Views.Remark;
using MiveDor.Cashier.Client.Views.Report;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Dapper;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Interface;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Core.Constants;
using MiveDor.Cashier.Data.Dapper;
using MiveDor.Cashier.Data.Provider;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.IO;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Infrastructure.Serialization.Converter;
using MiveDor.Cashier.Infrastructure.Sound;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Interfaces.AIR;
using MiveDor.Cashier.Interfaces.MergePay;
using MiveDor.Cashier.Interfaces.Product;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Service.AIR;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.Common.Toast;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace MiveDor.Cashier.Client
{
    /// <summary>
    ///     App.xaml 的交互逻辑
    /// </summary>
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Static so that the static handlers below, such as OnPowerModeChanged,
        /// RefreshJwtTokenAsync and ClearLog, can log through it too.
        /// </summary>
        protected static readonly global::NLog.Logger _logger = global::NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Named after the executable's module name, so a second process with the same module name
        /// finds the mutex already created and exits in OnStartup. Only the thread that acquired it
        /// can release it.
        /// </summary>
        private static Mutex mutex;
        private UploadLog uploadLog = new UploadLog();
        private readonly IniHelper iniTools = new IniHelper();
        private IWaringNotice waringNotice;
        /// <summary>
        /// Set by RestartApp once it has released the mutex, so that OnExit skips its own
        /// ReleaseMutex, which would throw ApplicationException for a mutex this thread no longer
        /// owns.
        /// </summary>
        private bool IsClosed;
        /// <summary>
        /// Created in OnStartup only after base.OnStartup has built the container, and disposed in
        /// OnExit; it stays null if startup returned early.
        /// </summary>
        private global::MemoryDumpMonitor memoryMonitor;
        /// <summary>
        /// Resolved from the container on the first exception that HandleException processes, and
        /// reused for every later one.
        /// </summary>
        private OOMExceptionHandler oomExceptionHandler;

        private void UploadToServer()
        {
            uploadLog.Upload(Container.Resolve<IWaringNotice>());
        }

        /// <summary>
        /// Logs the name and source of each module the catalog holds at this point, then lets Prism
        /// configure the catalog in its usual way.
        /// </summary>
        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            foreach (var module in moduleCatalog.Modules)
            {
                _logger.Info($"加载{module.ModuleName}模块,从{module.Ref}");
            }

            base.ConfigureModuleCatalog(moduleCatalog);
        }

        /// <summary>
        /// Modules are loaded from the assemblies in the Omni folder beside the executable. The
        /// folder is created when missing because DirectoryModuleCatalog expects the path to exist
        /// when it scans it.
        /// </summary>
        protected override IModuleCatalog CreateModuleCatalog()
        {
            var modulePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Omni");
            if (!Directory.Exists(modulePath))
            {
                Directory.CreateDirectory(modulePath);
            }

            return new DirectoryModuleCatalog { ModulePath = modulePath };
        }

        protected override void InitializeShell(Window window)
        {
            // Prism runs this after CreateShell. The two registry steps come first; each catches
            // and logs its own errors, so a key that cannot be opened or written does not stop
            // startup.
            CloseUpdate();
            DisableLargeObjectHeapCompaction();


            // These settings affect this process only. CompactOnce compacts the large object heap
            // at the next blocking full collection and then reverts to the default, and
            // SustainedLowLatency asks the collector to avoid blocking full collections while it
            // is set.
            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
            GCSettings.LatencyMode = GCLatencyMode.SustainedLowLatency;

            base.InitializeShell(window);

            // The log line records the assembly version, the OS version and the MAC address.
            LogManager.WriteLog(
                $"启动助手V{Application.ResourceAssembly.GetName().Version}\r\n{string.Format("W{0}#{1}", SysInfoHelper.GetVersionOS(), MacAddressHelper.GetMacAddress())}");
            // 检测本地时间，否则无法正常运行程序
            DateTimeUtil.CheckLoaclTime();
            // Every type resolved here is registered as a singleton in RegisterTypes. The three
            // MainView resolves therefore return one window, and the static holders share their
            // instances with any later Resolve.
            Pos.Instance.MainWindow = Container.Resolve<MainView>();
            Global.MainWindow = Container.Resolve<MainView>();
            Pos.Instance.MainViewModel = Container.Resolve<MainWindowViewModel>();
            Pos.Instance.NewLoginViewModel = Container.Resolve<NewLoginViewModel>();
            Pos.Instance.PayMentViewModel = Container.Resolve<PayMentViewModel>();
            Pos.Instance.SettingViewModel = Container.Resolve<SettingViewModel>();
            Pos.MqttEventManager = Container.Resolve<MqttEventManager>();
            Pos.Instance.ShellViewModel = Container.Resolve<ShellViewModel>();
            Pos.Instance.BarCodeBalanceViewModel = Container.Resolve<BarCodeBalanceViewModel>();
            var deviceId = ManagementHelper.GetDeviceId();
            Pos.Instance.MainView = Container.Resolve<MainView>();
            // The handler is static and acts only when the system resumes from sleep.
            SystemEvents.PowerModeChanged += OnPowerModeChanged;

            _logger.Info("主窗体已显示");
            TriggerNetworkCheckPolicy.Instance.Start();
        }

        /// <summary>
        /// 禁用信号设备
        /// </summary>
        private void CloseUpdate()
        {
            try
            {
                // Opens the RQVDriver service key under HKLM with write access, and returns
                // quietly when the key is absent. Any exception, for example from lacking rights
                // to write HKLM, is logged and swallowed.
                var key = @"SYSTEM\CurrentControlSet\Services\RQVDriver";
                using (var r = Registry.LocalMachine.OpenSubKey(key, true))
                {
                    if (r == null)
                        return;

                    var start = r.GetValue("Start");
                    // The string comparison covers both DWORD and string values. For example, a
                    // Start of 3 is rewritten as DWORD 4, which the Windows service manager reads
                    // as a disabled start type; a Start of 4, or a key with no Start value, is
                    // left unchanged.
                    if (start != null && start.ToString() != "4")
                    {
                        r.SetValue("Start", 4, RegistryValueKind.DWord);
                        _logger.Info($"[Registry] 检测到 {key}->Start 为 {start}，已强制设置为 4");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"禁用信号设备遇到异常", ex);
            }
        }

        private void DisableLargeObjectHeapCompaction()
        {
            // Looks for the .NET Framework GCSettings key in the 64-bit registry view first, and
            // in the 32-bit view only when the 64-bit view lacks it. The key is opened writable
            // because TryUpdateLargeObjectHeapCompactionMode may delete a value from it; if
            // neither view has the key, nothing changes.
            try
            {
                // 打开64位注册表视图
                using (var baseKey =
                       RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    // 尝试打开可写注册表项
                    using (var key = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\.NETFramework\GCSettings", true))
                    {
                        if (key == null)
                        {
                            // 如果64位系统上找不到注册表项，尝试在32位视图中查找
                            _logger.Info("在64位系统上未找到GCSettings注册表项，尝试在32位系统中查找");
                            using (var baseKey32 =
                                   RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                            {
                                using (var key32 =
                                       baseKey32.OpenSubKey(@"SOFTWARE\Microsoft\.NETFramework\GCSettings", true))
                                {
                                    if (key32 == null)
                                    {
                                        _logger.Info("在32系统中也没有找到.NET Framework GCSettings注册表项");
                                        return;
                                    }
                                    else
                                    {
                                        TryUpdateLargeObjectHeapCompactionMode(key32);
                                    }
                                }
                            }

                            return;
                        }
                        else
                        {
                            TryUpdateLargeObjectHeapCompactionMode(key);
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // Only the permission message is logged in this case, not the exception itself;
                // other failures fall through to the general catch with their message.
                _logger.Error($"当前账号无权限访问系统注册表项，需以管理权限运行程序");
            }
            catch (Exception ex)
            {
                _logger.Error("通过注册表项关闭大对象堆(LOH)压缩机制失败:" + ex.Message);
            }
        }

        private void TryUpdateLargeObjectHeapCompactionMode(RegistryKey key)
        {
            // Logs every value under the key for diagnosis. It then returns early when
            // GCLargeObjectHeapCompactionMode is absent, so no process is touched in that case.
            _logger.Info("检查当前的GCSettings");
            foreach (var valueName in key.GetValueNames())
            {
                _logger.Info($"{valueName} = {key.GetValue(valueName)}");
            }

            // 检查是否已存在该键
            if (key.GetValue("GCLargeObjectHeapCompactionMode") == null)
            {
                _logger.Info("检查当前的GCSettings中没有 GCLargeObjectHeapCompactionMode");
                // 如果不存在，无需操作
                return;
            }

            // Deleting the value is what leads to the CLRHost processes being closed below; when
            // the value was absent this point is never reached.
            key.DeleteValue("GCLargeObjectHeapCompactionMode");
            _logger.Info("已关闭大对象堆(LOH)压缩机制");

            // 关闭正在运行的CLRHost.exe进程
            try
            {
                // Each running process named CLRHost is first asked to close through
                // CloseMainWindow and is killed if it has not exited within 3000 ms. Every Process
                // object is disposed, and an exception ends the loop for the remaining processes
                // with only a log entry.
                foreach (var process in Process.GetProcessesByName("CLRHost"))
                {
                    if (!process.HasExited)
                    {
                        process.CloseMainWindow(); // 尝试优雅关闭主窗口
                        if (!process.WaitForExit(3000)) // 等待最多3秒
                        {
                            process.Kill(); // 强制终止进程
                        }
                    }

                    process.Dispose();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("关闭CLRHost.exe进程失败:" + ex.Message);
            }
        }

        /// <summary>
        /// 处理系统电源状态变化事件
        /// </summary>
        private static void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Resume)
            {
                // The JWT refresh runs on the thread pool, so the system event thread is not held
                // for its 5-second wait and the network call.
                _logger.Info("[OnPowerModeChanged]系统已从睡眠模式恢复,开始检测");
                Task.Run(RefreshJwtTokenAsync);
            }
        }

        protected override void ConfigureViewModelLocator()
        {
            // Prism normally pairs views with view models by naming convention, and each Register
            // below names the view model explicitly instead. The container resolves that view
            // model when the view is wired. A view model registered as a singleton in
            // RegisterTypes, such as ShiftViewModel for the three shift views or PayMentViewModel
            // for SingleChangePriceView, is one instance shared by every view mapped to it.
            base.ConfigureViewModelLocator();
            ViewModelLocationProvider.Register<PricingScaleSettingControl, ElectronicBalanceViewModel>();
            ViewModelLocationProvider.Register<CouponInlineVerifyView, CouponVerifyViewModelBase>();
            ViewModelLocationProvider.Register<PaySuccessView, PayProcessPayload>();
            ViewModelLocationProvider.Register<ElectronicPriceTagPage, ElectronicPriceTagModel>();
            ViewModelLocationProvider.Register<OfflineWarningWindow, OfflineWarningVm>();
            ViewModelLocationProvider.Register<LabelTemplateSetView, LabelTemplateSetViewModel>();
            ViewModelLocationProvider.Register<LabelPrinterSettingView, LabelPrintViewModel>();

            ViewModelLocationProvider.Register<MainLeftBar, MainLeftBarViewModel>();
            ViewModelLocationProvider.Register<MainTopBar, MainTopBarViewModel>();

            ViewModelLocationProvider.Register<MiveDorPrePackageLabelMainView, PrePackageLabelViewModel>();

            ViewModelLocationProvider.Register<SingleChangePriceView, PayMentViewModel>();
            ViewModelLocationProvider.Register<ShiftCheckAcountView, ShiftViewModel>();
            ViewModelLocationProvider.Register<PruductCheckView, ShiftViewModel>();
            ViewModelLocationProvider.Register<ChangeShiftView, ShiftViewModel>();

            ViewModelLocationProvider.Register<CommonTitleView, MainWindowViewModel>();
            ViewModelLocationProvider.Register<ModifyPwdView, SettingViewModel>();

            ViewModelLocationProvider.Register<TransferScalePage, TransferScaleViewModel>();
            ViewModelLocationProvider.Register<PayMainView, PayMainViewModel>();
            ViewModelLocationProvider.Register<FreshChangePriceMainView, ChangePriceViewModel>();
            ViewModelLocationProvider.Register<MergePayView, MergePayViewModel>();
            ViewModelLocationProvider.Register<FW_MergePayView, MergePayViewModel>();
            ViewModelLocationProvider.Register<FW_CashView, CashMainViewModel>();
            ViewModelLocationProvider.Register<CashPaymentView, CashMainViewModel>();
            ViewModelLocationProvider.Register<MemberTabView, MemberTabViewModel>();

            // 会员
            ViewModelLocationProvider.Register<LoginMemberView, LoginMemberViewModel>();
            ViewModelLocationProvider.Register<MembeQrCodeRegView, MembeQrCodeRegViewModel>();
            ViewModelLocationProvider.Register<RegMemberView, RegMemberViewModel>();
            ViewModelLocationProvider.Register<FreshMemberMainView, FreshMemberMainViewModel>();
            ViewModelLocationProvider.Register<MemberLoginResultView, MemberLoginResultViewModel>();
            ViewModelLocationProvider.Register<MiveDorMemberInfoView, MemberInfoViewModel>();

            ViewModelLocationProvider.Register<CategoryMenuView, CategoryMenuViewModel>();

            ViewModelLocationProvider.Register<MergePayView, MergePayViewModel>();

            ViewModelLocationProvider.Register<OrderFlowView, OrderFlowViewModel>();
            ViewModelLocationProvider.Register<OrderFilterView, OrderFilterViewModel>();

            // 收银员
            ViewModelLocationProvider.Register<CollectionInfoView, CollectionInfoViewModel>();
            ViewModelLocationProvider.Register<SalesInfoView, SalesInfoViewModel>();

            // 条码秤
            ViewModelLocationProvider.Register<BarcodeScaleView, BarcodeScaleViewModel>();
            ViewModelLocationProvider.Register<AddBarCodeScaleView, AddBarCodeScaleViewModel>();
            ViewModelLocationProvider.Register<SelectBarCodeScaleAddTypeView, SelectBarCodeScaleAddTypeViewModel>();
            ViewModelLocationProvider.Register<AddBarCodeScaleManualView, AddBarCodeScaleManualViewModel>();

            // 门店盘点-WebSocket推送订单
            ViewModelLocationProvider.Register<ProductIssuedView, ProductIssuedViewModel>();
            ViewModelLocationProvider.Register<BarCodeIssuedProductView, BarCodeIssuedProductViewModel>();

            // 视图与视图模型不在对应的命名空间或不同名
            ViewModelLocationProvider.Register<MainView, ShellViewModel>();
            ViewModelLocationProvider.Register<AIVIew, AIViewModel>();
            ViewModelLocationProvider.Register<Views.AIRecognition.AICameraSettingsView, AiSettingViewModel>();
            ViewModelLocationProvider.Register<DeviceInfoView, DeviceInfoViewModel>();
            ViewModelLocationProvider.Register<StatisticalDataView, StatisticalDataViewModel>();
            ViewModelLocationProvider.Register<ChoiceSaleOrderView, ChoiceSaleOrderModel>();
        }

        /// <summary>
        /// The container is handed to GlobalContainer first, because view models and helpers
        /// resolve from it. Objects that hold the state of the checkout (the shell, the main window,
        /// the sell and pay screens, the menu) are single instances, so every Resolve sees the same
        /// one. Views that are navigated to by name are registered for navigation here; NavManager
        /// registers the views it is asked for by type.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            GlobalContainer.Initialize(containerRegistry as IContainerExtension);

            // 服务
            containerRegistry.RegisterInstance<global::NLog.ILogger>(global::NLog.LogManager.GetLogger("MiveDor.Cashier"));
            // One product.db helper for the services and their DALs, so their calls share its transactions.
            containerRegistry.RegisterSingleton<Product.Data.Helper.DBHelper>();
            // Each service here is a singleton: the container builds it on the first Resolve and
            // hands the same object to every later request.
            containerRegistry.RegisterSingleton<IDispatcherService, MiveDor.Cashier.Service.Common.DispatcherService>();
            containerRegistry.RegisterSingleton<ILoginService, MiveDor.Cashier.Service.HttpRequest.LoginService>();
            containerRegistry.RegisterSingleton<IVersionCheckService, MiveDor.Cashier.Service.HttpRequest.VersionCheckService>();
            containerRegistry.RegisterSingleton<ICategoryService, MiveDor.Cashier.Service.HttpRequest.CategoryService>();
            containerRegistry.RegisterSingleton<IN7Service, MiveDor.Cashier.Service.HttpRequest.N7Service>();
            containerRegistry.RegisterSingleton<IMiveDorPayService, MiveDor.Cashier.Service.MiveDorPayService>();
            containerRegistry.RegisterSingleton<IMiveDorRefundService, MiveDor.Cashier.Service.MiveDorRefundService>();
            containerRegistry.RegisterSingleton<IMemberService, MiveDor.Cashier.Service.MemberService>();
            containerRegistry.RegisterSingleton<IAIService, MiveDor.Cashier.Service.AIService>();
            containerRegistry.RegisterSingleton<SFAIHttpHelper>();
            containerRegistry.RegisterSingleton<IAIRecognitionService, AIRecognitionService>();
            containerRegistry.RegisterSingleton<LabelPrinteService>();
            containerRegistry.RegisterSingleton<IWaringNotice, MiveDor.Cashier.Client.Business.Notice.WaringNotice>();

            // 收银业务
            containerRegistry.RegisterSingleton<NavManager>();
            // NavManager, MenuManager, LeftNavigation and MqttEventManager are singletons, shared
            // by every part of the checkout that resolves them.
            containerRegistry.RegisterSingleton<MenuManager>();
            containerRegistry.RegisterSingleton<LeftNavigation>();
            containerRegistry.RegisterSingleton<ILeftNavigation, LeftNavigation>();
            containerRegistry.RegisterSingleton<MqttEventManager>();
            // The business steps from here to IScanPayCode use Register rather than
            // RegisterSingleton, so each Resolve of these interfaces builds a new object.
            containerRegistry.Register<IOperationCheck, ChangePriceOperationCheck>();
            containerRegistry.Register<IPayResult, PayResultManager>();
            containerRegistry.Register<IExecuteMergePay, MergePay>();
            containerRegistry.Register<IMergeOfflinePay, MergeOfflinePay>();
            containerRegistry.Register<IOrderCompletionManager, OrderCompletionManager>();
            containerRegistry.Register<IOfflineOrder, AddOfflineOrderCheck>();
            containerRegistry.Register<IMemberPay, MemberPayProcess>();
            containerRegistry.Register<IMemberPayValidate, MemberPayValidator>();
            containerRegistry.Register<IPosUpdateCheck, PosUpdateCheck>();
            containerRegistry.Register<IRoundValidate, RoundOffValidator>();
            containerRegistry.Register<ILoadData, LoadData>();
            containerRegistry.Register<IOrderPrint, OrderPrint>();
            containerRegistry.Register<IProduct, ProductManager>();
            containerRegistry.Register<IScanPayCode, ScanPayProcess>();

            // 窗体与常驻视图模型
            containerRegistry.RegisterSingleton<MainView>();
            // The two windows are singletons too, so the login view returned by CreateShell and
            // the MainView stored in InitializeShell are the same objects any later Resolve
            // returns.
            containerRegistry.RegisterSingleton<NewLoginView>();
            containerRegistry.RegisterSingleton<MainWindowViewModel>();
            containerRegistry.RegisterSingleton<ShellViewModel>();
            containerRegistry.RegisterSingleton<NewLoginViewModel>();
            containerRegistry.RegisterSingleton<PayMentViewModel>();
            containerRegistry.RegisterSingleton<SettingViewModel>();
            containerRegistry.RegisterSingleton<MemberViewModel>();
            containerRegistry.RegisterSingleton<MainLeftBarViewModel>();
            containerRegistry.RegisterSingleton<MainTopBarViewModel>();
            containerRegistry.RegisterSingleton<PayHomeViewModel>();
            // 交班页与其交班对账、商品盘点页共用一个交班视图模型
            containerRegistry.RegisterSingleton<ShiftViewModel>();
            containerRegistry.RegisterSingleton<PayCommandManager>();
            containerRegistry.RegisterSingleton<MorePayViewModel>();
            containerRegistry.RegisterSingleton<OrderPreferentialViewModel>();
            containerRegistry.RegisterSingleton<MiveDorSetHotKeyViewModel>();
            containerRegistry.RegisterSingleton<ErrorOrderViewModel>();
            containerRegistry.RegisterSingleton<OrderFilterViewModel>();
            containerRegistry.RegisterSingleton<MemberRechargeViewModel>();
            containerRegistry.RegisterSingleton<BarCodeBalanceViewModel>();

            // 按名称导航的视图
            containerRegistry.RegisterForNavigation<MainLeftBar>();
            // RegisterForNavigation registers each view under its type name, so a region can
            // navigate to it by that name.
            containerRegistry.RegisterForNavigation<MainTopBar>();
            containerRegistry.RegisterForNavigation<MeanView>();
            containerRegistry.RegisterForNavigation<SelectGoodsView>();
            containerRegistry.RegisterForNavigation<CashPaymentView>();
            containerRegistry.RegisterForNavigation<RemarkView>();
            // 商品模块按名称导航到的本程序视图
            containerRegistry.RegisterForNavigation<ClassificationView>();
            containerRegistry.RegisterForNavigation<LabelTemplateSetView>();
            // Dialogs are opened through Prism's dialog service by the view's name, which creates
            // the view together with the given view model.
            containerRegistry.RegisterDialog<AuthorizationVerificationView, AuthorizationVerificationViewModel>();
            containerRegistry.RegisterDialog<N7BindingView, N7BindingViewModel>();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // This runs before the single-instance check, so a copy that then exits has already
            // deleted the old log files in the base folder.
            ClearLog();
            bool isCreated;
            // initiallyOwned is true, so the first copy owns the mutex from this point on. When
            // another process has already created the mutex, isCreated is false and this copy ends
            // at once through Environment.Exit.
            mutex = new Mutex(true, Process.GetCurrentProcess().MainModule.ModuleName, out isCreated);
            if (!isCreated)
            {
                Environment.Exit(0);
                return;
            }

            // If a process named Assistant is running, this copy shuts down and skips
            // base.OnStartup, so Prism never builds the container or the shell.
            var processes = Process.GetProcessesByName("Assistant");
            if (processes.Length != 0)
            {
                _logger.Info($"已发现启动助手的进程");
                // 直接关闭自身
                Current.Shutdown();
                return;
            }

            // These defaults apply to every JsonConvert call made without explicit settings:
            // indented camelCase output, omitted null members, dates converted to local time, and
            // booleans handled by BoolConverter.
            JsonConvert.DefaultSettings = () => new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore,
                DateTimeZoneHandling = DateTimeZoneHandling.Local,
                Converters = { new BoolConverter() }
            };

            // The monitor starts before its state is copied into GlobalData, so the flag holds the
            // connection state seen at startup.
            NetworkMonitorManger.Instance.Start();
            GlobalData.Instance.IsInternetConnected = NetworkMonitorManger.Instance.IsConnectedToInternet;
            // The three handlers are attached before Prism runs, so exceptions raised while the
            // container or shell is being built also reach HandleException.
            Current.DispatcherUnhandledException += App_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += App_UnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            //未授权处理
            HttpRequestUtilBase.UnauthorizedCallback = (token) => { Pos.Instance.UnauthorizedHandle(token); };
            // Both HTTP layers report an unauthorized response through
            // Pos.Instance.UnauthorizedHandle, which HandleException also calls for a
            // ServiceException with code 401.
            MiveDorHttpClient.UnauthorizedCallback = (error) => { Pos.Instance.UnauthorizedHandle(error); };

            // Must run before the next line, which logs PosInfo.Version.
            SetPoseInfo();
            LogManager.WriteLog($"启动脚本:v{PosInfo.Version}, pid:{Process.GetCurrentProcess().Id},{string.Join("\r\n", e.Args)})");

            // Uses only file paths and the static template path, so it can run before the
            // container exists.
            ClearOldFiles();
            //修改线程池并发数
            var setRes = ThreadPool.SetMinThreads(50, 50);
            // SetMinThreads(50, 50) raises the minimum for worker and I/O completion threads to 50
            // each, so up to 50 queued items start without waiting for the pool to grow. It
            // returns false and changes nothing if a value is out of range, and the log line
            // records that result.
            _logger.Info($"修改线程池并发数. ret:{setRes}");
            // Prism's startup builds the container, calls RegisterTypes, creates the shell through
            // CreateShell and calls InitializeShell. Everything after this line can resolve from
            // Container.
            base.OnStartup(e);

            // Creates the local ini file on a first run, then reads it to set up the timers.
            CheckAppInBusy();
            Task.Run(() =>
            {
                // Cleans the voice cache folder on the thread pool; the number of removed files is
                // logged only when it is above zero.
                var count = FileCleaner.CleanTopFiles(SoundUtil.GetCacheDic(), 10);
                if (count > 0)
                {
                    _logger.Info($"已清理语音缓存文件{count}个");
                }
            });

            // Resolved here because the container exists only after base.OnStartup. The threshold
            // works out to 1024 × 1024 × 1024 = 1,073,741,824 bytes.
            this.memoryMonitor = Container.Resolve<global::MemoryDumpMonitor>();
            this.memoryMonitor.MemoryThreshold = 1024L * 1024L * 1024L; // 1GB
            this.memoryMonitor.CheckInterval = TimeSpan.FromHours(3); // 3小时检查一次
            this.memoryMonitor.MaxDumpFiles = 3; // 保留最近的3个Dump文件
            this.memoryMonitor.Start();
        }

        private void LoadRestartCycConfig()
        {
            // A daily restart timer is created only when every check passes: the restart type
            // equals RESTART_CYC_TYPE_DAY, and the restart time is present, parses as an integer
            // and lies from 0 to 24 inclusive. For example, "2" passes and DailyTimer receives 2
            // as its first number with the other two set to 0, while "25", "-1" or "abc" return
            // without a timer.
            var key = EnvSwitchConfig.KEY_RestartCycType;
            var section = EnvSwitchConfig.Section_EnvSwitch;

            var restartCycType = iniTools.GetValue(section, key, Global.LocalConfigPath);
            if (string.IsNullOrWhiteSpace(restartCycType))
            {
                return;
            }

            if (!EnvSwitchConfig.RESTART_CYC_TYPE_DAY.Equals(restartCycType))
            {
                return;
            }

            var restartTimeStr = iniTools.GetValue(section, EnvSwitchConfig.KEY_DAILY_RESTART_TIME, Global.LocalConfigPath);
            if (string.IsNullOrEmpty(restartTimeStr))
            {
                return;
            }

            if (!int.TryParse(restartTimeStr, out int restartTime))
            {
                return;
            }

            if (restartTime < 0 || restartTime > 24)
            {
                return;
            }

            new DailyTimer(RestartApp, restartTimeStr.ToInt(), 0, 0, "启程序定时重启器");
        }

        private void CheckAppInBusy()
        {
            // PrepareTimerConfig has to run first, so the ini file exists, with defaults on a
            // first run, before any key is read.
            PrepareTimerConfig();

            // A missing or non-numeric ResetIndexTimerFrequencyHour falls back to 3, while "6"
            // gives 6. The value goes to DailyTimer, whose callback ResetDailyTimer leads to the
            // AI service restart.
            int intervalHour = int.TryParse(iniTools.GetValue(EnvSwitchConfig.Section_EnvSwitch, EnvSwitchConfig.KEY_ResetIndexTimerFrequencyHour, Global.LocalConfigPath), out int h)
                ? h : 3;

            new DailyTimer(ResetDailyTimer, intervalHour.ToInt(), 0, 0, "重置生鲜条码按日重置定时器");
            // The restart timer is set up after the reset timer, and LoadRestartCycConfig may
            // return without creating one.
            LoadRestartCycConfig();
        }

        private void PrepareTimerConfig()
        {
            // Defaults are written only when the ini file is missing. An existing file is left as
            // it is, even if some of these keys are absent from it.
            if (File.Exists(Global.LocalConfigPath))
            {
                return;
            }

            if (!Directory.Exists(Path.GetDirectoryName(Global.LocalConfigPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Global.LocalConfigPath));
            }

            // Creates the empty file and closes it at once, so the ini writes below can open it.
            using (var fileStream = File.Create(Global.LocalConfigPath))
            {
                fileStream.Close();
            }

            // 配置默认值
            iniTools.WriteValue(EnvSwitchConfig.Section_EnvSwitch,
                EnvSwitchConfig.KEY_ResetIndexTimerFrequencyHour,
                "3",
                Global.LocalConfigPath);

            // Unless RESTART_CYC_TYPE_DAY is "4", this default makes LoadRestartCycConfig return
            // before reading the restart time, so a newly created file sets up no daily restart.
            iniTools.WriteValue(EnvSwitchConfig.Section_EnvSwitch,
                EnvSwitchConfig.KEY_RestartCycType,
                "4",
                Global.LocalConfigPath);

            iniTools.WriteValue(EnvSwitchConfig.Section_EnvSwitch,
                EnvSwitchConfig.KEY_DAILY_RESTART_TIME,
                EnvSwitchConfig.DEFAULT_RESTART_TIME,
                Global.LocalConfigPath);
        }

        private void StartResetDailyTimer()
        {
            // Starts RestartFreshAiServiceAsync on the thread pool without awaiting it. The timer
            // callback therefore returns at once, and an exception from the task is not observed
            // here.
            Task.Run(RestartFreshAiServiceAsync);
        }

        private void ClearOldFiles()
        {
            // Each step checks for its own files. MoveLogFiles and MoveUpdateFiles log a failed
            // move rather than throwing it.
            MoveLogFiles();
            MoveUpdateFiles();
            UpdateLabelTemplate();
        }

        private void MoveLogFiles()
        {
            // Moves update-cache-files.log into the app data folder, creating that folder first
            // when it is missing.
            var sourcePath = FileUtil.GetAppDataPath(AppInfo.AppName);
            var legacyPath = FileUtil.GetAppAbsolutePath(AppInfo.AppName);
            var legacyLogName = "update-cache-files.log";
            
            if (!Directory.Exists(sourcePath))
            {
                Directory.CreateDirectory(sourcePath);
                _logger.Info($"[补救机制]: 发现助手的数据目录不存在.即将创建:{sourcePath}");
            }
            
            var legacyFile = Path.Combine(legacyPath, legacyLogName);
            // The bare file name is resolved against the current working directory, while
            // legacyFile lies under the application path from FileUtil, so the two checks may find
            // different files.
            var legacyExists = File.Exists(legacyLogName);
            var legacyAbsExists = File.Exists(legacyFile);
            if (!legacyExists && !legacyAbsExists)
            {
                return;
            }
            
            // 目标文件路径
            var targetFile = Path.Combine(sourcePath, legacyLogName);
            // 执行文件移动
            if (legacyExists)
            {
                // When the working-directory copy exists, that copy is moved and the one under the
                // application path is then deleted. The target is deleted first because File.Move
                // fails when the destination already exists.
                try
                {
                    // 删除已经存在的目标文件
                    if (File.Exists(targetFile))
                    {
                        File.Delete(targetFile);
                    }

                    File.Move(legacyLogName, targetFile);
                    _logger.Info($"[补救机制]: 历史的文件：{legacyLogName} 移动至 {targetFile}");

                    if (legacyAbsExists)
                    {
                        File.Delete(legacyFile);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error($"[补救机制]: 历史的文件：{legacyLogName} 移动失败.错误信息：{ex.Message}");
                }
            }
            else if (legacyAbsExists)
            {
                // Reached only when the copy under the application path is the only one; it uses
                // the same delete-then-move steps.
                try
                {
                    // 删除已经存在的目标文件
                    if (File.Exists(targetFile))
                    {
                        File.Delete(targetFile);
                    }

                    File.Move(legacyFile, targetFile);
                    _logger.Info($"[补救机制]: 历史的文件(标准exe目录)：{legacyLogName} 移动至 {targetFile}");
                }
                catch (Exception ex)
                {
                    _logger.Error($"[补救机制]: 历史的文件(标准exe目录)：{legacyLogName} 移动失败.错误信息：{ex.Message}");
                }
            }
        }

        private void MoveUpdateFiles()
        {
            // Follows the pattern of MoveLogFiles for updateInstall.txt, but checks only the copy
            // under the application path.
            var sourcePath = FileUtil.GetAppDataPath(AppInfo.AppName);
            var legacyPath = FileUtil.GetAppAbsolutePath(AppInfo.AppName);
            
            if (!Directory.Exists(sourcePath))
            {
                Directory.CreateDirectory(sourcePath);
                _logger.Info($"[补救机制]: 发现助手的数据目录不存在.即将创建:{sourcePath}");
            }
            
            // 需要处理的文件列表
            var filesToMove = "updateInstall.txt";
            // 源文件路径
            var sourceFile = Path.Combine(legacyPath, filesToMove);
            if (!File.Exists(sourceFile))
            {
                return;
            }
            
            // 目标文件路径
            var targetFile = Path.Combine(sourcePath, filesToMove);
            // 执行文件移动
            try
            {
                // 删除已经存在的目标文件
                if (File.Exists(targetFile))
                {
                    File.Delete(targetFile);
                }

                File.Move(sourceFile, targetFile);
                _logger.Info($"[补救机制]: 历史的文件：{filesToMove} 移动至 {targetFile}");
            }
            catch (Exception ex)
            {
                _logger.Error($"[补救机制]: 历史的文件：{filesToMove} 移动失败.错误信息：{ex.Message}");
            }
        }

        private void UpdateLabelTemplate()
        {
            // 源文件路径
            var sourceFile = @"Config\LabelPrintTemplet1.conf";
            // Makes sure the folder of LabelPrinteService.LabelTemplatePath exists. If the
            // template is already there, the old Config copy, resolved against the working
            // directory, is deleted and nothing moves; otherwise the old copy is moved into place,
            // and if it is missing, File.Move throws and the error is logged.
            var dir = Path.GetDirectoryName(LabelPrinteService.LabelTemplatePath);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
                _logger.Info($"[补救机制]: 发现助手的数据目录不存在.即将创建:{dir}");
            }
            
            if (File.Exists(LabelPrinteService.LabelTemplatePath))
            {
                if (File.Exists(sourceFile))
                {
                    File.Delete(sourceFile);
                }

                return;
            }

            // 执行文件移动
            try
            {
                // 删除已经存在的目标文件
                if (File.Exists(LabelPrinteService.LabelTemplatePath))
                {
                    File.Delete(LabelPrinteService.LabelTemplatePath);
                }

                File.Move(sourceFile, LabelPrinteService.LabelTemplatePath);
                _logger.Info($"[补救机制]: 历史的文件：{sourceFile} 移动至 {LabelPrinteService.LabelTemplatePath}");
            }
            catch (Exception ex)
            {
                _logger.Error($"[补救机制]: 历史的文件：{sourceFile} 移动失败.错误信息：{ex.Message}");
            }
        }

        private static void ClearLog()
        {
            // Deletes a fixed list of old log files from the base folder. An absent file is logged
            // and skipped, and permission, I/O and unsupported-path errors are logged with their
            // type name. Any other error is logged with its message, and in every case the loop
            // goes on to the next file.
            var filesToDelete = new List<string>
            {
                "CashBox.log",
                "device.log",
                "LogFileWriteHelper.log",
                "plugin-new.log",
                "plugin.log",
                "Printer.log",
                "Scale.log",
                "TouchScreen4.log",
                "WebCam.log",
                "plugins.log",
                "Recycle.log",
                "log.log"
            };

            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            foreach (var fileName in filesToDelete)
            {
                var filePath = Path.Combine(baseDir, fileName);

                if (!File.Exists(filePath))
                {
                    _logger.Info($"旧日志文件 {fileName} 不存在");
                    continue;
                }

                try
                {
                    File.Delete(filePath);
                    _logger.Info($"旧日志文件 {fileName} 删除成功");
                }
                catch (Exception ex) when (ex is UnauthorizedAccessException || ex is IOException || ex is NotSupportedException)
                {
                    _logger.Error($"删除旧日志文件 {fileName} 失败，{ex.GetType().Name}，错误：{ex.Message}");
                }
                catch (Exception ex)
                {
                    _logger.Error($"删除旧日志文件 {fileName} 未知错误，错误信息：{ex.Message}");
                }
            }
        }

        private static void SetPoseInfo()
        {
            // Sets static PosInfo values: the app sign, the version of the resource assembly, and
            // the OEM, download-sync and offline-mode flags, all turned on.
            PosInfo.AppSign = AppUtils.AppSign;
            PosInfo.Version = Application.ResourceAssembly.GetName().Version;
            PosInfo.SupportOem = true;

            PosInfo.ShouldDownloadSync = true;
            PosInfo.SupportOfflineMode = true;
        }

        #region 全局异常处理

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // An exception that is already observed is left alone. Otherwise it is handled without
            // a toast and then marked observed, so the runtime's unobserved-task escalation does
            // not apply to it.
            if (e.Observed)
            {
                return;
            }

            HandleException(e.Exception, "未观察到的任务异常事件", false);
            e.SetObserved();
        }

        private void App_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // This event cannot mark the exception handled, so when e.IsTerminating is true the
            // process still ends after HandleException returns. An exception object that is not an
            // Exception arrives as null.
            HandleException(e.ExceptionObject as Exception, "应用程序域异常事件");
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Setting Handled to true after handling keeps the dispatcher loop, and with it the
            // application, running; an event already handled elsewhere is skipped.
            if (e.Handled)
            {
                return;
            }

            HandleException(e.Exception, "应用程序UI异常事件");
            e.Handled = true;
        }

        /// <summary>
        /// 异常处理逻辑
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="context"></param>
        /// <param name="showExitDialog"></param>
        private void HandleException(Exception exception, string context, bool showExitDialog = true)
        {
            // Cancellations are dropped first. Every other exception goes to the out-of-memory
            // handler, then to the shared ExceptionHandler; a ServiceException with code 401 then
            // starts the unauthorized flow, and a toast with a friendly message follows when
            // showExitDialog is true. Anything thrown by these steps is swallowed, so the handler
            // itself cannot raise a new unhandled exception.
            try
            {
                // 忽略用户主动取消的操作
                if (exception is MiveDor.Cashier.Infrastructure.ExceptionHandling.OperationCancelledException)
                {
                    return;
                }

                if (this.oomExceptionHandler == null)
                {
                    this.oomExceptionHandler = Container.Resolve<OOMExceptionHandler>();
                }

                this.oomExceptionHandler.HandleOOMException(exception, context);

                // 使用统一的异常处理器
                ExceptionHandler.Handle(exception, context);

                // 处理特定异常类型的特殊逻辑
                if (exception is ServiceException serviceException && (int)serviceException.ErrorCode == 401)
                {
                    Pos.Instance.UnauthorizedHandle(exception.Message);
                }

                if (showExitDialog)
                {
                    ShowExitDialog(exception);
                }
            }
            catch
            {
                // 忽略异常处理器自身的异常
            }
        }

        private void ShowExitDialog(Exception exception)
        {
            Dispatcher.CurrentDispatcher.Invoke(() =>
            {
                Toast.ShowLegacy(ExceptionHandler.GetFriendlyMessage(exception));
            });
        }
        #endregion

        protected override Window CreateShell()
        {
            // Dapper has to be configured before any database access below.
            // PluralizedAutoClassMapper is the default mapper, the class maps found in the
            // assemblies of ActivityItemClassMapper and PosProductClassMapper are used for their
            // types, and SQL is generated in the SQLite dialect.
            DapperConfig.Init(new DapperExtensionsConfiguration(
                typeof(PluralizedAutoClassMapper<>),
                new[]
                {
                    typeof(ActivityItemClassMapper).Assembly,
                    typeof(PosProductClassMapper).Assembly
                },
                new SqliteDialect())); // 初始化dapper配置信息

            // Prepares the SQLite file in the app data folder using the i18n file beside the
            // executable, then checks its encryption; both happen before Pos.Instance.Start.
            var mainVersionService = Container.Resolve<MainVersionService>();
            var i18nUpdatePath = FileUtil.GetAppAbsolutePath(DbHelper.I18N_FILE_NAME);
            mainVersionService.PrepareDb(FileUtil.GetAppDataPath(DbHelper.SQLITE_FILE_NAME), i18nUpdatePath);
            DbHelper.CheckEncryption();

            Pos.Instance.Start();
            // Prism shows the login view as the shell first; MainView is created and stored later,
            // in InitializeShell.
            return Container.Resolve<NewLoginView>();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            LogManager.WriteLog("确认退出启动助手");
            // Releases the mutex only when RestartApp has not already done so, then closes the
            // handle and clears the field.
            if (mutex != null)
            {
                if (!IsClosed)
                {
                    mutex.ReleaseMutex();
                }

                IsClosed = false;
                mutex.Close();
                mutex = null;
            }

            // Stops the memory monitor and the MQTT client before Prism's own exit.
            // Environment.Exit(0) then ends the process even if foreground threads are still
            // running.
            this.memoryMonitor?.Dispose();
            MqttClientManager.Instance.Stop();
            base.OnExit(e);
            Environment.Exit(0);
        }

        private void RestartApp()
        {
            // IsClosed is set before the release, so the OnExit that follows Shutdown skips its
            // own release. ReleaseMutex succeeds only on the thread that acquired the mutex in
            // OnStartup, so this block must run on that thread.
            IsClosed = true;
            UIThreadHelper.Invoke(() =>
            {
                mutex.ReleaseMutex();
                // The new copy of the executable is started before Shutdown, while this process is
                // still running.
                Process.Start(Application.ResourceAssembly.Location);
                Current.Shutdown();
            });
        }

        private void ResetDailyTimer()
        {
            StartResetDailyTimer();
        }

        private async Task RestartFreshAiServiceAsync()
        {
            // Returns at once if the AI service is not running. Otherwise it kills the process,
            // waits 2000 ms, logs whether the service stopped and starts it again through InitAI;
            // only a successful start is logged.
            _logger.Info($"[{DateTime.Now}]开始检查AI识别服务");
            var aiHttpHelper = Container.Resolve<SFAIHttpHelper>();
            if (!aiHttpHelper.serverIsRuning())
            {
                _logger.Info($"[{DateTime.Now}]AI识别服务未运行，无需重启");
                return;
            }

            _logger.Info($"[{DateTime.Now}]AI识别服务运行中，开始重启");
            aiHttpHelper.killProcess();
            await Task.Delay(2000);
            if (!aiHttpHelper.serverIsRuning())
            {
                _logger.Info($"[{DateTime.Now}]AI识别服务已停止");
            }

            if (await aiHttpHelper.InitAI())
            {
                _logger.Info($"[{DateTime.Now}]AI识别服务重启成功");
            }
        }

        private static async Task RefreshJwtTokenAsync()
        {
            try
            {
                // The whole refresh sits in one try, so a failure in the wait, the token read, the
                // request or the save is logged and never escapes the Task.Run that started it.
                await Task.Delay(5000);

                // Reading the token throws when UserInfo is null, for example before login. The
                // catch below logs that and nothing is refreshed.
                var param = new Dictionary<string, string>
                {
                    { "jwt_tokens", Global.UserInfo.loginToken }
                };

                // On success, the new token replaces the one in Global.UserInfo and is saved
                // through UserService. An unsuccessful response keeps the old token and is not
                // logged.
                var response = await GlobalContainer.Resolve<ILoginService>().LoginRefreshJwt(param);
                if (response.Success)
                {
                    Global.UserInfo.loginToken = response.Data;
                    new UserService().SaveBussToken(response.Data);
                }
            }
            catch (Exception exception)
            {
                _logger.Error($"RefreshJwtToken执行失败", exception);
            }
        }
    }
}
