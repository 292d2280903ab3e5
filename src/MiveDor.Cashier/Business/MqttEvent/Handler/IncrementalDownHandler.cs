/*
 * Reacts to an incremental-download MQTT message by pulling the changed data type in the
 * background and then refreshing the matching in-memory caches and views. HandleBusiness maps the
 * message's type to an EnumDownType and picks the entity to download. ExecuteAfterDataSync<T> asks
 * DataDownloader for that one entity silently, and in its callback runs the reload action and then
 * publishes DataSyncedEvent with the type. Most reload actions go through the WPF dispatcher so
 * UI-bound state changes on the UI thread. Product downloads skip the reload and only publish the
 * event once the product download finishes.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MiveDor.Cashier.Service.DataSync;
using MiveDor.Cashier.Infrastructure.Model.Sync;
using Prism.Events;
using MiveDor.Cashier.Business.Model.Shift;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Mqtt;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Sys.MqttPayload;
using MiveDor.Cashier.ViewModel;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.Promotion;
using MiveDor.Cashier.Service.ElectronicPriceTag;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Service.Peripheral.BarcodeScales;
using MiveDor.Cashier.Model.Promotion.Activities;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Business.MqttEvent.Handler
{
    /// <summary>
    /// 增量下载处理
    /// </summary>
    public partial class IncrementalDownHandler : AbstractMqttMessageHandler<MqttIncrementalDownModel>
    {
        /// <summary>
        /// Resolved from the container on every read rather than cached.
        /// </summary>
        public ShellViewModel MainViewModel { get { return GlobalContainer.Resolve<ShellViewModel>(); } }
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private readonly ProductService productService = new ProductService();
        public IncrementalDownHandler() { }

        public override void HandleBusiness(MqttIncrementalDownModel down)
        {
            // A message without a type is ignored; a numeric type with no matching case also falls
            // through the switch and does nothing.
            if (down.type.IsNullOrEmpty())
            {
                return;
            }

            var type = (EnumDownType)down.type.ToIntEx();
            switch (type)
            {
                // Store and warehouse updates both reload the store info after their own download.
                case EnumDownType.UpdateStore: //门店
                    ExecuteAfterDataSync<PosStoreInfo>(type, a => System.Windows.Application.Current.Dispatcher.Invoke(() => Pos.Instance.LoadStoreInfo()));
                    break;
                case EnumDownType.UpdateWare://仓库
                    ExecuteAfterDataSync<PosWarehouseList>(type, a => System.Windows.Application.Current.Dispatcher.Invoke(() => Pos.Instance.LoadStoreInfo()));
                    break;
                case EnumDownType.UpdateProActivity://促销活动
                    // The price tag and barcode scale sync managers are triggered after
                    // LoadAllPromotions within the same UI-thread call, so they start from the
                    // reloaded promotions.
                    ExecuteAfterDataSync<DownLoadPromotionPlan>(type, a => System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Pos.Instance.LoadAllPromotions();

                        //apply all the comintg promotions to the electronic price tag module.
                        PriceTagManager.Instance.TriggerPromotionSync();

                        // 同步促销到条码秤（PLU）
                        BarcodeScaleSyncManager.Instance.TriggerPromotionSync();

                    }));
                    break;
                case EnumDownType.UpdateMemberGrade://会员等级更新
                    ExecuteAfterDataSync<PosMemberLevel>(type, a => System.Windows.Application.Current.Dispatcher.Invoke(() => Pos.Instance.Data.AllMemberLevels = new MemberService().GetAllMemberLevels()));
                    break;
                case EnumDownType.UpdateUserMappingRole://门店用户角色关系更新
                    ExecuteAfterDataSync<PosWorker>(type, a => System.Windows.Application.Current.Dispatcher.Invoke(() => Pos.Instance.LoadPosWork()));
                    break;
                case EnumDownType.UploadPayMethod:
                    ExecutePaymentMethods(type);
                    break;
                case EnumDownType.UpdateSetting://设置
                    // The three reloads run in sequence on the UI thread, with cloud settings
                    // loaded before the pricer data and the first product page are rebuilt.
                    ExecuteAfterDataSync<SystemSetting>(type, a => System.Windows.Application.Current.Dispatcher.Invoke(() => System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Pos.Instance.LoadCloudSystemSettings();
                        OrderViewModel.Instance.ConfigPricerData();
                        GlobalContainer.Resolve<ShellViewModel>().ProductShowViewModel.ReloadCurrentCategoryProductsFirstPage();
                    })));
                    break;
                case EnumDownType.UplaodVice://副屏广告
                    ExecuteAfterDataSync<PosViceScreenAd>(type, a => System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        ViceScreenViewModel.Instance.StartViceScreen();//启动副屏广告
                    }));
                    break;
                case EnumDownType.DownLoadActivity://下载活动
                    ExecuteAfterDataSync<DownloadActivity>(type, a => System.Windows.Application.Current.Dispatcher.Invoke(() => Pos.Instance.Data.AllActivies = new ActivityService().GetAllEffectiveActivities()));
                    break;
                case EnumDownType.DownLoadPointRule://下载积分规则
                    ExecuteAfterDataSync<DownloadPointRule>(type, a => System.Windows.Application.Current.Dispatcher.Invoke(() => PointManager.Instance.LoadPointRelus()));
                    break;
                case EnumDownType.DownloadProductCode://商品条码
                case EnumDownType.DownloadProductIncremental://商品资料（增量）
                    // Product codes and incremental product data use the product downloader
                    // instead of DownloadOneSilence, and only announce the sync when it completes;
                    // no cache reload happens here.
                    DataDownloader.Instance.StartDownloadProduct(() => ExecuteAfterDataSync(type));
                    break;
            }
        }

        /// <summary>
        /// Payment methods are reloaded on whichever thread runs the download callback; only the
        /// hotkey reload is marshalled to the UI thread.
        /// </summary>
        private void ExecutePaymentMethods(EnumDownType type)
        {
            ExecuteAfterDataSync<DownloadPayModel>(type, a =>
            {
                //同步收银机本地支付数据（包含自建支付）
                Pos.Instance.LoadPaymentMethods();

                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    GlobalContainer.Resolve<MiveDorSetHotKeyViewModel>().LoadHotkey()
                );
            });
        }

        /// <summary>
        /// Downloads the changed rows of T in the background, then runs the action and announces
        /// the sync.
        /// </summary>
        private void ExecuteAfterDataSync<T>(EnumDownType type, Action<List<Task>> afterSync)
            where T : DownloadItem, new()
        {
            // The callback receives the download tasks. A failing reload is logged and
            // DataSyncedEvent is still published, so subscribers hear of the sync either way.
            // Because Dispatcher.Invoke waits, the event follows a completed UI reload.
            DataDownloader.Instance.DownloadOneSilence<T>(tasks =>
            {
                try
                {
                    afterSync(tasks);
                }
                catch (Exception ex)
                {
                    logger.Error(ex, $"增量下载{type}后的处理失败");
                }

                ExecuteAfterDataSync(type);
            });
        }

        private void ExecuteAfterDataSync(EnumDownType type)
        {
            // Publishes the downloaded type through the Prism event aggregator so other parts of
            // the client can react.
            var eventSvc = GlobalContainer.Resolve<IEventAggregator>();
            eventSvc.GetEvent<DataSyncedEvent>().Publish(type);
        }
    }
}
