namespace MiveDor.Cashier.Common
{
    /// <summary>
    /// 语音播报任务
    /// </summary>
    public class AudioTask
    {
        /// <summary>
        /// 音频文件路径
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// 音量，0-100
        /// </summary>
        public int Volume { get; set; } = 100;

        /// <summary>
        /// 播报的金额，用于日志
        /// </summary>
        public string Money { get; set; }
    }
}
