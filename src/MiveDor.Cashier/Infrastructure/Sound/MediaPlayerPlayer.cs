/*
 * Plays one audio file with NAudio's WaveOutEvent and AudioFileReader, and completes the returned
 * task only when playback stops by linking the PlaybackStopped event to a TaskCompletionSource. A
 * missing file is logged and the method returns without playing. Errors during setup or playback
 * are logged and swallowed, so PlayAsync does not throw to its caller. Volume is held as 0–100 and
 * applied to each new output.
 */
using NAudio.Wave;
using NLog;
using System;
using System.IO;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Infrastructure.Sound
{
    public class MediaPlayerPlayer : IPlayer
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Stored as 0–100; it stays at 100, full volume, until SetVolume is called.
        /// </summary>
        private int _volume = 100;

        public async Task PlayAsync(string file)
        {
            // 检查文件是否存在
            bool fileExists = await Task.Run(() => File.Exists(file));
            if (!fileExists)
            {
                _logger.Error($"文件不存在: {file}");
                return;
            }

            _logger.Info($"尝试播放文件: {file}");
            WaveOutEvent waveOut = null;
            AudioFileReader audioFile = null;
            var completionSource = new TaskCompletionSource<bool>();

            try
            {
                // 初始化 NAudio 播放
                waveOut = new WaveOutEvent();
                audioFile = new AudioFileReader(file);
                // Subscribed before Play so the stop event can't be missed. It completes
                // completionSource with either the playback exception or true, and that ends the
                // await below.
                waveOut.PlaybackStopped += (sender, e) =>
                {
                    try
                    {
                        if (e.Exception != null)
                        {
                            _logger.Error(e.Exception, $"播放失败: {file}");
                            completionSource.SetException(e.Exception);
                        }
                        else
                        {
                            _logger.Info($"播放完成: {file}");
                            completionSource.SetResult(true);
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex, $"处理 PlaybackStopped 事件失败: {file}");
                        completionSource.SetException(ex);
                    }
                    finally
                    {
                        try
                        {
                            waveOut?.Dispose();
                            audioFile?.Dispose();
                        }
                        catch (Exception ex)
                        {
                            _logger.Error(ex, $"释放 NAudio 资源失败: {file}");
                        }
                    }
                };

                // 初始化音频输出并设置音量
                waveOut.Init(audioFile);
                // Scales 0–100 to NAudio's 0.0–1.0 range; for example, 80 becomes 0.8f.
                waveOut.Volume = _volume / 100.0f; // 音量范围 0.0 到 1.0

                // 启动播放
                waveOut.Play();

                // 等待播放完成
                await completionSource.Task;
            }
            catch (Exception ex)
            {
                // Reached when setup throws or completionSource carries a playback exception.
                // TrySetResult leaves an already completed task unchanged.
                _logger.Error(ex, $"播放文件 {file} 时出错");
                completionSource.TrySetResult(false);
            }
            finally
            {
                try
                {
                    // Runs after the await, so the reader and output are released once playback
                    // has ended or setup has failed, along with the release in the event handler.
                    waveOut?.Dispose();
                    audioFile?.Dispose();
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, $"释放 NAudio 资源失败: {file}");
                }
            }
        }

        public void SetVolume(int Volume)
        {
            _volume = Volume;
        }
    }
}
