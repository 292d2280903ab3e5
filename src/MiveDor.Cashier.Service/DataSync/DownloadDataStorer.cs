using Mapster;
using NLog;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Data.Provider;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Model.Sync;
using MiveDor.Cashier.Infrastructure.Security;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Promotion.Activities;
using MiveDor.Cashier.Service.DataSync.Download;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.DataSync
{
    /// <summary>
    /// 下载数据存储管理器：下载线程把每页数据入队，由本类的保存线程按入队顺序逐页写入数据库，
    /// 每页写入后推进该数据的同步点。收银员正在处理订单时暂停保存，以免影响收银。
    /// </summary>
    public class DownloadDataStorer
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 正在处理订单时，每隔多久检查一次是否可以继续保存
        /// </summary>
        private const int OrderingWaitMilliseconds = 500;

        /// <summary>
        /// The queue is unbounded and has a single consumer, so Add never blocks and items run
        /// strictly in the order they were added.
        /// </summary>
        private readonly BlockingCollection<Action> _workItems = new BlockingCollection<Action>();
        private readonly DataSyncPointService _dataSyncPointService = new DataSyncPointService();
        private readonly TypeAdapterConfig _adapterConfig = new TypeAdapterConfig();
        private readonly object _threadLock = new object();
        private Thread _saveThread;

        public DownloadDataStorer()
        {
            // 下载数据的字段名与本地表实体的字段名只有大小写不同
            _adapterConfig.Default.NameMatchingStrategy(NameMatchingStrategy.IgnoreCase);
        }

        /// <summary>
        /// 是否正在处理订单（处理订单期间暂停保存）
        /// </summary>
        public bool IsOrdering { get; set; }

        /// <summary>
        /// 确保保存线程已启动
        /// </summary>
        public void WakeUp()
        {
            // The lock keeps two callers from each starting a thread. A second consumer would take
            // pages off the same queue out of order.
            lock (_threadLock)
            {
                // A thread that has exited is replaced, and items added in the meantime stay in
                // the queue for the new thread.
                if (_saveThread != null && _saveThread.IsAlive)
                {
                    return;
                }
                // A background thread does not keep the process alive, so pages still queued at
                // exit are not saved.
                _saveThread = new Thread(SaveWork) { IsBackground = true, Name = "DownloadDataStorer" };
                _saveThread.Start();
            }
        }

        /// <summary>
        /// 将一页下载数据入队，等待保存线程保存
        /// </summary>
        public void EnqueueAndSignal<T>(DownloadDataWrapper wrapper)
            where T : DownloadItem, new()
        {
            WakeUp();
            // WakeUp comes first so a consumer exists for this item. T and the wrapper are fixed
            // when the item is queued.
            _workItems.Add(() => Save<T>(wrapper));
        }

        /// <summary>
        /// 在此前入队的数据全部保存后回调
        /// </summary>
        public void AddCurrentDownloadEndCallback(List<Task> tasks, Action<List<Task>> onSaved)
        {
            WakeUp();
            // The callback runs on the save thread once every earlier item has run, including
            // items whose save threw.
            _workItems.Add(() => onSaved?.Invoke(tasks));
        }

        private void SaveWork()
        {
            foreach (var workItem in _workItems.GetConsumingEnumerable())
            {
                // IsOrdering is checked only before each item. A page already being saved finishes
                // while an order is in progress.
                while (IsOrdering)
                {
                    Thread.Sleep(OrderingWaitMilliseconds);
                }

                try
                {
                    workItem();
                }
                catch (Exception ex)
                {
                    // A failed page is logged and skipped, and the loop goes on with the next
                    // item.
                    ExceptionHandler.Handle(ex, "保存下载数据出错");
                }
            }
        }

        private void Save<T>(DownloadDataWrapper wrapper)
            where T : DownloadItem, new()
        {
            // Data of another list type gives null here. Null or empty data returns without
            // touching the checkpoint.
            var items = wrapper.Data as List<T>;
            if (items.IsNullOrEmpty())
            {
                return;
            }

            // This throws before the transaction starts for a T without DownloadDataMetaAttribute.
            var dataMeta = DataSyncHelper.GetDataMeta(typeof(T));
            DbHelper.ExecuteTransaction(() =>
            {
                // Plans and activities have child tables to replace. Every other type is a plain
                // replace by Id.
                if (items is List<DownLoadPromotionPlan> plans)
                {
                    SavePromotionPlans(plans);
                }
                else if (items is List<DownloadActivity> activities)
                {
                    SaveActivities(activities);
                }
                else
                {
                    SaveItems(items);
                }

                // 商品与条码保存后，刷新这些规格在商品信息表中的行
                if (items is List<RawProduct> products)
                {
                    RefreshProductInfos(products.Select(o => o.ID).ToList());
                }
                else if (items is List<PosProductCode> codes)
                {
                    // Several codes can share one spec, so each spec is refreshed once.
                    RefreshProductInfos(codes.Select(o => o.SpecID).Distinct().ToList());
                }

                // 同步点推进到本页数据的最大修改时间
                var maxModifyDate = items.Max(o => o.modifyDate);
                // This runs last in the transaction callback, so a write that throws above means
                // it is never reached. An Id set equal to the stored one makes CreateOrUpdate add
                // a second.
                _dataSyncPointService.CreateOrUpdate(dataMeta.DataCode, maxModifyDate, ComputeIdsHash(items));
            });

            _logger.Info($"已保存{wrapper.DataSign}{items.Count}条");
        }

        /// <summary>
        /// 以id覆盖保存（先删后插）
        /// </summary>
        private static void SaveItems<TEntity>(List<TEntity> items)
            where TEntity : class, new()
        {
            var dal = new EntityBaseDAL<TEntity>();
            // Deleting by Id before inserting lets the same page be saved again without duplicate
            // rows.
            dal.DeleteByIds(items.Cast<object>().Select(GetId).ToList());
            dal.BatchInsert(items);
        }

        /// <summary>
        /// 商品信息（pos_product_info，每个规格一行，Id为规格Id）：由下载的商品（pos_raw_product）
        /// 联查单位、品牌、供应商、组合关系生成，关键字含名称、条码、自编码、助记码和多条码
        /// </summary>
        private static void RefreshProductInfos(List<long> specIds)
        {
            // Specs with no pos_raw_product row are deleted but not re-created. GROUP BY keeps one
            // row per spec when several contact rows match. IFNULL(' ' || NULL, '') leaves no
            // trailing space when a spec has no codes. NULLIF stores an empty productionDate as
            // NULL.
            const string sql = @"
DELETE FROM pos_product_info WHERE Id IN @specIds;
INSERT INTO pos_product_info (Id, TenantId, StoreId, ProductId, SpecId, pName, productName, pType, pStatus, productStatus,
       BarCode, SubNo, MnemonicCode, keyword, SpecName, UnitId, puName, unitName, BrandId, BrandName,
       SupplierId, SupplierCode, SupplierName, CategoryId, CategoryPath, WeightWay, ManagerType, StockFlag,
       QuickInventoryFlag, PointFlag, PointValue, SteelyardCode, ProductArea, ProductionDate, Expire, ExpireDays,
       AllowDecimal, labelNo, PurchaseSpec, SalePrice, VipPrice, VipPrice2, VipPrice3, VipPrice4, VipPrice5,
       PurPrice, PostPrice, MinPrice, MaxPrice, ppcId, SlaveId, SlaveSpecId, SlaveNum, CreateUser, CreateDate, ModifyDate)
SELECT r.ID, r.tenantId, r.storeId, r.productId, r.ID, r.pname, r.pname, r.ptype, r.spStatus, r.spStatus,
       r.barCode, r.subNo, r.mnemonicCode,
       IFNULL(r.pname, '') || ' ' || IFNULL(r.barCode, '') || ' ' || IFNULL(r.subNo, '') || ' ' || IFNULL(r.mnemonicCode, '')
           || IFNULL(' ' || (SELECT group_concat(c.Barcode, ' ') FROM pos_product_code c WHERE c.SpecID = r.ID AND c.DeleteFlag = 0), ''),
       r.specName, r.unitId, u.PuName, u.PuName, r.brandId, b.PbName,
       r.supplierId, s.Sno, s.Sname, r.categoryId, r.categoryPath, r.weightWay, r.managerType, r.stockFlag,
       r.quickInventoryFlag, r.pointFlag, r.pointValue, r.steelyardCode, r.productArea, NULLIF(r.productionDate, ''), r.expire, r.expireDays,
       r.allowDecimal, r.labelNo, r.purchaseSpec, r.salePrice, r.vipPrice, r.vipPrice2, r.vipPrice3, r.vipPrice4, r.vipPrice5,
       r.purPrice, r.postPrice, r.minPrice, r.maxPrice, ppc.ID, ppc.SlaveId, ppc.SlaveSpecId, ppc.SlaveNum, r.createUser, r.createDate, r.modifyDate
FROM pos_raw_product r
         LEFT JOIN pos_product_unit u ON u.ID = r.unitId AND u.DataStatus = 1
         LEFT JOIN pos_product_brand b ON b.ID = r.brandId AND b.DeleteFlag = 0
         LEFT JOIN pos_supplier s ON s.ID = r.supplierId AND s.DeleteFlag = 0
         LEFT JOIN pos_product_contact ppc ON ppc.MasterSpecId = r.ID AND ppc.DataStatus <> 99
WHERE r.ID IN @specIds
GROUP BY r.ID;";
            DbHelper.ExecuteNonQuery(sql, new { specIds });
        }

        private static long GetId(object item)
        {
            // Other entities need a public "id" property of any case that holds a long. A missing
            // property or another type throws.
            return item is DownloadItem downloadItem
                ? downloadItem.ID
                : (long)item.GetType().GetProperty("id", System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(item);
        }

        /// <summary>
        /// 促销方案：主表 pos_p_plan，明细、会员等级、门店按方案id整体替换
        /// </summary>
        private void SavePromotionPlans(List<DownLoadPromotionPlan> downloadPlans)
        {
            // Names are matched ignoring case, as set up in the constructor.
            var plans = downloadPlans.Select(o => o.Adapt<PromotionPlan>(_adapterConfig)).ToList();
            var planIds = plans.Select(o => o.id).ToList();
            // planIds is non-empty because Save returns early on empty pages, so the IN list is
            // never empty.
            var where = "masterId in (" + planIds.ToCommaSeparatedString() + ")";

            // Children of these plans are deleted even when the download brings none, so a plan
            // whose lists are null ends up with no child rows.
            new EntityBaseDAL<PromotionPlanDetail>().DeleteByWhere(where);
            new EntityBaseDAL<PromotionPlanMember>().DeleteByWhere(where);
            new EntityBaseDAL<PromotionPlanShop>().DeleteByWhere(where);
            SaveItems(plans);

            var details = downloadPlans.Where(o => o.promotionDetailList != null).SelectMany(o => o.promotionDetailList).ToList();
            var members = downloadPlans.Where(o => o.promotionMemberLevelList != null).SelectMany(o => o.promotionMemberLevelList).ToList();
            var shops = downloadPlans.Where(o => o.promotionStoreList != null).SelectMany(o => o.promotionStoreList).ToList();
            if (details.Any()) new EntityBaseDAL<PromotionPlanDetail>().BatchInsert(details);
            if (members.Any()) new EntityBaseDAL<PromotionPlanMember>().BatchInsert(members);
            if (shops.Any()) new EntityBaseDAL<PromotionPlanShop>().BatchInsert(shops);
        }

        /// <summary>
        /// 营销活动：主表 pos_activity，活动商品、活动门店按活动id整体替换
        /// </summary>
        private void SaveActivities(List<DownloadActivity> downloadActivities)
        {
            var activities = downloadActivities.Select(o => o.Adapt<Activity>(_adapterConfig)).ToList();
            // Ids come from the downloaded objects, and the same list is used for the child delete
            // and the parent delete.
            var activityIds = downloadActivities.Select(o => o.ID).ToList();
            var where = "activityId in (" + activityIds.ToCommaSeparatedString() + ")";

            new EntityBaseDAL<ActivityItem>().DeleteByWhere(where);
            new EntityBaseDAL<ActivityStore>().DeleteByWhere(where);
            var activityDal = new EntityBaseDAL<Activity>();
            activityDal.DeleteByIds(activityIds);
            activityDal.BatchInsert(activities);

            var items = new List<ActivityItem>();
            var stores = new List<ActivityStore>();
            foreach (var downloadActivity in downloadActivities)
            {
                downloadActivity.products?.ForEach(o =>
                {
                    var item = o.Adapt<ActivityItem>(_adapterConfig);
                    // Each child gets its parent's ID, so the activityId delete removes it on the
                    // next save.
                    item.ActivityId = downloadActivity.ID;
                    items.Add(item);
                });
                downloadActivity.offlineStores?.ForEach(o =>
                {
                    // The downloaded store object itself is changed and inserted.
                    o.ActivityId = downloadActivity.ID;
                    stores.Add(o);
                });
            }
            if (items.Any()) new EntityBaseDAL<ActivityItem>().BatchInsert(items);
            if (stores.Any()) new EntityBaseDAL<ActivityStore>().BatchInsert(stores);
        }

        private static string ComputeIdsHash<T>(List<T> items)
            where T : DownloadItem
        {
            var sb = new StringBuilder();
            // Ids are sorted so the same set in any order gives the same hash. Unlike the syncer's
            // hash, no checkpoint text is included.
            items.Select(o => o.ID).OrderBy(o => o).ToList().ForEach(o => sb.AppendLine(o.ToString()));
            return Md5Util.Md5(sb.ToString(), false);
        }
    }
}
