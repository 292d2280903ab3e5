namespace MiveDor.Cashier.Model.Pay.Item
{
    /// <summary>
    /// One line of the payment result summary shown after checkout.
    /// </summary>
    public class PayResultItem
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// 减免或是增加，或是不变
        /// </summary>
        public bool IsChangeAmount { get; set; }
    }
}
