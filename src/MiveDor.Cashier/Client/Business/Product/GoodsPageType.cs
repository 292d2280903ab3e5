namespace MiveDor.Cashier.Client.Business.Product
{
    /// <summary>
    /// 商品页面枚举类型
    /// </summary>
    public enum GoodsPageType
    {
        /// <summary>
        /// 选品页面
        /// </summary>
        SelectGoods = 0,

        /// <summary>
        /// 拓展页面
        /// </summary>
        SelectGoodsWiden,

        /// <summary>
        /// 其他
        /// </summary>
        Other
    }
}
