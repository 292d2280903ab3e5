/*
 * Refund states. NotRefund is -1, so default(RefundStatus) is PartialRefund.
 */
namespace MiveDor.Cashier.Model.Enums
{
    public enum RefundStatus
    {
        NotRefund = -1,
        PartialRefund = 0,
        FullRefund = 1
    }
}
