using System;
using System.Collections.Generic;
using System.Threading;
using NLog;

namespace MiveDor.Cashier.Core.Constants
{
    /// <summary>
    /// 每天在指定时刻执行一次的定时器，创建后即开始计时，随进程一直有效
    /// </summary>
    public class DailyTimer
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 调用方不保存实例，由这里持有，避免定时器被回收
        /// </summary>
        private static readonly List<DailyTimer> _timers = new List<DailyTimer>();

        private readonly Action _action;
        private readonly TimeSpan _timeOfDay;
        private readonly string _name;
        private readonly Timer _timer;

        /// <param name="action">到点执行的操作（在线程池线程上执行）</param>
        /// <param name="hour">时（24为次日0点）</param>
        /// <param name="min">分</param>
        /// <param name="sec">秒</param>
        /// <param name="name">定时器名称，用于日志</param>
        public DailyTimer(Action action, int hour, int min, int sec, string name)
        {
            _action = action;
            _timeOfDay = new TimeSpan(hour, min, sec);
            _name = name;
            // The timer starts disabled. It cannot fire before ScheduleNext sets the first due
            // time, and _timer must be assigned before ScheduleNext calls Change.
            _timer = new Timer(OnTimer, null, Timeout.Infinite, Timeout.Infinite);
            lock (_timers)
            {
                // Instances are never removed, so each timer lives as long as the process.
                _timers.Add(this);
            }
            ScheduleNext();
        }

        /// <summary>
        /// 下次执行的时刻：今天的指定时刻已过则为明天（留1秒，定时器略早触发时不会当天再执行一次）
        /// </summary>
        private void ScheduleNext()
        {
            var now = DateTime.Now;
            var next = now.Date.Add(_timeOfDay);
            // With the 1-second margin, a target of 02:00:00 seen at 01:59:59.5 moves to tomorrow.
            // This is a loop because hour 24 lands on tomorrow's midnight already.
            while (next <= now.AddSeconds(1))
            {
                next = next.AddDays(1);
            }
            _logger.Info($"{_name}：下次执行时间{next:yyyy-MM-dd HH:mm:ss}");
            // The timer fires once and is rescheduled after each run, so a long action does not
            // shift later days.
            _timer.Change(next - now, Timeout.InfiniteTimeSpan);
        }

        private void OnTimer(object state)
        {
            try
            {
                _logger.Info($"{_name}：开始执行");
                _action?.Invoke();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"{_name}：执行失败");
            }
            finally
            {
                // Rescheduling runs in finally, so a throwing action still runs again the next
                // day.
                ScheduleNext();
            }
        }
    }
}
