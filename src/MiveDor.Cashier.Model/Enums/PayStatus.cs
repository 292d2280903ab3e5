namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// NotPaid, Paid and Closed share the numbers 0, 1 and 2 with the same names in TradeStatus.
    /// </summary>
    public enum PayStatus
    {
        NotPaid = 0,
        Paid = 1,
        Closed = 2,

        // Names the service code (022) uses that match no member above; next free values.
        Paying = 3,
        Prepaid = 4,
    }
}
