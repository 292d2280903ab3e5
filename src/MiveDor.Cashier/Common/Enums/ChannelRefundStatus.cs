/*
 * Refund states for a payment channel, with None (-1) sitting below the working states.
 */
namespace MiveDor.Cashier.Common.Enums
{
    public enum ChannelRefundStatus
    {
        None = -1,
        Refunding = 0,
        Success = 1,
        Failed = 2
    }
}
