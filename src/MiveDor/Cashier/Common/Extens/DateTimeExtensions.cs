using MiveDor.Cashier.Common.Share;
using System;
using System.Text.RegularExpressions;

namespace MiveDor.Cashier.Common.Extens
{
    /// <summary>
    /// 日期代码扩展
    /// </summary>
    public static class DateTimeExtensions
    {
        public const string DATE_FORMAT = "yyyy-MM-dd";  // 标准化格式
        /// <summary>
        /// The quoted slashes keep "/" literal, so culture settings cannot swap in another date
        /// separator.
        /// </summary>
        public const string SlashDateFormat = "yyyy'/'MM'/'dd"; // 标准化格式
        public const string COMPACT_DATE_FORMAT = "yyyyMMdd";
        public const string DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
        public const string TimeFormat = "HH:mm:ss";

        /// <summary>
        /// 收银系统时间格式
        /// </summary>
        public const string AllinPay_DATE_FORMAT = "HHddssfff";
        /// <summary>
        /// 标准时间转换格式
        /// </summary>
        public const string MIVEDOR_DATE_FORMAT = "yyyyMMddHHmmss";
        /// <summary>
        /// 只获取 年月日
        /// </summary>
        public static string ToDateString(this DateTime dateTime)
            => dateTime.ToString(DATE_FORMAT);
        /// <summary>
        /// 只获取 年月日 无-
        /// </summary>
        public static string ToCompactDateString(this DateTime dateTime)
            => dateTime.ToString(COMPACT_DATE_FORMAT);

        /// <summary>
        /// 只获取 年月日 带/
        /// </summary>
        public static string ToSlashDateString(this DateTime dateTime)
            => dateTime.ToString(SlashDateFormat);

        /// <summary>
        /// 获取 当前时间 具体到毫秒
        /// </summary>
        public static string ToAllinPayDateString(this DateTime dateTime)
            => dateTime.ToString(AllinPay_DATE_FORMAT);

        /// <summary>
        /// 获取 日期 和 时间
        /// </summary>
        public static string ToDateTimeString(this DateTime dateTime) =>
            dateTime.ToString(DATE_TIME_FORMAT);


        /// <summary>
        /// 获取平台标准时间格式: yyyy-MM-dd HH:mm:ss
        /// </summary>
        public static string ToFormattedDateTimeString(this DateTime dateTime) =>
            dateTime.ToString(DATE_TIME_FORMAT);


        /// <summary>
        /// 获取 只有时间
        /// </summary>
        public static string ToTimeString(this DateTime dateTime) =>
            dateTime.ToString(TimeFormat);

        /// <summary>
        /// 日期 转换成unix时间戳
        /// </summary>
        public static int ToUnixTimestamp(this DateTime dateTime) =>
            Convert.ToInt32((dateTime - Share.Consts.UnixTimestampStartLocal).TotalSeconds);

        /// <summary>
        /// 获取当前时间 yyyyMMddHHmmss
        /// </summary>
        public static string FormatyyyyMMddHHmmss(this DateTime dt)
        {
            var timeStr = DateTime.Now.ToString(MIVEDOR_DATE_FORMAT);
            // This format always gives 14 digits, so the call returns here.
            if (timeStr.Length <= 14) return timeStr;
            // 使用正则表达式只保留数字字符
            return Regex.Replace(timeStr, @"[^\d]*", "");
        }
    }
}
