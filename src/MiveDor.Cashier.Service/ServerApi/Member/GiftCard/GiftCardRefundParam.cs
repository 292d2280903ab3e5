namespace MiveDor.Cashier.Service.ServerApi.Member.GiftCard
{
    /// <summary>
    /// 礼品卡退款参数
    /// </summary>
    public class GiftCardRefundParam
    {
    }
}
