/*
 * Runs two incremental syncs of products to an external system through one shared sync function:
 * one follows product modification times, the other special-price changes. Each syncer is wrapped
 * in a StandbySyncer, and the triggers, sync-point saves and Stop all go through those wrappers.
 * Only the direct product sync calls a syncer itself. The handler and business-code setters copy
 * each value to the wrapped objects, so a value set here reaches every part.
 */
using System;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.Common.Event;
using MiveDor.Cashier.Model.Common.Event.Progressing;
using MiveDor.Cashier.Model.Product.Item;
using MiveDor.Cashier.Service.DataSync.Mechanism;

namespace MiveDor.Cashier.Service.DataSync.OutwardProductSyncing
{
    /// <summary>
    /// 支持外部商品增量同步的同步器，封装了 OutwardProductSyncer 的功能，通过注入同步落地数据的函数来实现
    /// </summary>
    public class OutwardProductStandbySyncer : DefaultProgressingEventHandler
    {
        // 读取商品信息并发送 到外部系统的服务
        private readonly OutwardProductSyncer _productSyncer;
        // 读取特价变化商品并发送 到外部系统的服务
        private readonly OutwardProductPromotionSyncer _promotionSyncer;
        // 增量同步待机同步器，包含调度，保存同步点能力
        private readonly StandbySyncer _productStandbySyncer;
        // 增量同步待机同步器，包含调度，保存同步点能力
        private readonly StandbySyncer _promotionStandbySyncer;

        public OutwardProductStandbySyncer(
            Func<ISyncTarget, System.Collections.Generic.List<SyncDataItem<ExtProduct>>,
                ObjectResult> syncFunction

            , ProductSearchParam productSearchParam
            , int batchSize = 1000)
        {
            // Both syncers receive the same syncFunction, search filter and batch size, with
            // batchSize defaulting to 1000.
            _productSyncer = new OutwardProductSyncer
            {
                SyncFunction = syncFunction,
                ProductSearchParam = productSearchParam,
                BatchSize = batchSize
            };

            // Only the product standby syncer gets a startup full-sync condition, and
            // TriggerAtStartupCondition always returns true.
            _productStandbySyncer = new StandbySyncer(_productSyncer)
            {
                TriggerFullSyncAtStartupCondition = TriggerAtStartupCondition,
            };

            _promotionSyncer = new OutwardProductPromotionSyncer
            {
                SyncFunction = syncFunction,
                ProductSearchParam = productSearchParam,
                BatchSize = batchSize
            };

            _promotionStandbySyncer = new StandbySyncer(_promotionSyncer);
        }


        #region 属性

        public override ProgressingEventHandler ProgressingHandler
        {
            get => base.ProgressingHandler;
            set
            {
                // The new handler is copied to all four wrapped objects, so progress from either
                // sync path reaches the same handler.
                base.ProgressingHandler = value;
                _productSyncer.ProgressingHandler = value;
                _productStandbySyncer.ProgressingHandler = value;
                _promotionSyncer.ProgressingHandler = value;
                _promotionStandbySyncer.ProgressingHandler = value;
            }
        }

        // 指定 业务代码（比如 门店 id） 以区分通过此方法创建的数据同步点
        public string BusinessCode
        {
            set
            {
                // Both standby syncers receive the value; the field only backs the getter.
                _businessCode = value;
                _productStandbySyncer.BusinessCode = value;
                _promotionStandbySyncer.BusinessCode = value;
            }

            get => _businessCode;
        }
        private string _businessCode;
        #endregion

        private bool TriggerAtStartupCondition()
        {
            return true;
        }

        #region 商品同步相关

        /// <summary>
        /// 触发商品同步
        /// </summary>
        /// <param name="syncTarget">同步目标 - 如 门店 Id </param>
        public void TriggerProductSync(ISyncTarget syncTarget)
        {
            _productStandbySyncer.TriggerSync(syncTarget);
        }


        /// <summary>
        /// 保存同步点，首次下载完毕后，调用该方法保存下载时间点为 同步点；
        /// </summary>
        public void SaveProductSyncPoint(ISyncTarget syncTarget, DateTime syncPoint)
        {
            _productStandbySyncer.SaveSyncPoint(syncTarget, syncPoint);
        }

        // 直接执行一次商品同步 - 用于测试批量同步的功能
        public ObjectResult ProductSyncDirect(ISyncTarget syncTarget)
        {
            // Fails on a null target before syncing. The sync then runs synchronously through the
            // product syncer alone, bypassing the standby scheduler.
            RequireSyncTarget(syncTarget);
            return _productSyncer.Sync(syncTarget);
        }

        private void RequireSyncTarget(ISyncTarget syncTarget)
        {
            Assert.NotNull(syncTarget, "同步目标不能为空");
        }

        #endregion


        #region 价格变化同步相关
        public void TriggerPromotionSync(ISyncTarget syncTarget)
        {
            _promotionStandbySyncer.TriggerSync(syncTarget);
        }

        public void SavePromotionSyncPoint(ISyncTarget syncTarget, DateTime syncPoint)
        {
            _promotionStandbySyncer.SaveSyncPoint(syncTarget, syncPoint);
        }
        #endregion

        // 停止该同步器
        public void Stop()
        {
            // Stops both standby syncers; the two syncers themselves get no Stop call here.
            _productStandbySyncer.Stop();
            _promotionStandbySyncer.Stop();
        }
    }
}
