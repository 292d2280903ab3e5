/*
 * Fronts a vendor-specific AI recognition service as a lazily created singleton that forwards
 * every call to a Target manager picked from the AI settings. Start reads the settings, downloads
 * and unpacks the SDK when its files are missing, then starts the target. Without a caller
 * callback, starting finishes with a sync of weighed or counted products. Activation is checked
 * before sync, match and mark are forwarded. Stop clears Target, so state queries then report a
 * stopped, unactivated service and the next Start reads the settings again.
 */
using NLog;
using Newtonsoft.Json;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Dtos;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.IO;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Model.Common;
using MiveDor.Cashier.Model.Common.Event;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Service.Hub.Ai.Model;
using MiveDor.Cashier.Service.LocalService;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.Sys.Setting;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.Hub.Ai
{
    public class AiManager: IAiServiceManager
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Lazy&lt;T&gt; defaults to thread-safe creation, so concurrent first reads of Instance
        /// share one AiManager.
        /// </summary>
        private static readonly Lazy<AiManager> _lazyAiManager = new Lazy<AiManager>(() => new AiManager());
        private const string DownloadPath = @"ai\download";

        /// <summary>
        /// Receives human-readable progress text (start, stop, download percentage) through
        /// InvokeStateChange.
        /// </summary>
        public Action<StateChangedEventArgs> OnStateChanged;

        private readonly ProductService _productService = new ProductService();
        private readonly PosSettingService _settingService = new PosSettingService();

        /// <summary>
        /// 目标Ai服务管理器
        /// </summary>
        public IAiServiceManager Target { get; private set; }

        private AiManager()
        {
            Init();
        }

        /// <summary>
        /// AiManager单例
        /// </summary>
        public static AiManager Instance => _lazyAiManager.Value;
        /// <summary>
        /// These members read through to Target and fall back to stopped, false or null while no
        /// target is loaded.
        /// </summary>
        public ServiceStatus Status => Target?.Status ?? ServiceStatus.Stopped;
        public Action<ServiceStatus> OnStatusChanged { get; set; }

        public bool IsActivated => Target?.IsActivated ?? false;
        public bool IsReady => Target?.IsReady ?? false;
        public bool IsInstalled => Target?.IsInstalled ?? false;
        public string InstallUrl => Target?.InstallUrl;
        public string InstallPath => Target?.InstallPath;

        /// <summary>
        /// A null onStarted is replaced with an automatic product sync, so Restart(null) and
        /// Start(null) both push products once the service is up.
        /// </summary>
        public void Start(Action onStarted)
        {
            onStarted = onStarted ?? (() =>
            {
                // 启动AI服务后，自动同步一下条码称商品到AI
                SyncProductsAuto();
            });


            // Each call creates a fresh target from the factory when AI is enabled, replacing any
            // earlier one. When the setting is missing or disabled, Target keeps its current
            // value, which is null after Stop.
            LoadServiceTarget();
            if (Target == null)
            {
                _logger.Info("AI SDK未安装");

                return;
            }

            // 如果AI SDK没有安装，那么需要先下载
            if (!Target.IsInstalled)
            {
                // The continuation runs once the download task ends, whether or not the download
                // succeeded. The target's Start then runs on a thread-pool thread rather than the
                // caller's.
                DownloadSdkAsync().ContinueWith(previousTask =>
                {
                    InvokeStateChange($"启动服务");
                    Target.Start(onStarted);
                });
            }
            else
            {
                InvokeStateChange($"启动服务");
                Target.Start(onStarted);
            }
        }

        /// <summary>
        /// Does nothing unless the target reports Running, so a target that is still starting is
        /// left alone.
        /// </summary>
        public void Stop(Action onStopped)
        {
            if(Target == null || Target.Status != ServiceStatus.Running)
            {
                return;
            }

            InvokeStateChange("停止服务");
            Target.Stop(onStopped);
            // Clearing Target makes Status report Stopped and forces Start to reload the vendor
            // from settings.
            Target = null;
        }

        /// <summary>
        /// Because Stop skips a target that is not running, Restart on a stopped service just
        /// behaves as Start.
        /// </summary>
        public void Restart(Action onRestarted)
        {
            Stop(null);
            Start(onRestarted);
        }

        /// <summary>
        /// The target returns null when it has no client or its device query fails, so callers
        /// always receive a non-null state.
        /// </summary>
        public AiServcieState GetState()
        {
            AiServcieState state = null;
            if(Target != null)
            {
                state = Target.GetState();
            }

            return state ?? GetEmptyState();
        }

        /// <summary>
        /// Returns null when no target is loaded, not an error result.
        /// </summary>
        public FlatApiResult Activate(AiActivateParam activateParam)
        {
            return Target?.Activate(activateParam);
        }

        /// <summary>
        /// Silently drops the products when the service is not activated. Callers get no indication
        /// that nothing was sent.
        /// </summary>
        public void SyncProducts(IEnumerable<AiProduct> products)
        {
            if(!IsActivated)
            {
                return;
            }

            Target.SyncProducts(products);
        }

        public void SyncProductsAuto()
        {
            if(!CheckActivated("同步商品"))
            {
                return;
            }

            // Only weighed or counted products are sent, ordered by creation date, and just the
            // barcode and name reach the AI.
            var searchParam = new ProductSearchParam
            {
                WeightOrCount = true
            };
            var products = _productService.SearchProducts(searchParam, ProductSortType.CreateDate);
            // The projection is deferred, so the emptiness check, the debug serialization and the
            // sync each enumerate it again.
            var aiProducts = products.Select(o => new AiProduct
            {
                BarCode = o.BarCode,
                ProductName = o.pName
            });


            if (aiProducts.IsNullOrEmpty())
            {
                return;
            }

            if (_logger.IsDebugEnabled)
            {
                _logger.Debug("AI本次待同步的商品：" + JsonConvert.SerializeObject(aiProducts));
            }

            Target.SyncProducts(aiProducts);
        }

        /// <summary>
        /// Runs the sync in the background with no result; any exception goes to ExceptionHandler
        /// instead of the caller.
        /// </summary>
        public void SyncProductsAutoAsync()
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    SyncProductsAuto();
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "AI同步商品出错");
                }
            });
        }

        public AiMatchResult Match(AiMatchParam matchParam)
        {
            // Unlike Mark, an inactive service yields a result carrying AiNotActivated, so callers
            // can show a reason rather than test for null.
            var checkResult = CheckActivated("商品识别");
            if(!checkResult)
            {
                return new AiMatchResult
                {
                    ErrorCode = ErrorCode.AiNotActivated,
                    ErrorMessage = ErrorCode.AiNotActivated.GetDescription()
                };
            }
            return Target.Match(matchParam);
        }

        public FlatApiResult Mark(AiMarkParam markParam)
        {
            var checkResult = CheckActivated("商品标记");
            if (!checkResult)
            {
                return null;
            }
            return Target.Mark(markParam);
        }

        /// <summary>
        /// Fire-and-forget wrapper around Mark; the FlatApiResult is discarded and exceptions are
        /// handled internally.
        /// </summary>
        public void MarkAsync(AiMarkParam markParam)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    Mark(markParam);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "标记AI商品时出错");
                }
            });
        }

        private AiServcieState GetEmptyState()
        {
            return new AiServcieState
            {
                ServiceStatus = ServiceStatus.Stopped,
                ActivatedCode = "",
                IsActivated = false,
                SdkVersion = "-"
            };
        }

        private void Init()
        {

        }

        /// <summary>
        /// The factory throws ServiceException for an unsupported vendor, and that exception
        /// propagates out of Start.
        /// </summary>
        private void LoadServiceTarget()
        {
            var setting = _settingService.GetAiSetting(false);
            if(setting?.Enabled == true)
            {
                Target = AiServiceManagerFactory.GetAiServiceManager(setting.Vendor);
            }
        }

        /// <summary>
        /// Logs the skipped operation only at debug level, so a skip caused by a missing activation
        /// is invisible in normal logs.
        /// </summary>
        private bool CheckActivated(string operation)
        {
            if (!IsActivated)
            {
                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug($@"AI服务未激活，不需执行[{operation}]操作");
                }
                return false;
            }

            return true;
        }

        #region 初始化操作
        /// <summary>
        /// InstallUrl and InstallPath come from Target, so this must run only after
        /// LoadServiceTarget has set one.
        /// </summary>
        private Task DownloadSdkAsync()
        {
            try
            {

                // Errors inside the task are handled here, so the returned task completes normally
                // and the caller's continuation still starts the service.
                return Task.Factory.StartNew(() =>
                {
                    try
                    {
                        _logger.Info("检测到AI SDK未下载，准备下载");
                        var downloader = new HttpDownLoadFile();
                        //进度通知
                        downloader.DownProgress = (string progerss) =>
                        {
                            InvokeStateChange("下载SDK " + progerss);
                        };
                        // The archive is saved under BaseDirectory\ai\download, using the file
                        // name taken from the URL.
                        var fileName = UrlHelper.GetFileName(InstallUrl);

                        var downldPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DownloadPath);
                        if (!Directory.Exists(downldPath))
                        {
                            Directory.CreateDirectory(downldPath);
                        }

                        // 开始下载
                        var destFile = Path.Combine(downldPath, fileName);
                        // A leftover archive from an earlier attempt is deleted so the downloader
                        // writes a fresh file.
                        if (File.Exists(destFile))
                        {
                            _logger.Info($"AI SDK文件[{destFile}]已存在，先将其删除");
                            File.Delete(destFile);
                        }
                        // The tuple's first item reports success and the second carries the
                        // failure message.
                        var result = downloader.DownLoadFile(InstallUrl, destFile);
                        if (result.Item1)
                        {
                            _logger.Info("AI SDK下载完毕，正在解压缩");
                            //解压文件
                            var desDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, InstallPath);
                            // An existing target folder is only logged and is not cleared before
                            // extraction.
                            if (Directory.Exists(desDir))
                            {
                                _logger.Info($"AI SDK目标文件夹[{desDir}]已存在");
                            }
                            BaseDecompressionFile.DecompressionAllFormatFile(destFile, desDir);
                            _logger.Info("AI SDK解压缩完成");
                        }
                        else
                        {
                            _logger.Error($"下载AI SDK失败：{result.Item2}");
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.Handle(ex, "下载AI SDK发生错误");
                    }
                });
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "下载AI SDK出错");
                return null;
            }
        }
        #endregion


        /// <summary>
        /// A no-op when nobody has subscribed to OnStateChanged.
        /// </summary>
        private void InvokeStateChange(string stateInfo)
        {
            OnStateChanged?.Invoke(BuildDownloadStateEventArgs(stateInfo));
        }

        private StateChangedEventArgs BuildDownloadStateEventArgs(string stateInfo)
        {
            return new StateChangedEventArgs()
            {
                StateInfo = stateInfo
            };
        }

    }
}
