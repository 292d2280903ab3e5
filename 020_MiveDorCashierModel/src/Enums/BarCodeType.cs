namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// None is -1, so 0 means CODE_13_AMOUNT; a zeroed value is not "no barcode".
    /// </summary>
    public enum BarCodeType
    {
        None = -1,
        CODE_13_AMOUNT = 0,
        CODE_13_WEIGHT = 1,
        CODE_18_WEIGHT_AMOUNT = 2,
        CODE_18_WEIGHT_PRICE = 3
    }
}
