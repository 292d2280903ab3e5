namespace MiveDor.Cashier.Common.Enums;

public enum DateTypeEnum
{
    /// <summary>
    ///     当天.
    /// </summary>
    Day = 0,

    /// <summary>
    ///     昨天.
    /// </summary>
    Yesterday,

    /// <summary>
    ///     本周.
    /// </summary>
    Week,

    /// <summary>
    ///     本月.
    /// </summary>
    Month,

    /// <summary>
    ///     近7天.
    /// </summary>
    InThePastSevenDays,

    /// <summary>
    ///     近30天.
    /// </summary>
    InThePastThirtyDays,

    /// <summary>
    ///     自定义.
    /// </summary>
    Customize,

    // 其它写法，与上面同值
    Today = Day,
    Custom = Customize
}
