namespace MiveDor.Cashier.Common.Enums;

public enum ChannelTradeStatus
{
    /// <summary>
    ///     不确定.
    /// </summary>
    Unknowned = -2,

    /// <summary>
    ///     网络错误.
    /// </summary>
    NetworkError,

    /// <summary>
    ///     未支付
    /// </summary>
    Unpaid,

    Paid,

    Closed,

    PartialRefunded,

    FullRefunded,

    Refunding,

    Paying,

    Failed,

    // 其它写法，与上面同值
    Success = Paid,
    TradeSuccess = Paid
}
