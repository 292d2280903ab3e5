/*
 * Queues audio clips and plays them one at a time on a background loop using NAudio. Play enqueues
 * an AudioTask, ProcessLoop takes tasks in order, and PlayTaskAsync runs InternalPlayAsync under a
 * one-slot semaphore. Each play opens the file and tries WaveOutEvent, then DirectSoundOut. It
 * waits for PlaybackStopped, after which CleanupResources stops and disposes the player and the
 * reader. The current player, reader and completion source live in fields guarded by
 * _resourceLock, and load or final device failures are also reported through IWaringNotice.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using NAudio;
using NAudio.Wave;
using NLog;
using MiveDor.Cashier.Common.Interface;
using MiveDor.Cashier.Common;
using Application = System.Windows.Application;

public class AudioPlay : IAudioPlay
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Play drops a task only when the queue already holds more than this, so up to 11 tasks can
    /// wait: with 10 queued the check passes and an 11th is added, and with 11 queued the next one
    /// is discarded.
    /// </summary>
    private const int MaxQueueCount = 10;
    public AudioPlay(IWaringNotice waringNotice)
    {
        _waringNotice = waringNotice;
        // The queue is built by its field initializer before this body runs, so the loop can start
        // consuming at once; the task returned by StartNew is not kept or awaited.
        Task.Factory.StartNew(ProcessLoop, TaskCreationOptions.LongRunning);
    }

    private void UploadInfo(string msg)
    {
        // The notice call is not awaited, so playback goes on without waiting for it.
        _waringNotice.NoticeMSgAsync(msg);
    }

    // 播放队列
    private readonly BlockingCollection<AudioTask> _queue = new();

    // 保证同一时间只有一个播放
    private readonly SemaphoreSlim _playbackLock = new(1, 1);

    private readonly IWaringNotice _waringNotice;

    // ======= 增加可取消当前播放的引用 =======
    private IWavePlayer _waveOut;
    private AudioFileReader _audioFileReader;
    /// <summary>
    /// Completed by the PlaybackStopped handler; InternalPlayAsync awaits it to learn that the clip
    /// has finished.
    /// </summary>
    private TaskCompletionSource<bool> _playbackTcs;
    private readonly object _resourceLock = new();
    
    // ==========================================

    private const string AllErrorMsg = "所有音频设备初始化失败";

    private async Task ProcessLoop()
    {
        // GetConsumingEnumerable blocks until a task is queued and yields tasks in arrival order;
        // each play is awaited before the next task is taken.
        foreach (var audioTask in _queue.GetConsumingEnumerable())
        {
            try
            {
                await PlayTaskAsync(audioTask).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed so that one bad task does not end the loop.
                _logger.Error(ex, $"播报队列发生错误: {ex}");
            }
        }
    }

    private async Task PlayTaskAsync(AudioTask task)
    {
        // Keeps at most one InternalPlayAsync running; the release in finally frees the slot even
        // when playing throws.
        await _playbackLock.WaitAsync().ConfigureAwait(false);

        try
        {
            await InternalPlayAsync(task).ConfigureAwait(false);
        }
        finally
        {
            _playbackLock.Release();
        }
    }

    // 可用的设备播放器
    private WaveOutEvent _waveOutEvent;
    /// <summary>
    /// Both players are created lazily by InitializeAudioPlayer, and a field is null whenever its
    /// player was disposed after the last play.
    /// </summary>
    private DirectSoundOut _directSoundOut;

    private async Task InternalPlayAsync(AudioTask task)
    {
        IWavePlayer wavePlayer = null;
        AudioFileReader audioReader = null;

        // 检查文件是否存在
        if (!File.Exists(task.FilePath))
        {
            // Nothing has been opened on these early returns, so there is nothing to dispose.
            _logger.Warn($"音频文件不存在: {task.FilePath}");
            return;
        }

        // 检查音频设备是否可用
        if (!EnsureAudioDeviceAvailable())
        {
            _logger.Warn("音频设备不可用，跳过播放");
            return;
        }

        // 异步加载音频文件
        (bool Success, AudioFileReader Reader) readerResult = await PrepareAudioResource(task.FilePath).ConfigureAwait(false);
        if (!readerResult.Success || readerResult.Reader == null)
        {
            _logger.Error($"准备音频资源失败: {task.FilePath}");
            return;
        }

        audioReader = readerResult.Reader;


        // 初始化音频设备（带降级策略）
        (bool Success, IWavePlayer Player) playerResult = await InitializeAudioPlayer(audioReader).ConfigureAwait(false);
        if (!playerResult.Success || playerResult.Player == null)
        {
            _logger.Error($"初始化音频播放器失败: {task.FilePath}");
            // The reader is not yet stored in the shared fields, so CleanupResources would not see
            // it; it is disposed here instead.
            audioReader?.Dispose();
            return;
        }

        wavePlayer = playerResult.Player;
        // Volume is a percentage: 80 becomes 0.8f, and 100 becomes the reader's full level of
        // 1.0f.
        audioReader.Volume = task.Volume / 100f;

        TaskCompletionSource<bool> playbackTcs = new TaskCompletionSource<bool>();

        EventHandler<StoppedEventArgs> handler = null;
        // The handler unsubscribes itself, so it does not stay on the player after this play.
        handler = (sender, args) =>
        {
            wavePlayer.PlaybackStopped -= handler;
            // This completes the field, which is set under the lock below before Play starts, and
            // so wakes the await that follows Play.
            _playbackTcs?.TrySetResult(true);
        };

        wavePlayer.PlaybackStopped += handler;

        // 线程安全地更新共享引用
        lock (_resourceLock)
        {
            // Publishing these lets CleanupResources find and release them once playback ends.
            _waveOut = wavePlayer;
            _audioFileReader = audioReader;
            _playbackTcs = playbackTcs;
        }

        // 播放音频
        try
        {
            // Cleanup in finally runs even if Play or the wait throws, so the device and file are
            // released before the semaphore slot is freed.
            wavePlayer.Play();
            // Resumes when the player raises PlaybackStopped, at end of file or after an error.
            await playbackTcs.Task.ConfigureAwait(false);

            // Success is logged only for tasks that carry an amount.
            if (!string.IsNullOrWhiteSpace(task.Money))
            {
                _logger.Info($"播报{task.Money}元成功");
            }
        }
        finally
        {
            // 清理资源
            await CleanupResources().ConfigureAwait(false);
        }
    }

    private async Task<(bool Success, AudioFileReader Reader)> PrepareAudioResource(string filePath)
    {
        try
        {
            // Opening the reader here turns a bad or unreadable file into an exception, which
            // becomes a (false, null) result plus a notice.
            AudioFileReader reader = new AudioFileReader(filePath);

            return (true, reader);
        }
        catch (Exception ex)
        {
            string msg = "加载音频文件失败" + ex.Message + ": " + filePath;
            _logger.Error(ex, msg);
            UploadInfo(msg);
            return (false, null);
        }
    }

    private async Task<(bool Success, IWavePlayer Player)> InitializeAudioPlayer(AudioFileReader audioReader)
    {
        const int maxRetries = 2;

        // Attempt 0 uses WaveOutEvent and attempt 1 uses DirectSoundOut, so a failure falls back
        // to the other output once.
        for (int attempt = 0; attempt < maxRetries; attempt++)
        {
            IWavePlayer player = null;
            string playerType = string.Empty;

            try
            {
                // 根据尝试次数选择不同的播放器类型
                if (attempt == 0)
                {
                    // 第一次尝试：低延迟WaveOut
                    if (_waveOutEvent == null)
                    {
                        _waveOutEvent = new WaveOutEvent();
                    }

                    // Three buffers of 40 ms each give about 120 ms of queued audio.
                    _waveOutEvent.BufferMilliseconds = 40;
                    _waveOutEvent.NumberOfBuffers = 3;
                    player = _waveOutEvent;
                    playerType = "WaveOutEvent";
                }
                else
                {
                    // 第二次尝试：DirectSound
                    if (_directSoundOut == null)
                    {
                        _directSoundOut = new DirectSoundOut();
                    }

                    player = _directSoundOut;
                    playerType = "DirectSoundOut";
                }

                // Init binds the reader to the device; an MmException here marks a device-level
                // failure and leads to the fallback.
                player.Init(audioReader);
                _logger.Info($"{playerType}音频播放器初始化成功");
                return (true, player);
            }
            catch (MmException ex)
            {
                // Device errors are retried after 100 ms × (attempt + 1), which with two attempts
                // means a single 100 ms pause after the first failure.
                _logger.Warn($"音频设备初始化失:" + ex.Message);
                // 设备相关异常，可以尝试降级播放器
                if (attempt == maxRetries - 1)
                {
                    _logger.Error(AllErrorMsg);
                    UploadInfo(AllErrorMsg);
                    return (false, null);
                }

                // 等待一小段时间再重试
                await Task.Delay(100 * (attempt + 1)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                var msg = "创建音频播放器时发生未知错误:" + ex.Message;
                _logger.Error(ex, msg);
                if (attempt == maxRetries - 1)
                {
                    // 最后一次尝试失败，返回错误
                    return (false, null);
                }

                // 等待后重试
                await Task.Delay(100 * (attempt + 1)).ConfigureAwait(false);
            }
        }

        return (false, null);
    }

    private void OnPlaybackStopped(object sender, StoppedEventArgs e)
    {
        _playbackTcs?.TrySetResult(true);
    }

    /// <summary>
    /// 检查音频设备是否可用
    /// </summary>
    /// <returns></returns>
   public bool EnsureAudioDeviceAvailable()
    {
        try
        {
            // 检查是否有可用的音频输出设备
            if (WaveOut.DeviceCount <= 0)
            {
                _logger.Warn("系统中没有可用的音频输出设备");
                return false;
            }
            return true;
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "检查音频设备可用性时出错");
            return false;
        }
    }

    private async Task CleanupResources()
    {
        // 安全地释放资源
        IWavePlayer player = null;
        AudioFileReader reader = null;

        // The fields are swapped to null under the lock so that these resources belong to this
        // call alone; stopping and disposing happen outside the lock.
        lock (_resourceLock)
        {
            player = _waveOut;
            reader = _audioFileReader;
            TaskCompletionSource<bool> tcs = _playbackTcs;

            _waveOut = null;
            _audioFileReader = null;
            _playbackTcs = null;
        }

        // 异步停止设备
        try
        {
            // The 50 ms pause gives the device time to stop before it is disposed.
            player?.Stop();

            // 添加短延迟确保设备完全停止
            await Task.Delay(50).ConfigureAwait(false);

            // The player is disposed here and its cached field is cleared, so the next Init
            // creates a new instance.
            player?.Dispose();
            if (ReferenceEquals(player, _waveOutEvent)) _waveOutEvent = null;
            if (ReferenceEquals(player, _directSoundOut)) _directSoundOut = null;
            reader?.Dispose();
        }
        catch (Exception ex)
        {
            // Cleanup errors are only logged, so InternalPlayAsync still returns and the semaphore
            // is released.
            _logger.Warn("清理音频资源时出错: " + ex.Message);
        }
    }

    // 播放
    public void Play(AudioTask audioTask)
    {
        // Add returns at once; the task is played later, in order, by ProcessLoop.
        if (_queue.Count > MaxQueueCount)
            return;
        _queue.Add(audioTask);
    }
}
