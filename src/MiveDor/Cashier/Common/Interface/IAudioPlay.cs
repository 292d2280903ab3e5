using System.Windows;
using NAudio.Wave;

namespace MiveDor.Cashier.Common.Interface
{
    /// <summary>
    /// 语音播报
    /// </summary>
    public interface IAudioPlay
    {
        /// <summary>
        /// 播放语音任务
        /// </summary>
        /// <param name="AudioTask"></param>
        void Play(AudioTask AudioTask);
        /// <summary>
        /// 确保音频设备是否可用
        /// </summary>
        bool EnsureAudioDeviceAvailable();
    }
}
