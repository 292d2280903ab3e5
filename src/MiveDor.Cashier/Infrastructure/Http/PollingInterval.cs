/*
 * Maps a poll attempt number to a wait in milliseconds. Attempts 1, 2 and 3 wait 1000, 2000 and
 * 3000 ms.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Infrastructure.Http
{
    /// <summary>
    /// 轮询时间类
    /// </summary>
    public class PollingInterval
    {
        /// <summary>
        /// 轮询时间
        /// </summary>
        private const int PollDuration = 3000;

        /// <summary>
        /// 轮询时间集合
        /// </summary>
        private static readonly Dictionary<int, int> PollingDic = new Dictionary<int, int>
        {
            { 1, 1000 },
            { 2, 2000 },
            { 3, 3000 }
        };

        /// <summary>
        /// 获取轮询时间
        /// </summary>
        /// <param name="number">第几次轮询</param>
        /// <returns></returns>
        public static int GetPollValue(int number)
        {
            // Any number outside the table falls back to PollDuration, so 0, negatives and 4 or
            // more all give 3000.
            if (!PollingDic.ContainsKey(number))
            {
                return PollDuration;
            }

            return PollingDic[number];
        }
    }
}
