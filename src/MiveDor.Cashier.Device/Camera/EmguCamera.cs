/*
 * Runs one webcam (device index 0) through Emgu CV as process-wide static state. StartAsync opens
 * and tests the device, then starts a background capture loop and a five-second heartbeat timer.
 * The loop paces reads, drops black frames, and passes each usable frame to ProcessFrameAsync,
 * which keeps a GDI+ copy in _latestFrame and raises WPF events with the full image and an
 * optionally cropped one. Every sign of disconnection leads to HandleDisconnectionAsync, which
 * clears _isRunning, raises CameraDisconnected, releases the device and retries StartAsync with
 * growing delays. CaptureAsync saves the latest frame, cropped to the stored region, as a 640×480
 * PNG, and Stop or StopAsync ends the run and cancels any pending reconnect delay.
 */
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Features2D;
using Emgu.CV.Flann;
using Emgu.CV.Structure;
using NLog;
using NLog.Time;
using System;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace MiveDor.Cashier.Device.Camera
{
    /// <summary>
    /// Emgu.CV 摄像头管理类
    /// </summary>
    public static class EmguCamera
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The single open device; cleanup, Stop and StopAsync set it back to null, so readers
        /// check it for null before use.
        /// </summary>
        private static VideoCapture _capture;
        /// <summary>
        /// Run flag shared by all paths: set true only after InitializeCameraAsync succeeds,
        /// cleared by HandleDisconnectionAsync, Stop and StopAsync; the capture loop keeps running
        /// only while it is true.
        /// </summary>
        private static bool _isRunning = false;
        /// <summary>
        /// Guards _latestFrame, which is disposed and replaced on thread-pool threads while
        /// CloneLatestFrame may be copying it.
        /// </summary>
        private static readonly object _frameLock = new object();
        /// <summary>
        /// GDI+ copy of the newest non-black frame, owned by this class; callers only ever receive
        /// clones of it.
        /// </summary>
        private static Bitmap _latestFrame;
        /// <summary>
        /// Crop region in camera pixel coordinates; an all-zero rectangle or null means no crop,
        /// because ProcessFrameAsync and CaptureAsync both treat a missing region or one with zero
        /// width or height as the full frame.
        /// </summary>
        private static Rectangle? _selectedRegion = new Rectangle(0, 0, 0, 0);
        private static readonly object _regionLock = new object();
        /// <summary>
        /// Serializes QueryFrame in the capture loop against disposal of the device in Stop.
        /// </summary>
        private static readonly object _captureLock = new object();

        /// <summary>
        /// Raised on the UI dispatcher, before reconnecting starts, each time
        /// HandleDisconnectionAsync handles a disconnection.
        /// </summary>
        public static event EventHandler CameraDisconnected;
        /// <summary>
        /// Carries the full frame as a WriteableBitmap; raised on the UI thread at Render priority.
        /// </summary>
        public static event EventHandler<WriteableBitmap> NewFrameReceived;

        /// <summary>
        /// Carries the cropped region, or the very same bitmap as NewFrameReceived when there is no
        /// usable region.
        /// </summary>
        public static event EventHandler<WriteableBitmap> RegionSelected;
        public static bool IsRunning => _isRunning;

        /// <summary>
        /// Serializes StartAsync, so a caller's start and a reconnect start cannot both open the
        /// device.
        /// </summary>
        private static readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Upper bound on automatic reconnects; the counter is reset to zero whenever StartAsync
        /// succeeds.
        /// </summary>
        private const int MaxReconnectAttempts = 3;
        /// <summary>
        /// Counts reconnect attempts and also sets the backoff delay in HandleDisconnectionAsync.
        /// </summary>
        private static int _reconnectAttempts = 0;
        private static CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Lets only one reconnect attempt body run at a time.
        /// </summary>
        private static SemaphoreSlim _reconnectSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Heartbeat timer created by StartCameraMonitor and stopped by Stop and StopAsync.
        /// </summary>
        private static DispatcherTimer _timer;

        #region 内部辅助方法

        [DllImport("kernel32.dll", EntryPoint = "CopyMemory", SetLastError = true)]
        private static extern void CopyMemory(IntPtr dest, IntPtr src, uint count);
        /// <summary>
        /// Holds the CopyMemory binding that BitmapToWriteableBitmap uses to copy pixel rows.
        /// </summary>
        internal static class NativeMethods
        {
            [DllImport("kernel32.dll", EntryPoint = "CopyMemory")]
            public static extern void CopyMemory(IntPtr dest, IntPtr src, uint count);
        }

        /// <summary>
        /// Open-and-test attempts within one InitializeCameraAsync call, separate from
        /// MaxReconnectAttempts; a full reconnect cycle can therefore open the device up to three
        /// times per reconnect.
        /// </summary>
        const int MAX_ATTEMPTS = 3;

        /// <summary>
        /// Cancels the backoff delay of the current reconnect attempt; each attempt cancels the
        /// previous source and makes a fresh one, and Stop and StopAsync cancel it.
        /// </summary>
        private static CancellationTokenSource _reconnectCancellationSource;
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Releases the device and the stored frame on a thread-pool thread, so disposing native
        /// resources does not block the caller; errors are logged and both fields end up null, so
        /// the next start always opens a fresh device.
        /// </summary>
        private static async Task CleanupResourcesAsync()
        {
            await Task.Run(() =>
            {
                // 清理摄像头资源
                if (_capture != null)
                {
                    try
                    {
                        _capture.Dispose();
                    }
                    catch (Exception ex)
                    {
                        _logger.Error($"清理相机资源出错: {ex.Message}");
                    }
                    finally
                    {
                        // Cleared in finally, so even a failed Dispose leaves no stale handle for
                        // later null checks.
                        _capture = null;
                    }
                }

                // 清理最新帧
                lock (_frameLock)
                {
                    if (_latestFrame != null)
                    {
                        try
                        {
                            _latestFrame.Dispose();
                        }
                        catch { } // 允许某些情况下释放失败
                        // Cleared even when Dispose threw, so no disposed frame can be cloned
                        // later.
                        _latestFrame = null;
                    }
                }
            });
        }
        /// <summary>
        /// 尝试初始化相机
        /// </summary>
        private static async Task<bool> InitializeCameraAsync(CancellationToken token)
        {
            // Each pass opens device 0, applies settings, waits 300 ms, then requires IsOpened, a
            // successful Grab and a non-empty Retrieve; any failure cleans up, waits 500 ms and
            // tries again, and the last failed pass returns false. A cancellation thrown inside
            // the try is first caught by the general handler, after which the retry delay on the
            // same token throws again, so the timeout still reaches StartAsync, except on the
            // final pass, which returns false.
            int attempt = 1;
            const int maxAttempts = MAX_ATTEMPTS;

            while (attempt <= maxAttempts)
            {
                // Checked at the top of each pass so a timed-out start does not open the device
                // again.
                if (token.IsCancellationRequested)
                    throw new OperationCanceledException();

                _logger.Info($"尝试初始化相机，第{attempt}次");

                try
                {
                    // Index 0 is the first video device; API.Any lets OpenCV pick the backend.
                    _capture = new VideoCapture(index: 0, apiPreference: VideoCapture.API.Any);
                    // 关键参数：设置相机为MJPG模式，而不是YUY2
                    _capture.SetCaptureProperty(CapProp.FourCC, VideoWriter.Fourcc('M', 'J', 'P', 'G'));

                    // 根据CPU负载选择不同的分辨率（高负载时选择更低分辨率）
                    if (Environment.ProcessorCount >= 6) // 高配置设备可以用更高分辨率
                    {
                        _capture.SetCaptureProperty(CapProp.FrameWidth, 640);
                        _capture.SetCaptureProperty(CapProp.FrameHeight, 480);
                    }
                    else // 低配置设备用更低分辨率
                    {
                        _capture.SetCaptureProperty(CapProp.FrameWidth, 320);
                        _capture.SetCaptureProperty(CapProp.FrameHeight, 240);
                    }
                    // Requested device rate only; the capture loop paces its own reads at about 33
                    // ms.
                    _capture.SetCaptureProperty(CapProp.Fps, 15);

                    // 还可以尝试禁用一些不必要的自动调整，减少I/O负载
                    _capture.SetCaptureProperty(CapProp.AutoExposure, 1); // 禁用自动曝光
                    _capture.SetCaptureProperty(CapProp.WhiteBalanceBlueU, -1); // 白平衡蓝分量
                    _capture.SetCaptureProperty(CapProp.WhiteBalanceRedV, -1); // 白平衡红分量
                    _capture.SetCaptureProperty(CapProp.Gain, 0); // 增益
                    _capture.SetCaptureProperty(CapProp.Contrast, 50); // 更中性的对比度
                    _capture.SetCaptureProperty(CapProp.Saturation, 70); // 降低饱和度，噪声更不显眼

                    // 临时捕获帧验证相机是否工作正常
                    using (var testFrame = new Mat())
                    {
                        // The wait uses the token, so a start timeout interrupts it.
                        await Task.Delay(300, token); // 等待相机准备
                        if (_capture == null || !_capture.IsOpened)
                        {
                            _logger.Warn($"第{attempt}次尝试相机未能打开或初始化失败");
                            await CleanupResourcesAsync();
                            if (attempt < maxAttempts)
                            {
                                await Task.Delay(500, token);
                                attempt++;
                                continue;
                            }
                            return false;
                        }
                        // Grab acquires the frame and Retrieve decodes it into testFrame; both
                        // must succeed and the result must be non-empty for the device to count as
                        // working.
                        if (!_capture.Grab())
                        {
                            _logger.Warn($"第{attempt}次尝试没能抓取到帧");
                            await CleanupResourcesAsync();
                            if (attempt < maxAttempts)
                            {
                                await Task.Delay(500, token);
                                attempt++;
                                continue;
                            }
                            return false;
                        }

                        // 尝试读取帧
                        if (!_capture.Retrieve(testFrame) || testFrame.IsEmpty)
                        {
                            _logger.Warn($"第{attempt}次尝试帧检索失败或为空");
                            await CleanupResourcesAsync();
                            if (attempt < maxAttempts)
                            {
                                await Task.Delay(500, token);
                                attempt++;
                                continue;
                            }
                            return false;
                        }
                        // 捕获几帧，让相机稳定
                        await WarmupCameraAsync(5);

                        _logger.Info($"相机初始化成功，成功捕获测试帧");
                        return true;
                    }
                }
                catch (AccessViolationException ex)

                {
                    // Handled apart from other exceptions only to log the exception object; the
                    // retry behaviour is the same as the general handler below.
                    _logger.Error($"第{attempt}次尝试相机访问被拒绝", ex);
                    await CleanupResourcesAsync();
                    if (attempt < maxAttempts)
                    {
                        await Task.Delay(500, token);
                        attempt++;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error($"第{attempt}次初始化尝试失败: {ex.Message}");
                    await CleanupResourcesAsync();
                    if (attempt < maxAttempts)
                    {
                        await Task.Delay(500, token);
                        attempt++;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // Fallback after the loop ends; every failing path already returns false on its last
            // pass.
            return false;
        }
        /// <summary>
        /// 相机预热，捕获几帧让相机稳定
        /// </summary>
        private static async Task WarmupCameraAsync(int frames = 5)
        {
            // Does nothing when the device is not open.
            if (_capture == null || !_capture.IsOpened)
                return;

            for (int i = 0; i < frames; i++)
            {
                // Each frame is disposed at once; reading it only drains the stream. With 50 ms
                // pauses, five frames take at least 250 ms.
                using (var frame = _capture.QueryFrame())
                {
                    await Task.Delay(50); // 短暂等待
                }
            }
        }
        /// <summary>
        /// 启动相机状态监控
        /// </summary>
        private static void StartCameraMonitor()
        {
            // The previous timer is stopped before it is replaced, so repeated starts leave only
            // one heartbeat ticking.
            _timer?.Stop();
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromSeconds(5); // 检测间隔5秒
            _timer.Tick += async (s, e) =>
            {
                bool isOpened = false;
                // IsOpened is read on the thread pool so the tick handler does not block the
                // dispatcher thread on a native call.
                await Task.Run(() => { isOpened = _capture != null && _capture.IsOpened; });
                if (!isOpened)
                {
                    _logger.Warn("心跳检测：相机已断开或未初始化");
                    // HandleDisconnectionAsync returns at once when _isRunning is already false,
                    // so a tick after the capture loop has already reported is harmless.
                    await HandleDisconnectionAsync();
                }
            };
            _timer.Start();
        }
        /// <summary>
        /// 启动摄像头（异步版本）
        /// </summary>
        /// <param name="timeoutMilliseconds">初始化超时时间（毫秒）</param>
        /// <returns>启动是否成功</returns>
        public static async Task<bool> StartAsync(int timeoutMilliseconds = 30000)
        {
            // Held for the whole start and released in finally, including the early returns.
            await _lock.WaitAsync();
            try
            {
                // 检查是否已在运行
                if (_isRunning)
                {
                    // A running camera is left untouched and reported as started.
                    _logger.Info($"相机已在运行，不需要重新启动");
                    return true;
                }

                // Releases anything a failed or earlier run left behind before the device is
                // opened again.
                await CleanupResourcesAsync(); // 确保之前的资源被清理干净

                // 使用CancellationTokenSource实现超时控制
                using (var cts = new CancellationTokenSource(timeoutMilliseconds))
                {
                    try
                    {
                        bool initializationSuccessful = await InitializeCameraAsync(cts.Token);
                        if (!initializationSuccessful)
                        {
                            _logger.Error($"相机初始化失败");
                            return false;
                        }

                        // Must be set before the loop starts, because the loop exits at once while
                        // the flag is false.
                        _isRunning = true;
                        _reconnectAttempts = 0; // 重置重连计数器

                        // 开始捕获帧
                        _ = Task.Run(CaptureFramesAsync);
                        StartCameraMonitor();

                        _logger.Info($"摄像头已成功启动");
                        return true;
                    }
                    catch (OperationCanceledException)
                    {
                        _logger.Error($"启动相机超时 ({timeoutMilliseconds}ms)");
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other failure during start releases the device so a later start begins from
                // a clean state.
                _logger.Error($"启动相机过程中出现异常: {ex.Message}");
                await CleanupResourcesAsync();
                return false;
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// 捕获帧的异步过程
        /// </summary>
        private static async Task CaptureFramesAsync()
        {
            // 初始化帧状态跟踪
            int consecutiveErrorFrames = 0;
            // Starts at loop entry, so the 5000 ms no-frame check counts from the beginning of the
            // run.
            DateTime lastSuccessfulCapture = DateTime.Now;
            // MinValue makes the first pass skip the pacing delay.
            DateTime lastFrameTime = DateTime.MinValue;
            TimeSpan targetFrameInterval = TimeSpan.FromMilliseconds(33); // 约30fps

            // 添加断线检测相关变量
            DateTime firstBlackFrameTime = DateTime.MinValue;
            // Tracks the start time of the current run of black frames; cleared by the first
            // non-black frame.
            bool isDetectingBlackFrames = false;

            // 添加标记变量，避免频繁创建新的Task
            bool isProcessingFrame = false;

            try
            {
                while (_isRunning)
                {
                    // 虽然用线程池，但主循环仍要控制频率，避免CPU负载过高
                    TimeSpan elapsedSinceLast = DateTime.Now - lastFrameTime;
                    if (elapsedSinceLast < targetFrameInterval)
                    {
                        await Task.Delay(targetFrameInterval - elapsedSinceLast);
                    }

                    // 1. 检测设备连接状态（软件断开立即感知）
                    if (_capture == null || !_capture.IsOpened)
                    {
                        _logger.Warn($"相机连接已断开（设备不可访问）");
                        await HandleDisconnectionAsync();
                        break;
                    }

                    // 2. 超时检测（5秒无成功帧视为断开）
                    if ((DateTime.Now - lastSuccessfulCapture).TotalMilliseconds > 5000)
                    {
                        _logger.Warn($"相机超过{5000}ms未成功捕获帧，判定为断线");
                        await HandleDisconnectionAsync();
                        break;
                    }

                    try
                    {
                        // 如果上一帧还在处理，跳过这一帧避免队列堆积
                        if (isProcessingFrame)
                        {
                            await Task.Delay(5); // 非常短的延迟
                            continue;
                        }

                        // 使用任务包装帧捕获，实现超时控制
                        Mat frame = null;
                        bool framesCaptured = false;
                        try
                        {
                            // QueryFrame runs on the thread pool under _captureLock; any exception
                            // from it becomes a false result.
                            var captureTask = Task.Run(() =>
                            {
                                try
                                {
                                    lock (_captureLock)
                                    {
                                        frame = _capture.QueryFrame();
                                    }
                                    return frame != null && !frame.IsEmpty;
                                }
                                catch
                                {
                                    return false;
                                }
                            });

                            // 使用超时机制（1000毫秒）
                            framesCaptured = await Task.WhenAny(captureTask, Task.Delay(1000)) == captureTask && await captureTask;
                        }
                        catch (Exception ex)
                        {
                            _logger.Error($"帧捕获过程异常: {ex.Message}");
                            framesCaptured = false;
                        }

                        // Five failures in a row mean a disconnection. Quick failures at 100 ms
                        // spacing reach this in about half a second; slow ones can trip the 5000
                        // ms check at the top of the loop first.
                        if (!framesCaptured)
                        {
                            consecutiveErrorFrames++;
                            if (consecutiveErrorFrames >= 5)
                            {
                                _logger.Error($"连续{5}次获取帧失败，判定为相机断开");
                                await HandleDisconnectionAsync();
                                break;
                            }

                            await Task.Delay(100);
                            continue;
                        }

                        // 重置错误计数器并更新成功时间
                        consecutiveErrorFrames = 0;
                        lastSuccessfulCapture = DateTime.Now;
                        lastFrameTime = DateTime.Now;

                        // 3. 黑色帧检测（相机遮挡/硬件故障）
                        if (IsBlackFrame(frame))
                        {
                            if (!isDetectingBlackFrames)
                            {
                                isDetectingBlackFrames = true;
                                firstBlackFrameTime = DateTime.Now;
                            }
                            else if ((DateTime.Now - firstBlackFrameTime).TotalMilliseconds > 5000)
                            {
                                _logger.Warn($"相机连续输出黑色帧超过{5000}ms，判定为断线");
                                await HandleDisconnectionAsync();
                                break;
                            }
                            frame.Dispose();
                            continue;
                        }

                        // 非黑色帧，重置黑色帧检测状态
                        isDetectingBlackFrames = false;

                        // 标记正在处理帧
                        isProcessingFrame = true;

                        // 使用线程池处理帧，避免UI线程过载
                        _ = Task.Run(async () =>
                        {
                            try
                            {
                                await ProcessFrameAsync(frame);
                            }
                            catch (Exception ex)
                            {
                                _logger.Error($"异步帧处理异常: {ex.Message}");
                            }
                            finally
                            {
                                // 安全释放Mat对象
                                if (frame != null)
                                {
                                    frame.Dispose();
                                    frame = null;
                                }

                                // 重置处理标记
                                isProcessingFrame = false;
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        // Errors in the loop body count toward the same five-failure limit as
                        // failed reads.
                        _logger.Error($"帧处理异常: {ex.Message}");
                        consecutiveErrorFrames++;
                        if (consecutiveErrorFrames >= 5)
                        {
                            await HandleDisconnectionAsync();
                            break;
                        }
                        await Task.Delay(100); // 异常后短暂延迟
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"帧捕获线程异常: {ex.Message}");
                await HandleDisconnectionAsync();

            }
            finally
            {
                _logger.Info($"帧捕获循环已退出");

            }
        }
        /// <summary>
        /// 检查是否为黑色帧
        /// </summary>
        private static bool IsBlackFrame(Mat frame)
        {
            // Converts to grayscale, takes mean and standard deviation, and counts pixels at or
            // below 20. A frame is black only if the mean is at most 20, the deviation at most 5,
            // and at least 95% of pixels are dark; for 320×240 that is 72960 of 76800 pixels.
            try
            {
                // 转灰度图 → 计算均值 → 判断是否接近黑色
                Mat gray = new Mat();
                // Expects a three-channel BGR frame, as QueryFrame returns.
                CvInvoke.CvtColor(frame, gray,  ColorConversion.Bgr2Gray);
                MCvScalar mean = new MCvScalar();
                MCvScalar stdDev = new MCvScalar(); // 标准差

                CvInvoke.MeanStdDev(gray, ref mean, ref stdDev);

                // 计算暗像素比例
                int totalPixels = gray.Rows * gray.Cols;
                Mat darkMask = new Mat();
                // BinaryInv maps pixels at or below 20 to 255 and brighter ones to 0, so
                // CountNonZero below counts the dark pixels.
                CvInvoke.Threshold(gray, darkMask, 20, 255, ThresholdType.BinaryInv); // 阈值20，不大于20的像素视为暗像素
                int darkPixels = CvInvoke.CountNonZero(darkMask);
                darkMask.Dispose();
                gray.Dispose();

                // 黑色帧标准：均值 ≤20 且 标准差 ≤5 且 暗像素比例 ≥95%
                bool isBlack = mean.V0 <= 20 && stdDev.V0 <= 5 && (double)darkPixels / totalPixels >= 0.95;

                // 添加调试日志，帮助分析
                _logger.Debug($"黑色帧检测: 均值={mean.V0:F2}, 标准差={stdDev.V0:F2}, " +
                              $"暗像素比例={(double)darkPixels / totalPixels:F2}");

                return isBlack;
            }
            catch (Exception ex)
            {
                _logger.Error($"检查黑色帧异常: {ex.Message}");
                // On error the frame is treated as normal, so a faulty check never triggers a
                // disconnection.
                return false;
            }
        }
        /// <summary>
        /// 断线处理：通知UI+自动重连（含断线原因）
        /// </summary>
        private static async Task HandleDisconnectionAsync()
        {
            // Only the first caller during a run gets past this guard, and the flag is cleared at
            // once, so the capture loop and heartbeat together produce one handling per run.
            if (!_isRunning)
                return;

            // 立即停止帧捕获
            _isRunning = false;

            try
            {
                // 通知UI线程
                var dispatcher = Application.Current.Dispatcher;
                if (!dispatcher.HasShutdownStarted && !dispatcher.HasShutdownFinished)
                {
                    await dispatcher.InvokeAsync(() =>
                    {
                        CameraDisconnected?.Invoke(null, EventArgs.Empty);
                    }, DispatcherPriority.Background);
                }

                // 彻底释放原有资源（避免残留）
                await CleanupResourcesAsync();

                // 自动重连逻辑
                while (_reconnectAttempts < MaxReconnectAttempts)
                {
                    // 避免多个重连线程同时运行
                    if (!await _reconnectSemaphore.WaitAsync(0))
                    {
                        _logger.Info($"已有重连任务在进行中，等待后重试");
                        await _reconnectSemaphore.WaitAsync(30000); // 最长等待30秒
                    }

                    try
                    {
                        // 取消可能正在进行的重连
                        _reconnectCancellationSource?.Cancel();
                        _reconnectCancellationSource = new CancellationTokenSource();
                        var token = _reconnectCancellationSource.Token;

                        _reconnectAttempts++;

                        // 指数退避策略：1s, 2s, 4s, 8s...
                        int delay = Math.Min(30000, 1000 * (int)Math.Pow(2, _reconnectAttempts - 1));
                        _logger.Info($"计划在{delay}ms后进行第{_reconnectAttempts}次重连尝试");

                        // Stop and StopAsync cancel this token, which ends the handling through
                        // the OperationCanceledException handler.
                        await Task.Delay(delay, token);

                        // 尝试重启相机
                        if (await StartAsync(10000)) // 10秒超时
                        {
                            _reconnectAttempts = 0; // 重置计数器
                            _logger.Info($"相机重连成功");
                            return;
                        }
                        else
                        {
                            _logger.Error($"第{_reconnectAttempts}次重连失败");
                            // 失败后继续下一次重试
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        _logger.Info($"重连操作已取消");
                        return;
                    }
                    catch (Exception ex)
                    {
                        _logger.Error($"重连过程中发生异常: {ex.Message}");
                    }
                    finally
                    {
                        // Released after every attempt, whether it succeeded, failed or was
                        // cancelled.
                        _reconnectSemaphore.Release();
                        _logger.Debug($"信号量已释放");
                    }
                }

                if (_reconnectAttempts >= MaxReconnectAttempts)
                {
                    _logger.Info($"已达到最大重连次数({MaxReconnectAttempts})，不再尝试重连");
                }

            }
            catch (Exception ex)
            {
                _logger.Error($"处理断线过程中发生异常: {ex.Message}");

            }
        }
        /// <summary>
        /// 处理帧并通知UI更新
        /// </summary>
        private static async Task ProcessFrameAsync(Mat frame)
        {
            // Converts the Mat to a BGR image and then a GDI+ Bitmap, stores a copy as
            // _latestFrame, builds WriteableBitmaps for the full frame and any valid crop, and
            // raises both events on the UI thread.
            try
            {
                using (frame)
                {
                    using (Image<Bgr, byte> bgrImage = frame.ToImage<Bgr, byte>(false))
                    {
                        using (Bitmap bitmap = bgrImage.ToBitmap())
                        {
                            // 线程安全地更新最新帧
                            lock (_frameLock)
                            {
                                _latestFrame?.Dispose();
                                // A copy is stored because bitmap is disposed when its using block
                                // ends; the old frame is disposed under the lock, so
                                // CloneLatestFrame never sees a disposed one.
                                _latestFrame = new Bitmap(bitmap);
                            }

                            // 主画面WriteableBitmap
                            WriteableBitmap mainWriteableBitmap = null;
                            // 裁剪画面WriteableBitmap
                            WriteableBitmap croppedWriteableBitmap = null;
                            // The region is read once, so the validity check and the crop use the
                            // same value.
                            Rectangle? currentRegion = _selectedRegion;
                            mainWriteableBitmap = await Task.Run(() => BitmapToWriteableBitmap(bitmap));
                            // 裁剪区域（若有）
                            if (currentRegion.HasValue && !IsInvalidRegion(currentRegion.Value, bitmap.Size))
                            {
                                using (var cropped = CropBitmap(bitmap, currentRegion.Value))
                                {
                                    croppedWriteableBitmap = await Task.Run(() => BitmapToWriteableBitmap(cropped));
                                }
                            }
                            else
                            {
                                // Same instance, so RegionSelected then carries the full frame.
                                croppedWriteableBitmap = mainWriteableBitmap; // 无裁剪时同尺寸
                            }

                            // 3. 通知UI线程更新
                            await Application.Current.Dispatcher.InvokeAsync(() =>
                            {
                                // Checked again on the UI thread, so frames that finish after a
                                // stop or disconnection are not delivered.
                                if (!_isRunning) return;
                                NewFrameReceived?.Invoke(null, mainWriteableBitmap); // 主画面
                                if (croppedWriteableBitmap != null)
                                {
                                    RegionSelected?.Invoke(null, croppedWriteableBitmap); // 裁剪区域
                                }
                            }, DispatcherPriority.Render);
                        }
                    }
                }
            }
            catch (AccessViolationException ex)
            {
                _logger.Error("访问冲突异常，请检查相机是否被其他程序占用", ex);
            }
            catch (Exception ex)
            {
                _logger.Error($"处理帧失败: {ex.Message}");
            }
        }
        /// <summary>
        /// 将Bitmap转换为WriteableBitmap（通用方法，用于主画面和裁剪区域）
        /// </summary>
        /// <param name="bitmap">源图像</param>
        /// <returns>WriteableBitmap格式图像</returns>
        private static WriteableBitmap BitmapToWriteableBitmap(Bitmap bitmap)
        {
            // Locks the source as 32bpp ARGB, whose in-memory byte order matches WPF Bgra32,
            // creates the WriteableBitmap on the UI dispatcher because WPF objects belong to their
            // thread, copies the pixels row by row, and marks the whole area dirty.
            WriteableBitmap writeableBitmap;
            // 锁定Bitmap数据
            var bitmapData = bitmap.LockBits(
                new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                System.Drawing.Imaging.ImageLockMode.ReadOnly,
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            try
            {
                // 初始化WriteableBitmap
                writeableBitmap = null;
                // Synchronous: the thread-pool caller blocks until the dispatcher has run the
                // delegate.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    writeableBitmap = new WriteableBitmap(
                        bitmap.Width, bitmap.Height,
                        96, 96, // DPI
                        System.Windows.Media.PixelFormats.Bgra32,
                        null);

                    writeableBitmap.Lock();
                    // 复制像素
                    IntPtr srcPtr = bitmapData.Scan0;
                    IntPtr destPtr = writeableBitmap.BackBuffer;
                    // Each row is addressed by its own stride, since the two buffers may pad rows
                    // differently. For 640 pixels at 4 bytes, both strides are 2560, so 480 rows
                    // of 2560 bytes are copied.
                    int copyBytes = Math.Min(bitmapData.Stride, writeableBitmap.BackBufferStride);
                    int height = bitmap.Height;
                    for (int y = 0; y < height; y++)
                    {
                        NativeMethods.CopyMemory(
                            new IntPtr(destPtr.ToInt64() + y * writeableBitmap.BackBufferStride),
                            new IntPtr(srcPtr.ToInt64() + y * bitmapData.Stride),
                            (uint)copyBytes);
                    }
                    // The dirty rectangle must be added while locked so WPF redraws the new pixels
                    // after Unlock.
                    writeableBitmap.AddDirtyRect(new System.Windows.Int32Rect(0, 0, bitmap.Width, bitmap.Height));
                    writeableBitmap.Unlock();
                }, DispatcherPriority.Background);

                return writeableBitmap;
            }
            finally
            {
                // Always unlocked, even if the dispatcher call throws.
                bitmap.UnlockBits(bitmapData); // 释放锁定
            }
        }

        /// <summary>
        /// 异步停止摄像头
        /// </summary>
        public static async Task StopAsync()
        {
            try
            {
                // Returns at once when not running.
                if (!_isRunning) return;

                // 取消重连
                _reconnectCancellationSource?.Cancel();
                // With the counter at its maximum, the reconnect loop makes no further attempts.
                _reconnectAttempts = MaxReconnectAttempts;

                _timer?.Stop();
                _timer = null;


                // The device and stored frame are released on the thread pool.
                await Task.Run(() =>
                {
                    _capture?.Dispose();
                    _capture = null;

                    lock (_frameLock)
                    {
                        _latestFrame?.Dispose();
                        _latestFrame = null;
                    }
                });

                _isRunning = false;
                _logger.Info($"摄像头已停止");
            }
            catch (Exception ex)
            {
                _logger.Error($"停止摄像头失败: {ex.Message}");
            }
        }

        /// <summary>
        /// 同步停止摄像头
        /// </summary>
        public static void Stop()
        {
            // 取消重连
            _reconnectCancellationSource?.Cancel();
            // Cancels any reconnect delay and sets the counter to its maximum, then clears the
            // flag before releasing resources, so the loop and the UI-side check in
            // ProcessFrameAsync stop delivering frames. Device disposal waits on _captureLock for
            // any read in progress.
            _reconnectAttempts = MaxReconnectAttempts;

            _isRunning = false;

            _timer?.Stop();
            _timer = null;

            lock (_frameLock)
            {
                _latestFrame?.Dispose();
                _latestFrame = null;
            }
            lock (_captureLock)
            {
                _capture?.Dispose();
                _capture = null;
            }
            _logger.Info($"摄像头已停止");
        }


        /// <summary>
        /// 获取最新帧（线程安全）
        /// </summary>
        public static Bitmap CloneLatestFrame()
        {
            // Returns an independent copy that the caller owns and must dispose, or null before
            // the first good frame.
            lock (_frameLock)
            {
                return _latestFrame == null ? null : new Bitmap(_latestFrame);
            }
        }
        /// <summary>
        /// 从摄像头捕获当前帧保存到img文件夹并返回绝对路径
        /// </summary>
        /// <returns>保存的图片绝对路径</returns>
        public static async Task<string> CaptureAsync(bool captureFullFrame = false)
        {
            // Returns the absolute path of the saved PNG, or an empty string when there is no
            // frame yet or saving fails. Files go to img under the current working directory,
            // named by timestamp down to milliseconds.
            Bitmap frame = null;
            try
            {
                // 获取较新的帧
                frame = CloneLatestFrame();
                if (frame == null)
                {
                    return "";
                }

                // 创建保存目录（如果不存在）
                var saveDir = Path.Combine(".", "img");
                Directory.CreateDirectory(saveDir);

                // 生成唯一文件名
                var fileName = $"screenshot_{DateTime.Now:yyyyMMdd_HHmmss_fff}.png";
                var savePath = Path.Combine(saveDir, fileName);

                // 如果有选择区域且不是全画面，则裁剪
                Bitmap saveBitmap;
                // The full frame is used when requested or when there is no region of positive
                // size; otherwise the region is cropped first. Either result is stretched to
                // 640×480 whatever its aspect, so a 200×100 crop is distorted.
                if (captureFullFrame || !_selectedRegion.HasValue ||
                _selectedRegion.Value.Width <= 0 || _selectedRegion.Value.Height <= 0)
                {
                    saveBitmap = await Task.Run(() => ResizeBitmap(frame, 640, 480));
                }
                else
                {
                    var region = _selectedRegion.Value;
                    Bitmap cropped = null;
                    try
                    {
                        // CropBitmap trims an out-of-range region through NormalizeRegion, whereas
                        // ProcessFrameAsync skips such regions entirely.
                        cropped = CropBitmap(frame, region);
                        saveBitmap = await Task.Run(() => ResizeBitmap(cropped, 640, 480));
                    }
                    finally
                    {
                        cropped?.Dispose();
                    }
                }
                // 保存为PNG格式
                await Task.Run(() => saveBitmap.Save(savePath, System.Drawing.Imaging.ImageFormat.Png));
                saveBitmap.Dispose();
                // 返回绝对路径
                return Path.GetFullPath(savePath);
            }
            catch (AccessViolationException ex)
            {
                _logger.Error("访问冲突异常，请检查相机是否被其他程序占用", ex);
                return "";
            }
            catch (Exception ex)
            {
                _logger.Error($"截图失败: {ex.Message}");
                return "";
            }
            finally
            {
                // The clone taken at the start is disposed on every path.
                frame?.Dispose();
            }
        }
        /// <summary>
        /// 保存选中区域（用于后续截图）
        /// </summary>
        public static void SaveSelectedRegion(Rectangle? region)
        {
            // Expects camera pixel coordinates, such as GetBoundingRectangle returns; null means
            // no crop.
            lock (_regionLock)
            {
                _selectedRegion = region;
            }
        }
        // 清除选中区域（回退到摄像头画面）
        public static void ClearSelectedRegion()
        {
            lock (_regionLock)
            {
                // Reset to a zero rectangle rather than null; both mean no crop.
                _selectedRegion = new Rectangle(0, 0, 0, 0);
            }
        }

        public static Rectangle? GetSelectedRegion()
        {
            lock (_regionLock)
            {
                return _selectedRegion;
            }
        }

        /// <summary>
        /// 从原始图像中裁剪选区
        /// </summary>
        private static Bitmap CropBitmap(Bitmap source, Rectangle region)
        {
            // Trims the region to the frame, then draws that part of the source into a new bitmap
            // at the origin; the caller owns the result.
            var safeRegion = NormalizeRegion(region, source.Size);
            var cropped = new Bitmap(safeRegion.Width, safeRegion.Height);
            using (var g = Graphics.FromImage(cropped))
            {
                g.DrawImage(source, 0, 0, safeRegion, GraphicsUnit.Pixel);
            }
            return cropped;
        }
        /// <summary>
        /// 调整Bitmap尺寸为指定分辨率
        /// </summary>
        /// <param name="source">源图像</param>
        /// <param name="width">目标宽度</param>
        /// <param name="height">目标高度</param>
        /// <returns>调整后的图像</returns>
        private static Bitmap ResizeBitmap(Bitmap source, int width, int height)
        {
            // Stretches to exactly the given size without keeping the aspect ratio; the caller
            // owns the result.
            var resized = new Bitmap(width, height);
            using (var g = Graphics.FromImage(resized))
            {
                // 高质量缩放（插值算法）
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(source, 0, 0, width, height);
            }
            return resized;
        }

        // 矩形区域安全校验（修正越界问题）
        private static Rectangle NormalizeRegion(Rectangle region, System.Drawing.Size frameSize)
        {
            // Clamps the origin into the frame and trims the size to what fits. On 640×480,
            // (600,400,100,100) becomes (600,400,40,80).
            int x = Math.Max(0, Math.Min(region.X, frameSize.Width - 1));
            int y = Math.Max(0, Math.Min(region.Y, frameSize.Height - 1));
            int width = Math.Min(region.Width, Math.Max(1, frameSize.Width - x));
            int height = Math.Min(region.Height, Math.Max(1, frameSize.Height - y));
            return new Rectangle(x, y, width, height);
        }
        private static bool IsInvalidRegion(Rectangle region, System.Drawing.Size frameSize)
        {
            // True unless the region lies wholly inside the frame. On 640×480, (600,400,100,100)
            // is invalid because 700 exceeds 640, even though NormalizeRegion would trim it.
            return region.Width <= 0 || region.Height <= 0 ||
                   region.X < 0 || region.Y < 0 ||
                   region.X >= frameSize.Width || region.Y >= frameSize.Height ||
                   (region.X + region.Width) > frameSize.Width ||
                   (region.Y + region.Height) > frameSize.Height;
        }

        /// <summary>
        /// Maps four display points (default area 1250×610) onto the camera size chosen by the same
        /// processor-count rule as InitializeCameraAsync, takes their bounding box and clamps it.
        /// For a 640×480 camera, points spanning x 125–625 and y 61–305 scale by 0.512 and about
        /// 0.787 to (64,48,256,192). Returns a zero rectangle for a point count other than four, a
        /// non-positive display size, an empty result or any error.
        /// </summary>
        public static Rectangle GetBoundingRectangle(PointCollection points, int targetWidth = 1250, int targetHeight = 610)
        {
            try
            {
                if (points == null || points.Count != 4)
                    return new Rectangle(0, 0, 0, 0);

                // 相机原始分辨率（保持与相机配置一致）
                int cameraWidth = Environment.ProcessorCount >= 6 ? 640 : 320;
                int cameraHeight = Environment.ProcessorCount >= 6 ? 480 : 240;

                // 校验显示区域尺寸
                if (targetWidth <= 0 || targetHeight <= 0)
                    return new Rectangle(0, 0, 0, 0);

                // 1. 坐标转换：显示区域 → 相机原始画面
                double scaleX = (double)cameraWidth / targetWidth;
                double scaleY = (double)cameraHeight / targetHeight;
                var transformedPoints = points.Select(p => new System.Windows.Point
                {
                    X = p.X * scaleX,
                    Y = p.Y * scaleY
                }).ToList();

                // 2. 计算边界矩形（转为整数）
                double[] xValues = transformedPoints.Select(p => p.X).ToArray();
                double[] yValues = transformedPoints.Select(p => p.Y).ToArray();

                double minX = xValues.Min();
                double maxX = xValues.Max();
                double minY = yValues.Min();
                double maxY = yValues.Max();

                // 3. 边界校验（确保在相机画面内，且宽高≥0）
                int x = (int)Math.Max(0, Math.Min(minX, cameraWidth - 1)); // X≥0，不超过分辨率
                int y = (int)Math.Max(0, Math.Min(minY, cameraHeight - 1)); // Y≥0，不超过分辨率
                // Width and height come from the unclamped span, capped at the space left after
                // the clamped origin, and are truncated to whole pixels.
                int width = (int)Math.Min(maxX - minX, cameraWidth - x);    // 宽≤可用范围
                int height = (int)Math.Min(maxY - minY, cameraHeight - y);   // 高≤可用范围

                // 4. 兜底：若宽高为0，返回空矩形
                if (width <= 0 || height <= 0)
                    return new Rectangle(0, 0, 0, 0);

                return new Rectangle(x, y, width, height);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                _logger.Error($"计算边界矩形时发生异常：{ex.Message}");
                return new Rectangle(0, 0, 0, 0);
            }
            catch (Exception ex)
            {
                _logger.Error($"计算边界矩形失败：{ex.Message}");
                return new Rectangle(0, 0, 0, 0);
            }
        }
        /// <summary>
        /// 检查 Emgu CV 依赖项是否可用
        /// </summary>
        /// <returns>依赖项是否可正常加载</returns>
        private static bool CheckEmguCVDependencies()
        {
            // Creating an empty Mat needs the native Emgu CV library, so a missing or broken
            // library shows up here as one of the caught exceptions.
            try
            {
                // 尝试特定操作触发依赖加载
                using (var testMat = new Mat())
                {
                    _logger.Info($"Emgu CV 依赖项检查通过");
                    return true; 
                }
            }
            catch (TypeInitializationException ex)
            {
                // 重点捕获通常的依赖项问题
                _logger.Error("Emgu CV 初始化失败: " + ex.Message + ", 内部异常: " + ex.InnerException?.Message);
                return false;
            }
            catch (DllNotFoundException ex)
            {
                _logger.Error("无法加载 DLL: " + ex.Message);
                return false;
            }
            catch (AccessViolationException ex)
            {
                _logger.Error("访问 Violation: " + ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                // 捕获其他未分类的异常
                _logger.Error("检查 Emgu CV 依赖时发生未知错误: " + ex.Message);
                return false;
            }
        }

        public static async Task<bool> HasCamera()
        {
            // A running camera already holds the device, so it counts as present without probing.
            if (_isRunning) return true;

            // 添加依赖项检查
            if (!CheckEmguCVDependencies())
            {
                return false;
            }

            // 增加超时控制（3秒）
            using (var cts = new CancellationTokenSource(3000))
            {
                try
                {
                    var cancellationToken = cts.Token;
                    // Opens device 0 on the thread pool, reads one frame and releases both; true
                    // only when the frame is non-empty.
                    return await Task.Run(() =>
                    {
                        try
                        {
                            // 方法1：尝试打开摄像头
                            using (var testCapture = new VideoCapture(0, VideoCapture.API.Any))
                            {
                                if (!testCapture.IsOpened)
                                    return false;

                                // 方法2：尝试读取一帧（更可靠）
                                using (var testFrame = testCapture.QueryFrame())
                                {
                                    return testFrame != null && !testFrame.IsEmpty;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.Error("没有可用的摄像头设备", ex);
                            return false;
                        }
                    }, cancellationToken); // 传递超时令牌
                }
                catch (OperationCanceledException)
                {
                    _logger.Error($"检测摄像头操作超时");
                    return false;
                }
                catch (AccessViolationException ex)
                {
                    _logger.Error("访问冲突异常，请检查相机是否被其他程序占用", ex);
                    return false;
                }
                catch (Exception ex)
                {
                    _logger.Error("操作摄像头失败", ex);
                    return false;
                }
            }
        }

        #endregion
    }
}
