namespace MiveDor.Cashier.Model.Enums
{
    public enum PayWayEnum
    {
        /// <summary>
        /// Members have no explicit values, so they number 0 to 4 by position. Reordering them
        /// changes every stored number.
        /// </summary>
        SCAN,
        QRCODE,
        CASH,
        BOOKKEEPING,
        MEMBER_CARD //会员卡
    }
}
