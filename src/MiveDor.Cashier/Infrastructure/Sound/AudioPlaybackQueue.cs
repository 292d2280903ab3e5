/*
 * Plays audio files one at a time through a single IPlayer. EnqueueAsync adds a path to the
 * concurrent queue and, when no drain is running, awaits ProcessQueueAsync. That method dequeues
 * files in order, applies GlobalObject.SaleConfig.Volume, awaits the player, and pauses 10 ms
 * before the next file. The _isProcessing flag is shared: the caller that starts the drain waits
 * until the queue is empty, including files others add meanwhile, while later callers return right
 * after enqueueing. A failure on one file is logged and the loop moves on.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using MiveDor.Cashier.Infrastructure.Global;

namespace MiveDor.Cashier.Infrastructure.Sound
{
    /// <summary>
    /// 音频播放队列，确保音频按顺序同步播放，避免叠音
    /// </summary>
    public class AudioPlaybackQueue
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        // 音频播放器实例
        private readonly IPlayer _player;
        // 播放同步信号量
        private readonly SemaphoreSlim _semaphore;
        // 播放队列，存储待播放的音频文件路径
        private readonly ConcurrentQueue<string> _fileQueue;
        // 标记队列是否正在处理
        private bool _isProcessing;

        /// <summary>
        /// 构造函数，初始化播放队列
        /// </summary>
        /// <param name="player">音频播放器实例</param>
        public AudioPlaybackQueue(IPlayer player = null)
        {
            // Without a player argument, MediaPlayerPlayer is used.
            _player = player ?? new MediaPlayerPlayer();
            _semaphore = new SemaphoreSlim(1, 1); // 初始计数1，最大计数1，确保单线程播放
            _fileQueue = new ConcurrentQueue<string>();
            _isProcessing = false;
        }

        /// <summary>
        /// 将音频文件加入播放队列
        /// </summary>
        /// <param name="file">音频文件路径</param>
        /// <returns>入队任务</returns>
        public async Task EnqueueAsync(string file)
        {
            _logger.Info($"加入播放队列: {file}");
            _fileQueue.Enqueue(file);

            // 如果队列未在处理，开始处理
            if (!_isProcessing)
            {
                await ProcessQueueAsync();
            }
        }

        /// <summary>
        /// 处理播放队列，按顺序播放音频文件
        /// </summary>
        private async Task ProcessQueueAsync()
        {
            if (_isProcessing)
            {
                return;
            }

            _isProcessing = true;
            try
            {
                while (_fileQueue.TryDequeue(out string file))
                {
                    await _semaphore.WaitAsync();
                    try
                    {
                        _logger.Info($"开始播放队列中的文件: {file}");
                        // 设置音量
                        _player.SetVolume(GlobalObject.SaleConfig.Volume);
                        // Files play back to back only if PlayAsync completes when playback ends.
                        // MediaPlayerPlayer works that way. NAudioPlayer returns once playback
                        // starts, so with it the next file stops the one still playing.
                        await _player.PlayAsync(file);
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex, $"播放队列中的文件 {file} 失败");
                    }
                    finally
                    {
                        _semaphore.Release();
                    }
                    // 两次播放之间短暂延迟
                    await Task.Delay(10); // 10毫秒
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "处理播放队列时发生错误");
            }
            finally
            {
                // Cleared in finally so a later EnqueueAsync can start a new drain even after an
                // error.
                _isProcessing = false;
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Only the semaphore is released here; the player is left as it is.
            try
            {
                _semaphore?.Dispose();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "释放信号量失败");
            }
        }
    }
}
