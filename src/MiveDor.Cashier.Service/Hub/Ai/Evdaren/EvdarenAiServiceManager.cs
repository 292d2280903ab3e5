/*
 * Drives the local recognition SDK as a child process rooted at BaseDirectory\ai\evdaren and
 * translates between this program's AI models and the SDK's request and reply types. Start
 * launches the process on a background task. When the process is up, a callback marks the service
 * Running and sets activation from the SDK's Init result. The _aiHttp field is both the live
 * connection and the guard that lets Start run once, and Stop or a failed start clears it. The
 * sync, match, mark and activate methods each make one SDK call and reduce the reply code to
 * Success or UnknownError.
 */
using NLog;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.IO;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Model.Common;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Service.Hub.Ai.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using EvdaRen.TorriVia;
using EvdaRen.TorriVia.AiLogger;
using EvdaRen.TorriVia.Client;
using EvdaRen.TorriVia.Model;
using CyraTroSdk = EvdaRen.TorriVia;

namespace MiveDor.Cashier.Service.Hub.Ai.Evdaren
{
    public class EvdarenAiServiceManager: IAiServiceManager
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        private const string WorkDir = @"ai\evdaren";
        /// <summary>
        /// Points at the plugin executable under the work folder, which is also one of the files
        /// required for installation.
        /// </summary>
        public const string CameraAreaSetExe = @"ai\evdaren\lib\TorriViaPlugin.exe";
        /// <summary>
        /// Installation counts as present only when all of these files exist under the work folder.
        /// </summary>
        private static readonly string[] sdkFiles = new string[] 
        {
            "torrivia.exe",
            @"lib\libmaprule.dll",
            @"lib\libyoyoai.dll",
            @"lib\TorriViaPlugin.exe"
        };
        private ServiceStatus _status = ServiceStatus.Stopped;
        private const string sdkInstallUrl = "commom/sdk/winpos/TorriVia_windows_386_v4.1.7.4_public.zip";
        /// <summary>
        /// Set by Start and cleared by Stop or a failed run, and its non-null value blocks a second
        /// Start.
        /// </summary>
        private CyraTroSdk.AiHttp _aiHttp;
        private bool _isActivated = false;
        private bool _isReady = false;

        /// <summary>
        /// Null until Start has created the SDK wrapper, so callers going through ApiClient need a
        /// started service.
        /// </summary>
        public HttpClient ApiClient => _aiHttp?.AiClient;
        public ServiceStatus Status => _status;
        public Action<ServiceStatus> OnStatusChanged { get; set; }
        
        public bool IsActivated => _isActivated;
        public bool IsReady => _isReady;
        public bool IsInstalled => CheckSdkInstalled();
        public string InstallUrl => UrlHelper.Compose("https://oss.vendor.example/", sdkInstallUrl);
        public string InstallPath => WorkDir;

        /// <summary>
        /// Status becomes Starting before returning, then Running only when the SDK invokes the
        /// callback after the process is up.
        /// </summary>
        public void Start(Action onStarted)
        {
            if (_aiHttp != null)
            {
                return;
            }

            _status = ServiceStatus.Starting;

            _aiHttp = new AiHttp(LogPrint);
            Task.Factory.StartNew(() =>
            {
                try
                {
                    _logger.Info("AI识别进程启动中···");
                    var runReply = _aiHttp.Run("YOUR_APP_CODE", "YOUR_APP_KEY", null, WorkDir, () =>
                    {
                        _status = ServiceStatus.Running;

                        // 初始化
                        _isActivated = Init();
                        
                        // The caller's callback runs on its own task, so a slow product sync does
                        // not hold up the SDK's startup callback.
                        Task.Run(() => onStarted?.Invoke());
                    });


                    // A null or failed run reply resets the wrapper and status, so a later Start
                    // can try again.
                    if(runReply == null)
                    {
                        _logger.Error("Run返回空结果");
                        _aiHttp = null;
                        _status = ServiceStatus.Stopped;
                        return;
                    }

                    if(runReply.Code != ReplyCodeType.Success)
                    {
                        _logger.Error(runReply.Msg);
                        _aiHttp = null;
                        _status = ServiceStatus.Stopped;
                        return;
                    }

                    _logger.Info("AI识别进程已成功创建");
                }
                catch (Exception ex)
                {
                    _status = ServiceStatus.Stopped;
                    ExceptionHandler.Handle(ex, "启动由由AI识别进程出错");
                }                
            });
        }

        /// <summary>
        /// Also skips when the SDK files are missing, treating that service as never started.
        /// </summary>
        public void Stop(Action onStopped)
        {
            if(_aiHttp == null || !IsInstalled)
            {
                return;
            }

            try
            {
                _status = ServiceStatus.Stopping;
                var exitReply = _aiHttp.Exit();
                // An unsuccessful Exit reply is only logged; the wrapper is still cleared and
                // onStopped still runs.
                LogApiError("Exit", exitReply);
                _aiHttp = null;
                _status = ServiceStatus.Stopped;

                onStopped?.Invoke();
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "停止由由AI服务出错");
                _status = ServiceStatus.Stopped;
            }            
        }

        public void Restart(Action onRestarted)
        {
            Stop(null);
            Start(onRestarted);
        }


        /// <summary>
        /// Returns null when not started or when the device-info call fails; the AI manager then
        /// substitutes an empty state.
        /// </summary>
        public AiServcieState GetState()
        {
            if(ApiClient == null)
            {
                return null;
            }
            AiServcieState state = null;
            var versionReply = ApiClient.GetVersion();
            var deviceInfoReply = ApiClient.GetDeviceInfo();
            if (deviceInfoReply.Status.Code == ReplyCodeType.Success)
            {
                string code = deviceInfoReply?.ActivateInfo?.CdKey;
                state = new AiServcieState
                {
                    ServiceStatus = Status,
                    SdkVersion = versionReply.SdkVersion,
                    IsActivated = code.IsNotNullAndEmpty(),
                    ActivatedCode = code
                };

                return state;
            }

            return state;
        }

        public FlatApiResult Activate(AiActivateParam activateParam)
        {
            if(activateParam == null)
            {
                throw new ArgumentNullException(nameof(activateParam));
            }


            var reply = ApiClient.Activate(new ActivateRequest
            {
                ActivateInfo = new ActivateInfo
                {
                    CdKey = activateParam.ActivateCode,
                    ShopInfo = new ShopBaseInfo
                    {
                        Name = activateParam.ShopName,
                        Phone = activateParam.ShopContactPhone ?? "",
                        Contact = activateParam.ShopContact ?? ""
                    }
                }
            });
            // Every call overwrites the flag, so a failed activation attempt leaves the service
            // marked as not activated.
            _isActivated = IsSuccess(reply.Code);

            return ConvertToApiResult(reply);
        }

        public void SyncProducts(IEnumerable<AiProduct> products)
        {
            _logger.Debug("商品数据同步中···");
            var pluData = ConvertToPluData(products);
            if (_logger.IsDebugEnabled)
            {
                _logger.Debug($@"待同步的商品：{pluData}");
            }

            // Uses _aiHttp directly, so this must only be called after Start; the AI manager calls
            // it only once activated.
            var reply = _aiHttp.AiClient.PluSync(pluData);

            if (reply == null)
            {
                _logger.Error("PluSync返回空结果");
                return;
            }

            if (reply.Code != ReplyCodeType.Success)
            {
                _logger.Error(reply.Msg);
                return;
            }

            // The first successful sync marks the service ready, and nothing here sets it back to
            // false.
            if (!_isReady)
            {
                _isReady = true;
            }

            _logger.Info($@"成功向AI同步了{pluData.PluList.Count()}个商品");
        }

        public AiMatchResult Match(AiMatchParam matchParam)
        {
            if(matchParam == null)
            {
                throw new ArgumentNullException(nameof(matchParam));
            }

            var reply = ApiClient.AiMatching(new AiMatchingRequest
            {
                MaxNum = matchParam.MaxMatch,

                MatchType = MatchingType.Weigh,
                Stable = ConverToWeightStatusType(matchParam.WeightStatus),
                Weight = (1000*matchParam.Weight).ToInt() // AI需要的是g
            });
            
            bool isSuccess = IsSuccess(reply.Status.Code);
            return new AiMatchResult
            {
                EvdarenCode = reply.Status.Code,
                ErrorCode = MapErrorCode(reply.Status.Code),
                ErrorMessage = GetErrorMesage(reply.Status.Msg, reply.Status.Code),

                MatchId = reply.IdentifyID.ToString(),
                MatchedProducts = isSuccess && reply.PluList.IsNotNullAndEmpty()
                    ? reply.PluList.Select(o => new AiProduct
                    {
                        BarCode = o.Code,
                        ProductName = o.Name
                    }).ToList() : new List<AiProduct>()
            };
        }

        /// <summary>
        /// InvalidValue is reported to the SDK as Unstable, and any value not listed maps to None.
        /// </summary>
        private WeightStatusType ConverToWeightStatusType(MiveDor.Cashier.Common.Global.WeightStatus weightStatus)
        {
            switch (weightStatus)
            {
                case MiveDor.Cashier.Common.Global.WeightStatus.Moving:
                    return WeightStatusType.Moving;
                case MiveDor.Cashier.Common.Global.WeightStatus.InvalidValue:
                    return WeightStatusType.Unstable;
                case MiveDor.Cashier.Common.Global.WeightStatus.Overload:
                    return WeightStatusType.Overload;
                case MiveDor.Cashier.Common.Global.WeightStatus.ZeroLoad:
                    return WeightStatusType.ZeroLoad;
                default:
                    return WeightStatusType.None;
            }
        }

        public FlatApiResult Mark(AiMarkParam markParam)
        {
            if(markParam == null)
            {
                throw new ArgumentNullException(nameof(markParam));
            }
            // MatchId is parsed with ToLong, so a manual mark with no match id sends whatever
            // ToLong yields for that input.
            var reply = ApiClient.AiMark(new AiMarkRequest
            {
                IdentifyID = markParam.MatchId.ToLong(),
                MarkType = ConvertToMarkType(markParam.MarkType),
                Plu = new PluInfo
                {
                    Code = markParam.Product.BarCode,
                    Name = markParam.Product.ProductName,
                    
                },
                PluSaleInfo = new PluSaleInfo
                {
                    Amount = 0,
                    BarCode = markParam.Product.BarCode,
                    Price = 0,
                    PriceUnit = PriceUnitType.JIN,
                    SalePrice = 0,
                    Sales = 0
                }
            });

            return ConvertToApiResult(reply);
        }

        /// <summary>
        /// Only FromMatched counts as a recognition confirmation; every other mark type is reported
        /// as manual.
        /// </summary>
        private MarkType ConvertToMarkType(AiMarkType markType)
        {
            if (markType == AiMarkType.FromMatched)
            {
                return MarkType.Recognition;
            }

            return MarkType.Manual;
        }

        private bool Init()
        {
            _logger.Info("AI服务初始化中···");
            var unitReply = _aiHttp.AiClient.Init();
            LogApiError("Init", unitReply);
            bool result = IsSuccess(unitReply.Code);
            if (result)
            {
                _logger.Info("AI服务初始化成功");
            }

            return result;
        }

        /// <summary>
        /// Bridges the SDK's log levels onto NLog; a level not listed is dropped.
        /// </summary>
        private void LogPrint(Level level, string msg)
        {
            switch (level)
            {
                case Level.TRACE:
                    _logger.Trace(msg);
                    break;
                case Level.DEBUG:
                    _logger.Debug(msg);
                    break;
                case Level.INFO:
                    _logger.Info(msg);
                    break;
                case Level.WARN:
                    _logger.Warn(msg);
                    break;
                case Level.ERROR:
                    _logger.Error(msg);
                    break;
                case Level.FATAL:
                    _logger.Fatal(msg);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Every product is sent as on sale and unlocked, in a non-demo request. ToList fixes the
        /// list so the later Count does not re-run the projection.
        /// </summary>
        private PluSyncRequest ConvertToPluData(IEnumerable<AiProduct> products)
        {
            var list = products.Select(o => new PluStatusInfo()
            {
                Plu = new PluInfo()
                {
                    Code = o.BarCode,
                    Name = o.ProductName
                },
                IsSale = true,
                IsLock = false
            }).ToList();

            return new PluSyncRequest()
            {
                IsDemo = false,
                PluList = list
            };
        }

        /// <summary>
        /// Logs a null reply or a failure with its message and numeric code, for example
        /// "调用Exit接口发生错误：busy(5)".
        /// </summary>
        private static bool LogApiError(string apiName, PublicReply uninitReply)
        {
            if (uninitReply == null)
            {
                _logger.Error(@"调用" + apiName + "接口返回空");
                return false;
            }
            if (uninitReply.Code != ReplyCodeType.Success)
            {
                _logger.Error($@"调用{apiName}接口发生错误：{uninitReply.Msg}({(int)uninitReply.Code})");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Any non-success code becomes UnknownError; the SDK's own code is only visible inside the
        /// message.
        /// </summary>
        private FlatApiResult ConvertToApiResult(PublicReply reply)
        {
            var result = new FlatApiResult();
            if(reply.Code == ReplyCodeType.Success)
            {
                result.ErrorCode = ErrorCode.Success;
            }
            else
            {
                result.ErrorCode = ErrorCode.UnknownError;
                result.ErrorMessage = GetErrorMesage(reply.Msg, reply.Code);
            }

            return result;
        }

        private ErrorCode MapErrorCode(ReplyCodeType codeType)
        {
            if(codeType == ReplyCodeType.Success)
            {
                return ErrorCode.Success;
            }

            return ErrorCode.UnknownError;
        }

        private bool IsSuccess(ReplyCodeType codeType)
        {
            return codeType == ReplyCodeType.Success;
        }

        /// <summary>
        /// An empty or null message gives an empty string, even on failure; otherwise the code is
        /// appended, so "busy" with code 5 becomes "busy(5)".
        /// </summary>
        private string GetErrorMesage(string msg, ReplyCodeType codeType)
        {
            if (!msg.IsNotNullAndEmpty())
            {
                return "";
            }

            return $@"{msg}({(int)codeType})";
        }

        /// <summary>
        /// Stops at the first missing file, so installation needs every listed file.
        /// </summary>
        private bool CheckSdkInstalled()
        {
            foreach (var fileName in sdkFiles)
            {
                if (!FileExists(fileName))
                {
                    return false;
                }
            }

            return true;
        }

        private static bool FileExists(string fileName)
        {
            // Resolves each relative SDK path against BaseDirectory\ai\evdaren.
            return File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, WorkDir, fileName));
        }
    }
}
