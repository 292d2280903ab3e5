namespace MiveDor.Cashier.Service.ServerApi.Member.GiftCard
{
    /// <summary>
    /// 礼品卡消费参数
    /// </summary>
    public class GiftCardConsumeParam
    {
    }
}
