namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 折扣券券模式
    /// </summary>
    public enum CouponMode
    {
        /// <summary>
        /// 现金
        /// </summary>
        Cash = 0,
        /// <summary>
        /// 折扣
        /// </summary>
        Discount = 1,
        /// <summary>
        /// 商品
        /// </summary>
        Product = 2,

        // Pinyin names used by the voucher-package screen for the same three modes.
        /// <summary>默认（现金）</summary>
        MoRen = Cash,
        /// <summary>折扣</summary>
        ZheKou = Discount,
        /// <summary>商品</summary>
        GoodsMode = Product,

        // Other names the service code (022) uses for the members above.
        ExchangeGift = Product,
        Reduce = Cash,
    }
}
