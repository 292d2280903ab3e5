/*
 * Singleton that holds the active PriceTagSetting and sends product data to electronic price tags.
 * Product and promotion triggers go to an OutwardProductStandbySyncer, which calls back
 * SyncProductsAction with the items to sync. Test sends one sample product directly through the
 * same SyncProductsCore path. SyncProductsCore sends the Uerp brand through PriceTagApiService and
 * every other brand through an IPriceTagApi created for that call. Setting must be assigned, for
 * example through TargetObject, before triggers or tests do anything.
 */
using NLog;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Common.Event;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Product.Item;
using MiveDor.Cashier.Service.DataSync.Mechanism;
using MiveDor.Cashier.Service.DataSync.OutwardProductSyncing;
using MiveDor.Cashier.Service.ElectronicPriceTag.Brands.Handshow;
using MiveDor.Cashier.Service.ElectronicPriceTag.Brands.Model;
using MiveDor.Cashier.Service.Product;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Service.ElectronicPriceTag
{
    /// <summary>
    /// 电子价签管理器
    /// </summary>
    public class PriceTagManager : Singleton<PriceTagManager>, IServiceManager, ISyncTarget
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        private readonly OutwardProductStandbySyncer _standbySyncer;
        private readonly PriceTagApiService _priceTagApiService = new PriceTagApiService();

        private readonly ProductService _productService = new ProductService();
        /// <summary>
        /// 电子价签的设置
        /// </summary>
        public PriceTagSetting Setting { get; set; }

        public PriceTagManager()
        {
            // The syncer is built with a callback into this instance, the default product search
            // parameter and the value 1000, and is tagged PriceTagSync.
            _standbySyncer = new OutwardProductStandbySyncer((x, list) => SyncProductsAction(x, list),
                ProductSearchParam.Default, 1000)
            {
                BusinessCode = "PriceTagSync"
            };
        }

        public void SyncProductsFullInteractive(ProgressingEventHandler progressingEventHandler)
        {
        }

        /// <summary>
        /// 触发商品更新
        /// </summary>
        public void TriggerProductSync()
        {
            // With no setting, or with brand None, the trigger is dropped silently. Otherwise the
            // manager itself is passed as the sync target.
            if (!IsConfigValid())
            {
                return;
            }
            _logger.Info("准备触发价签商品同步");
            _standbySyncer.TriggerProductSync(this);
        }

        /// <summary>
        /// 触发促销活动更新
        /// </summary>
        public void TriggerPromotionSync()
        {
            if (!IsConfigValid())
            {
                return;
            }
            _logger.Info("准备触发价签促销同步");
            _standbySyncer.TriggerPromotionSync(this);
        }

        private void SyncProductsCore(List<ExtProduct> products, ProgressingEventHandler progressingEventHandler = null)
        {
            // An empty list returns without contacting any vendor. progressingEventHandler is null
            // on both shown call paths, so progress is forwarded only when a caller supplies a
            // handler.
            if (!IsConfigValid() || products.Count == 0)
            {
                return;
            }
            _logger.Info($"准备同步商品到电子价签中，商品数：{products.Count}");
            // Uerp is handled here and never reaches CreatePriceTagApi. PriceTagApiService loads
            // its own setting from the store settings rather than using Setting.
            if (Setting.TagBrand== PriceTagBrand.Uerp)
			{
                // A vendor failure throws with the vendor's message, as the other brands' sync does.
                var result = _priceTagApiService.BatchUpdateData(products);
                Assert.True(result.success && result.code == "200", () => "电子价签同步商品失败：" + result.result);
            }
            else
			{
                // A new API object is created for every call, so its progress counter starts
                // fresh. Setting is assigned before SyncProducts because the brand class validates
                // it and reads it.
                var priceTagApi = CreatePriceTagApi();
                priceTagApi.Setting = Setting;
                priceTagApi.ProgressingHandler = progressingEventHandler;
                priceTagApi.SyncProducts(products);
            }
            _logger.Info($"同步商品到电子价签完成");
        }

        /// <summary>
        /// 同步商品动作，供BusinessSyncer调用
        /// </summary>
        /// <param name="syncTarget"></param>
        /// <param name="syncProducts"></param>
        /// <returns></returns>
        private ObjectResult SyncProductsAction(ISyncTarget syncTarget, List<SyncDataItem<ExtProduct>> syncProducts)
        {
            // Only the Data of each item is sent. Any exception from SyncProductsCore propagates
            // to the syncer instead of becoming a failed result.
            var products = syncProducts.Select(o => o.Data).ToList();
            SyncProductsCore(products);
            return ObjectResult.Ok(null);
        }

        private bool IsConfigValid()
        {
            // Only checks that a brand is chosen. Address and credentials are checked later by the
            // brand implementation, for example Egetong's CheckSetting.
            return Setting != null && Setting.TagBrand != PriceTagBrand.None;
        }

        /// <summary>
        /// 测试电子价签
        /// </summary>
        /// <returns></returns>
        public InvokeResult<ProductInfoDto> Test()
        {
            try
            {
                if (!IsConfigValid())
                {
                    return InvokeResult<ProductInfoDto>.Failed("未选择品牌或参数不完整");
                }
                // SalePrice is built from the current minute and second formatted as m.s. At
                // minute 7 second 5 it is 7.5, so the 9.99 VIP price is not below it. At minute 30
                // second 5 it is 30.5, so Egetong sends 9.99 as the used price.
                var product = new ExtProduct
                {
                    Id = 1,
                    BarCode = "1234567890123",
                    pName = "测试商品",
                    puName = "默认单位",
                    SupplierName = "默认供应商",
                    SalePrice = System.DateTime.Now.ToString("m.s").ToDecimal(0),
                    VipPrice = 9.99m,
                    WeightWay = WeightWay.Genaral,
                    SpecName = "250ml",
                    ProductArea = "广东深圳",
                    BrandName = "默认品牌"
                };

                var products = new List<ExtProduct> { product };
                SyncProductsCore(products);
                return InvokeResult<ProductInfoDto>.Ok(product);
            }
            catch (Exception ex)
            {
                // Any exception, such as a vendor error or an unsupported brand, becomes a failed
                // result carrying the friendly message.
                return InvokeResult<ProductInfoDto>.Failed(ex.GetFriendlyMessage());
            }
        }

        private IPriceTagApi CreatePriceTagApi()
        {
            IPriceTagApi api = null;
            // Only Handshow and Egetong map to an implementation. Any other brand leaves api null,
            // and the assert then throws with the brand's description.
            switch (Setting.TagBrand)
            {
                case PriceTagBrand.Handshow:
                    api = new HandshowPriceTagApi();
                    break;
                case PriceTagBrand.Egetong:
                    api = new Brands.EgetongPriceTagApi();
                    break;
                
            }
            Assert.NotNull(api, "价签品牌[" + Setting.TagBrand.GetDescription() + "]尚未对接");
            return api;
        }

        public void Start(Action onStarted)
        {

        }

        public void Stop(Action onStopped)
        {
            _standbySyncer?.Stop();
        }

        public void Restart(Action onRestarted)
        {
            Stop(null);
            Stop(null);
        }

        public string GetSyncTarget()
        {
            // The key is built from Setting.Id, so a null Setting throws NullReferenceException
            // here.
            return $"OutwardProductSync:PriceTag:{Setting.Id}";
        }

        public ServiceStatus Status => ServiceStatus.Running;

        public object TargetObject
        {
            get { return Setting; }
            set
            {
                // Only a non-null PriceTagSetting is accepted; anything else throws before Setting
                // changes.
                Assert.NotNull(value, "目标对象不能为空");
                Assert.True(value is PriceTagSetting, () => "目标对象类型错误，要求必须是" + typeof(PriceTagSetting).FullName + "类型");
                Setting = (PriceTagSetting)value;
            }
        }
    }
}
