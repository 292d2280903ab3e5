/*
 * Plays audio through one reused WaveOutEvent, opening a new AudioFileReader for each file.
 * PlayAsync runs on the thread pool and completes once playback has started, not when it ends. A
 * new call first stops the current file and disposes its reader.
 */
using NAudio.Wave;
using System;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Infrastructure.Sound
{
    public class NAudioPlayer : IPlayer, IDisposable
    {
        private IWavePlayer waveOutDevice;
        private AudioFileReader audioFileReader;
        /// <summary>
        /// Holds 0–100 and is mapped to 0.0–1.0 when a file starts; for example, 50 gives 0.5f.
        /// </summary>
        int _volume = 100;
        public NAudioPlayer()
        {
            waveOutDevice = new WaveOutEvent();
        }

        public Task PlayAsync(string file)
        {
            return Task.Run(() =>
            {
                if (audioFileReader != null)
                {
                    waveOutDevice.Stop();
                    audioFileReader.Dispose();
                }
                audioFileReader = new AudioFileReader(file);

                // 初始化音频输出并设置音量
                waveOutDevice.Init(audioFileReader);
                waveOutDevice.Volume = _volume/100.0f;

                // 启动播放
                waveOutDevice.Play();
            });
        }
        /// <summary>
        /// Stop keeps the reader open; the next PlayAsync or Dispose releases it.
        /// </summary>
        public void Stop()
        {
            if (waveOutDevice != null)
            {
                waveOutDevice.Stop();
            }
        }
        /// <summary>
        /// Both fields are set to null after release, so a second Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            if (waveOutDevice != null)
            {
                waveOutDevice.Stop();
                waveOutDevice.Dispose();
                waveOutDevice = null;
            }

            if (audioFileReader != null)
            {
                audioFileReader.Dispose();
                audioFileReader = null;
            }
        }

        public void SetVolume(int Volume)
        {
            _volume = Volume;
        }
    }
}
