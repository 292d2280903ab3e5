using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model.Member.OnceCard
{
    /// <summary>
    /// memberId and shoppingGuideId are longs here, while the response model uses int for the same
    /// ids.
    /// </summary>
    public class PurchaseOnceCardReq
    {
        public string buyDate { get; set; }
        public string limitedCardId { get; set; }
        public long memberId { get; set; }
        public string memo { get; set; }
        /// <summary>
        /// 购买流水号
        /// </summary>
        public string orderNo { get; set; }
        /// <summary>
        /// Amount actually paid; the response model returns paidAmount as a decimal too.
        /// </summary>
        public decimal paidAmount { get; set; }
        public int paymentMethodType { get; set; }
        public string posNo { get; set; }
        public string shoppingGuide { get; set; }
        public long shoppingGuideId { get; set; }
    }
}
