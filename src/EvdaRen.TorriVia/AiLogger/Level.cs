namespace EvdaRen.TorriVia.AiLogger
{
    /// <summary>
    /// 日志级别
    /// </summary>
    public enum Level
    {
        TRACE,
        DEBUG,
        INFO,
        WARN,
        ERROR,
        FATAL
    }
}
