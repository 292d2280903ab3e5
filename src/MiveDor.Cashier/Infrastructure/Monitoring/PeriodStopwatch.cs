/*
 * Times one operation in named periods and writes the total and each period's length to the NLog
 * log at Info level.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using NLog;

namespace MiveDor.Cashier.Infrastructure.Monitoring
{
    /// <summary>
    /// 分段计时：记录各阶段耗时，结束时把总耗时和各段耗时写入日志
    /// </summary>
    public class PeriodStopwatch
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly Stopwatch _stopwatch = new Stopwatch();
        private readonly List<KeyValuePair<string, long>> _periods = new List<KeyValuePair<string, long>>();
        private long _periodStart;

        /// <summary>
        /// 计时名称
        /// </summary>
        public string Name { get; }

        public PeriodStopwatch(string name, bool start = false)
        {
            Name = name;
            if (start)
            {
                Start();
            }
        }

        /// <summary>
        /// 开始计时
        /// </summary>
        public void Start()
        {
            _stopwatch.Start();
            // Each period is measured from here, so the first one covers Start to the first mark;
            // a Stopwatch resumed after Stop keeps its earlier total.
            _periodStart = _stopwatch.ElapsedMilliseconds;
        }

        /// <summary>
        /// 记录从上一段结束到现在的一段耗时，并从现在开始下一段
        /// </summary>
        public void AddPeriodAndSetNextStart(string periodName)
        {
            var now = _stopwatch.ElapsedMilliseconds;
            // Called before Start, elapsed is 0 and the period is recorded as 0ms.
            _periods.Add(new KeyValuePair<string, long>(periodName, now - _periodStart));
            _periodStart = now;
        }

        /// <summary>
        /// 停止计时并写日志
        /// </summary>
        public void StopAndLog()
        {
            _stopwatch.Stop();
            var builder = new StringBuilder();
            // The total includes time after the last mark. Example: marks load at 120ms and save
            // at 200ms, then stop at 230ms, logs a total of 230ms with load 120ms and save 80ms.
            builder.Append($"[{Name}]总耗时{_stopwatch.ElapsedMilliseconds}ms");
            if (_periods.Any())
            {
                builder.Append("，其中：");
                builder.Append(string.Join("，", _periods.Select(p => $"{p.Key} {p.Value}ms")));
            }
            _logger.Info(builder.ToString());
        }
    }
}
