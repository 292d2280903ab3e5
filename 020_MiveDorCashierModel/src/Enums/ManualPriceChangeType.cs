namespace MiveDor.Cashier.Model.Enums
{
    public enum ManualPriceChangeType
    {
        /// <summary>
        /// UnitPrice is 0 and therefore the default.
        /// </summary>
        UnitPrice,
        ItemAmount
    }
}
