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
        MEMBER_CARD, //会员卡
        /// <summary>
        /// 其他支付
        /// </summary>
        Other,

        // Names the sales-statistics screen uses for the ways above.
        Weixin = SCAN, //扫码支付
        AliPay = QRCODE, //离线码支付
        Cash = CASH //现金支付
    }
}
