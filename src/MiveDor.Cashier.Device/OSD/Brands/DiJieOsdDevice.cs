/*
 * Drives an on-screen display overlay through the DiJieOsdSdk native calls. ShowText validates its
 * parameter, splits the text into pieces of at most MaxLineBytes (40) and puts them on a queue. A
 * background thread started in the constructor takes each piece and sends it with WFOSD_set, using
 * the Ip, Port, StartX and StartY from Config, not from the parameter. Connect, Clear, Close and
 * SetLines call the SDK directly on the caller's thread. Start checks that Config is set and
 * connects to its address, Stop closes, and Restart runs Stop and then Start.
 */
using NLog;
using MiveDor.Cashier.DLL.dll.OSD.DiJie;
using MiveDor.Cashier.Device.OSD.Model;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Validation;
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Threading;

namespace MiveDor.Cashier.Device.OSD.Brands
{
    /// <summary>
    /// 迪捷叠加器
    /// </summary>
    public class DiJieOsdDevice : IOsdDevice, IServiceManager
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The SDK return code that CheckResult accepts; Connect also sets _isOpen only for this
        /// value, and any other value fails the assertion.
        /// </summary>
        private const int Success = 1;
        private readonly Thread _workerThread;
        /// <summary>
        /// Shared by ShowText, which adds pieces, and the worker thread, which takes them in order;
        /// it has no capacity limit, so adding never blocks.
        /// </summary>
        private readonly BlockingCollection<string> _mesageQueue = new BlockingCollection<string>();
        public DiJieOsdDevice()
        {
            // The thread is a background thread, so it does not keep the process alive; it is
            // never stopped and loops for the object's lifetime.
            _workerThread = new Thread(ShowTextLoop)
            {
                IsBackground = true
            };
            _workerThread.Start();
        }

        void ShowTextLoop()
        {
            while (true)
            {
                try
                {
                    // Blocks until ShowText has queued a piece.
                    var message = _mesageQueue.Take();
                    // The SDK receives the length in UTF-8 bytes, not characters, so each Chinese
                    // character counts as three here.
                    var messageLen = Encoding.UTF8.GetBytes(message).Length;
                    _logger.Debug($"向叠加器发送内容：{message}");
                    // Config is read on every send, so it must be set before text is queued; with
                    // a null Config the send throws and ends up in the handler below.
                    var result = DiJieOsdSdk.WFOSD_set(Config.Ip, Config.Port, message, messageLen, Config.StartX, Config.StartY, 0, null);
                    _logger.Debug($"叠加器显示内容返回值：{result}");
                    CheckResult(result, "显示内容失败");
                }
                catch (Exception ex)
                {
                    // A failed or rejected send is handed to the handler and the loop moves on to
                    // the next piece, so one error does not stop later text.
                    ExceptionHandler.Handle(ex, "向叠加器发送内容出错");
                }
            }
        }
        /// <summary>
        /// 设备是否已打开
        /// </summary>
        public bool IsOpen => _isOpen;

        /// <summary>
        /// 添加文字
        /// </summary>
        public void ShowText(AppendTextParam param)
        {
            // The lock keeps all pieces of one call together in the queue when several threads
            // call ShowText at once.
            lock (this)
            {
                //检查参数
                OsdHelper.CheckIpAndPort(param);
                Assert.NotNullAndEmpty(param.Text, "显示内容不能为空");
                // Each piece returned here is queued and later sent as its own WFOSD_set call.
                var subStrings = StringUtils.SplitByLengthWithChineseDouble(param.Text, MaxLineBytes);
                foreach (var str in subStrings)
                {
                    _mesageQueue.Add(str);
                    if (_logger.IsTraceEnabled)
                    {
                        _logger.Trace("叠加器内容放入队列：" + str);
                    }
                }
            }
        }

        /// <summary>
        /// 清屏
        /// </summary>
        public void Clear(ClearParam param)
        {
            OsdHelper.CheckIpAndPort(param);

            _logger.Info($"叠加器准备清屏，IP：{param.Ip}, Port：{param.Port}");
            // The clear result is only logged and not checked, so a failed clear does not raise.
            var result = DiJieOsdSdk.WFOSD_clear(param.Ip, param.Port, null);
            _logger.Info($"叠加器清屏返回值：{result}");
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Close(CloseParam param)
        {
            var result = DiJieOsdSdk.exitWfSDK();
            // _isOpen is cleared whatever exitWfSDK returns.
            _isOpen = false;
            _logger.Info($"叠加器关闭连接返回值：{result}");
        }

        private bool _isOpen;
        /// <summary>
        /// 连接叠加器
        /// </summary>
        public void Connect(ConnectParam param)
        {
            OsdHelper.CheckIpAndPort(param);

            _logger.Info($"准备连接叠加器，IP：{param.Ip}，端口：{param.Port}");
            var result = DiJieOsdSdk.initWfSDK(param.Ip, param.Port);
            _logger.Info($"叠加器连接返回值：{result}");
            // _isOpen is set only on success; CheckResult then fails for any other result, after
            // the result has been logged.
            if (result == Success)
            {
                _isOpen = true;
            }
            CheckResult(result, "连接失败，请确认设备是否已开机且正常连网");
        }

        /// <summary>
        /// 检查结果
        /// </summary>
        private static void CheckResult(int result, string msg)
        {
            Assert.True(result == Success, msg);
        }

        /// <summary>
        /// 设置显示行数
        /// </summary>
        public void SetLines(int lines)
        {
            Assert.GreaterThanZero(lines, "行数必须大于0");

            // Requests above MaxLines are capped, so 20 becomes 16; the SDK result is only logged.
            var result = DiJieOsdSdk.WFOSD_setOsdDisplayLineNum(Math.Min(lines, MaxLines));
            _logger.Info($"叠加器设置显示行数返回值：{result}");
        }

        public int MaxLines => 16;

        public ServiceStatus Status => ServiceStatus.定制状态;

        public OsdConfig Config { get; set; }

        public int MaxLineBytes => 40;

        /// <summary>
        /// Connects to the address in Config, so Config must be assigned first or CheckConfig
        /// fails.
        /// </summary>
        public void Start(Action onStarted)
        {
            this.CheckConfig(Config);
            Connect(new ConnectParam { Ip = Config.Ip, Port = Config.Port });
        }

        private void CheckConfig(OsdConfig config)
        {
            Assert.NotNull(config, "缺少叠加器配置");
        }

        public void Stop(Action onStopped)
        {
            this.CheckConfig(Config);
            this.Close(new CloseParam());
        }

        public void Restart(Action onRestarted)
        {
            // Stop is called before Start, so a restart always closes the SDK and then connects
            // again.
            this.Stop(null);
            this.Start(null);
        }
    }
}
