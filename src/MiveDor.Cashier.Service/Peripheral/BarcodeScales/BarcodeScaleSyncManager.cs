/*
 * Pushes weighed or counted products to configured barcode scales, either interactively on request
 * or through a queued standby syncer in auto mode. Both paths run through ExecuteSyncCore. It
 * flattens scale groups into individual scale items, advances a shared progress fraction and hands
 * each item to a caller-supplied action. Interactive runs collect one result per scale, then print
 * a summary and store a per-group sync status. Auto runs only enqueue work; the standby syncer
 * later calls StandbySyncFunction, which converts pending product changes into scale products and
 * uploads them. BarcodeScaleSyncTarget wraps one scale item so the syncer can key its sync points
 * per scale and address.
 */
using NLog;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Common.Event;
using MiveDor.Cashier.Model.Common.Event.Progressing;
using MiveDor.Cashier.Model.Enums.Peripherals;
using MiveDor.Cashier.Model.Peripheral.BarcodeScales;
using MiveDor.Cashier.Model.Peripherals.BarcodeScales;
using MiveDor.Cashier.Model.Product.Item;
using MiveDor.Cashier.Service.Common.Context;
using MiveDor.Cashier.Service.DataSync.Mechanism;
using MiveDor.Cashier.Service.DataSync.OutwardProductSyncing;
using MiveDor.Cashier.Service.Product;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MiveDor.Cashier.Infrastructure.Validation;
using ZalroNia.BarcodeScale.Utils;
using Mapster;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Model.Common.Converter;

namespace MiveDor.Cashier.Service.Peripheral.BarcodeScales
{
    /// <summary>
    /// 条码秤商品同步管理器
    /// </summary>
    public class BarcodeScaleSyncManager : DefaultProgressingEventHandler
    {
        #region Fields

        /// <summary>
        /// Shared by both modes: auto triggers enqueue into it, incremental interactive syncs call
        /// it directly, and full syncs save their sync point through it.
        /// </summary>
        private readonly OutwardProductStandbySyncer _standbySyncer;

        private readonly BarcodeScaleService _barcodeScaleService = new BarcodeScaleService();

        private readonly ProductService _productService = new ProductService();

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Constructors

        public BarcodeScaleSyncManager()
        {
            // The filter restricts the standby syncer to products with WeightOrCount set, so only
            // those products are ever pushed to scales.
            var syncFilterParam = new ProductSearchParam() { WeightOrCount = true };
            // StandbySyncFunction is the callback the syncer invokes with pending product changes
            // for one target; 5000 is passed through as given.
            _standbySyncer = new OutwardProductStandbySyncer(StandbySyncFunction, syncFilterParam, 5000)
            {
                BusinessCode = "BarcodeScaleSync"
            };
        }

        #endregion

        #region Instance

        /// <summary>
        /// 条码秤商品同步管理器单实例对象
        /// </summary>
        public static BarcodeScaleSyncManager Instance
        {
            // Constructed once through Singleton, so the standby syncer and its progress handler
            // are shared by every caller of Instance.
            get { return Singleton<BarcodeScaleSyncManager>.Instance; }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// 同步商品到条码秤(包含全量与增量)
        /// </summary>
        public void SyncProductsInteractive(
            List<BarCodeBalanceModel> scaleGroups,
            bool fullSync,
            ProgressingEventHandler progressingHandler)
        {
            try
            {
                // Both handlers are set before any scale is processed, so progress from the direct
                // incremental sync is reported too; the finally block clears them even if a scale
                // throws.
                ProgressingHandler = progressingHandler;
                _standbySyncer.ProgressingHandler = progressingHandler;
                var results = new List<ScaleItemOperateResult>();
                // Passing false for auto mode means no missing products are added first and each
                // scale is uploaded synchronously inside the lambda, so results holds one entry
                // per processed address.
                this.ExecuteSyncCore(
                    scaleGroups,
                    scale =>
                    {
                        var result = SyncOneScaleProductsInteractive(scale, fullSync);
                        results.Add(result);

                    },
                    "商品",false);
                // Summary and status are written only after every scale has been tried, so one
                // failing scale does not hide the outcome of the others.
                NotifySummaryResult(results);
                RecordSyncStatus(results);
            }
            finally
            {
                ProgressingHandler = null;
                _standbySyncer.ProgressingHandler = null;
            }
        }

        /// <summary>
        /// 记录各条码秤组的传秤状态：组内的秤都传秤成功为1，否则为2
        /// </summary>
        private void RecordSyncStatus(List<ScaleItemOperateResult> results)
        {
            // Null entries are skipped and results are grouped by scale-group Id, so a group with
            // three addresses gets a single status row. Example: two successes and one failure
            // store 2.
            foreach (var group in results.Where(o => o != null).GroupBy(o => o.Id))
            {
                _barcodeScaleService.UpdateSyncStatus(group.Key.ToLong(), group.All(o => o.Success) ? 1 : 2);
            }
        }

        /// <summary>
        /// Builds one multi-line report from the per-scale results and sends it as a single state
        /// notification.
        /// </summary>
        private void NotifySummaryResult(List<ScaleItemOperateResult> results)
        {
            var summaryMessageBuilder = new StringBuilder();
            summaryMessageBuilder.AppendLine();
            summaryMessageBuilder.AppendLine("==========传秤结果汇总==========");
            foreach (var result in results)
            {
                if (result != null)
                {
                    if (result.ScaleModel == BarCodeScaleModel.DS643)
                    {
                        // A DS643 group was merged into one result whose IpAddress is a comma
                        // list, so it is split back into one summary line per IP.
                        if (result.IpAddress?.Contains(",") == true)
                        {
                            foreach (var item in result.IpAddress.CommaSeperatedValueToList())
                            {
                                var scaleItemOperate = result.AdaptClone();
                                scaleItemOperate.IpAddress = item;
                                summaryMessageBuilder.Append(scaleItemOperate.GetFriendlyTag());
                                // The combined tag is removed from the error message first, so its
                                // own IP list cannot match. Example: IpAddress "a,b" and a
                                // remaining message that mentions b report a as success and b as a
                                // communication failure.
                                var msg = result.ErrorMessage?.Replace(result.GetFriendlyTag(), "") ?? "";
                                var r = msg.Contains(item) ? "传秤失败（通讯失败）" : "传秤成功";
                                summaryMessageBuilder.AppendLine(r);
                            }
                            continue;
                        }
                    }
                    // For all other results the error message is printed as is; for a successful
                    // result it is whatever text the upload left there.
                    summaryMessageBuilder.AppendLine(result.ErrorMessage);
                }
                else
                {
                    summaryMessageBuilder.AppendLine(result.GetFriendlyTag() + "传秤失败：未知错误");
                }
            }
            NotifyState(summaryMessageBuilder.ToString());
        }

        /// <summary>
        /// 触发自动商品同步(警告：该方法仅在自动模式下执行)
        /// </summary>
        public void TriggerProductSync()
        {
            // Auto-mode triggers return once the work is queued in the standby syncer; whether the
            // upload succeeds is not reported back here.
            ExecuteSyncAutoMode(
                (scale, standbySyncer) =>
                {
                    standbySyncer.TriggerProductSync(scale);
                },
                "商品");
        }


        /// <summary>
        /// 触发自动商品促销同步(警告：该方法仅在自动模式下执行)
        /// </summary>
        public void TriggerPromotionSync()
        {
            ExecuteSyncAutoMode(
                (scale, standbySyncer) =>
                {
                    standbySyncer.TriggerPromotionSync(scale);
                },
                "商品促销");
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// 自动同步商品
        /// </summary>
        private void ExecuteSyncAutoMode(Action<ISyncTarget,OutwardProductStandbySyncer> syncExecutor, string dataType)
        {
            // When the setting is missing, GetBarcodeScaleSettingWithDefault returns null and auto
            // sync is treated as disabled, so nothing is read or queued.
            if (!IsAutoSyncEnabled())
            {
                return;
            }
            //读取条码秤设置信息
            var scaleGroups = _barcodeScaleService.GetBarcodeScaleGroups();
            //执行同步
            ExecuteSyncCore(
                scaleGroups,
                scale =>
                {
                    // Each scale is wrapped in a new sync target, so the standby syncer keys its
                    // queue and sync point by the scale's Id, IP and port.
                    var scaleSyncTarget = new BarcodeScaleSyncTarget(scale);
                    syncExecutor(scaleSyncTarget, _standbySyncer);
                },
                dataType,
                true);
        }

        /// <summary>
        /// Flattens the groups into scale items and runs syncExecutor once per address, keeping the
        /// overall progress fraction in AccumulatedWorksToTotal. Exceptions are handled per address
        /// and per group, so one failing scale does not stop the rest.
        /// </summary>
        private void ExecuteSyncCore(
            List<BarCodeBalanceModel> scaleGroups,
            Action<BarcodeScaleItem> syncExecutor,
            string dataType,
            bool isInAutoMode)
        {
            if (scaleGroups.IsNullOrEmpty())
            {
                NotifyFailed("当前未设置任何条码秤");
                return;
            }
            // Groups with no address list are dropped here, but they still count in the
            // scaleGroups.Count used in the debug message.
            var barCodeBalanceModels = scaleGroups.FindAll(o => o.listAddress.IsNotNullAndEmpty());
            StringBuilder stringBuilder = new StringBuilder();
            string errorMsg;
            List<BarCodeBalanceModel> newBarCodeBalanceModels = new List<BarCodeBalanceModel>();
            foreach (var item in barCodeBalanceModels)
            {
                // DS643 groups are collapsed into a clone holding one address whose ip joins every
                // non-empty IP with commas and whose port is the group port. Example: addresses
                // with ips a, empty and b become one address "a,b".
                if ((int)item.balanceBrandId == (int)BarCodeScaleModel.DS643)
                {
                    if (item.listAddress.IsNotNullAndEmpty())
                    {
                        var ipString = item.listAddress.FindAll(o => o.ip.IsNotNullAndEmpty()).Select(o => o.ip)
                            .ToCommaSeparatedString("");
                        var barCodeBalanceModel = item.AdaptClone();
                        barCodeBalanceModel.listAddress = new List<BalanceAddress>()
                        {
                            new BalanceAddress()
                            {
                                balanceId = item.balanceId,
                                ip= ipString,
                                port = item.port
                            }
                        };
                        newBarCodeBalanceModels.Add(barCodeBalanceModel);
                    }
                    continue;
                }
                newBarCodeBalanceModels.Add(item);
            }

            // Counts addresses after the DS643 merge, so a DS643 group adds one scale no matter
            // how many IPs it lists.
            var totalScale = newBarCodeBalanceModels.Sum(o => o.listAddress.Count);
            if (totalScale == 0)
            {
                errorMsg = "条码秤设置有误，未添加任何有效IP";
                NotifyFailed(errorMsg);
                _logger.Warn(errorMsg);
                return;
            }

            if (_logger.IsDebugEnabled)
            {
                _logger.Debug($@"准备传秤，本次操作由{dataType}变更触发，当前共设置了{scaleGroups.Count}组{totalScale}台条码秤");
            }
            // Example with 4 scales: each step adds 0.25, and the last scale sets the fraction to
            // exactly 1 so floating-point rounding cannot leave the total short of complete.
            var singleWorkDone = 1d / totalScale;
            var accumulatedWorkDone = 0d;
            var num = 0;
            foreach (var scaleGroup in newBarCodeBalanceModels)
            {
                try
                {
                    foreach (var address in scaleGroup.listAddress)
                    {
                        string tag = null;
                        try
                        {
                            num++;
                            // The fraction is raised before the scale is processed, so the
                            // progress proxy scales this scale's progress against the share
                            // completed once it finishes.
                            accumulatedWorkDone = num == totalScale ? 1 : accumulatedWorkDone + singleWorkDone;
                            AccumulatedWorksToTotal = accumulatedWorkDone;
                            var barcodeScaleItem = BuildScaleItem(scaleGroup, address);
                            tag = barcodeScaleItem.GetFriendlyTag();
                            if (num > 1)
                            {
                                NotifyState(Environment.NewLine);
                            }
                            NotifyState($@"=========={tag}==========");
                            errorMsg = $@"{tag}准备同步{dataType}数据";
                            _logger.Info(errorMsg);
                            NotifyState(errorMsg);
                            // Auto mode first asks the service to add missing products for the
                            // group. It does this once per address, so a group with several
                            // addresses triggers it several times.
                            if (isInAutoMode)
                            {
                                //为传秤补充缺失商品
                                var addCount = _barcodeScaleService.AddMissingProducts(scaleGroup.balanceId);
                                if (_logger.IsDebugEnabled)
                                {
                                    _logger.Debug($"{tag}正处于自动传秤模式，尝试补全缺失商品，新补数量：{addCount}");
                                }
                            }
                            //执行同步
                            syncExecutor(barcodeScaleItem);
                            // In auto mode the executor only enqueued the work, so the message
                            // says it is queued rather than finished.
                            errorMsg = isInAutoMode ? $@"{tag}传秤指令已放入同步队列，等待调度执行" : $@"{tag}传秤执行完毕";
                            _logger.Info(errorMsg);
                            NotifyState(errorMsg);
                        }
                        catch (Exception e)
                        {
                            // tag stays null if BuildScaleItem throws, so the message then carries
                            // no scale name.
                            ExceptionHandler.Handle(e, $@"{tag}同步出错");
                        }
                    }
                }
                catch (Exception e)
                {
                    // Reached only for errors outside the per-address try, such as a null address
                    // list in a group.
                    ExceptionHandler.Handle(e, $@"条码秤组[{(BarCodeScaleModel)(int)scaleGroup.balanceBrandId} {scaleGroup.strIpAddress}]同步{dataType}出错");
                }
            }
        }
        /// <summary>
        /// Copies group-level identity and model with one address's ip and port. Id is the group's
        /// balanceId as a string, so every address of a group shares one Id.
        /// </summary>
        private static BarcodeScaleItem BuildScaleItem(BarCodeBalanceModel group, BalanceAddress address)
        {
            var result = new BarcodeScaleItem()
            {
                Id = group.balanceId.ToString(),
                ScaleModel = (BarCodeScaleModel)(int)group.balanceBrandId,
                Name = group.balanceName,
                IpAddress = address.ip,
                Port = address.port
            };
            return result;
        }

        /// <summary>
        /// 是否处于自动同步模式
        /// </summary>
        private bool IsAutoSyncEnabled()
        {
            // Reads the setting on every trigger, so turning auto sync on or off takes effect
            // without restarting.
            return _barcodeScaleService.GetBarcodeScaleSettingWithDefault()?.Enabled ?? false;
        }

        /// <summary>
        /// 待同步商品同步功能函数
        /// </summary>
        private ObjectResult StandbySyncFunction(ISyncTarget syncTarget,
            List<SyncDataItem<ExtProduct>> products)
        {
            // The target must wrap a BarcodeScaleItem. Any other sync target fails these asserts
            // before anything is uploaded.
            Assert.NotNull(syncTarget, "同步目标不能为空");
            Assert.NotNull(syncTarget.TargetObject, "同步目标对象不能为空");
            Assert.True(
                syncTarget.TargetObject is BarcodeScaleItem,
                () => "目标对象类型错误，应为" + typeof(BarcodeScaleItem).FullName);
            var scaleItem = syncTarget.TargetObject as BarcodeScaleItem;
            var syncProducts = products.Select(o => o.Data).ToList();
            var productIdList = products.Select(o => o.Data.ProductId);
            //查找商品到条码秤的
            var productHotKeyMapping = _barcodeScaleService
                .GetScaleProductHotKeysByProductIds(scaleItem.Id.ToLong(), productIdList)
                .ToDictionaryUnique(o => o.Key, o => o.Value);
            // Hot keys come from a per-scale mapping keyed by product id string; products without
            // an entry get an empty hot key.
            var scaleProductList = new List<ScaleProduct>();
            foreach (var product in products.Select(o => o.Data))
            {
                var pIdString = product.ProductId.ToString();
                var r = new ScaleProduct()
                {
                    BarCode = product.BarCode,
                    PluCode = product.SteelyardCode,
                    HotKey = productHotKeyMapping.ContainsKey(pIdString) ? productHotKeyMapping[pIdString] : "",
                    Name = product.pName,
                    UnitName = product.puName,
                    UnitPrice = product.FinalSalePrice,
                    OriginalPrice = product.SalePrice,
                    VipPrice = product.VipPrice,
                    WeightWay = (int)product.WeightWay,
                    ValidDays = product.ExpireDays,
                    SpecId = product.Id,
                    labelNo = product.BarcodeLabel,
                    ProductId = product.ProductId,
                    ModifyDate = product.ModifyDate,
                    MnemonicCode = product.MnemonicCode
                };
                scaleProductList.Add(r);
            }
            //条码秤需要的商品数据
            var scaleOperateResult = SyncProductsCore(scaleItem, scaleProductList, false);
            // The upload always runs as an incremental, non-full sync. Its result is kept in Data,
            // which lets the interactive incremental path get the ScaleItemOperateResult back from
            // ProductSyncDirect.
            var result = new ObjectResult
            {
                ErrorCode = scaleOperateResult.Success ? ErrorCode.Success : ErrorCode.Failed,
                ErrorMessage = scaleOperateResult.ErrorMessage,
                Data = scaleOperateResult
            };

            return result;
        }

        private ScaleItemOperateResult SyncProductsCore(
            BarcodeScaleItem scale,
            List<ScaleProduct> products,
            bool fullSync,
            ProgressingEventHandler progressingEventHandler = null)
        {
            var barCodeConfig = ServiceConfig.BarCodeConfig;
            // Null handlers produce a null proxy, so standby uploads called without a handler
            // report no progress.
            var progressingEventHandlerProxy = this.ProgerssingEventHandlerProxy(progressingEventHandler);
            var scaleOperateResult = BarcodeScaleManager.Instance
                .DoUpload(barCodeConfig, scale, products, fullSync, progressingEventHandlerProxy);
            return scaleOperateResult;
        }

        /// <summary>
        /// Wraps a progress handler so each scale's progress is scaled by the overall fraction.
        /// Example: the second of 4 scales (fraction 0.5) reporting 80 is passed on as 40.
        /// </summary>
        private ProgressingEventHandler ProgerssingEventHandlerProxy(
            ProgressingEventHandler sourceHandler)
        {
            if (sourceHandler != null)
            {
                return args =>
                {
                    // Zero and negative values pass through unscaled.
                    if (args.ProgressValue > 0)
                    {
                        args.ProgressValue = (args.ProgressValue * this.AccumulatedWorksToTotal).ToInt(0);
                    }
                    sourceHandler(args);
                };
            }
            return null;
        }



        /// <summary>
        /// 将商品交互式地下发到某一条码秤
        /// </summary>
        private ScaleItemOperateResult SyncOneScaleProductsInteractive(BarcodeScaleItem scale, bool fullSync)
        {
            try
            {
                // result stays null if the upload returns null, which the summary later reports as
                // an unknown error.
                ScaleItemOperateResult result = null;
                var syncType = fullSync ? "全量" : "增量";
                var stateMsg = "准备执行" + syncType + "同步";
                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug(stateMsg);
                }
                NotifyState(stateMsg);
                var scaleSyncTarget = new BarcodeScaleSyncTarget(scale);
                if (fullSync)
                {
                    List<ScaleProduct> products = new List<ScaleProduct>();
                    // First source: the product service's scale products for this scale id. The
                    // fallbacks below are used only when it returns none.
                    List<ScaleProductDto> scaleProducts = _productService.GetScaleProductsWithSpecial(scale.Id.ToLong());
                    if (!scaleProducts.Any())
                    {
                        //需要从商品库查询
                        if (!Consts.IsCGsql)
                        {
                            // Product ids are gathered from the barcode service, then full product
                            // data is loaded from the product service by that id list.
                            _logger.Info("下发商品-查询商品库数据");
                            var goodsproducts = _barcodeScaleService.GetScaleProductsWithSpecialNew(scale.Id.ToLong());

                            //查询条形码
                            StringBuilder sb = new StringBuilder();
                            // Example: ids 11 and 12 give "11,12," and the Trim below yields
                            // "11,12"; with no products the list is empty.
                            foreach (var product in goodsproducts)
                            {
                                sb.Append(product.ProductId.ToString() + ",");
                            }
                            scaleProducts = _productService.GetScaleProductsWithSpecialNew(sb.ToString().Trim(','));
                            //标记和热键
                            foreach (var dto in scaleProducts)
                            {
                                // Hot key and PLU code are taken from the barcode service's record
                                // with the same ProductId; when none matches they become null.
                                dto.HotKey = goodsproducts.Find(f => f.ProductId == dto.ProductId)?.HotKey;
                                dto.PluCode = goodsproducts.Find(f => f.ProductId == dto.ProductId)?.PluCode;
                            }

                            products = scaleProducts.Adapt<List<ScaleProduct>>();
                            ContextualServiceHelper.SetFinalSalePriceWithSpecial(products);
                        }
                        else
                        {
                            // When Consts.IsCGsql is set, the fallback reads ready-made
                            // ScaleProduct rows from the barcode service, and no special-price
                            // step is applied.
                            _logger.Info("下发商品-禾木pos.db查询商品库数据");
                            //需要从pos.db查询
                            products = _barcodeScaleService.GetScaleProductsWithSpecial(scale.Id.ToLong());
                        }
                    }
                    else
                    {
                        _logger.Info("下发商品-查询商品库数据");
                        products = scaleProducts.Adapt<List<ScaleProduct>>();
                        ContextualServiceHelper.SetFinalSalePriceWithSpecial(products);
                    }
                    // A fixed progress value of 5 is reported before the upload starts.
                    NotifyStateAndProgresss($@"已获取了{products.Count}个待同步的商品", 5, false);
                    result = SyncProductsCore(scale, products, fullSync, ProgressingHandler);
                    //调整条码秤的最后扫描点
                    if (result?.Success == true && products.Any())
                    {
                        // After a successful full upload, the newest ModifyDate is saved as this
                        // target's sync point. Example: dates up to 10:05 store 10:05. An empty
                        // product list saves nothing.
                        var lastProductModifyDate = products.Max(o => o.ModifyDate);
                        _standbySyncer.SaveProductSyncPoint(scaleSyncTarget, lastProductModifyDate);
                    }
                }
                else
                {
                    // Incremental mode runs the standby syncer's pending changes for this target
                    // immediately instead of queuing them.
                    var resultObj = _standbySyncer.ProductSyncDirect(scaleSyncTarget);
                    if (resultObj != null)
                    {
                        // Data is normally the ScaleItemOperateResult set by StandbySyncFunction.
                        // Any other value, or a null result, is turned into a failed result so the
                        // summary always has an entry.
                        if (resultObj.Data is ScaleItemOperateResult operateResult)
                        {
                            result = operateResult;
                        }
                        else
                        {
                            result = scale.ToScaleItemResultFailed();
                            result.Success = false;
                            result.ErrorMessage = "未知错误（同步操作返回了非预期结果类型）";
                        }

                    }
                    else
                    {
                        result = scale.ToScaleItemResultFailed();
                        result.Success = false;
                        result.ErrorMessage = "未知错误（同步操作未返回结果）";
                    }

                    // Only incremental failures are announced here; full-sync failures show up in
                    // the summary report.
                    if (result.Success == false)
                    {
                        NotifyFailed("传秤失败：" + result.ErrorMessage);
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(e, "执行交互式传秤出错");
                // On any exception the failed result still carries the scale's identity, so
                // RecordSyncStatus marks its group as failed.
                return scale.ToScaleItemResultFailed(e);
            }
        }

        #endregion
    }

    /// <summary>
    /// 条码秤同步目标
    /// </summary>
    public class BarcodeScaleSyncTarget : ISyncTarget
    {
        #region Fields

        /// <summary>
        /// Never null: the constructor and the setter both reject null.
        /// </summary>
        private BarcodeScaleItem _barcodeScaleItem;

        #endregion

        #region Constructors

        public BarcodeScaleSyncTarget(BarcodeScaleItem barcodeScaleItem)
        {
            _barcodeScaleItem = barcodeScaleItem ?? throw new ArgumentNullException(nameof(barcodeScaleItem));
        }

        #endregion

        #region ISyncTarget Impls

        /// <summary>
        /// The setter asserts a non-null BarcodeScaleItem, so GetSyncTarget can read the item's
        /// fields without null checks.
        /// </summary>
        public object TargetObject
        {
            get { return _barcodeScaleItem; }
            set
            {
                Assert.NotNull(value, "参数不能为空");
                Assert.True(
                    value is BarcodeScaleItem,
                    () => "值必须是" + typeof(BarcodeScaleItem).FullName + "类型");
                _barcodeScaleItem = (BarcodeScaleItem)value;
            }
        }

        public string GetSyncTarget()
        {
            // Builds the key from Id, IP and optional port. Example: Id 7, IpAddress "ip", Port
            // "3001" gives "OutwardProductSync:BarcodeScale:7:ip:3001". For a merged DS643 item
            // the IP part is the whole comma list.
            var portStr = _barcodeScaleItem.Port.IsNotNullAndEmpty() ? ":" + _barcodeScaleItem.Port : "";
            return $@"OutwardProductSync:BarcodeScale:{_barcodeScaleItem.Id}:{_barcodeScaleItem.IpAddress}{portStr}";
        }

        #endregion
    }
}
