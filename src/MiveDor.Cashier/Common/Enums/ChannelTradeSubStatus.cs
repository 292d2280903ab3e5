/*
 * Sub-status codes for a channel trade; None (0) carries no extra detail.
 */
namespace MiveDor.Cashier.Common.Enums;

public enum ChannelTradeSubStatus
{
    None = 0,

    /// <summary>
    ///     订单不存在
    /// </summary>
    OrderNotExists = 1
}
