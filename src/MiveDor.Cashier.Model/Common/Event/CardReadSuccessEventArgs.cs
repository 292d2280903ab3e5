namespace MiveDor.Cashier.Model.Common.Event
{
    /// <summary>
    /// 会员卡读卡成功事件参数
    /// </summary>
    public class CardReadSuccessEventArgs
    {
        /// <summary>
        /// 会员卡卡号
        /// </summary>
        public string CardNo { get; set; }
    }
}
