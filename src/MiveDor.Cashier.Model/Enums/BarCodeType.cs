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
        CODE_18_WEIGHT_PRICE = 3,

        // Names the scale drivers use for the same four configured types; each driver switches
        // on its own set, so within one set the names must stay distinct. The pairing follows
        // what each driver writes (digit count, weight or amount field).

        /// <summary>托利多：金额(Q)码</summary>
        Amount = CODE_13_AMOUNT,
        /// <summary>托利多：重量(B)码</summary>
        Price = CODE_13_WEIGHT,

        /// <summary>佰伦斯/太航：金额码计价</summary>
        MoneyCount = CODE_13_AMOUNT,
        /// <summary>佰伦斯/太航：人秤码计价（重量）</summary>
        PeopleCount = CODE_13_WEIGHT,
        /// <summary>佰伦斯/太航：重量与金额</summary>
        PeoplePrice = CODE_18_WEIGHT_AMOUNT,
        /// <summary>佰伦斯/太航：标准码</summary>
        Standard = CODE_18_WEIGHT_PRICE,

        /// <summary>大华：传统条码</summary>
        Tradition = CODE_13_AMOUNT,
        /// <summary>大华：二维码条码</summary>
        ER = CODE_13_WEIGHT,
        /// <summary>大华：二维码简码</summary>
        ERX = CODE_18_WEIGHT_AMOUNT,
        /// <summary>大华：二十四条码</summary>
        TwentyFour = CODE_18_WEIGHT_PRICE,

        // Other names the service code (022) uses for the members above.
        Loose = CODE_13_AMOUNT,
        Weight = CODE_13_WEIGHT,
        Quantity = CODE_18_WEIGHT_AMOUNT,
        PriceAndWeight = CODE_18_WEIGHT_PRICE,
        PackagedBarCode = CODE_13_AMOUNT,
    }
}
