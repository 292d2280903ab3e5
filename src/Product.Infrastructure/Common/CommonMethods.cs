/*
 * Helpers for product pages, currently turning a chart period into a query time range.
 */
using System;
using Product.Infrastructure.Enums;

namespace Product.Infrastructure.Common
{
    /// <summary>
    /// 商品模块常用方法
    /// </summary>
    public class CommonMethods
    {
        /// <summary>
        /// 图表时间段（近7天、近30天、近90天）转为开始、结束时间（yyyy-MM-dd HH:mm:ss），含今天；默认近30天
        /// </summary>
        public static Tuple<string, string> StartToEndTime(DateTypeEnum dateType = DateTypeEnum.ChartThirty)
        {
            var today = DateTime.Today;
            // The enum value is the number of days.
            var days = (int)dateType;
            // 1 - days keeps today inside the range: ChartSeven on the 10th gives the 4th 00:00:00
            // to the 10th 23:59:59.
            return Tuple.Create(today.AddDays(1 - days).ToString("yyyy-MM-dd 00:00:00"), today.ToString("yyyy-MM-dd 23:59:59"));
        }
    }
}
