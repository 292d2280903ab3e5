namespace MiveDor.Cashier.Client.Business.Model
{
    /// <summary>
    /// 收银侧边栏菜单
    /// </summary>
    public enum MenuType
    {
        收银,
        订单,
        小键盘,
        选择商品,
        报表,
        会员,
        交班,
        历史,
        现金,
        刷卡支付,
        扫码支付,
        移动端支付,
        微信支付,
        设置,
        点餐,
    }
}
