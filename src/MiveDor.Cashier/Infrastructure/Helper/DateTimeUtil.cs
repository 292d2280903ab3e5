using NLog;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    public static class DateTimeUtil
    {
        public const string DATE_FORMAT = "yyyy-MM-dd";

        public const string SlashDateFormat = "yyyy'/'MM'/'dd";

        public const string COMPACT_DATE_FORMAT = "yyyyMMdd";

        public const string DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

        public const string TimeFormat = "HH:mm:ss";

        public const string AllinPay_DATE_FORMAT = "HHddssfff";

        /// <summary>
        /// 日期常量 1970-1-1 00:00:00
        /// </summary>
        public static readonly DateTime NullDateTime = new DateTime(1970, 1, 1);

        /// <summary>
        /// 星期的所有英文名缩写 日一二三四五六
        /// </summary>
        public static readonly string[] WeekDayNames = new string[] { "日", "一", "二", "三", "四", "五", "六" };

        private static List<string> ntpServices = new List<string>
        {
            "ntp.aliyun.com",
            "cn.pool.ntp.org",
            "time.windows.com",
            "ntp.tencent.com",
            "cn.ntp.org.cn"
        };

        public static DateTime FromUnixTimestamp(int unixTimestamp)
        {
            return TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).AddSeconds(unixTimestamp);
        }

        public static DateTime Parse(string value)
        {
            return DateTime.TryParse(value, out var result) ? result : NullDateTime;
        }

        /// <summary>
        /// 整小时人类易读格式
        /// </summary>
        /// <returns></returns>
        public static string ToHourIntegralHumanReadable(TimeSpan timeSpan)
        {
            var t = (int)timeSpan.TotalHours;

            if (t > 1)
            {
                return $"{t}小时";
            }
            else
            {
                t = (int)timeSpan.TotalMinutes;
                if (t > 1)
                {
                    return $"{t}分钟";
                }
                else
                {
                    t = (int)timeSpan.TotalSeconds;
                    return $"{t}秒";
                }
            }
        }

        public static string ToHourIntegralHumanReadable(int totalSeconds)
        {
            var t = totalSeconds / (60 * 60);
            if (t > 1)
            {
                return $"{t}小时";
            }
            else
            {
                t = totalSeconds / 60;
                if (t > 1)
                {
                    return $"{t}分钟";
                }
                else
                {
                    t = totalSeconds;
                    return $"{t}秒";
                }
            }
        }

        /// <summary>
        /// 获取13位时间戳（毫秒）
        /// </summary>
        /// <returns></returns>
        public static string GetTimeStampMilliseconds()
        {
            DateTime UnixPivot = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            var timeSpan = DateTime.Now - UnixPivot;
            return timeSpan.TotalMilliseconds.ToLong(0).ToString();
        }

        /// <summary>
        /// 获取 当前时间的 人类易读的字符
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentHumanReadableDateTime()
        {
            var dtNow = DateTime.Now;

            return $"{dtNow.Month}月{dtNow.Day}日 周{WeekDayNames[(int)dtNow.DayOfWeek]} {dtNow.Hour:00}:{dtNow.Minute:00}";
        }

        /// <summary>
        /// 格式化日期
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static string ToDateString(DateTime dateTime)
        {
            return dateTime.ToString(DATE_FORMAT);
        }

        /// <summary>
        /// 格式化日期，日期之间没有分隔符，用于拼接时间戳
        /// 如：20200628
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static string ToCompactDateString(DateTime dateTime)
        {
            return dateTime.ToString(COMPACT_DATE_FORMAT);
        }


        public static string ToSlashDateString(DateTime dateTime)
        {
            return dateTime.ToString(SlashDateFormat);
        }

        public static string ToAllinPayDateString(DateTime dateTime)
        {
            return dateTime.ToString(AllinPay_DATE_FORMAT);
        }

        /// <summary>
        /// 格式化日期和时间
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static string ToDateTimeString(DateTime dateTime)
        {
            return dateTime.ToString(DATE_TIME_FORMAT);
        }

        /// <summary>
        /// 格式化时间
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static string ToTimeString(DateTime dateTime)
        {
            return dateTime.ToString(TimeFormat);
        }

        public static int ToUnixTimestamp(DateTime dateTime)
        {
            return Convert.ToInt32((dateTime - Consts.UnixTimestampStartLocal).TotalSeconds);
        }

        /// <summary>
        /// 获取网络时间
        /// </summary>
        public static void CheckLoaclTime(Action OnSuccess = null)
        {
            Task.Run(() =>
            {
                foreach (var ntpService in ntpServices)
                {
                    try
                    {
                        var ntp = new GuerrillaNtp.NtpClient(ntpService, 123);
                        var clock = ntp.Query();
                        if (clock != null)
                        {
                            var ticks = clock.ReceiveTimestamp;
                            if (ticks != null)
                            {
                                var date = ticks.Value.AddHours(8);
                                ShareData.CheckStartDateTime = date;
                                ShareData.CheckStartTickCount = Environment.TickCount;

#if !DEBUG
                                SetLoaclTime(date);
#endif

                                OnSuccess?.Invoke();
                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.GetCurrentClassLogger().Warn($"获取{ntpService}时间失败：{ex.Message}");
                    }
                }
            });
        }

        private static void SetLoaclTime(DateTime currentTime)
        {
            var t = new Win32Func.SystemTime();
            t.year = Convert.ToUInt16(currentTime.Year);
            t.month = Convert.ToUInt16(currentTime.Month); ;
            t.day = Convert.ToUInt16(currentTime.Day);
            t.dayOfWeek = Convert.ToUInt16(currentTime.DayOfWeek);
            t.minute = Convert.ToUInt16(currentTime.Minute);
            t.second = Convert.ToUInt16(currentTime.Second);
            t.milliseconds = Convert.ToUInt16(currentTime.Millisecond);

            var hour = currentTime.Hour;

            if (hour < 0)
            {
                hour = 24;
                t.day = Convert.ToUInt16(currentTime.Day - 1);
                t.dayOfWeek = Convert.ToUInt16((DayOfWeek)((int)currentTime.DayOfWeek - 1));
            }
            else
            {
                t.day = Convert.ToUInt16(currentTime.Day);
                t.dayOfWeek = Convert.ToUInt16(currentTime.DayOfWeek);
            }

            t.hour = Convert.ToUInt16(hour);

            var isSuccess = Win32Func.SetLocalTime(ref t);
            if (!isSuccess)
            {
                LogManager.GetCurrentClassLogger().Error($"同步本地时间失败：{Marshal.GetLastWin32Error()}");
            }
        }
    }
}
