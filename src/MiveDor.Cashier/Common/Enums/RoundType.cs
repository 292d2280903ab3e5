using System.ComponentModel;

namespace MiveDor.Cashier.Common.Enums;

/// <summary>
///     优惠后再优惠 抹角抹分枚举
/// </summary>
public enum RoundType
{
    /// <summary>
    ///     没有操作.
    /// </summary>
    None = 0,

    /// <summary>
    ///     抹角优惠.
    /// </summary>
    [Description("抹角优惠")] RoundJiao = 1,

    /// <summary>
    ///     抹分优惠.
    /// </summary>
    [Description("抹分优惠")] RoundFen = 2,

    /// <summary>
    ///     抹角到0.5
    /// </summary>
    [Description("抹角到0.5")] RoundJiaoHalf = 3,

    /// <summary>
    ///     抹角、抹分都可用(抹零方式).
    /// </summary>
    [Description("都抹除金额")] 都抹除金额 = 4,

    // 其它写法，与上面同值
    Jiao = RoundJiao,
    Fen = RoundFen,
    JiaoHalf = RoundJiaoHalf,
    抹角优先 = RoundJiao,
    抹分优先 = RoundFen
}
