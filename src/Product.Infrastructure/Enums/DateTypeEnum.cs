namespace Product.Infrastructure.Enums
{
    /// <summary>
    /// 图表查询的时间段
    /// </summary>
    public enum DateTypeEnum
    {
        /// <summary>
        /// 近7天
        /// </summary>
        ChartSeven = 7,
        /// <summary>
        /// 近30天
        /// </summary>
        ChartThirty = 30,
        /// <summary>
        /// 近90天
        /// </summary>
        ChartNinety = 90,
    }
}
