using System;
using System.Diagnostics;
using System.Threading;
using DapperExtensions;
using DapperExtensions.Mapper;
using DapperExtensions.Sql;
using MiveDor.Cashier.BusinessProcess.MqttEvent;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Dapper;
using MiveDor.Cashier.Data.Dapper;
using MiveDor.Cashier.Data.Provider;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Interop.SysHosting;
using MiveDor.Cashier.Infrastructure.IO;
using MiveDor.Cashier.Infrastructure.Serialization.Converter;
using MiveDor.Cashier.Service;
using MiveDor.Cashier.Service.HttpRequest;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.Sys;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Prism.Events;
using Prism.Ioc;
using Prism.Unity;
using Product.Core.DapperMapper;
using Product.Core.Interfaces;
using Product.Data.Helper;
using Product.Service;

namespace MiveDor.Cashier.Tests.Support
{
    /// <summary>
    /// Prepares the program once for the "Program" collection, the way App does it: the JSON
    /// defaults of App.OnStartup, the DapperExtensions configuration of App.CreateShell, a
    /// GlobalContainer on the Unity container with the registrations of App.RegisterTypes (and of
    /// the product module) that the tested code resolves, then pos.db and product.db through
    /// MainVersionService.PrepareDb and ProductDatabaseService.PrepareDb.
    /// </summary>
    public class ProgramFixture
    {
        public ProgramFixture()
        {
            // App.OnStartup
            JsonConvert.DefaultSettings = () => new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore,
                DateTimeZoneHandling = DateTimeZoneHandling.Local,
                Converters = { new BoolConverter() }
            };

            // App.SetPoseInfo (the version of the program assembly, as Application.ResourceAssembly)
            PosInfo.AppSign = AppUtils.AppSign;
            PosInfo.Version = typeof(GlobalContainer).Assembly.GetName().Version;
            PosInfo.SupportOem = true;
            PosInfo.ShouldDownloadSync = true;
            PosInfo.SupportOfflineMode = true;

            // Pos.Start keeps the machine's identity here (LocalInfo.Init reads the hardware and
            // caches it under the user profile; the tests give a fixed one).
            ShareData.DeviceInfo = new LocalInfo
            {
                ComputerName = "TEST-POS",
                CpuId = "CPU-TEST",
                HardDiskId = "DISK-TEST",
                MotherboardSn = "BOARD-TEST",
                SmBiosId = "BIOS-TEST",
                MacAddress = "00-11-22-33-44-55",
                Ip = "127.0.0.1",
                DeviceId = "TEST-DEVICE-0001",
                OsBits = 64
            };

            // PrismApplication.Initialize and App.RegisterTypes
            var container = new UnityContainerExtension();
            GlobalContainer.Initialize(container);
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            RegisterTypes(container);

            // App.InitializeShell: the MQTT messages' dispatcher
            Pos.MqttEventManager = container.Resolve<MqttEventManager>();

            // App.CreateShell
            DapperConfig.Init(new DapperExtensionsConfiguration(
                typeof(PluralizedAutoClassMapper<>),
                new[]
                {
                    typeof(ActivityItemClassMapper).Assembly,
                    typeof(PosProductClassMapper).Assembly
                },
                new SqliteDialect()));
            var mainVersionService = container.Resolve<MainVersionService>();
            var i18nUpdatePath = FileUtil.GetAppAbsolutePath(DbHelper.I18N_FILE_NAME);
            mainVersionService.PrepareDb(FileUtil.GetAppDataPath(DbHelper.SQLITE_FILE_NAME), i18nUpdatePath);
            DbHelper.CheckEncryption();

            // NewLoginViewModel.OnNavigatedTo, which creates a new product.db before it returns.
            container.Resolve<IDatabaseVersionService>().PrepareDb();
            WaitForProductDb(container.Resolve<DBHelper>());
        }

        /// <summary>
        /// What the tested code resolves, registered as App.RegisterTypes and
        /// ProductMainModule.RegisterTypes register it.
        /// </summary>
        private static void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance<global::NLog.ILogger>(global::NLog.LogManager.GetLogger("MiveDor.Cashier"));
            containerRegistry.RegisterSingleton<DBHelper>();
            containerRegistry.RegisterSingleton<ILoginService, LoginService>();
            containerRegistry.RegisterSingleton<IMemberService, MemberService>();
            containerRegistry.RegisterSingleton<IMiveDorRefundService, MiveDorRefundService>();
            containerRegistry.RegisterSingleton<MqttEventManager>();

            // ProductMainModule
            containerRegistry.Register<IDatabaseVersionService, ProductDatabaseService>();
            containerRegistry.Register<IProductDownloadService, ProductDownloadService>();
            containerRegistry.Register<IResourceService, ResourceService>();
            containerRegistry.Register<IProductService, ProductService>();
            containerRegistry.Register<IProductCategoryService, ProductCategoryService>();
            containerRegistry.Register<ICategoryManagementService, MiveDor.Cashier.Service.Product.CategoryManagementService>();
            containerRegistry.Register<IHttpClientFactory, Product.Service.Http.HttpClientFactory>();
            containerRegistry.Register<IProductAdd, ProductAddService>();
            containerRegistry.Register<IProductMainService, ProductMainService>();
            containerRegistry.Register<IProductDetailInfoService, ProductDetailInfoService>();
            containerRegistry.Register<IProductStockService, ProductStockService>();
            containerRegistry.Register<Product.Core.Interfaces.Stock.IProductStockList, Product.Service.Stock.ProductStockListService>();
            containerRegistry.Register<IProductPackService, ProductPackService>();
            containerRegistry.Register<IProductAIService, ProductAIService>();
            // App: the cashier's category service, which CategoryManagementService uploads through
            containerRegistry.RegisterSingleton<ICategoryService, CategoryService>();
        }

        /// <summary>
        /// Waits until the product schema's last table exists.
        /// </summary>
        private static void WaitForProductDb(DBHelper dbHelper)
        {
            var watch = Stopwatch.StartNew();
            while (dbHelper.SelectOne<long>("SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = 'pos_product_dic'") == 0)
            {
                if (watch.Elapsed > TimeSpan.FromSeconds(30))
                {
                    throw new TimeoutException("product.db was not created");
                }

                Thread.Sleep(20);
            }
        }
    }
}
