/*
 * Downloads cashier reference data from the server and hands each page to a DownloadDataStorer for
 * saving. A full download runs on a serial task chain and is refused while one is already
 * executing. Any other download is queued on a blocking collection and run one at a time by a
 * background thread, which waits while a full download is executing. Each data type becomes one
 * task that pages through an incremental API from its last sync time and reports per-page progress
 * through the callback given to the full download. Init runs before every download because it
 * resets the counters, the cancellation source and the cached sync points that the tasks read.
 */
using NLog;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Infrastructure.Attr;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Model.Sync;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Product.Item;
using MiveDor.Cashier.Model.Promotion.Activities;
using MiveDor.Cashier.Service.Common;
using MiveDor.Cashier.Service.DataSync.Download;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.ServerApi;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.DataSync
{
    public class DataDownloader
    {
        #region 常量字段

        /// <summary>
        /// Marks the full download: DownloadInternal compares the data name with this value to
        /// choose between running at once and queuing for the background thread.
        /// </summary>
        private const string AllDownloadName = "全部数据";
        private const int MergeAllProductsThreshold = 1000;
        /// <summary>
        /// Polling interval of the background thread while a full download is executing.
        /// </summary>
        private const int BusyWaitIntervalSeconds = 3;

        #endregion

        #region 私有字段

        private readonly DownloadApi _downloadApi = new DownloadApi();
        private readonly DataSyncPointService _dataSyncService = new DataSyncPointService();
        private readonly ProductService _productService = new ProductService();
        /// <summary>
        /// Set by each full download and read by NotifyProgress from every task thread; silent
        /// tasks never call it.
        /// </summary>
        private Action<DownloadCallbackArgs> _progressCallback;
        /// <summary>
        /// Number of data types that finished, with or without success; incremented with
        /// Interlocked from task threads and reset by Init.
        /// </summary>
        private int _downloadCount;
        /// <summary>
        /// Count of tasks in the current full download, 13 for CreateAllDownloadTasks; reset to 0
        /// by Init and set only by the full-download task creator.
        /// </summary>
        private int _totalToDownload;

        /// <summary>
        /// Queue for every download that is not the full one: DownloadInternal adds items, and Take
        /// blocks the background thread until one arrives.
        /// </summary>
        private readonly BlockingCollection<DataDownloadWorkItem> _blockingWorkItems =
            new BlockingCollection<DataDownloadWorkItem>();

        // 手动（全部）下载使用的串行 Task 链，保证任务触发 → 执行 的顺序
        private readonly SerialAsyncTask<object> _asyncManualDownloadTask;

        // 自动下载的后台线程（等待 BlockingCollection 数据不断取出执行）
        private readonly Thread _autoDownloadThread;

        /// <summary>
        /// Replaced by Init on every download, so Cancel reaches only tasks that check the source
        /// created by the latest Init.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        // 单例构造
        private static readonly NLog.Logger s_logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Static initializers run in textual order, so s_logger exists before this constructor
        /// starts the thread that logs.
        /// </summary>
        public static DataDownloader Instance { get; } = new DataDownloader();

        private readonly DownloadDataStorer _dataStorer;
        private DataDownloader()
        {
            _asyncManualDownloadTask = new SerialAsyncTask<object>();

            // 下载数据存储管理器，用于从下载的数据流中批量出列保存到数据库中
            _dataStorer = new DownloadDataStorer();

            // The storer and the serial task are created before the thread starts because the work
            // loop uses both. As a background thread it does not keep the process alive, and it
            // runs for the singleton's lifetime.
            _autoDownloadThread = new Thread(AutoDownloadWork) { IsBackground = true };
            _autoDownloadThread.Start();
        }
        #endregion


        #region 自动下载相关

        // 自动下载的后台线程工作入口方法
        private void AutoDownloadWork()
        {
            // Each iteration handles one queued item, and the catch keeps a failing item from
            // ending the thread.
            while (true)
            {
                try
                {
                    if (s_logger.IsDebugEnabled) s_logger.Debug("等待下个自动下载命令");
                    var downLoadItem = _blockingWorkItems.Take();
                    if (s_logger.IsDebugEnabled) s_logger.Debug("收到自动下载命令[" + downLoadItem.ItemId + "]，准备执行");
                    // Polls every BusyWaitIntervalSeconds while the serial full-download task is
                    // executing, so a queued item does not start during a full download.
                    while (IsManualDownloading)
                    {
                        if (s_logger.IsDebugEnabled) s_logger.Debug("正在手动下载中，等待其完成再继续");
                        Thread.Sleep(TimeSpan.FromSeconds(BusyWaitIntervalSeconds));
                    }

                    // The download function is built and invoked on this thread, so the next item
                    // is taken only after all of this item's tasks have finished downloading.
                    ExecuteDownloadFunc(downLoadItem.DataName, downLoadItem.TasksCreator, downLoadItem.OnCompleted)();
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "自动下载数据出错");
                }
            }
        }

        #endregion

        #region 下载实现
        #region 全部下载
        public void StartDownloadAll(Action<DownloadCallbackArgs> progressCallback, Action<List<Task>> onCompleted
            , bool fullSync
            , bool isTriggeredFromAppStartup
            )
        {
            // A second request while the serial task is executing is dropped, not queued.
            if (_asyncManualDownloadTask.IsExecuting)
            {
                s_logger.Info("已有数据正在下载中，忽略本次下载请求");
                return;
            }
            _dataStorer.WakeUp();

            // Replaces the callback used by every later non-silent task, including the tasks of
            // this download.
            _progressCallback = progressCallback;

            // Runs inside the serial task after Init has reset _totalToDownload, so the total set
            // here holds for the rest of this download.
            Func<List<Task>> tasksCreator = () =>
            {
                var tasks = CreateAllDownloadTasks();
                _totalToDownload = tasks.Count;
                return tasks;
            };

            Action<List<Task>> onSaved = (List<Task> tasks) =>
            {
                if (tasks.IsNotNullAndEmpty())
                {
                    int downloadedProductsCount = 0;
                    foreach (var task in tasks)
                    {
                        // Tasks reach this callback only after DownloadWithTasks has waited on
                        // them, so reading Result does not wait for a download.
                        var productsTask = task as Task<SyncResult>;
                        if (productsTask != null && productsTask.Result != null)
                        {
                            var ids = productsTask.Result.Ids;
                            int count = ids?.Count ?? 0;
                            downloadedProductsCount += count;
                        }
                    }
                }
            };

            // Saving errors are handled on their own so that onCompleted is still invoked when the
            // summary step throws.
            DownloadInternal(AllDownloadName, tasksCreator, (tasks) =>
            {
                try
                {
                    onSaved?.Invoke(tasks);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "下载数据保存过程出错");
                }

                onCompleted?.Invoke(tasks);
            });
        }

        /// <summary>
        /// Init runs at enqueue time for queued items, so they use the sync points loaded by the
        /// latest Init before they execute.
        /// </summary>
        private void DownloadInternal(string dataName, Func<List<Task>> tasksCreator, Action<List<Task>> onCompleted)
        {
            Init();
            // 全部下载立即执行
            bool isAllDownload = dataName == AllDownloadName;
            string description = "下载" + dataName;
            if (isAllDownload)
            {
                _asyncManualDownloadTask.StartFunc(ExecuteDownloadFunc(dataName, tasksCreator, onCompleted),
                    null, description);
            }
            else
            {
                // 以下单独下载则等待，后台线程进行下载
                var downloadItem = new DataDownloadWorkItem()
                {
                    ItemId = $"dwn-{IdWorker.Instance.nextId()}",
                    DataName = description,
                    TasksCreator = tasksCreator,
                    OnCompleted = onCompleted
                };
                _blockingWorkItems.Add(downloadItem);
                if (s_logger.IsDebugEnabled) s_logger.Debug("数据下载项[" + downloadItem.ItemId + "]已入队");
            }
        }

        /// <summary>
        /// Returns the work without running it. It downloads and waits for all tasks, then passes
        /// the tasks and onSaved to the storer. The catch passes them as well, so the completion
        /// callback is still handed over when a step in the try throws; tasks is then null or the
        /// finished list.
        /// </summary>
        private Func<object> ExecuteDownloadFunc(string dataName, Func<List<Task>> tasksCreator, Action<List<Task>> onSaved)
        {
            return new Func<object>(() =>
            {
                List<Task> tasks = null;

                try
                {
                    s_logger.Info($"开始下载{dataName}");
                    tasks = DownloadWithTasks(tasksCreator);
                    _dataStorer.AddCurrentDownloadEndCallback(tasks, onSaved);
                    s_logger.Info($"{dataName}下载完毕，等待保存中...");
                    return tasks;
                }
                catch (Exception ex)
                {
                    _dataStorer.AddCurrentDownloadEndCallback(tasks, onSaved);                    
                    ExceptionHandler.Handle(ex, "下载数据过程发生错误，方法：ExecuteDownloadFunc");
                }

                return tasks;
            });
        }

        /// <summary>
        /// Resets per-download state; called by DownloadInternal before a download is started or
        /// queued.
        /// </summary>
        private void Init()
        {
            _downloadCount = 0;
            _totalToDownload = 0;
            _cancellationTokenSource = new CancellationTokenSource();
            // 每次加载，确保重新获取最新下载时间
            ReloadAllSyncPoints();
        }

        public void Cancel()
        {
            if (!IsManualDownloading)
            {
                s_logger.Debug("未在下载中，忽略取消操作");
                return;
            }
            // Tasks see the cancellation at their next ThrowIfCancelled check, which comes before
            // each page request.
            _cancellationTokenSource?.Cancel();
            s_logger.Debug("发送了取消下载命令");
        }
        #endregion

        #region 按需下载（商品 和 版本号）
        /// <summary>
        /// 商品由商品模块按版本下载到商品库（product.db），收银的商品查询读的就是它；同时按增量下载到
        /// pos_raw_product 并刷新 pos_product_info（条码秤、会员积分、日报读它）；两者都完成（或失败）后回调
        /// </summary>
        public void StartDownloadProduct(Action onCompleted)
        {
            // Completed by the queued raw-product download's completion callback, so the Task.Run
            // below can wait for it.
            var productsSaved = new TaskCompletionSource<bool>();
            // RawProduct is not the full-download name, so this download goes to the background
            // queue and runs in silent mode.
            DownloadInternal(GetDataName(typeof(RawProduct)), CreateProductDownloadTasks, tasks => productsSaved.TrySetResult(true));
            // Runs the product module's InitAsync alongside the queued download. onCompleted is
            // called only after both have finished, and an InitAsync failure is handled without
            // skipping the wait.
            Task.Run(async () =>
            {
                try
                {
                    await MiveDor.Cashier.Client.GlobalContainer.Resolve<global::Product.Core.Interfaces.IProductDownloadService>().InitAsync();
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "下载商品数据出错");
                }

                await productsSaved.Task;
                onCompleted?.Invoke();
            });
        }
        #endregion

        /// <summary>
        /// Returns the Ids of the first task when it is a Task&lt;SyncResult&gt;; reading Result
        /// blocks until that task finishes. Any other case returns a new empty list.
        /// </summary>
        public static List<long> GetFirstTaskDataIds(List<Task> tasks)
        {
            if (tasks.IsNotNullAndEmpty())
            {
                var result = tasks[0] as Task<SyncResult>;
                if (result != null)
                {
                    return result.Result.Ids;
                }
            }

            return new List<long>();
        }

        // 加载所有下载点
        private void ReloadAllSyncPoints()
        {
            // Keyed by DataCode, which GetLastSyncTime looks up for each data type.
            _dataSyncPoints = _dataSyncService.GetAllSyncPoints().ToDictionaryUnique(o => o.DataCode);
        }

        private DateTime GetLastSyncTime(string dataCode)
        {
            // A code with no stored point falls back to Consts.NullDateTime, the same value
            // returned for a stored time ahead of the local clock.
            var result = _dataSyncPoints.ContainsKey(dataCode)
                ? _dataSyncPoints[dataCode].LastSync
                : Consts.NullDateTime;
            //以上没有解决下载后客户端的DpDataSync表LastTime晚于系统当前时间的问题，导致下次下载的时候没有数据。
            //添加一个判断，如果下载表里存的最后一次下载时间晚于现在时间，就返回空时间
            if (result > DateTime.Now)
            {
                return Consts.NullDateTime;
            }
            else
            {
                return result;
            }
        }

        private Dictionary<string, DataSyncPointPo> _dataSyncPoints;
        /// <summary>
        /// A new stopwatch is made for each DownloadWithTasks call; the progress builders read it
        /// for EllapsedMilliseconds and use 0 before the first one exists.
        /// </summary>
        private Stopwatch _downLoadwatch;

        /// <summary>
        /// 执行下载任务并等待全部完成
        /// </summary>
        /// <param name="tasksCreator">创建下载任务的方法</param>
        private List<Task> DownloadWithTasks(Func<List<Task>> tasksCreator)
        {
            // tasksCreator already starts the tasks through StartNew, so the stopwatch covers the
            // whole download. Any exception, including an AggregateException from WaitAll, is
            // handled and produces a null return.
            try
            {
                _downLoadwatch = new Stopwatch();
                _downLoadwatch.Start();

                // 启动下载任务
                var tasks = tasksCreator();

                // 等待下载任务
                Task.WaitAll(tasks.ToArray());

                _downLoadwatch.Stop();
                s_logger.Info($"{tasks.Count}种数据下载完毕，共耗时:{_downLoadwatch.ElapsedMilliseconds}ms");

                return tasks;
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "下载数据出错");
                return null;
            }
        }

        /// <summary>
        /// One non-silent task per data type, each started as it is created; raw products are
        /// downloaded only through StartDownloadProduct.
        /// </summary>
        private List<Task> CreateAllDownloadTasks()
        {
            return new List<Task>
            {
                IncrementalDownLoadDataAsync<DownLoadPromotionPlan>(false),
                IncrementalDownLoadDataAsync<DownloadActivity>(false),
                IncrementalDownLoadDataAsync<PosMemberLevel>(false),
                IncrementalDownLoadDataAsync<PosSupplier>(false),
                IncrementalDownLoadDataAsync<PosWorker>(false),
                IncrementalDownLoadDataAsync<AuthorityModel>(false),

                IncrementalDownLoadDataAsync<PosStoreInfo>(false),
                IncrementalDownLoadDataAsync<DownloadPayModel>(false),

                IncrementalDownLoadDataAsync<PosWarehouseList>(false),
                IncrementalDownLoadDataAsync<DownloadPointRule>(false),
                IncrementalDownLoadDataAsync<SystemSetting>(false),
                IncrementalDownLoadDataAsync<PosViceScreenAd>(false),
                IncrementalDownLoadDataAsync<PosProductCode>(false),
            };
        }

        // 返回下载商品的任务列表
        private List<Task> CreateProductDownloadTasks()
        {
            return new List<Task>
            {
                IncrementalDownLoadDataAsync<RawProduct>(true),
            };
        }
        /// <summary>
        /// 静默下载指定数据（比如商品）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="onCompleted">下载完成时的回调</param>
        public void DownloadOneSilence<T>(Action<List<Task>> onCompleted = null)
            where T : DownloadItem, new()
        {
            // This is not the full-download name, so the download is queued for the background
            // thread, and silent mode suppresses progress callbacks.
            DownloadInternal(
                GetDataName(typeof(T)),
                () => new List<Task>
                {
                   IncrementalDownLoadDataAsync<T>(true),
                },
                onCompleted
                );
        }

        /// <summary>
        /// 通用增量下载
        /// </summary>
        /// <param name="isSilenceMode">true, 则不调用回调进度</param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        private Task<SyncResult> IncrementalDownLoadDataAsync<T>(bool isSilenceMode)
            where T : DownloadItem, new()
        {
            // The type is passed as StartNew state and read back as typeObj.
            return Task.Factory.StartNew(typeObj =>
            {
                bool success = false;
                var type = (Type) typeObj;
                var dataMeta = DataSyncHelper.GetDataMeta(type);
                var result = new SyncResult
                {
                    DataType = type,
                    DataMeta = dataMeta,
                    Ids = new List<long>()
                };

                bool willCallback = !isSilenceMode;

                try
                {
                    // Checked before the first request and again before every page.
                    ThrowIfCancelled();

                    var allIds = new List<long>();
                    int page = 1;
                    // totalPages starts at 1 so page 1 is always requested, and the server's page
                    // count then decides the rest. If page 1 reports 3, pages 2 and 3 follow with
                    // the same lastSyncTime; if it reports 0, the loop stops after page 1.
                    int totalPages = 1;

                    DateTime lastSyncTime = GetLastSyncTime(dataMeta.DataCode);
                    for (; page <= totalPages; page++)
                    {
                        ThrowIfCancelled();

                        var pagedRsp = new ApiPagedResponse<T>();

                        pagedRsp = _downloadApi.IncrementalDownload<T>(page, lastSyncTime, dataMeta);

                        if (page == 1)
                        {
                            totalPages = pagedRsp.pages;
                        }

                        var downloadItems = pagedRsp.data;
                        if (downloadItems == null)
                        {
                            downloadItems = new List<T>();
                        }

                        // Each non-empty page is enqueued for the storer and its IDs are
                        // collected; nothing is written to the database on this task thread.
                        if (downloadItems.IsNotNullAndEmpty())
                        {
                            var wrapper = new DownloadDataWrapper
                            {
                                Data = downloadItems,
                                DataSign = dataMeta.DataName,
                                IsBackground = isSilenceMode,
                                SyncPoint = lastSyncTime
                            };

                            // 存储数据的方法，统一分配到下载数据保存线程来保存
                            _dataStorer.EnqueueAndSignal<T>(wrapper);
                            // 添加到下载Ids
                            allIds.AddRange(downloadItems.Select(o => o.ID));
                        }

                        // 非后台模式，才需要回调
                        if (willCallback)
                        {
                            // Called once per page; BuildBatchCallbackArgs counts the data type as
                            // completed only on the last page.
                            var callbackArgs = BuildBatchCallbackArgs(dataMeta.DataName, true, page, totalPages);
                            NotifyProgress(callbackArgs);
                        }
                    }

                    success = true;
                    // IDs enter the result only after every page succeeds, so a cancelled or
                    // failed task returns empty Ids even if some of its pages were already
                    // enqueued for saving.
                    result.Ids.AddRange(allIds);

                    return result;

                }
                catch (OperationCanceledException)
                {
                    // success stays false here, so the finally block still reports this type as
                    // finished with Success false.
                    s_logger.Info($"{dataMeta.DataName}下载被取消");
                    return result;
                }
                catch (Exception ex)
                {
                    success = false;
                    ExceptionHandler.Handle(ex, $"下载数据[{dataMeta.DataName}]出错, api路径：{dataMeta.ApiPath}");
                    return result;
                }
                finally
                {
                    // 非后台下载失败的情况下调用回调
                    if (!success && willCallback)
                    {
                        // BuildSingleCallbackArgs increments the completed count. A type that
                        // fails on page 2 of 3, before its last-page increment, is therefore still
                        // counted once.
                        var callbackArgs = BuildSingleCallbackArgs(GetDataName(type), success, true);
                        NotifyProgress(callbackArgs);
                    }
                }
            }, typeof(T));
        }

        private void ThrowIfCancelled()
        {
            // The null check covers calls made before any Init has created a source.
            _cancellationTokenSource?.Token.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Callback exceptions are handled here so that a failing progress handler cannot fail the
        /// download task.
        /// </summary>
        private void NotifyProgress(DownloadCallbackArgs callbackArgs)
        {
            try
            {
                _progressCallback?.Invoke(callbackArgs);
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "调用下载回调出错");
            }
        }

        /// <summary>
        /// Used for failure reports; when currentDataCompleted is true, the type counts as
        /// finished.
        /// </summary>
        private DownloadCallbackArgs BuildSingleCallbackArgs(string dataName, bool success, bool currentDataCompleted)
        {
            if (currentDataCompleted)
            {
                Interlocked.Increment(ref _downloadCount);
            }
            return new DownloadCallbackArgs
            {
                Batches = 1,
                BatchIndex = 1,
                CompletedCount = _downloadCount,
                TotalCount = _totalToDownload,
                DataName = dataName,
                Success = success,
                EllapsedMilliseconds = _downLoadwatch != null ? (int)_downLoadwatch.ElapsedMilliseconds : 0
            };
        }

        private DownloadCallbackArgs BuildBatchCallbackArgs(string dataName, bool success, int batchIndex, int batches)
        {
            // batches == 0 covers a server reporting no pages, where page 1 is the only call;
            // otherwise only the last page counts. Example: with batches 3, only batchIndex 3
            // increments.
            if (batches == 0 || batches == batchIndex)
            {
                Interlocked.Increment(ref _downloadCount);
            }
            return new DownloadCallbackArgs
            {
                Batches = batches,
                BatchIndex = batchIndex,
                CompletedCount = _downloadCount,
                TotalCount = _totalToDownload,
                DataName = dataName,
                Success = success,
                EllapsedMilliseconds = _downLoadwatch != null ? (int)_downLoadwatch.ElapsedMilliseconds : 0
            };
        }

        /// <summary>
        /// Prefers DownloadDataMetaAttribute.DataName, then DisplayNameAttribute, and returns an
        /// empty string when neither is present. Only attributes declared on the type itself are
        /// read, because inherit is false.
        /// </summary>
        private string GetDataName(Type type)
        {
            var downLoadMetaAttrs = type.GetCustomAttributes(typeof(DownloadDataMetaAttribute), false);
            if (downLoadMetaAttrs.Length > 0)
            {
                return ((DownloadDataMetaAttribute)downLoadMetaAttrs[0]).DataName;
            }

            downLoadMetaAttrs = type.GetCustomAttributes(typeof(DisplayNameAttribute), false);
            if (downLoadMetaAttrs.Length == 0)
                return "";
            return (downLoadMetaAttrs[0] as DisplayNameAttribute).DisplayName;
        }

        #region 数据下载工作流相关
        public void SetOrdering(bool isOrdering)
        {
            // Passes straight through to the storer's IsOrdering flag, which GetOrdering reads
            // back.
            _dataStorer.IsOrdering = isOrdering;
        }

        // 是否正在处理订单
        public bool GetOrdering()
        {
            return _dataStorer.IsOrdering;
        }

        /// <summary>
        /// True while the serial full-download task executes; Cancel and the background thread both
        /// test it.
        /// </summary>
        public bool IsManualDownloading => _asyncManualDownloadTask.IsExecuting;

        #endregion



        #endregion

    }

    /// <summary>
    /// 排队等待后台线程执行的下载项
    /// </summary>
    public class DataDownloadWorkItem
    {
        /// <summary>
        /// Invoked on the background thread, which starts the tasks at that point.
        /// </summary>
        public Func<List<Task>> TasksCreator;
        /// <summary>
        /// Handed to the storer together with the task list after downloading.
        /// </summary>
        public Action<List<Task>> OnCompleted;

        /// <summary>
        /// Built as "dwn-" plus an IdWorker id and used in log messages.
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// Holds the prefixed description built in DownloadInternal, which ExecuteDownloadFunc
        /// logs.
        /// </summary>
        public string DataName { get; set; }
    }
}
