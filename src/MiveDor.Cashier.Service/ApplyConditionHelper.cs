/*
 * Static predicates that decide whether a promotion or activity applies to the current sale: store
 * scope, date window, daily time window, weekday and member level. Each check reads only its
 * arguments and, for the time checks, the local clock through DateTime.Now, so results follow the
 * machine's local time. The methods share no state, and each returns a bool that callers combine.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Service
{
    using System;
    using Newtonsoft.Json;
    using MiveDor.Cashier.Infrastructure.ExceptionHandling;
    using MiveDor.Cashier.Infrastructure.Extensions;
    using MiveDor.Cashier.Model.Enums;

    public static class ApplyConditionHelper
    {
        /// <summary>
        /// The check passes when either "all" flag is set. Otherwise the list must pass
        /// IsNotNullAndEmpty and contain the target. Example: both flags false, list {3,5}, target
        /// 5 gives true; target 4 gives false.
        /// </summary>
        public static bool IsStoreAvailable(long targetStoreId, bool allStore,
            bool allOfflineStore, IList<long> offlineStores)
        {
            return allStore || allOfflineStore || (offlineStores.IsNotNullAndEmpty() && offlineStores.Contains(targetStoreId));
        }

        public static bool IsTimeAvailableNow(TimeLimitType timeLimitType, DateTime startTime, DateTime endTime,
            DateTimePrecision dateTimePrecision = DateTimePrecision.Day)
        {
            DateTime precision_start, precision_end;
            // With Day precision both bounds are truncated to midnight, and so is now. The end day
            // therefore counts in full: an end of 09:00 still matches at 23:59 that day, because
            // both sides compare as midnight.
            if (dateTimePrecision == DateTimePrecision.Day)
            {
                precision_start = startTime.Date;
                precision_end = endTime.Date;
            }
            else
            {
                precision_start = startTime;
                precision_end = endTime;
            }
            var now = dateTimePrecision == DateTimePrecision.Day ? DateTime.Now.Date : DateTime.Now;
            // Forever ignores the window entirely; otherwise both bounds are inclusive.
            return timeLimitType == TimeLimitType.Forever || (now >= precision_start && now <= precision_end);
        }

        /// <summary>
        /// 判断时间段能不能用 
        /// </summary>
        public static bool IsTimePeriodAvailableNow(string startTime,string endTime)
        {
            // A missing start or end means there is no daily window, so the period counts as open.
            if (startTime.IsNullOrEmpty() || endTime.IsNullOrEmpty())
            {
                return true;
            }
            var now = System.DateTime.Now; 
            string dateString = now.ToString("yyyy-MM-dd");
            // The time-of-day strings are prefixed with today's date and parsed by ToDateTime, so
            // the window is compared within the current calendar day with inclusive bounds.
            var startTimes = (dateString + " " + startTime).ToDateTime();
            var endTimes = (dateString + " " + endTime).ToDateTime();
            DateTime nowTimes = System.DateTime.Now;
    
            return startTimes <= nowTimes && endTimes >= nowTimes;
        }




        /// <summary>
        /// Parses both bounds with ToDateTime and defers to the DateTime overload, so precision
        /// handling is identical.
        /// </summary>
        public static bool IsTimeAvailableNow(TimeLimitType timeLimitType, string startTime, string endTime,
            DateTimePrecision dateTimePrecision = DateTimePrecision.Day)
        {
            return IsTimeAvailableNow(timeLimitType, startTime.ToDateTime(), endTime.ToDateTime(), dateTimePrecision);
        }


        /// <summary>
        ///     反序列化星期字段，值说明：1~7本周某天，0不是，
        ///     序列化原本只包括本周活动的DayOfWeek，改为允许全7天都不作活动促销，所以反序列化时做此字段是否存在的判断。
        /// </summary>
        /// <param name="promotionWeekdayJson"></param>
        /// <returns></returns>
        public static bool IsWeekDayAvailable(string promotionWeekdayJson)
        {
            // Null or empty JSON means no weekday is enabled.
            if (string.IsNullOrEmpty(promotionWeekdayJson))
            {
                return false;
            }

            try
            {
                var weekDayMap =
                    JsonConvert.DeserializeObject<Dictionary<string, bool>>(promotionWeekdayJson);

                var currentDayOfWeek = DateTime.Now.DayOfWeek;
                // DayOfWeek numbers Sunday as 0, while the JSON keys use 1–7 with Sunday as "7".
                // Example: Sunday becomes "7", and Wednesday (3) becomes "3".
                var currentDayOfWeekStringValue = currentDayOfWeek == 0 ? "7" : ((int)currentDayOfWeek).ToString();

                // A day missing from the map counts as unavailable, since the JSON may leave days
                // out.
                return weekDayMap.ContainsKey(currentDayOfWeekStringValue) && weekDayMap[currentDayOfWeekStringValue];
            }
            catch (Exception e)
            {
                // Malformed JSON is reported through ExceptionHandler, and the day is treated as
                // unavailable instead of throwing.
                ExceptionHandler.Handle(e, $"反序列化星期JSON字段出错，可能不是正确的json格式。原值：{promotionWeekdayJson}");
                return false;
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so non-member-only rules pass everyone. Otherwise the
        /// level id must be positive and either isAllLevel is set or the id is in the list.
        /// Example: isOnlyMember true with level 0 gives false even when isAllLevel is true.
        /// </summary>
        public static bool IsMemberwiseAvailable(long targetMemberLevelId, bool isOnlyMember,
            bool isAllLevel, IList<long> specifiedMemberLevelIds)
        {
            return !isOnlyMember || targetMemberLevelId > 0 && (isAllLevel ||
                   (specifiedMemberLevelIds.IsNotNullAndEmpty() && specifiedMemberLevelIds.Contains(targetMemberLevelId)));
        }
    }
}
