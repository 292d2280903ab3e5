/*
 * Returns the local time as a value or a millisecond-precision string, and returns start/end pairs
 * for today, yesterday, last week and last month. Each range ends one second before the next
 * period begins, so its end is an inclusive 23:59:59 bound.
 */
using System;
namespace MiveDor.Cashier.Infrastructure.Helper
{
    public class DateTimeHelper
    {
        /// <summary>
        /// 年月日时分秒fff
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeNowf() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff");

        public static DateTime GetDateTimeNow() => DateTime.Now;

        /// <summary>
        /// 获取本地格式化的时间戳
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static string DateTimeToTimeNowf(DateTime dateTime) => dateTime.ToString("yyyy-MM-dd HH:mm:ss fff");

        /// <summary>
        /// 今天  开始和结束  
        /// </summary>
        public static (DateTime? start, DateTime? end) GetToday()
        {
            var s = DateTime.Today;
            // The end is one second before tomorrow's midnight, e.g. 23:59:59 today; instants
            // inside that final second fall outside the range.
            var e = DateTime.Today.AddDays(1).AddSeconds(-1);
            return (s, e);
        }

        /// <summary>
        /// 昨天 开始结束
        /// </summary>
        public static (DateTime? start, DateTime? end) GetYesterday()
        {
            var s = DateTime.Today.AddDays(-1);
            var e = DateTime.Today.AddSeconds(-1);
            return (s, e);
        }
        /// <summary>
        /// 上周  开始结束
        /// 根据当前时间，计算上一周的开始和结束日期
        /// 无论当前日期是星期几，开始为上一周的周日
        /// 结束为上一周的最后一天
        /// 周日为一周开始，周六为结束
        /// 即从当前往前推一周
        /// </summary>
        public static (DateTime? start, DateTime? end) GetLastWeek()
        {
            // Sunday is 0, so weeks run Sunday to Saturday; on a Wednesday (3) the start is Today
            // minus 10 days and the end is Today minus 3 days minus one second, Saturday 23:59:59.
            int everyday = (int)DateTime.Today.DayOfWeek;
            DateTime s = DateTime.Today.AddDays(-(everyday + 7));
            DateTime e = DateTime.Today.AddDays(-everyday).AddSeconds(-1);
            return (s, e);
        }
        /// <summary>
        /// 上月  开始结束
        /// 根据当前时间，获取当前月上一月的开始和结束日期
        /// </summary>
        /// <returns></returns>
        public static (DateTime? start, DateTime? end) GetLastMonth()
        {
            // The local named year holds the month and month holds the year, so the constructor
            // still receives (current year, current month, 1); start is that date moved back a
            // month, end is one second before it.
            int year = DateTime.Today.Month;
            int month = DateTime.Today.Year;
            DateTime s = new DateTime(month, year, 1).AddMonths(-1);
            DateTime e = new DateTime(month, year, 1).AddSeconds(-1);
            return (s, e);
        }
    }
}
