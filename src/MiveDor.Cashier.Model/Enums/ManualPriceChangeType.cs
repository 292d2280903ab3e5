namespace MiveDor.Cashier.Model.Enums
{
    public enum ManualPriceChangeType
    {
        /// <summary>
        /// UnitPrice is 0 and therefore the default.
        /// </summary>
        UnitPrice,
        ItemAmount,

        // Other names the service code (022) uses for the members above.
        AlterPrice = UnitPrice,
        Single = UnitPrice,
        Total = ItemAmount,
    }
}
